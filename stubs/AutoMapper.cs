// Stand-in for ABP's Volo.Abp.AutoMapper module and options; they only record what they are given (package not served).
using System.Reflection;
using Volo.Abp.Modularity;

namespace Volo.Abp.AutoMapper;

public class AbpAutoMapperModule : AbpModule
{
}

public class AbpAutoMapperOptions
{
    public List<(Assembly Assembly, bool Validate)> Maps { get; } = new();
    public List<Type> ObjectMapperContexts { get; } = new();

    public void AddMaps<TModule>(bool validate = false)
    {
        Maps.Add((typeof(TModule).Assembly, validate));
    }
}
