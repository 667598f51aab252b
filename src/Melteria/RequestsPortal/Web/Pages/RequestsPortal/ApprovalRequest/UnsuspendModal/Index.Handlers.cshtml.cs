/*
 * Page handler of the unsuspend dialog: it binds the request id from the query and a comment and
 * optional documents from the form. It then hands the page, its upload method, the documents and a
 * callback calling UnsuspendAsync to ApprovalDialog.PostAsync.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System;
using Melteria.RequestsPortal.ApprovalRequests;
using Microsoft.AspNetCore.Http;

namespace Melteria.RequestsPortal.Web.Pages.RequestsPortal.ApprovalRequest.UnsuspendModal;

/// <summary>
/// Needs the Unsuspend policy, which is separate from the policy for viewing approval requests.
/// </summary>
[Authorize("RequestsPortal.ApprovalRequest.Unsuspend")]
public partial class IndexModel : RequestsPortalPageModel
{
    [BindProperty(SupportsGet = true)]
    public Guid ApprovalRequestId { get; set; }

    [BindProperty]
    public string Comment { get; set; }

    /// <summary>
    /// No count or size attributes apply, so any number of files is bound.
    /// </summary>
    [BindProperty]
    public List<IFormFile>? SupportingDocuments { get; set; }

    public void OnGet()
    {

    }

    public Task<IActionResult> OnPostAsync([FromServices] IApprovalRequestAppService service) =>
        ApprovalDialog.PostAsync(this, UploadFileAsync, SupportingDocuments, files =>
            service.UnsuspendAsync(ApprovalRequestId, new ApprovalActionDto { Comment = Comment, Documents = files }));
}
