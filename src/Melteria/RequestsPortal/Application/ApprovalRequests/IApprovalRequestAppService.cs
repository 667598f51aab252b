/*
 * Contract for approval requests: reading, creating and editing them, moving their status, and
 * managing documents, extensions and the audit trail. Every call returns a result DTO, and writes
 * return the request as read back after saving.
 */
using AbpExt.FileManagement.Files;
using Melteria.Shared.Common;
using Volo.Abp.Application.Services;

namespace Melteria.RequestsPortal.ApprovalRequests;

public interface IApprovalRequestAppService : IApplicationService
{
    /// <summary>
    /// Fails with a not-found message for an unknown id.
    /// </summary>
    Task<ResultDto<ApprovalRequestDto>> GetAsync(Guid id);

    /// <summary>
    /// Sets the status directly, within ApprovalStatusRules.CanMove, together with the decision
    /// fields.
    /// </summary>
    Task<ResultDto<ApprovalRequestDto>> UpdateAsync(Guid id, UpdateApprovalRequestDto input);

    /// <summary>
    /// All requests, or those of one referring physician.
    /// </summary>
    Task<ResultDto<List<ApprovalRequestDto>>> GetListAsync(Guid? referringPhysicianId);

    Task<ResultDto<ApprovalRequestDto>> CreateAsync(CreateApprovalRequestDto input, List<FilesDto> supportingDocuments);

    /// <summary>
    /// Edits details in any status and leaves the status unchanged.
    /// </summary>
    Task<ResultDto<ApprovalRequestDto>> UpdateDetailsAsync(Guid id, UpdateApprovalRequestDetailsDto input);

    /// <summary>
    /// Approve and Reject act only on a Pending request. Suspend needs Approved, Unsuspend needs
    /// Suspended, and Cancel needs Pending or Approved.
    /// </summary>
    Task<ResultDto<ApprovalRequestDto>> ApproveAsync(Guid id, ApproveApprovalRequestDto input);

    Task<ResultDto<ApprovalRequestDto>> RejectAsync(Guid id, ApprovalActionDto input);

    Task<ResultDto<ApprovalRequestDto>> SuspendAsync(Guid id, ApprovalActionDto input);

    Task<ResultDto<ApprovalRequestDto>> UnsuspendAsync(Guid id, ApprovalActionDto input);

    Task<ResultDto<ApprovalRequestDto>> CancelAsync(Guid id, ApprovalActionDto input);

    Task<ResultDto<List<ApprovalAuditLogDto>>> GetAuditLogAsync(Guid id);

    Task<ResultDto<List<ApprovalDocumentDto>>> GetDocumentsAsync(Guid id, ApprovalDocumentKind kind);

    /// <summary>
    /// Adds files of the given kind without changing the status.
    /// </summary>
    Task<ResultDto<ApprovalRequestDto>> AddDocumentsAsync(Guid id, ApprovalDocumentKind kind, List<FilesDto> files);

    /// <summary>
    /// Asks for an extension of an approved request up to input's expiration date.
    /// </summary>
    Task<ResultDto<ApprovalRequestDto>> CreateExtensionAsync(Guid id, CreateApprovalExtensionDto input);

    Task<ResultDto<List<ApprovalExtensionDto>>> GetExtensionsAsync(Guid id);

    /// <summary>
    /// Approves the extension and moves the request's expiration date to the extension's.
    /// </summary>
    Task<ResultDto<ApprovalRequestDto>> ApproveExtensionAsync(Guid id, Guid extensionId, ApprovalActionDto input);

    /// <summary>
    /// Extension moves follow the same rules as request moves, judged by the extension's own
    /// status.
    /// </summary>
    Task<ResultDto<ApprovalRequestDto>> RejectExtensionAsync(Guid id, Guid extensionId, ApprovalActionDto input);

    Task<ResultDto<ApprovalRequestDto>> CancelExtensionAsync(Guid id, Guid extensionId, ApprovalActionDto input);

    Task<ResultDto<ApprovalRequestDto>> SuspendExtensionAsync(Guid id, Guid extensionId, ApprovalActionDto input);

    Task<ResultDto<ApprovalRequestDto>> UnsuspendExtensionAsync(Guid id, Guid extensionId, ApprovalActionDto input);
}
