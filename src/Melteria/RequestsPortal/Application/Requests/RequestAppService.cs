/*
 * Serves requests from the RequestsPortal database as DTOs. Their branch, user and handler-type
 * names come from three lookup services that are fetched on each call. Every write, creation
 * included, runs through ChangeAsync. It describes the request as label-text pairs before and
 * after the given mutation, then logs the action with each label that differs, and saves once.
 * Comments and log lines share the Entries collection and are split by IsComment, and the handler
 * with the latest Time is the current one.
 */
using Melteria.Masterdata.Branch;
using Melteria.Masterdata.Enums;
using Melteria.Masterdata.LocalUser;
using Melteria.Masterdata.PagedResultToSelectTwo;
using Melteria.Masterdata.RequestPortal;
using Melteria.RequestsPortal.EntityFrameworkCore;
using Melteria.Shared.Common;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.Application.Services;
using Volo.Abp.Users;

namespace Melteria.RequestsPortal.Requests;

/// <summary>
/// Requests with their handlers, attachments, comments and log; every change logs who changed what, when.
/// Masterdata names come from the lookups.
/// </summary>
public class RequestAppService(
    RequestsPortalDbContext db,
    ICurrentUser currentUser,
    IBranchAppService branchAppService,
    ILocalUserLookupAppService localUserLookupAppService,
    IRequestTypeAppService requestTypeAppService) : ApplicationService, IRequestAppService
{
    private const string NotFound = "The request was not found.";

    public async Task<ResultDto<RequestDto>> GetAsync(Guid id)
    {
        var request = await FindAsync(id);
        return request == null ? ResultDto<RequestDto>.Failure(NotFound) : ResultDto<RequestDto>.Success(Map(request, await LookupsAsync()));
    }

    public async Task<ResultDto<List<RequestDto>>> GetListAsync(Guid? branchId, Guid? requesterId)
    {
        // A null filter leaves that column unrestricted, so passing both as null returns every
        // request, newest first.
        var requests = await db.Requests
            .Where(r => (branchId == null || r.BranchId == branchId) && (requesterId == null || r.RequesterId == requesterId))
            .OrderByDescending(r => r.CreationTime)
            .ToListAsync();
        var lookups = await LookupsAsync();
        return ResultDto<List<RequestDto>>.Success(requests.Select(r => Map(r, lookups)).ToList());
    }

    /// <summary>
    /// A null id makes ChangeAsync add a fresh request whose before-description is all nulls, so
    /// the log lists every field the input sets, each without an arrow.
    /// </summary>
    public Task<ResultDto<RequestDto>> CreateAsync(CreateUpdateRequestDto input) => ChangeAsync(null, "Created", r => Apply(r, input));

    public Task<ResultDto<RequestDto>> UpdateAsync(Guid id, CreateUpdateRequestDto input) => ChangeAsync(id, "Edited", r => Apply(r, input));

    /// <summary>
    /// Removes every attachment with that file id; when none matches, the action is still logged
    /// and saved.
    /// </summary>
    public Task<ResultDto<RequestDto>> DeleteAttachmentAsync(Guid id, Guid fileId) =>
        ChangeAsync(id, "Attachment deleted", r => r.Attachments.RemoveAll(a => a.FileId == fileId));

    public Task<ResultDto<RequestDto>> UpdatePriorityAsync(Guid id, Priority? priority) =>
        ChangeAsync(id, "Priority changed", r => r.Priority = priority);

    /// <summary>
    /// An empty handler type is refused before the request is even loaded, so nothing is logged or
    /// saved.
    /// </summary>
    public async Task<ResultDto<RequestDto>> EscalateAsync(Guid id, Guid handlerTypeId, Guid? handlerId) =>
        handlerTypeId == Guid.Empty
            ? ResultDto<RequestDto>.Failure("Choose the handler type to escalate to.")
            : await ChangeAsync(id, "Escalated", r => SetHandler(r, handlerTypeId, handlerId));

    public Task<ResultDto<RequestDto>> RateAsync(Guid id, int? rating, string? comment) =>
        ChangeAsync(id, "Rated", r =>
        {
            // The stored comment is read before the overwrite so that a comment entry is added
            // only for a non-blank comment that differs: rating twice with "ok" adds one comment,
            // not two.
            var storedComment = r.RatingComment;
            (r.Rating, r.RatingComment) = (rating, comment);
            if (!string.IsNullOrWhiteSpace(comment) && comment != storedComment)
            {
                r.Entries.Add(Entry(comment, true));
            }
        });

    public Task<ResultDto<List<RequestEntryDto>>> GetCommentsAsync(Guid id) => EntriesAsync(id, true);

    public Task<ResultDto<List<RequestEntryDto>>> GetLogAsync(Guid id) => EntriesAsync(id, false);

    private async Task<ResultDto<List<RequestEntryDto>>> EntriesAsync(Guid id, bool comments)
    {
        var request = await FindAsync(id);
        return request == null
            ? ResultDto<List<RequestEntryDto>>.Failure(NotFound)
            : ResultDto<List<RequestEntryDto>>.Success(request.Entries.Where(e => e.IsComment == comments).OrderBy(e => e.Time)
                .Select(e => new RequestEntryDto { UserName = e.UserName, Time = e.Time, Text = e.Text }).ToList());
    }

    /// <summary>
    /// Changes the request (a new one when id is null) and logs the action with each value it changed.
    /// </summary>
    private async Task<ResultDto<RequestDto>> ChangeAsync(Guid? id, string action, Action<Request> change)
    {
        // A new request is tracked by Add with its id and creation time already set; an unknown id
        // yields null and fails before any change or save.
        var request = id == null ? db.Requests.Add(new Request { Id = Guid.NewGuid(), CreationTime = DateTime.Now }).Entity : await FindAsync(id.Value);
        if (request == null)
        {
            return ResultDto<RequestDto>.Failure(NotFound);
        }

        var lookups = await LookupsAsync();
        // Both snapshots reuse one lookup set and compare display texts, not ids, so a switch
        // between two ids whose names match, or that both resolve to no name, logs nothing.
        var before = Describe(Map(request, lookups));
        change(request);
        // Each label whose text differs yields one line: Title "A" to "B" gives "Title: A → B",
        // Priority null to High gives "Priority: High", and a cleared Description gives
        // "Description: old → -".
        var changes = Describe(Map(request, lookups)).Where(d => d.Value != before[d.Key])
            .Select(d => $"{d.Key}: {(before[d.Key] == null ? "" : before[d.Key] + " → ")}{d.Value ?? "-"}");
        // The entry is written even when no field changed, and then holds only the action line;
        // one SaveChangesAsync stores the change and its log together.
        request.Entries.Add(Entry(string.Join("\n", changes.Prepend(action)), false));
        await db.SaveChangesAsync();
        return ResultDto<RequestDto>.Success(Map(request, lookups));
    }

    /// <summary>
    /// All six fields are overwritten, with nulls too, while handlers and attachments are only ever
    /// added, so an update never drops an existing attachment or handler.
    /// </summary>
    private static void Apply(Request r, CreateUpdateRequestDto input)
    {
        (r.Title, r.Priority, r.Description, r.RequestType, r.BranchId, r.RequesterId) =
            (input.Title, input.Priority, input.Description, input.RequestType, input.BranchId, input.RequesterId);
        if (input.RequestTypeHandlerId != null)
        {
            SetHandler(r, input.RequestTypeHandlerId.Value, input.HandlerId);
        }
        if (input.FileId != null)
        {
            r.Attachments.Add(new RequestAttachment { FileId = input.FileId.Value, Name = input.FileName });
        }
    }

    /// <summary>
    /// A handler type or handler other than the current one becomes the current handler.
    /// </summary>
    private static void SetHandler(Request r, Guid handlerTypeId, Guid? handlerId)
    {
        // With no handlers, MaxBy gives null and the first test is true, which also guarantees
        // current is non-null whenever the second test runs; repeating the current pair adds no
        // row, though the action is still logged.
        var current = r.Handlers.MaxBy(h => h.Time);
        if (current?.HandlerTypeId != handlerTypeId || current.HandlerId != handlerId)
        {
            r.Handlers.Add(new RequestHandler { HandlerTypeId = handlerTypeId, HandlerId = handlerId, Time = DateTime.Now });
        }
    }

    private RequestEntry Entry(string text, bool isComment) =>
        new() { IsComment = isComment, UserName = currentUser.Name ?? currentUser.UserName, Time = DateTime.Now, Text = text };

    private Task<Request?> FindAsync(Guid id) => db.Requests.FirstOrDefaultAsync(r => r.Id == id);

    private record Lookups(List<SelectTwoDto<Guid>> Branches, List<SelectTwoDto<Guid>> Users, IReadOnlyList<RequestTypeDto> Types);

    private async Task<Lookups> LookupsAsync() => new(
        (await branchAppService.GetBranchesSelectTwoListAsync()).Value,
        (await localUserLookupAppService.GetLocalUsersSelectTwoListAsync()).Value,
        (await requestTypeAppService.GetListAsync(new RequestTypeGetListDto())).Value.Items);

    private static SelectTwoDto<Guid> Select(List<SelectTwoDto<Guid>> list, Guid? id) =>
        new() { Id = id ?? Guid.Empty, Text = list.FirstOrDefault(x => x.Id == id)?.Text };

    /// <summary>
    /// Handlers are listed newest first, so the first one is the current handler that Describe
    /// reports; each handler DTO's RequestId is filled with its HandlerTypeId.
    /// </summary>
    private static RequestDto Map(Request r, Lookups l) => new()
    {
        Id = r.Id,
        Title = r.Title,
        Priority = r.Priority,
        Description = r.Description,
        RequestType = r.RequestType,
        Branch = Select(l.Branches, r.BranchId),
        Requester = Select(l.Users, r.RequesterId),
        Handlers = r.Handlers.OrderByDescending(h => h.Time).Select(h => new RequestHandlerDto
        {
            RequestId = h.HandlerTypeId,
            Name = l.Types.FirstOrDefault(t => t.Id == h.HandlerTypeId)?.Name,
            HandlerId = h.HandlerId,
            HandlerName = Select(l.Users, h.HandlerId).Text
        }).ToList(),
        AttachedFiles = r.Attachments.Select(a => new AttachmentValueObjectDto { Id = a.FileId, Name = a.Name }).ToList(),
        Rating = r.Rating,
        RatingComment = r.RatingComment,
        CreationTime = r.CreationTime
    };

    /// <summary>
    /// The labels become the log's field names; rating comment and creation time are absent, so
    /// edits to them add no changed line.
    /// </summary>
    private static Dictionary<string, string?> Describe(RequestDto r) => new()
    {
        ["Title"] = r.Title,
        ["Priority"] = r.Priority?.ToString(),
        ["Description"] = r.Description,
        ["Request type"] = r.RequestType?.ToString(),
        ["Branch"] = r.Branch.Text,
        ["Requester"] = r.Requester.Text,
        ["Handler type"] = r.Handlers.FirstOrDefault()?.Name,
        ["Handler"] = r.Handlers.FirstOrDefault()?.HandlerName,
        ["Rating"] = r.Rating?.ToString(),
        ["Attachments"] = r.AttachedFiles.Count == 0 ? null : string.Join(", ", r.AttachedFiles.Select(a => a.Name))
    };
}
