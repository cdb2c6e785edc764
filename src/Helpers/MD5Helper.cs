using System.Security.Cryptography;
using System.Text;

namespace EvneVan.Web.Helpers
{
    /// <summary>
    /// Hashes the strings the lists turn into aliases.
    /// </summary>
    public class MD5Helper
    {
        public string GetHashedString(string value)
        {
            using (var md5 = MD5.Create())
            {
                var sb = new StringBuilder();
                foreach (var b in md5.ComputeHash(Encoding.UTF8.GetBytes(value)))
                    sb.Append(b.ToString("x2"));
                return sb.ToString();
            }
        }
    }
}
