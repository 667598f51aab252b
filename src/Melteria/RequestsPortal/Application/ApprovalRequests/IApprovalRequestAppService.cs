using Melteria.Shared.Common;
using Volo.Abp.Application.Services;

namespace Melteria.RequestsPortal.ApprovalRequests;

public interface IApprovalRequestAppService : IApplicationService
{
    Task<ResultDto<ApprovalRequestDto>> GetAsync(Guid id);

    Task<ResultDto<ApprovalRequestDto>> UpdateAsync(Guid id, UpdateApprovalRequestDto input);
}
