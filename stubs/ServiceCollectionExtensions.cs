// Stand-in for ABP's MVC application part and AutoMapper object mapper registration extensions (packages not served).
using System.Reflection;
using Microsoft.AspNetCore.Mvc.ApplicationParts;
using Volo.Abp.AutoMapper;

namespace Microsoft.Extensions.DependencyInjection;

public static class AbpStandInServiceCollectionExtensions
{
    public static IMvcBuilder AddApplicationPartIfNotExists(this IMvcBuilder builder, Assembly assembly)
    {
        var parts = builder.PartManager.ApplicationParts;
        foreach (var part in ApplicationPartFactory.GetApplicationPartFactory(assembly).GetApplicationParts(assembly))
        {
            if (!parts.Any(p => p.GetType() == part.GetType() && p.Name == part.Name))
            {
                parts.Add(part);
            }
        }

        return builder;
    }

    /// <summary>
    /// Only adds the context type to options; ABP registers an AutoMapper mapping provider for
    /// TContext.
    /// </summary>
    public static IServiceCollection AddAutoMapperObjectMapper<TContext>(this IServiceCollection services)
    {
        services.Configure<AbpAutoMapperOptions>(options => options.ObjectMapperContexts.Add(typeof(TContext)));
        return services;
    }
}
