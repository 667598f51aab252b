/*
 * Permission name constants for the requests portal. Approval request permissions share one
 * default name, with a suffix per action.
 */
namespace Melteria.RequestsPortal.Permissions;

/// <summary>
/// The permission names that the pages' [Authorize] attributes and the menu check.
/// </summary>
public static class RequestsPortalPermissions
{
    /// <summary>
    /// Single permission name for the request portal.
    /// </summary>
    public const string RequestPortal = "RequestsPortal.RequestPortal";

    public static class ApprovalRequest
    {
        /// <summary>
        /// Each child name is Default plus a dot and the action; e.g. Approve is
        /// "RequestsPortal.ApprovalRequest.Approve". The extension names mirror the service's
        /// extension methods.
        /// </summary>
        public const string Default = "RequestsPortal.ApprovalRequest";
        public const string Create = Default + ".Create";
        public const string Update = Default + ".Update";
        public const string Approve = Default + ".Approve";
        public const string Reject = Default + ".Reject";
        public const string Suspend = Default + ".Suspend";
        public const string Unsuspend = Default + ".Unsuspend";
        public const string Cancel = Default + ".Cancel";
        public const string CreateExtension = Default + ".CreateExtension";
        public const string ApproveExtension = Default + ".ApproveExtension";
        public const string RejectExtension = Default + ".RejectExtension";
        public const string CancelExtension = Default + ".CancelExtension";
        public const string SuspendExtension = Default + ".SuspendExtension";
        public const string UnsuspendExtension = Default + ".UnsuspendExtension";
    }
}
