// Stand-in for the company's attendance server, which can't be had here: serves
// /api/work/api.php on 127.0.0.1 from technicians.json beside it and keeps the attendances in
// memory. Every request is one form field, fromDevice, holding the request object as JSON.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Web;

// Handles one request at a time in a blocking loop, and any other path gets 404. Technicians are
// read once at start, while attendances start empty on each run and are inserted newest first.
var port = int.Parse(args[0]);
var technicians = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "technicians.json"))).AsArray();
var attendances = new List<(int IdTechnician, DateTime When, string Description)>();
var listener = new HttpListener();
listener.Prefixes.Add($"http://127.0.0.1:{port}/");
listener.Start();
Console.WriteLine($"listening on http://127.0.0.1:{port}/api/work/api.php");

while (true)
{
    var context = listener.GetContext();
    var (status, body) = context.Request.Url.AbsolutePath == "/api/work/api.php" ? Handle(context.Request) : (404, "not found");
    var bytes = Encoding.UTF8.GetBytes(body);
    context.Response.StatusCode = status;
    context.Response.OutputStream.Write(bytes);
    context.Response.Close();
}

(int, string) Handle(HttpListenerRequest request)
{
    var form = new StreamReader(request.InputStream).ReadToEnd();
    var fromDevice = HttpUtility.ParseQueryString(form)["fromDevice"];
    if (fromDevice == null)
    {
        return (400, "missing field fromDevice");
    }
    try
    {
        var call = JsonNode.Parse(fromDevice).AsObject();
        var technician = technicians.FirstOrDefault(t => (string)t["Token"] == (string)call["Token"]);
        switch ((string)call["Action"])
        {
            case "getUser":
                if (technician == null)
                {
                    return (200, "{\"ResponseOk\":false}");
                }
                var user = technician.DeepClone().AsObject();
                user.Remove("Token");
                user["ResponseOk"] = true;
                user["Attendances"] = new JsonArray(attendances
                    .Where(a => a.IdTechnician == (int)technician["IdTechnician"])
                    .OrderByDescending(a => a.When)
                    .Select(a => (JsonNode)new JsonObject
                    {
                        ["Description"] = a.Description,
                        ["Date"] = a.When.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture),
                        ["Time"] = a.When.ToString("HH:mm:ss", CultureInfo.InvariantCulture)
                    }).ToArray());
                return (200, user.ToJsonString());
            case "sendAttendance":
                var description = (string)call["Description"];
                if (string.IsNullOrEmpty(description))
                {
                    return (400, "Description is empty");
                }
                var idTechnician = (int)call["IdTechnician"];
                if (technician == null || !technicians.Any(t => (int)t["IdTechnician"] == idTechnician))
                {
                    return (200, "{\"ResponseOk\":false}");
                }
                var when = DateTime.ParseExact(((int)call["Date"]).ToString("D8") + ((int)call["Time"]).ToString("D6"), "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
                attendances.Insert(0, (idTechnician, when, description));
                Console.WriteLine($"recorded: technician {idTechnician} {description} {when:dd/MM/yyyy HH:mm:ss} at {(double)call["Lat"]:0.######},{(double)call["Lon"]:0.######}");
                return (200, "{\"ResponseOk\":true}");
            default:
                return (400, "unknown action");
        }
    }
    catch (Exception e)
    {
        return (400, "bad request: " + e.Message);
    }
}
