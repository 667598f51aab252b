/*
 * Holds the persisted shapes of an approval request, its expiration extensions, attached documents
 * and audit entries, plus the table of allowed status moves. Request and extension share
 * IHasApprovalStatus, so the app service moves either one through a single code path checked
 * against ApprovalStatusRules. Documents and audit entries point back to the request and, when
 * they concern an extension, to that extension too.
 */
using Melteria.Masterdata.Enums;
using static Melteria.RequestsPortal.ApprovalRequests.ApprovalRequestStatus;

namespace Melteria.RequestsPortal.ApprovalRequests;

public interface IHasApprovalStatus
{
    ApprovalRequestStatus Status { get; set; }
}

public class ApprovalRequest : IHasApprovalStatus
{
    public Guid Id { get; set; }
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
    public List<Guid> ServiceIds { get; set; } = new();
    public ApprovalRequestStatus Status { get; set; }
    public string? RejectionReason { get; set; }
    public DateTime? DecisionDate { get; set; }
    public DateTime? ExpirationDate { get; set; }
    public decimal? InsuranceValue { get; set; }
    public decimal? PatientValue { get; set; }
}

/// <summary>
/// An extension carries a new expiration date for the request and goes through the same status
/// moves as a request.
/// </summary>
public class ApprovalRequestExtension : IHasApprovalStatus
{
    public Guid Id { get; set; }
    public Guid ApprovalRequestId { get; set; }
    public DateTime ExpirationDate { get; set; }
    public string Reason { get; set; }
    public ApprovalRequestStatus Status { get; set; }
    public string RequestedBy { get; set; }
    public DateTime CreationTime { get; set; }
}

/// <summary>
/// ExtensionId is null for documents of the request itself.
/// </summary>
public class ApprovalRequestDocument
{
    public Guid Id { get; set; }
    public Guid ApprovalRequestId { get; set; }
    public Guid? ExtensionId { get; set; }
    public ApprovalDocumentKind Kind { get; set; }
    public Guid FileId { get; set; }
    public string FileName { get; set; }
    public DateTime CreationTime { get; set; }
}

public class ApprovalRequestAuditLog
{
    public Guid Id { get; set; }
    public Guid ApprovalRequestId { get; set; }
    public Guid? ExtensionId { get; set; }
    public string Action { get; set; }
    /// <summary>
    /// FromStatus is null for entries that create a request or an extension.
    /// </summary>
    public ApprovalRequestStatus? FromStatus { get; set; }
    public ApprovalRequestStatus ToStatus { get; set; }
    public string UserName { get; set; }
    public DateTime CreationTime { get; set; }
    public string? Comment { get; set; }
}

/// <summary>
/// The status moves of a request (and of an extension): each action with the statuses it acts on and the one it leads to.
/// </summary>
public static class ApprovalStatusRules
{
    /// <summary>
    /// Keys are the action names used by the app service and the audit log. No move starts from
    /// Rejected or Cancelled.
    /// </summary>
    public static readonly Dictionary<string, (ApprovalRequestStatus[] From, ApprovalRequestStatus To)> Moves = new()
    {
        ["Approve"] = ([Pending], Approved),
        ["Reject"] = ([Pending], Rejected),
        ["Suspend"] = ([Approved], Suspended),
        ["Unsuspend"] = ([Suspended], Approved),
        ["Cancel"] = ([Pending, Approved], Cancelled)
    };

    /// <summary>
    /// Example: Approved gives Suspend and Cancel, while Rejected gives none.
    /// </summary>
    public static IEnumerable<string> ActionsFrom(ApprovalRequestStatus status) =>
        Moves.Where(m => m.Value.From.Contains(status)).Select(m => m.Key);

    /// <summary>
    /// Keeping the same status always passes. Example: Pending to Cancelled passes through Cancel,
    /// but Suspended to Cancelled fails because Cancel starts only from Pending or Approved.
    /// </summary>
    public static bool CanMove(ApprovalRequestStatus from, ApprovalRequestStatus to) =>
        from == to || Moves.Values.Any(m => m.From.Contains(from) && m.To == to);
}
