using System.ComponentModel.DataAnnotations;
using Melteria.Masterdata.Enums;
using Melteria.Masterdata.PagedResultToSelectTwo;
using Volo.Abp.Application.Dtos;

namespace Melteria.RequestsPortal.Requests;

public class RequestDto : EntityDto<Guid>
{
    public string Title { get; set; }
    public Priority? Priority { get; set; }
    public string Description { get; set; }
    public RequestTypeEnum? RequestType { get; set; }
    public SelectTwoDto<Guid> Branch { get; set; } = new();
    public SelectTwoDto<Guid> Requester { get; set; } = new();

    /// <summary>
    /// The handler types the request went through, the current one first.
    /// </summary>
    public List<RequestHandlerDto> Handlers { get; set; } = new();
    public List<AttachmentValueObjectDto> AttachedFiles { get; set; } = new();
    public int? Rating { get; set; }
    public string RatingComment { get; set; }
    public DateTime CreationTime { get; set; }
}

/// <summary>
/// A handler of a request: RequestId is the id of the handler type (a masterdata request type).
/// </summary>
public class RequestHandlerDto
{
    public Guid RequestId { get; set; }
    public string Name { get; set; }
    public Guid? HandlerId { get; set; }
    public string HandlerName { get; set; }
}

public class AttachmentValueObjectDto
{
    public Guid Id { get; set; }
    public string Name { get; set; }
}

public class CreateUpdateRequestDto
{
    [Required]
    public string Title { get; set; }
    public Priority? Priority { get; set; }
    public string? Description { get; set; }
    [Required, Display(Name = "Request type")]
    public RequestTypeEnum? RequestType { get; set; }
    [Required, Display(Name = "Branch")]
    public Guid? BranchId { get; set; }
    public Guid? RequesterId { get; set; }
    public Guid? RequestTypeHandlerId { get; set; }
    public Guid? HandlerId { get; set; }
    public Guid? FileId { get; set; }
    public string? FileName { get; set; }
}

/// <summary>
/// An entry of a request's log or one of its comments.
/// </summary>
public class RequestEntryDto
{
    public string? UserName { get; set; }
    public DateTime Time { get; set; }
    public string Text { get; set; }
}
