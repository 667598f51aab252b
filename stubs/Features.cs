// Stand-in for ABP's Volo.Abp.Features feature checker (package not served).
using Volo.Abp.DependencyInjection;

namespace Volo.Abp.Features;

public interface IFeatureChecker
{
}

public class FeatureChecker : IFeatureChecker, ITransientDependency
{
}
