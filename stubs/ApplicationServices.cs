// Stand-in for ABP's Volo.Abp.Application.Services base types (package not served).
using Volo.Abp.DependencyInjection;

namespace Volo.Abp.Application.Services;

public interface IApplicationService
{
}

public abstract class ApplicationService : IApplicationService, ITransientDependency
{
}
