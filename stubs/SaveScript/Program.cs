// Stand-in for the save script on the program's web site (App.SAVE_PLOTS_SCRIPT, /save), which
// isn't in the sources. POST /save stores the form field `data` under a new name in the folder of
// the setting SavedFolder (default: `saved` beside this app) and answers <data status="0" file="NAME" />;
// GET /save?file=NAME sends that file back as NAME.xplt. The static files of the web root
// (--webroot) are served from the same origin, as the built test page and XAP are on the real site.
var app = WebApplication.CreateBuilder(args).Build();
var savedFolder = Path.GetFullPath(app.Configuration["SavedFolder"] ?? Path.Combine(app.Environment.ContentRootPath, "saved"));
Directory.CreateDirectory(savedFolder);

app.UseStaticFiles();

app.MapPost("/save", async (HttpRequest request) =>
{
    string data = request.HasFormContentType ? (await request.ReadFormAsync())["data"].ToString() : "";
    if (data.Length == 0)
    {
        return Results.Content("<data status=\"1\" />", "text/xml");
    }
    string name = Guid.NewGuid().ToString("N");
    await File.WriteAllTextAsync(Path.Combine(savedFolder, name), data);
    return Results.Content($"<data status=\"0\" file=\"{name}\" />", "text/xml");
});

app.MapGet("/save", (string? file) =>
{
    string path = Path.Combine(savedFolder, file ?? "");
    if (string.IsNullOrEmpty(file) || Path.GetFileName(file) != file || !File.Exists(path))
    {
        return Results.NotFound();
    }
    return Results.File(path, "application/octet-stream", file + ".xplt");
});

app.Run();
