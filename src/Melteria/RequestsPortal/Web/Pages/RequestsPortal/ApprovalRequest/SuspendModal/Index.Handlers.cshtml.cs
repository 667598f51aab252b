using System;
using Melteria.RequestsPortal.ApprovalRequests;
using Melteria.RequestsPortal.Localization;
using Melteria.Shared.Common;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;

namespace Melteria.RequestsPortal.Web.Pages.RequestsPortal.ApprovalRequest.SuspendModal;

/// <summary>
/// Guarded by the Suspend policy. Posts the suspension with its comment.
/// </summary>
[Authorize("RequestsPortal.ApprovalRequest.Suspend")]
public partial class IndexModel : RequestsPortalPageModel
{
    [BindProperty]
    public string Comment { get; set; }

    public void OnGet()
    {
        // ApprovalRequestId is already set via BindProperty from query string
    }

    public Task<IActionResult> OnPostAsync([FromServices] IApprovalRequestAppService service) =>
        ApprovalDialog.PostAsync(this, UploadFileAsync, null, _ => service.SuspendAsync(ApprovalRequestId, new ApprovalActionDto { Comment = Comment }));
}
