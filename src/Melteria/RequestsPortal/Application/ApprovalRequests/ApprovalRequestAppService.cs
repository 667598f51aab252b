/*
 * Reads and changes approval requests and their extensions in RequestsPortalDbContext. Every edit
 * and status move after creation runs through ChangeAsync. It loads the request and, for extension
 * actions, the extension; lets a refuse check turn the change down; sets the status and applies
 * the field changes; then adds one audit entry plus the posted documents and saves once. Results
 * come back through GetAsync, whose MapAsync fills in names from the masterdata lookup services.
 * Not-found and refused moves are returned as failed results with a message.
 */
using AbpExt.FileManagement.Files;
using Melteria.Masterdata.InsuranceProvider;
using Melteria.Masterdata.LocalUser;
using Melteria.Masterdata.Service;
using Melteria.RequestsPortal.EntityFrameworkCore;
using Melteria.Shared.Common;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.Application.Services;
using Volo.Abp.Users;
using static Melteria.RequestsPortal.ApprovalRequests.ApprovalStatusRules;

namespace Melteria.RequestsPortal.ApprovalRequests;

public class ApprovalRequestAppService(RequestsPortalDbContext db, ICurrentUser currentUser, ILocalUserLookupAppService users,
    IInsuranceProviderAppService insuranceProviders, IServiceAppService services) : ApplicationService, IApprovalRequestAppService
{
    /// <summary>
    /// Shared by GetAsync, CreateExtensionAsync and ChangeAsync when the request id has no row.
    /// </summary>
    private const string NotFound = "The approval request was not found.";

    public async Task<ResultDto<List<ApprovalRequestDto>>> GetListAsync(Guid? referringPhysicianId)
    {
        // A null physician id turns the filter off and lists every request, newest request date
        // first.
        var requests = await db.ApprovalRequests
            .Where(x => referringPhysicianId == null || x.ReferringPhysicianId == referringPhysicianId)
            .OrderByDescending(x => x.RequestDate).ToListAsync();
        return ResultDto<List<ApprovalRequestDto>>.Success(await MapAsync(requests));
    }

    /// <summary>
    /// MapAsync works on lists, so the found request is wrapped in a one-item list and its single
    /// mapped item taken back.
    /// </summary>
    public async Task<ResultDto<ApprovalRequestDto>> GetAsync(Guid id) =>
        await db.ApprovalRequests.FindAsync(id) is { } request
            ? ResultDto<ApprovalRequestDto>.Success((await MapAsync([request]))[0])
            : ResultDto<ApprovalRequestDto>.Failure(NotFound);

    public async Task<ResultDto<ApprovalRequestDto>> CreateAsync(CreateApprovalRequestDto input, List<FilesDto> supportingDocuments)
    {
        // New requests always start Pending, and Copy fills every details field from input.
        var request = Copy(input, new ApprovalRequest { Status = ApprovalRequestStatus.Pending });
        // Add comes before Record so that request.Id already holds the key EF Core generates when
        // a Guid-keyed entity is added.
        db.ApprovalRequests.Add(request);
        // The creation entry has no from status and files the posted documents as Supporting, the
        // default kind.
        Record(request.Id, null, "Create", null, request.Status, new() { Documents = supportingDocuments });
        await db.SaveChangesAsync();
        // Reloading through GetAsync returns the request with its masterdata names filled in.
        return await GetAsync(request.Id);
    }

    /// <summary>
    /// There is no target status and no refuse check, so details can be edited in any status. The
    /// audit entry gets no comment and no documents.
    /// </summary>
    public Task<ResultDto<ApprovalRequestDto>> UpdateDetailsAsync(Guid id, UpdateApprovalRequestDetailsDto input) =>
        ChangeAsync(id, "EditDetails", null, new(), (x, _) => Copy(input, x));

    /// <summary>
    /// Sets the status straight to input.Status when CanMove allows it, e.g. Pending to Rejected,
    /// and refuses Rejected to Approved with a message naming both statuses. The four decision
    /// fields are overwritten even when the input leaves them null.
    /// </summary>
    public Task<ResultDto<ApprovalRequestDto>> UpdateAsync(Guid id, UpdateApprovalRequestDto input) =>
        ChangeAsync(id, "EditDecision", input.Status, new(), (x, _) =>
        {
            x.RejectionReason = input.RejectionReason;
            x.DecisionDate = input.DecisionDate;
            x.ExpirationDate = input.ExpirationDate;
            x.Notes = input.Notes;
        }, from => CanMove(from, input.Status) ? null : $"The status cannot change from {from} to {input.Status}.");

    /// <summary>
    /// MoveAsync takes the action's From and To from Moves. A status outside From gives a message
    /// such as "Approve is not allowed while the request is approved.", and extension actions are
    /// logged with "Extension" appended, e.g. ApproveExtension. Here the decision date is the
    /// server's local time, expiration and the two values come from input, and posted files are
    /// stored as Approval documents.
    /// </summary>
    public Task<ResultDto<ApprovalRequestDto>> ApproveAsync(Guid id, ApproveApprovalRequestDto input) =>
        MoveAsync(id, "Approve", input, ApprovalDocumentKind.Approval, (x, _) =>
        {
            x.DecisionDate = DateTime.Now;
            x.ExpirationDate = input.ExpirationDate;
            x.InsuranceValue = input.InsuranceValue;
            x.PatientValue = input.PatientValue;
        });

    /// <summary>
    /// The reason is stored on the request and also leads the audit comment. Posted files are
    /// stored as Rejection documents.
    /// </summary>
    public Task<ResultDto<ApprovalRequestDto>> RejectAsync(Guid id, ApprovalActionDto input) =>
        MoveAsync(id, "Reject", input, ApprovalDocumentKind.Rejection, (x, _) => (x.DecisionDate, x.RejectionReason) = (DateTime.Now, input.Reason));

    /// <summary>
    /// Suspend, unsuspend and cancel change only the status, and their files are stored as
    /// Supporting documents.
    /// </summary>
    public Task<ResultDto<ApprovalRequestDto>> SuspendAsync(Guid id, ApprovalActionDto input) => MoveAsync(id, "Suspend", input);

    public Task<ResultDto<ApprovalRequestDto>> UnsuspendAsync(Guid id, ApprovalActionDto input) => MoveAsync(id, "Unsuspend", input);

    public Task<ResultDto<ApprovalRequestDto>> CancelAsync(Guid id, ApprovalActionDto input) => MoveAsync(id, "Cancel", input);

    /// <summary>
    /// Projected in the query itself, newest entries first, with extension entries included.
    /// </summary>
    public async Task<ResultDto<List<ApprovalAuditLogDto>>> GetAuditLogAsync(Guid id) =>
        ResultDto<List<ApprovalAuditLogDto>>.Success(await db.ApprovalRequestAuditLogs
            .Where(x => x.ApprovalRequestId == id).OrderByDescending(x => x.CreationTime)
            .Select(x => new ApprovalAuditLogDto
            {
                ExtensionId = x.ExtensionId, Action = x.Action, FromStatus = x.FromStatus, ToStatus = x.ToStatus,
                UserName = x.UserName, CreationTime = x.CreationTime, Comment = x.Comment
            }).ToListAsync());

    /// <summary>
    /// Returned oldest first. Only request id and kind are filtered, so documents of the request's
    /// extensions come back too when their kind matches.
    /// </summary>
    public async Task<ResultDto<List<ApprovalDocumentDto>>> GetDocumentsAsync(Guid id, ApprovalDocumentKind kind) =>
        ResultDto<List<ApprovalDocumentDto>>.Success(await db.ApprovalRequestDocuments
            .Where(x => x.ApprovalRequestId == id && x.Kind == kind).OrderBy(x => x.CreationTime)
            .Select(x => new ApprovalDocumentDto
            {
                FileId = x.FileId, FileName = x.FileName, Kind = x.Kind, ExtensionId = x.ExtensionId, CreationTime = x.CreationTime
            }).ToListAsync());

    /// <summary>
    /// The status stays as it is. The audit comment lists the original names, e.g. "scan.pdf,
    /// report.docx", and the files are stored under the given kind with no extension link.
    /// </summary>
    public Task<ResultDto<ApprovalRequestDto>> AddDocumentsAsync(Guid id, ApprovalDocumentKind kind, List<FilesDto> files) =>
        ChangeAsync(id, "AddFiles", null, new() { Comment = string.Join(", ", files.Select(f => f.OriginalName)), Documents = files }, kind: kind);

    public async Task<ResultDto<ApprovalRequestDto>> CreateExtensionAsync(Guid id, CreateApprovalExtensionDto input)
    {
        var request = await db.ApprovalRequests.FindAsync(id);
        // A missing request gives a null status here, which also fails the Approved test; the
        // message then tells the two cases apart.
        if (request?.Status != ApprovalRequestStatus.Approved)
        {
            return ResultDto<ApprovalRequestDto>.Failure(request == null ? NotFound : "An extension can only be asked for on an approved request.");
        }

        // A new extension starts Pending and records the current user as requester.
        var extension = new ApprovalRequestExtension
        {
            ApprovalRequestId = id, ExpirationDate = input.ExpirationDate, Reason = input.Reason, Status = ApprovalRequestStatus.Pending,
            RequestedBy = UserName, CreationTime = DateTime.Now
        };
        db.ApprovalRequestExtensions.Add(extension);
        // Add again comes before Record so that the extension's generated id links the audit entry
        // and its documents, which are stored as Extension documents.
        Record(id, extension.Id, "RequestExtension", null, extension.Status, new() { Documents = input.Documents }, ApprovalDocumentKind.Extension);
        await db.SaveChangesAsync();
        return await GetAsync(id);
    }

    public async Task<ResultDto<List<ApprovalExtensionDto>>> GetExtensionsAsync(Guid id) =>
        ResultDto<List<ApprovalExtensionDto>>.Success(await db.ApprovalRequestExtensions
            .Where(x => x.ApprovalRequestId == id).OrderBy(x => x.CreationTime)
            .Select(x => new ApprovalExtensionDto
            {
                Id = x.Id, ExpirationDate = x.ExpirationDate, Reason = x.Reason, Status = x.Status, RequestedBy = x.RequestedBy, CreationTime = x.CreationTime
            }).ToListAsync());

    /// <summary>
    /// The subject is the extension whenever extensionId is given, so the cast holds. Approving
    /// copies the extension's expiration date onto the request.
    /// </summary>
    public Task<ResultDto<ApprovalRequestDto>> ApproveExtensionAsync(Guid id, Guid extensionId, ApprovalActionDto input) =>
        MoveAsync(id, "Approve", input, apply: (x, extension) => x.ExpirationDate = ((ApprovalRequestExtension)extension).ExpirationDate, extensionId: extensionId);

    /// <summary>
    /// These judge only the extension's own status against Moves; the request's status is not
    /// checked.
    /// </summary>
    public Task<ResultDto<ApprovalRequestDto>> RejectExtensionAsync(Guid id, Guid extensionId, ApprovalActionDto input) =>
        MoveAsync(id, "Reject", input, extensionId: extensionId);

    public Task<ResultDto<ApprovalRequestDto>> CancelExtensionAsync(Guid id, Guid extensionId, ApprovalActionDto input) =>
        MoveAsync(id, "Cancel", input, extensionId: extensionId);

    public Task<ResultDto<ApprovalRequestDto>> SuspendExtensionAsync(Guid id, Guid extensionId, ApprovalActionDto input) =>
        MoveAsync(id, "Suspend", input, extensionId: extensionId);

    public Task<ResultDto<ApprovalRequestDto>> UnsuspendExtensionAsync(Guid id, Guid extensionId, ApprovalActionDto input) =>
        MoveAsync(id, "Unsuspend", input, extensionId: extensionId);

    /// <summary>
    /// Falls back to the login name when the current user has no display name.
    /// </summary>
    private string UserName => currentUser.Name ?? currentUser.UserName;

    /// <summary>
    /// A status move of the request, or of one of its extensions when extensionId is given.
    /// </summary>
    private Task<ResultDto<ApprovalRequestDto>> MoveAsync(Guid id, string action, ApprovalActionDto input,
        ApprovalDocumentKind kind = ApprovalDocumentKind.Supporting, Action<ApprovalRequest, IHasApprovalStatus>? apply = null, Guid? extensionId = null) =>
        ChangeAsync(id, extensionId == null ? action : action + "Extension", Moves[action].To, input, apply, from =>
            Moves[action].From.Contains(from) ? null
                : $"{action} is not allowed while the {(extensionId == null ? "request" : "extension")} is {from.ToString().ToLower()}.", kind, extensionId);

    /// <summary>
    /// Loads the request (and the extension), refuses the change when refuse answers a message for the current status,
    /// else moves the status to "to" (when given), applies the change and records it with its documents.
    /// </summary>
    private async Task<ResultDto<ApprovalRequestDto>> ChangeAsync(Guid id, string action, ApprovalRequestStatus? to, ApprovalActionDto input,
        Action<ApprovalRequest, IHasApprovalStatus>? apply = null, Func<ApprovalRequestStatus, string?>? refuse = null,
        ApprovalDocumentKind kind = ApprovalDocumentKind.Supporting, Guid? extensionId = null)
    {
        // The request is loaded for extension changes too, because apply receives it and GetAsync
        // returns it.
        var request = await db.ApprovalRequests.FindAsync(id);
        // An extension is found only together with its own request id, so the id of another
        // request's extension counts as not found.
        IHasApprovalStatus? subject = extensionId == null ? request
            : await db.ApprovalRequestExtensions.FirstOrDefaultAsync(x => x.Id == extensionId && x.ApprovalRequestId == id);
        if (request == null || subject == null)
        {
            return ResultDto<ApprovalRequestDto>.Failure(extensionId == null ? NotFound : "The extension was not found.");
        }

        // The status before the change, kept for the refuse check and the audit entry.
        var from = subject.Status;
        // A refusal returns before anything is changed or saved.
        if (refuse?.Invoke(from) is { } message)
        {
            return ResultDto<ApprovalRequestDto>.Failure(message);
        }

        // A null target (detail edits, added files) keeps the status, so the audit entry shows the
        // same status as from and to.
        subject.Status = to ?? from;
        // Field changes run after the status is set and receive both the request and the subject
        // being moved.
        apply?.Invoke(request, subject);
        Record(id, extensionId, action, from, subject.Status, input, kind);
        // One save stores the status, field changes, audit entry and documents together.
        await db.SaveChangesAsync();
        return await GetAsync(id);
    }

    /// <summary>
    /// Adds the audit entry of a change and the documents it brought.
    /// </summary>
    private void Record(Guid id, Guid? extensionId, string action, ApprovalRequestStatus? from, ApprovalRequestStatus to,
        ApprovalActionDto input, ApprovalDocumentKind kind = ApprovalDocumentKind.Supporting)
    {
        // One timestamp for the audit entry and all its documents.
        var now = DateTime.Now;
        // The comment joins the non-blank reason and comment with " - ". Reason "Expired" with
        // Comment "see file" gives "Expired - see file", and both blank give an empty comment.
        db.ApprovalRequestAuditLogs.Add(new ApprovalRequestAuditLog
        {
            ApprovalRequestId = id, ExtensionId = extensionId, Action = action, FromStatus = from, ToStatus = to,
            UserName = UserName, CreationTime = now,
            Comment = string.Join(" - ", new[] { input.Reason, input.Comment }.Where(s => !string.IsNullOrWhiteSpace(s)))
        });
        // One document row per posted file, keeping the file's id and original name.
        db.ApprovalRequestDocuments.AddRange(input.Documents.Select(f => new ApprovalRequestDocument
        {
            ApprovalRequestId = id, ExtensionId = extensionId, Kind = kind, FileId = f.Id, FileName = f.OriginalName, CreationTime = now
        }));
    }

    /// <summary>
    /// Serves both create and detail edits, since CreateApprovalRequestDto derives from the details
    /// DTO. Only service ids are kept; names are looked up again when mapping. Returns x so
    /// CreateAsync can build and fill the entity in one expression.
    /// </summary>
    private static ApprovalRequest Copy(UpdateApprovalRequestDetailsDto input, ApprovalRequest x)
    {
        x.PatientName = input.PatientName;
        x.PatientId = input.PatientId;
        x.PatientMobileNumber = input.PatientMobileNumber;
        x.InsuranceProviderId = input.InsuranceProviderId;
        x.PolicyNumber = input.PolicyNumber;
        x.ReferringPhysicianId = input.ReferringPhysicianId;
        x.VisitType = input.VisitType;
        x.Priority = input.Priority;
        x.RequestDate = input.RequestDate;
        x.Notes = input.Notes;
        x.ServiceIds = input.Services.Select(s => s.ServiceId).ToList();
        return x;
    }

    private async Task<List<ApprovalRequestDto>> MapAsync(List<ApprovalRequest> requests)
    {
        // Builds one id-to-name table from users, insurance providers and services. DistinctBy
        // keeps the first entry of a repeated id, so ToDictionary does not throw on a duplicate
        // key.
        var names = (await users.GetLocalUsersSelectTwoListAsync()).Value
            .Concat((await insuranceProviders.GetInsuranceProvidersSelectTwoListAsync()).Value)
            .Concat((await services.GetServicesSelectTwoListAsync()).Value)
            .DistinctBy(x => x.Id).ToDictionary(x => x.Id, x => x.Text);
        // Ids missing from the table map to null names.
        return requests.Select(x => new ApprovalRequestDto
        {
            Id = x.Id, PatientName = x.PatientName, PatientId = x.PatientId, PatientMobileNumber = x.PatientMobileNumber,
            InsuranceProviderId = x.InsuranceProviderId, InsuranceProviderName = names.GetValueOrDefault(x.InsuranceProviderId),
            PolicyNumber = x.PolicyNumber, ReferringPhysicianId = x.ReferringPhysicianId,
            ReferringPhysicianName = names.GetValueOrDefault(x.ReferringPhysicianId), VisitType = x.VisitType, Priority = x.Priority,
            RequestDate = x.RequestDate, Notes = x.Notes, Status = x.Status, RejectionReason = x.RejectionReason,
            DecisionDate = x.DecisionDate, ExpirationDate = x.ExpirationDate, InsuranceValue = x.InsuranceValue, PatientValue = x.PatientValue,
            Services = x.ServiceIds.Select(s => new ServiceSelectionDto { ServiceId = s, ServiceName = names.GetValueOrDefault(s) }).ToList()
        }).ToList();
    }
}
