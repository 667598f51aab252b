/*
 * Serves the request types held in the masterdata store, each with its handlers, one page at a
 * time in a successful result. Paging runs in memory over the store's list in its stored order.
 */
using Melteria.Masterdata.PagedResultToSelectTwo;
using Melteria.Shared.Common;
using Volo.Abp.Application.Dtos;
using Volo.Abp.Application.Services;

namespace Melteria.Masterdata.RequestPortal;

/// <summary>
/// A request type, which is also the handler type of a request, with the users who handle it.
/// </summary>
public class RequestTypeDto : EntityDto<Guid>
{
    public string Name { get; set; }
    public List<SelectTwoDto<Guid>> Handlers { get; set; } = new();
}

public class RequestTypeGetListDto : PagedAndSortedResultRequestDto
{
}

public interface IRequestTypeAppService : IApplicationService
{
    Task<ResultDto<PagedResultDto<RequestTypeDto>>> GetListAsync(RequestTypeGetListDto input);
}

public class RequestTypeAppService(MasterdataStore store) : ApplicationService, IRequestTypeAppService
{
    public Task<ResultDto<PagedResultDto<RequestTypeDto>>> GetListAsync(RequestTypeGetListDto input)
    {
        var all = store.Data.RequestTypes;
        // Example: with 12 types, SkipCount 10 and MaxResultCount 10 give a page of 2 while the
        // total count stays 12. A skip past the end gives an empty page.
        var page = all.Skip(input.SkipCount).Take(input.MaxResultCount).ToList();
        return Task.FromResult(ResultDto<PagedResultDto<RequestTypeDto>>.Success(new PagedResultDto<RequestTypeDto>(all.Count, page)));
    }
}
