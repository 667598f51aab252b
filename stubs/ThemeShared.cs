// Stand-in for ABP's Volo.Abp.AspNetCore.Mvc.UI.Theme.Shared module: base bundles, cookie sign-in and permission policies (package not served).
using Microsoft.AspNetCore.Authentication.Cookies;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Volo.Abp.AspNetCore.Mvc.UI.Bundling;
using Volo.Abp.AspNetCore.Mvc.UI.Theme.Shared.Bundling;
using Volo.Abp.Authorization.Permissions;
using Volo.Abp.Modularity;

namespace Volo.Abp.AspNetCore.Mvc.UI.Theme.Shared;

[DependsOn(typeof(AbpAspNetCoreMvcModule))]
public class AbpAspNetCoreMvcUiThemeSharedModule : AbpModule
{
    public override void ConfigureServices(ServiceConfigurationContext context)
    {
        // Fixed file lists take the place of the bundle contributors that ABP's shared theme uses.
        Configure<AbpBundlingOptions>(options =>
        {
            options.StyleBundles.Configure(StandardBundles.Styles.Global, bundle => bundle.AddFiles(
                "/libs/bootstrap/css/bootstrap.min.css",
                "/libs/datatables.net-bs5/css/dataTables.bootstrap5.min.css",
                "/libs/select2/css/select2.min.css",
                "/libs/@fortawesome/fontawesome-free/css/all.min.css",
                "/libs/@fortawesome/fontawesome-free/css/v4-shims.min.css"));
            options.ScriptBundles.Configure(StandardBundles.Scripts.Global, bundle => bundle.AddFiles(
                "/libs/jquery/jquery.min.js",
                "/libs/bootstrap/js/bootstrap.bundle.min.js",
                "/libs/datatables.net/js/dataTables.min.js",
                "/libs/datatables.net-bs5/js/dataTables.bootstrap5.min.js",
                "/libs/select2/js/select2.min.js"));
        });

        // Cookie sign-in and permission authorization are registered here; ABP's shared theme
        // module leaves them to the application and the authorization module.
        context.Services.AddAuthentication(CookieAuthenticationDefaults.AuthenticationScheme)
            .AddCookie(options =>
            {
                options.LoginPath = "/Account/Login";
                options.Events.OnRedirectToAccessDenied = redirect =>
                {
                    redirect.Response.StatusCode = StatusCodes.Status403Forbidden;
                    return Task.CompletedTask;
                };
            });
        context.Services.AddAuthorization();
        context.Services.Replace(ServiceDescriptor.Singleton<IAuthorizationPolicyProvider, PermissionPolicyProvider>());
        context.Services.AddSingleton<IAuthorizationHandler, PermissionRequirementHandler>();
    }
}
