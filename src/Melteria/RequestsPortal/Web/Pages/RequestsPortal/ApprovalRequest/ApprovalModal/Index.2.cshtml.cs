using System;
using Melteria.RequestsPortal.ApprovalRequests;
using Melteria.RequestsPortal.Localization;
using Melteria.Shared.Common;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;

namespace Melteria.RequestsPortal.Web.Pages.RequestsPortal.ApprovalRequest.ApprovalModal;

/// <summary>
/// Guarded by the Approve policy. The page model only exposes the request id to the modal view.
/// </summary>
[Authorize("RequestsPortal.ApprovalRequest.Approve")]
public partial class IndexModel : RequestsPortalPageModel
{
    [BindProperty(SupportsGet = true)]
    public Guid ApprovalRequestId { get; set; }

    public void OnGet()
    {
        // ApprovalRequestId is already set via BindProperty from query string
    }
}
