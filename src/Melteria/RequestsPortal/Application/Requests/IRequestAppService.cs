/*
 * Contract for tickets: reading one or a list filtered by branch and requester, and creating and
 * updating them. Separate calls delete attachments, set priority, escalate to a handler type,
 * rate, and read comments and the log. Every call returns a result DTO, and the changing calls
 * return a RequestDto.
 */
using Melteria.Masterdata.Enums;
using Melteria.Shared.Common;
using Volo.Abp.Application.Services;

namespace Melteria.RequestsPortal.Requests;

public interface IRequestAppService : IApplicationService
{
    Task<ResultDto<RequestDto>> GetAsync(Guid id);

    Task<ResultDto<List<RequestDto>>> GetListAsync(Guid? branchId, Guid? requesterId);

    Task<ResultDto<RequestDto>> CreateAsync(CreateUpdateRequestDto input);

    Task<ResultDto<RequestDto>> UpdateAsync(Guid id, CreateUpdateRequestDto input);

    Task<ResultDto<RequestDto>> DeleteAttachmentAsync(Guid id, Guid fileId);

    /// <summary>
    /// A nullable priority allows passing no priority.
    /// </summary>
    Task<ResultDto<RequestDto>> UpdatePriorityAsync(Guid id, Priority? priority);

    Task<ResultDto<RequestDto>> EscalateAsync(Guid id, Guid handlerTypeId, Guid? handlerId);

    Task<ResultDto<RequestDto>> RateAsync(Guid id, int? rating, string? comment);

    /// <summary>
    /// Comments and log entries share the RequestEntryDto shape.
    /// </summary>
    Task<ResultDto<List<RequestEntryDto>>> GetCommentsAsync(Guid id);

    Task<ResultDto<List<RequestEntryDto>>> GetLogAsync(Guid id);
}
