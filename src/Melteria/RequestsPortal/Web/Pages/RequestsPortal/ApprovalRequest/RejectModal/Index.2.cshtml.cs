using System;
using Melteria.RequestsPortal.ApprovalRequests;
using Melteria.RequestsPortal.Localization;
using Melteria.Shared.Common;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;

namespace Melteria.RequestsPortal.Web.Pages.RequestsPortal.ApprovalRequest.RejectModal;

/// <summary>
/// Guarded by the Reject policy. This page model does no rejecting itself; it only exposes the
/// request id to the view.
/// </summary>
[Authorize("RequestsPortal.ApprovalRequest.Reject")]
public partial class IndexModel : RequestsPortalPageModel
{
    public void OnGet()
    {
        // ApprovalRequestId is already set via BindProperty from query string
    }
}
