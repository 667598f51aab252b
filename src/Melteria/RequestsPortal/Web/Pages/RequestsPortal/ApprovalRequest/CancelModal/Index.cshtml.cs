using System;
using Melteria.RequestsPortal.Localization;
using Melteria.Shared.Common;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;

namespace Melteria.RequestsPortal.Web.Pages.RequestsPortal.ApprovalRequest.CancelModal;

/// <summary>
/// Guarded by the Cancel policy. The page model only passes the request id through to the view.
/// </summary>
[Authorize("RequestsPortal.ApprovalRequest.Cancel")]
public class IndexModel : RequestsPortalPageModel
{
    [BindProperty(SupportsGet = true)]
    public Guid ApprovalRequestId { get; set; }

    public void OnGet()
    {
        // ApprovalRequestId is already set via BindProperty from query string
    }
}
