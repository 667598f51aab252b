// Stand-in for ABP's Volo.Abp.AspNetCore.Mvc module (package not served).
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ModelBinding.Metadata;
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
        // Only Razor Pages are added, unlike ABP's module, which also sets up MVC controllers and
        // its conventional API controllers.
        var mvc = services.AddRazorPages().AddDataAnnotationsLocalization(options =>
        {
            options.DataAnnotationLocalizerProvider = (type, factory) =>
                localizationOptions.AssemblyResources.TryGetValue(type.Assembly, out var resourceType)
                    ? factory.Create(resourceType)
                    : factory.Create(type);
        });
        services.AddOptions<MvcOptions>().Configure<IStringLocalizerFactory>((options, factory) =>
            options.ModelMetadataDetailsProviders.Add(new ResourceDisplayNameProvider(localizationOptions, factory)));
        mvc.AddApplicationPartIfNotExists(typeof(AbpAspNetCoreMvcModule).Assembly);
        services.ExecutePreConfiguredActions(mvc);
    }
}

/// <summary>
/// Names a property of a type from a registered assembly, which has no display name of its own, by the
/// resource's text for the property's name, where the resource has that key.
/// </summary>
public class ResourceDisplayNameProvider : IDisplayMetadataProvider
{
    private readonly AbpMvcDataAnnotationsLocalizationOptions _options;
    private readonly IStringLocalizerFactory _factory;

    public ResourceDisplayNameProvider(AbpMvcDataAnnotationsLocalizationOptions options, IStringLocalizerFactory factory)
    {
        _options = options;
        _factory = factory;
    }

    public void CreateDisplayMetadata(DisplayMetadataProviderContext context)
    {
        var name = context.Key.Name;
        if (name == null || context.Key.ContainerType == null
            || context.Attributes.Any(a => a is DisplayAttribute || a is DisplayNameAttribute)
            || !_options.AssemblyResources.TryGetValue(context.Key.ContainerType.Assembly, out var resourceType))
        {
            return;
        }

        var localizer = _factory.Create(resourceType);
        if (!localizer[name].ResourceNotFound)
        {
            context.DisplayMetadata.DisplayName = () => localizer[name];
        }
    }
}
