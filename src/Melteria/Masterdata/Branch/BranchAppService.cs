/*
 * Returns the branch list from the shared masterdata store as select options in a successful
 * result. Nothing is queried, so the call completes synchronously.
 */
using Melteria.Masterdata.PagedResultToSelectTwo;
using Melteria.Shared.Common;
using Volo.Abp.Application.Services;

namespace Melteria.Masterdata.Branch;

public interface IBranchAppService : IApplicationService
{
    Task<ResultDto<List<SelectTwoDto<Guid>>>> GetBranchesSelectTwoListAsync();
}

public class BranchAppService(MasterdataStore store) : ApplicationService, IBranchAppService
{
    public Task<ResultDto<List<SelectTwoDto<Guid>>>> GetBranchesSelectTwoListAsync()
        => Task.FromResult(ResultDto<List<SelectTwoDto<Guid>>>.Success(store.Data.Branches));
}
