/*
 * ABP module for the requests portal web layer. Its dependencies are listed in DependsOn. In
 * PreConfigureServices it registers its assembly as an MVC application part and as a source of
 * data-annotation localization. ConfigureServices then adds the portal menu contributor, serves
 * the assembly's embedded files, registers AutoMapper with this module's profiles and appends
 * extra files to the theme's global script and style bundles.
 */
using Melteria.Masterdata.Web;
using Melteria.RequestsPortal.Application.Contracts;
using Melteria.RequestsPortal.Localization;
using Melteria.RequestsPortal.Permissions;
using Melteria.RequestsPortal.Web.Menus;
using Melteria.Shared.Web;
using Melteria.UserManagement.Web;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Volo.Abp.AspNetCore.Mvc.UI.Bundling;
using Volo.Abp.AspNetCore.Mvc.UI.Theme.Shared.Bundling;
using Volo.Abp.UI.Navigation;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp.AspNetCore.Mvc.UI.Theme.Shared;
using Volo.Abp.AspNetCore.Mvc;
using Volo.Abp.AspNetCore.Mvc.Localization;
using Volo.Abp.AutoMapper;
using Volo.Abp.Modularity;
using Microsoft.Extensions.Localization;
using Melteria.RequestsPortal.Web;
using Volo.Abp.VirtualFileSystem;


namespace Melteria.RequestsPortal.Web;

/// <summary>
/// ABP initializes each listed module before this one, so their services, menus and bundles exist
/// when this module's configuration runs.
/// </summary>
[DependsOn(typeof(Melteria.Shared.Web.sharedWebModule)),
 DependsOn(typeof(RequestsPortalApplicationContractsModule)),
 DependsOn(typeof(MasterdataWebModule)),
 DependsOn(typeof(UserManagementWebModule)),
 DependsOn(typeof(AbpAspNetCoreMvcUiThemeSharedModule)),
 DependsOn(typeof(AbpAutoMapperModule))]
public class RequestsPortalWebModule : AbpModule
{

    public override void PreConfigureServices(ServiceConfigurationContext context)
    {
        // PreConfigure runs before the MVC data annotation options are built, so validation and
        // display attributes in these assemblies localize from RequestsPortalResource.
        PreConfigure<AbpMvcDataAnnotationsLocalizationOptions>(options =>
        {
            options.AddAssemblyResource(
                typeof(RequestsPortalResource),
                typeof(RequestsPortalApplicationContractsModule).Assembly,
                typeof(RequestsPortalWebModule).Assembly
            );
        });

        PreConfigure<IMvcBuilder>(mvcBuilder =>
        {
            // Registers this assembly with MVC so its Razor pages and page models are discovered,
            // unless it was already added.
            mvcBuilder.AddApplicationPartIfNotExists(typeof(RequestsPortalWebModule).Assembly);
        });
    }

    public override void ConfigureServices(ServiceConfigurationContext context)
    {
        Configure<AbpNavigationOptions>(options =>
           {
               // Adds the contributor that builds the portal's menu items.
               options.MenuContributors.Add(new RequestsPortalMenuContributor());
           });

        // This later block runs after the one above and removes this module's contributors added so far,
        // so it stays registered once and the menu is built from it once; other modules' contributors stay.
        Configure<AbpNavigationOptions>(options =>
        {
            options.MenuContributors.RemoveAll(contributor => contributor is RequestsPortalMenuContributor);
            options.MenuContributors.Add(new RequestsPortalMenuContributor());
        });

        Configure<AbpVirtualFileSystemOptions>(options =>
        {
            // Makes files embedded in this assembly available through ABP's virtual file system,
            // so pages and static assets can be served from the assembly.
            options.FileSets.AddEmbedded<RequestsPortalWebModule>();
        });


        // Registers the AutoMapper-backed object mapper for this module's context, which
        // RequestsPortalPageModel selects through ObjectMapperContext.
        context.Services.AddAutoMapperObjectMapper<RequestsPortalWebModule>();
        
        Configure<AbpAutoMapperOptions>(options =>
        {
            // Loads the mapping profiles from this assembly; with validate set to true, AutoMapper
            // checks each profile's configuration and reports members it cannot map.
            options.AddMaps<RequestsPortalWebModule>(validate: true);
        });


        Configure<AbpBundlingOptions>(options =>
        {
            // Files are appended to the theme's global script bundle in the order listed, so they
            // load on every page using that bundle.
            options.ScriptBundles.Configure(
                StandardBundles.Scripts.Global,
                bundleConfiguration =>
                {
                    bundleConfiguration.AddFiles("/js/common.js");
                    bundleConfiguration.AddFiles("/js/globlaspinner.js");
                    bundleConfiguration.AddFiles("/libs/datatables.net/js/dataTables.buttons.min.js");
                    bundleConfiguration.AddFiles("/libs/datatables.net/js/buttons.bootstrap5.min.js");
                    bundleConfiguration.AddFiles("/libs/datatables.net/js/buttons.colVis.min.js");
                    // moment is added before daterangepicker because the date range picker needs
                    // moment to be loaded first.
                    bundleConfiguration.AddFiles("/libs/moment/moment.min.js");
                    bundleConfiguration.AddFiles("/libs/bootstrap-daterangepicker/daterangepicker.js");
                }
            );
        });

        Configure<AbpBundlingOptions>(options =>
        {
            // Adds the portal stylesheet and the styles for the DataTables buttons and date range
            // picker to the global style bundle, matching the scripts added above.
            options.StyleBundles.Configure(
                StandardBundles.Styles.Global,
                bundle =>
                {
                    bundle.AddFiles("/css/common.css");
                    bundle.AddFiles("/libs/datatables.net/css/buttons.bootstrap5.min.css");
                    bundle.AddFiles("/libs/bootstrap-daterangepicker/daterangepicker.css");
                }
            );
        });


        Configure<RazorPagesOptions>(options =>
        {
        });
    }
}
