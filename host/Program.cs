/*
 * Starts the web host. It registers the ABP modules from HostModule and initializes them once the
 * service provider is built, then serves static files and authenticated Razor Pages and redirects
 * the root to the portal.
 */
using Melteria.Host;
using Volo.Abp;
using Volo.Abp.VirtualFileSystem;

var builder = WebApplication.CreateBuilder(args);
var application = await builder.Services.AddApplicationAsync<HostModule>();

var app = builder.Build();
await application.InitializeAsync(app.Services);

app.UseStaticFiles();
app.UseStaticFiles(new StaticFileOptions { FileProvider = app.Services.GetRequiredService<IVirtualFileProvider>() });
app.UseRouting();
app.UseAuthentication();
app.UseAuthorization();
app.MapGet("/", () => Results.Redirect("/RequestsPortal"));
app.MapRazorPages();
app.Run();

public partial class Program;
