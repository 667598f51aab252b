using System;
using Melteria.RequestsPortal.ApprovalRequests;
using Melteria.RequestsPortal.Localization;
using Melteria.Shared.Common;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;

namespace Melteria.RequestsPortal.Web.Pages.RequestsPortal.ApprovalRequest.CancelModal;

/// <summary>
/// Guarded by the Cancel policy. Posts the cancellation of the request with an optional comment.
/// </summary>
[Authorize("RequestsPortal.ApprovalRequest.Cancel")]
public class IndexModel : RequestsPortalPageModel
{
    [BindProperty(SupportsGet = true)]
    public Guid ApprovalRequestId { get; set; }

    [BindProperty]
    public string? Comment { get; set; }

    public void OnGet()
    {
        // ApprovalRequestId is already set via BindProperty from query string
    }

    public Task<IActionResult> OnPostAsync([FromServices] IApprovalRequestAppService service) =>
        ApprovalDialog.PostAsync(this, UploadFileAsync, null, _ => service.CancelAsync(ApprovalRequestId, new ApprovalActionDto { Comment = Comment }));
}
