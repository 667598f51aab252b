using System;
using Microsoft.AspNetCore.Http;
using Melteria.RequestsPortal.ApprovalRequests;
using Melteria.RequestsPortal.Localization;
using Melteria.Shared.Common;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;

namespace Melteria.RequestsPortal.Web.Pages.RequestsPortal.ApprovalRequest.RejectModal;

/// <summary>
/// Guarded by the Reject policy. Posts the rejection with its reason, comment and optional documents.
/// </summary>
[Authorize("RequestsPortal.ApprovalRequest.Reject")]
public partial class IndexModel : RequestsPortalPageModel
{
    [BindProperty]
    public string Reason { get; set; }

    [BindProperty]
    public string Comment { get; set; }

    [BindProperty]
    public List<IFormFile>? RejectionDocuments { get; set; }

    public void OnGet()
    {
        // ApprovalRequestId is already set via BindProperty from query string
    }

    public Task<IActionResult> OnPostAsync([FromServices] IApprovalRequestAppService service) =>
        ApprovalDialog.PostAsync(this, UploadFileAsync, RejectionDocuments, files =>
            service.RejectAsync(ApprovalRequestId, new ApprovalActionDto { Reason = Reason, Comment = Comment, Documents = files }));
}
