/*
 * Returns the insurance providers held in the shared masterdata store as select options in a
 * successful result. Approval request mapping uses them to name providers.
 */
using Melteria.Masterdata.PagedResultToSelectTwo;
using Melteria.Shared.Common;
using Volo.Abp.Application.Services;

namespace Melteria.Masterdata.InsuranceProvider;

public interface IInsuranceProviderAppService : IApplicationService
{
    Task<ResultDto<List<SelectTwoDto<Guid>>>> GetInsuranceProvidersSelectTwoListAsync();
}

public class InsuranceProviderAppService(MasterdataStore store) : ApplicationService, IInsuranceProviderAppService
{
    public Task<ResultDto<List<SelectTwoDto<Guid>>>> GetInsuranceProvidersSelectTwoListAsync()
        => Task.FromResult(ResultDto<List<SelectTwoDto<Guid>>>.Success(store.Data.InsuranceProviders));
}
