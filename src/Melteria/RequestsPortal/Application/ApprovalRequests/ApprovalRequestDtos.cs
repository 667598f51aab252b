/*
 * Enums and DTOs that the approval request service takes in and hands back. Input DTOs carry
 * edited fields and posted files, and output DTOs add names resolved from masterdata and data from
 * stored rows.
 */
using AbpExt.FileManagement.Files;
using Melteria.Masterdata.Enums;
using Volo.Abp.Application.Dtos;

namespace Melteria.RequestsPortal.ApprovalRequests;

/// <summary>
/// Shared by requests and extensions; a new request or extension always starts Pending.
/// </summary>
public enum ApprovalRequestStatus
{
    Pending = 1,
    Approved = 2,
    Rejected = 3,
    Suspended = 4,
    Cancelled = 5
}

public enum VisitType
{
    Outpatient = 1,
    Inpatient = 2,
    Emergency = 3
}

public class ServiceSelectionDto
{
    /// <summary>
    /// On input only ServiceId is kept. ServiceName is filled from masterdata when a request is
    /// read back.
    /// </summary>
    public Guid ServiceId { get; set; }
    public string ServiceName { get; set; }
}

/// <summary>
/// The patient, insurance, physician and service details of an approval request.
/// </summary>
public class UpdateApprovalRequestDetailsDto
{
    public string PatientName { get; set; }
    public string PatientId { get; set; }
    public string PatientMobileNumber { get; set; }
    public Guid InsuranceProviderId { get; set; }
    public string PolicyNumber { get; set; }
    public Guid ReferringPhysicianId { get; set; }
    public VisitType VisitType { get; set; }
    public Priority Priority { get; set; }
    public DateTime RequestDate { get; set; }
    public string? Notes { get; set; }
    public List<ServiceSelectionDto> Services { get; set; } = new();
}

/// <summary>
/// Creation takes exactly the details fields, and the service sets the status to Pending.
/// </summary>
public class CreateApprovalRequestDto : UpdateApprovalRequestDetailsDto
{
}

/// <summary>
/// The decision fields of an approval request.
/// </summary>
public class UpdateApprovalRequestDto
{
    /// <summary>
    /// The status to set directly. The service refuses it unless CanMove allows the change from the
    /// current status.
    /// </summary>
    public ApprovalRequestStatus Status { get; set; }
    /// <summary>
    /// These four are copied onto the request as given, so a null clears a stored value.
    /// </summary>
    public string? RejectionReason { get; set; }
    public DateTime? DecisionDate { get; set; }
    public DateTime? ExpirationDate { get; set; }
    public string? Notes { get; set; }
}

/// <summary>
/// Provider, physician and service names are looked up by id and stay null when masterdata has no
/// such id.
/// </summary>
public class ApprovalRequestDto : EntityDto<Guid>
{
    public string PatientName { get; set; }
    public string PatientId { get; set; }
    public string PatientMobileNumber { get; set; }
    public Guid InsuranceProviderId { get; set; }
    public string InsuranceProviderName { get; set; }
    public string PolicyNumber { get; set; }
    public Guid ReferringPhysicianId { get; set; }
    public string ReferringPhysicianName { get; set; }
    public VisitType VisitType { get; set; }
    public Priority Priority { get; set; }
    public DateTime RequestDate { get; set; }
    public string Notes { get; set; }
    public List<ServiceSelectionDto> Services { get; set; } = new();
    public ApprovalRequestStatus Status { get; set; }
    public string RejectionReason { get; set; }
    public DateTime? DecisionDate { get; set; }
    public DateTime? ExpirationDate { get; set; }
    public decimal? InsuranceValue { get; set; }
    public decimal? PatientValue { get; set; }
}

/// <summary>
/// Approve files its documents as Approval and Reject as Rejection. An extension request uses
/// Extension, added files use the kind passed in, and creation and the other moves use Supporting.
/// </summary>
public enum ApprovalDocumentKind
{
    Supporting = 1,
    Extension = 2,
    Approval = 3,
    Rejection = 4
}

/// <summary>
/// What a status dialog posts: its reason, comment (or notes) and the stored files it carries.
/// </summary>
public class ApprovalActionDto
{
    public string? Reason { get; set; }
    public string? Comment { get; set; }
    /// <summary>
    /// Each file becomes a document row with its Id and OriginalName.
    /// </summary>
    public List<FilesDto> Documents { get; set; } = new();
}

public class ApproveApprovalRequestDto : ApprovalActionDto
{
    /// <summary>
    /// Copied onto the request when it is approved. The decision date is set by the service, not
    /// posted.
    /// </summary>
    public DateTime? ExpirationDate { get; set; }
    public decimal? InsuranceValue { get; set; }
    public decimal? PatientValue { get; set; }
}

public class CreateApprovalExtensionDto : ApprovalActionDto
{
    /// <summary>
    /// Reaches the request's expiration date only when the extension is approved.
    /// </summary>
    public DateTime ExpirationDate { get; set; }
}

public class ApprovalExtensionDto : EntityDto<Guid>
{
    public DateTime ExpirationDate { get; set; }
    public string Reason { get; set; }
    public ApprovalRequestStatus Status { get; set; }
    public string RequestedBy { get; set; }
    public DateTime CreationTime { get; set; }
}

public class ApprovalDocumentDto
{
    public Guid FileId { get; set; }
    public string FileName { get; set; }
    public ApprovalDocumentKind Kind { get; set; }
    public Guid? ExtensionId { get; set; }
    public DateTime CreationTime { get; set; }
}

public class ApprovalAuditLogDto
{
    public Guid? ExtensionId { get; set; }
    public string Action { get; set; }
    public ApprovalRequestStatus? FromStatus { get; set; }
    public ApprovalRequestStatus ToStatus { get; set; }
    public string UserName { get; set; }
    public DateTime CreationTime { get; set; }
    public string? Comment { get; set; }
}
