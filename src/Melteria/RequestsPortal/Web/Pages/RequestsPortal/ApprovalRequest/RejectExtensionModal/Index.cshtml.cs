/*
 * Dialog page that rejects one extension of an approval request under the RejectExtension policy.
 * Both ids come from the query string. Reason and Comment are posted and sent, with no files,
 * through ApprovalDialog.PostAsync to RejectExtensionAsync.
 */
using System;
using Melteria.RequestsPortal.ApprovalRequests;
using Melteria.RequestsPortal.Localization;
using Melteria.Shared.Common;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;

namespace Melteria.RequestsPortal.Web.Pages.RequestsPortal.ApprovalRequest.RejectExtensionModal;

[Authorize("RequestsPortal.ApprovalRequest.RejectExtension")]
public class IndexModel : RequestsPortalPageModel
{
    [BindProperty(SupportsGet = true)]
    public Guid ApprovalRequestId { get; set; }

    [BindProperty(SupportsGet = true)]
    public Guid ExtensionId { get; set; }

    /// <summary>
    /// These are form-only fields. Unlike the ids they are not bound on GET, so they start null
    /// when the dialog opens.
    /// </summary>
    [BindProperty]
    public string Reason { get; set; }

    [BindProperty]
    public string Comment { get; set; }

    public void OnGet()
    {
        // ApprovalRequestId and ExtensionId are already set via BindProperty from query string
    }

    public Task<IActionResult> OnPostAsync([FromServices] IApprovalRequestAppService service) =>
        ApprovalDialog.PostAsync(this, UploadFileAsync, null, _ => service.RejectExtensionAsync(ApprovalRequestId, ExtensionId, new ApprovalActionDto { Reason = Reason, Comment = Comment }));
}
