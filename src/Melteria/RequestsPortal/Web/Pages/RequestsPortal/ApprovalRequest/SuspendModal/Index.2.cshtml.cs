using System;
using Melteria.RequestsPortal.Localization;
using Melteria.Shared.Common;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;

namespace Melteria.RequestsPortal.Web.Pages.RequestsPortal.ApprovalRequest.SuspendModal;

/// <summary>
/// Guarded by the Suspend policy. The modal only carries the request id; no suspension happens in
/// this page model.
/// </summary>
[Authorize("RequestsPortal.ApprovalRequest.Suspend")]
public partial class IndexModel : RequestsPortalPageModel
{
    public void OnGet()
    {
        // ApprovalRequestId is already set via BindProperty from query string
    }
}
