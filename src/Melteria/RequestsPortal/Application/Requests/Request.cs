/*
 * Ticket entity whose handlers, attachments and entries are EF Core owned types, so they live and
 * load with the request. Priority, type, branch, requester and rating are all optional.
 */
using Melteria.Masterdata.Enums;
using Microsoft.EntityFrameworkCore;

namespace Melteria.RequestsPortal.Requests;

/// <summary>
/// A request (ticket); branch, requester, handler types and handlers are masterdata ids.
/// </summary>
public class Request
{
    public Guid Id { get; set; }
    public string Title { get; set; }
    public Priority? Priority { get; set; }
    public string? Description { get; set; }
    public RequestTypeEnum? RequestType { get; set; }
    public Guid? BranchId { get; set; }
    public Guid? RequesterId { get; set; }
    public int? Rating { get; set; }
    public string? RatingComment { get; set; }
    public DateTime CreationTime { get; set; }
    public List<RequestHandler> Handlers { get; set; } = new();
    public List<RequestAttachment> Attachments { get; set; } = new();

    /// <summary>
    /// The log of the request and its comments.
    /// </summary>
    public List<RequestEntry> Entries { get; set; } = new();
}

/// <summary>
/// Each handler row holds a handler type and, optionally, a specific handler, with a time.
/// </summary>
[Owned]
public class RequestHandler
{
    public Guid Id { get; set; }
    public Guid HandlerTypeId { get; set; }
    public Guid? HandlerId { get; set; }
    public DateTime Time { get; set; }
}

[Owned]
public class RequestAttachment
{
    public Guid Id { get; set; }
    public Guid FileId { get; set; }
    public string Name { get; set; }
}

[Owned]
public class RequestEntry
{
    public Guid Id { get; set; }
    /// <summary>
    /// True for comments and false for log entries within Request.Entries.
    /// </summary>
    public bool IsComment { get; set; }
    public string? UserName { get; set; }
    public DateTime Time { get; set; }
    public string Text { get; set; }
}
