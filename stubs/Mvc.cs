// Stand-in for ABP's Volo.Abp.AspNetCore.Mvc module (package not served).
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Localization;
using Volo.Abp.AspNetCore.Mvc.Localization;
using Volo.Abp.Localization;
using Volo.Abp.Modularity;

namespace Volo.Abp.AspNetCore.Mvc;

public class AbpAspNetCoreMvcModule : AbpModule
{
    public override void ConfigureServices(ServiceConfigurationContext context)
    {
        var services = context.Services;
        services.AddHttpContextAccessor();
        services.AddLocalization();
        services.Replace(ServiceDescriptor.Singleton<IStringLocalizerFactory, JsonStringLocalizerFactory>());

        var localizationOptions = services.ExecutePreConfiguredActions<AbpMvcDataAnnotationsLocalizationOptions>();
        var mvc = services.AddRazorPages().AddDataAnnotationsLocalization(options =>
        {
            options.DataAnnotationLocalizerProvider = (type, factory) =>
                localizationOptions.AssemblyResources.TryGetValue(type.Assembly, out var resourceType)
                    ? factory.Create(resourceType)
                    : factory.Create(type);
        });
        mvc.AddApplicationPartIfNotExists(typeof(AbpAspNetCoreMvcModule).Assembly);
        services.ExecutePreConfiguredActions(mvc);
    }
}
