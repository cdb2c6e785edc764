// SMTP stand-in for the mail server that Query.Email sends through (EmailSmtp/EmailPort in Web.config).
// Built on the SmtpServer package: offers STARTTLS with the certificate the start script makes and trusts,
// accepts any user name and password, and keeps each mail it receives as a file in the mail folder.
// Usage (as stubs/start.sh runs it): OPENSSL_CONF=stubs/Smtp/openssl.cnf dotnet Smtp.dll PORT MAILFOLDER CERT.pem KEY.pem
using System.Buffers;
using System.Net;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using SmtpServer;
using SmtpServer.Authentication;
using SmtpServer.Protocol;
using SmtpServer.Storage;

var folder = Directory.CreateDirectory(args[1]).FullName;
var options = new SmtpServerOptionsBuilder()
    .ServerName("localhost")
    .Endpoint(e => e.Endpoint(new IPEndPoint(IPAddress.Loopback, int.Parse(args[0])))
                    .Certificate(X509Certificate2.CreateFromPemFile(args[2], args[3]))
                    // Mono's SmtpClient asks for SslProtocols.Default, which is TLS 1.0
                    .SupportedSslProtocols(SslProtocols.Tls | SslProtocols.Tls12))
    .Build();
var services = new SmtpServer.ComponentModel.ServiceProvider();
services.Add(new DelegatingUserAuthenticator((user, password) => true));
services.Add(new FolderStore(folder));
Console.WriteLine($"SMTP stand-in on 127.0.0.1:{args[0]}, mails kept in {folder}");
await new SmtpServer.SmtpServer(options, services).StartAsync(CancellationToken.None);

class FolderStore(string folder) : MessageStore
{
    public override async Task<SmtpResponse> SaveAsync(ISessionContext context, IMessageTransaction transaction,
        ReadOnlySequence<byte> buffer, CancellationToken cancellationToken)
    {
        var file = Path.Combine(folder, $"{DateTime.Now:yyyyMMdd-HHmmss}-{Guid.NewGuid():N}.eml");
        await File.WriteAllBytesAsync(file, buffer.ToArray(), cancellationToken);
        Console.WriteLine($"mail to {string.Join(", ", transaction.To.Select(m => $"{m.User}@{m.Host}"))} kept in {file}");
        return SmtpResponse.Ok;
    }
}
