using Melteria.Shared.Common;
using Volo.Abp.Application.Services;

namespace Melteria.RequestsPortal.Requests;

public interface IRequestAppService : IApplicationService
{
    Task<ResultDto<RequestDto>> GetAsync(Guid id);
}
