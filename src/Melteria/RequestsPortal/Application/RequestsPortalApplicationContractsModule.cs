/*
 * ABP module that starts after MasterdataWebModule and registers its embedded files and an English
 * JSON localization resource read from /Localization/RequestsPortal. It puts
 * RequestsPortalDbContext on SQLite with the Default connection string and creates the database at
 * startup.
 */
using Melteria.Masterdata.Web;
using Melteria.RequestsPortal.EntityFrameworkCore;
using Melteria.RequestsPortal.Localization;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp;
using Volo.Abp.Localization;
using Volo.Abp.Modularity;
using Volo.Abp.VirtualFileSystem;

namespace Melteria.RequestsPortal.Application.Contracts;

[DependsOn(typeof(MasterdataWebModule))]
public class RequestsPortalApplicationContractsModule : AbpModule
{
    public override void ConfigureServices(ServiceConfigurationContext context)
    {
        Configure<AbpVirtualFileSystemOptions>(options => options.FileSets.AddEmbedded<RequestsPortalApplicationContractsModule>());
        Configure<AbpLocalizationOptions>(options =>
            options.Resources.Add<RequestsPortalResource>("en").AddVirtualJson("/Localization/RequestsPortal"));

        var connectionString = context.Services.GetConfiguration().GetConnectionString("Default");
        context.Services.AddDbContext<RequestsPortalDbContext>(options => options.UseSqlite(connectionString));
    }

    public override void OnApplicationInitialization(ApplicationInitializationContext context)
    {
        using var scope = context.ServiceProvider.CreateScope();
        // A scope is needed because AddDbContext registers the context as scoped; EnsureCreated
        // builds the schema only when the database is missing and leaves an existing one
        // unchanged.
        scope.ServiceProvider.GetRequiredService<RequestsPortalDbContext>().Database.EnsureCreated();
    }
}
