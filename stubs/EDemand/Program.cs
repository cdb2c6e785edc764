// E-demand service stand-in for Commands.EDemandService.APICall (the address is the "" appSetting in Web.config).
// POST {address}api/Pin with Basic authorization and a JSON DemandNote answers a JSON Response computed from the note:
// DemandNoteLink made from its RefCode, ResponseCode "00" and a ResponseMessage giving the total of its Items.
// Without Basic authorization it answers 401. Usage: dotnet EDemand.dll --urls http://127.0.0.1:8091
using System.Globalization;
using System.Text.Json;

var app = WebApplication.Create(args);
app.MapPost("/api/Pin", (HttpRequest request, DemandNote note) =>
{
    if (!request.Headers.Authorization.ToString().StartsWith("Basic "))
        return Results.Unauthorized();
    var total = (note.Items ?? []).Sum(i => decimal.Parse(i.Amount, CultureInfo.InvariantCulture));
    var link = $"{request.Scheme}://{request.Host}/DemandNote/{Uri.EscapeDataString(note.RefCode ?? "")}";
    var message = $"Demand note {note.RefCode}: {note.Items?.Count ?? 0} items, total {total.ToString("0.00", CultureInfo.InvariantCulture)}";
    app.Logger.LogInformation("{Message}", message);
    return Results.Json(new Response(link, "00", message), new JsonSerializerOptions());
});
app.Run();

record Item(string ItemDescription, string Amount, string ItemCode);
record DemandNote(string RefCode, string CustomerName, List<Item> Items);
record Response(string DemandNoteLink, string ResponseCode, string ResponseMessage);
