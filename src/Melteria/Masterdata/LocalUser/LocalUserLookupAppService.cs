/*
 * Returns the local users from the shared masterdata store as select options in a successful
 * result. Approval request mapping uses them to name referring physicians.
 */
using Melteria.Masterdata.PagedResultToSelectTwo;
using Melteria.Shared.Common;
using Volo.Abp.Application.Services;

namespace Melteria.Masterdata.LocalUser;

public interface ILocalUserLookupAppService : IApplicationService
{
    Task<ResultDto<List<SelectTwoDto<Guid>>>> GetLocalUsersSelectTwoListAsync();
}

public class LocalUserLookupAppService(MasterdataStore store) : ApplicationService, ILocalUserLookupAppService
{
    public Task<ResultDto<List<SelectTwoDto<Guid>>>> GetLocalUsersSelectTwoListAsync()
        => Task.FromResult(ResultDto<List<SelectTwoDto<Guid>>>.Success(store.Data.LocalUsers));
}
