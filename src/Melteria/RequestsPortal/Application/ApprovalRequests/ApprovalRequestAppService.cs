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
    public async Task<ResultDto<List<ApprovalRequestDto>>> GetListAsync(Guid? referringPhysicianId)
    {
        var requests = await db.ApprovalRequests
            .Where(x => referringPhysicianId == null || x.ReferringPhysicianId == referringPhysicianId)
            .OrderByDescending(x => x.RequestDate).ToListAsync();
        return ResultDto<List<ApprovalRequestDto>>.Success(await MapAsync(requests));
    }

    public async Task<ResultDto<ApprovalRequestDto>> GetAsync(Guid id) =>
        await db.ApprovalRequests.FindAsync(id) is { } request
            ? ResultDto<ApprovalRequestDto>.Success((await MapAsync([request]))[0])
            : ResultDto<ApprovalRequestDto>.Failure("The approval request was not found.");

    public async Task<ResultDto<ApprovalRequestDto>> CreateAsync(CreateApprovalRequestDto input, List<FilesDto> supportingDocuments)
    {
        var request = Copy(input, new ApprovalRequest { Status = ApprovalRequestStatus.Pending });
        db.ApprovalRequests.Add(request);
        Record(request.Id, null, "Create", null, request.Status, new() { Documents = supportingDocuments });
        await db.SaveChangesAsync();
        return await GetAsync(request.Id);
    }

    public Task<ResultDto<ApprovalRequestDto>> UpdateDetailsAsync(Guid id, UpdateApprovalRequestDetailsDto input) =>
        ChangeAsync(id, "EditDetails", new(), x => Copy(input, x));

    public Task<ResultDto<ApprovalRequestDto>> UpdateAsync(Guid id, UpdateApprovalRequestDto input) =>
        ChangeAsync(id, "EditDecision", new(), x =>
        {
            x.Status = input.Status;
            x.RejectionReason = input.RejectionReason;
            x.DecisionDate = input.DecisionDate;
            x.ExpirationDate = input.ExpirationDate;
            x.Notes = input.Notes;
        }, from => CanMove(from, input.Status) ? null : $"The status cannot change from {from} to {input.Status}.");

    public Task<ResultDto<ApprovalRequestDto>> ApproveAsync(Guid id, ApproveApprovalRequestDto input) =>
        MoveAsync(id, "Approve", input, ApprovalDocumentKind.Approval, x =>
        {
            x.DecisionDate = DateTime.Now;
            x.ExpirationDate = input.ExpirationDate;
            x.InsuranceValue = input.InsuranceValue;
            x.PatientValue = input.PatientValue;
        });

    public Task<ResultDto<ApprovalRequestDto>> RejectAsync(Guid id, ApprovalActionDto input) =>
        MoveAsync(id, "Reject", input, ApprovalDocumentKind.Rejection, x => (x.DecisionDate, x.RejectionReason) = (DateTime.Now, input.Reason));

    public Task<ResultDto<ApprovalRequestDto>> SuspendAsync(Guid id, ApprovalActionDto input) => MoveAsync(id, "Suspend", input);

    public Task<ResultDto<ApprovalRequestDto>> UnsuspendAsync(Guid id, ApprovalActionDto input) => MoveAsync(id, "Unsuspend", input);

    public Task<ResultDto<ApprovalRequestDto>> CancelAsync(Guid id, ApprovalActionDto input) => MoveAsync(id, "Cancel", input);

    public async Task<ResultDto<List<ApprovalAuditLogDto>>> GetAuditLogAsync(Guid id) =>
        ResultDto<List<ApprovalAuditLogDto>>.Success(await db.ApprovalRequestAuditLogs
            .Where(x => x.ApprovalRequestId == id).OrderByDescending(x => x.CreationTime)
            .Select(x => new ApprovalAuditLogDto
            {
                ExtensionId = x.ExtensionId, Action = x.Action, FromStatus = x.FromStatus, ToStatus = x.ToStatus,
                UserName = x.UserName, CreationTime = x.CreationTime, Comment = x.Comment
            }).ToListAsync());

    public async Task<ResultDto<List<ApprovalDocumentDto>>> GetDocumentsAsync(Guid id, ApprovalDocumentKind kind) =>
        ResultDto<List<ApprovalDocumentDto>>.Success(await db.ApprovalRequestDocuments
            .Where(x => x.ApprovalRequestId == id && x.Kind == kind).OrderBy(x => x.CreationTime)
            .Select(x => new ApprovalDocumentDto
            {
                FileId = x.FileId, FileName = x.FileName, Kind = x.Kind, ExtensionId = x.ExtensionId, CreationTime = x.CreationTime
            }).ToListAsync());

    public Task<ResultDto<ApprovalRequestDto>> AddDocumentsAsync(Guid id, ApprovalDocumentKind kind, List<FilesDto> files) =>
        ChangeAsync(id, "AddFiles", new() { Comment = string.Join(", ", files.Select(f => f.OriginalName)), Documents = files }, _ => { }, kind: kind);

    private Task<ResultDto<ApprovalRequestDto>> MoveAsync(Guid id, string action, ApprovalActionDto input,
        ApprovalDocumentKind kind = ApprovalDocumentKind.Supporting, Action<ApprovalRequest>? apply = null) =>
        ChangeAsync(id, action, input, x =>
        {
            x.Status = Moves[action].To;
            apply?.Invoke(x);
        }, from => Refusal(action, from, "request"), kind);

    /// <summary>
    /// Loads the request, refuses the change when refuse answers a message for its status, else applies and records it.
    /// </summary>
    private async Task<ResultDto<ApprovalRequestDto>> ChangeAsync(Guid id, string action, ApprovalActionDto input, Action<ApprovalRequest> apply,
        Func<ApprovalRequestStatus, string?>? refuse = null, ApprovalDocumentKind kind = ApprovalDocumentKind.Supporting)
    {
        var request = await db.ApprovalRequests.FindAsync(id);
        if (request == null)
        {
            return await GetAsync(id);
        }

        var from = request.Status;
        if (refuse?.Invoke(from) is { } message)
        {
            return ResultDto<ApprovalRequestDto>.Failure(message);
        }

        apply(request);
        Record(id, null, action, from, request.Status, input, kind);
        await db.SaveChangesAsync();
        return await GetAsync(id);
    }

    private static string? Refusal(string action, ApprovalRequestStatus from, string subject) =>
        Moves[action].From.Contains(from) ? null : $"{action} is not allowed while the {subject} is {from.ToString().ToLower()}.";

    /// <summary>
    /// Adds the audit entry of a change and the documents it brought.
    /// </summary>
    private void Record(Guid id, Guid? extensionId, string action, ApprovalRequestStatus? from, ApprovalRequestStatus to,
        ApprovalActionDto input, ApprovalDocumentKind kind = ApprovalDocumentKind.Supporting)
    {
        var now = DateTime.Now;
        db.ApprovalRequestAuditLogs.Add(new ApprovalRequestAuditLog
        {
            ApprovalRequestId = id, ExtensionId = extensionId, Action = action, FromStatus = from, ToStatus = to,
            UserName = currentUser.Name ?? currentUser.UserName, CreationTime = now,
            Comment = string.Join(" - ", new[] { input.Reason, input.Comment }.Where(s => !string.IsNullOrWhiteSpace(s)))
        });
        db.ApprovalRequestDocuments.AddRange(input.Documents.Select(f => new ApprovalRequestDocument
        {
            ApprovalRequestId = id, ExtensionId = extensionId, Kind = kind, FileId = f.Id, FileName = f.OriginalName, CreationTime = now
        }));
    }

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
        var names = (await users.GetLocalUsersSelectTwoListAsync()).Value
            .Concat((await insuranceProviders.GetInsuranceProvidersSelectTwoListAsync()).Value)
            .Concat((await services.GetServicesSelectTwoListAsync()).Value)
            .DistinctBy(x => x.Id).ToDictionary(x => x.Id, x => x.Text);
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
