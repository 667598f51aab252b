using Melteria.Masterdata.Enums;
using Volo.Abp.Application.Dtos;

namespace Melteria.RequestsPortal.ApprovalRequests;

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
    public string Notes { get; set; }
    public List<ServiceSelectionDto> Services { get; set; } = new();
}

public class CreateApprovalRequestDto : UpdateApprovalRequestDetailsDto
{
}

/// <summary>
/// The decision fields of an approval request.
/// </summary>
public class UpdateApprovalRequestDto
{
    public ApprovalRequestStatus Status { get; set; }
    public string RejectionReason { get; set; }
    public DateTime? DecisionDate { get; set; }
    public DateTime? ExpirationDate { get; set; }
    public string Notes { get; set; }
}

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
