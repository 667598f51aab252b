/*
 * Returns the services held in the masterdata store as select options in a successful result.
 * Approval request mapping uses them to name selected services.
 */
using Melteria.Masterdata.PagedResultToSelectTwo;
using Melteria.Shared.Common;
using Volo.Abp.Application.Services;

namespace Melteria.Masterdata.Service;

public interface IServiceAppService : IApplicationService
{
    Task<ResultDto<List<SelectTwoDto<Guid>>>> GetServicesSelectTwoListAsync();
}

public class ServiceAppService(MasterdataStore store) : ApplicationService, IServiceAppService
{
    public Task<ResultDto<List<SelectTwoDto<Guid>>>> GetServicesSelectTwoListAsync()
        => Task.FromResult(ResultDto<List<SelectTwoDto<Guid>>>.Success(store.Data.Services));
}
