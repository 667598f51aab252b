/*
 * Dialog page that cancels one extension of an approval request under the CancelExtension policy.
 * Both ids arrive in the query string and stay bound on post. Reason and Comment come only from
 * the posted form.
 */
using System;
using Melteria.RequestsPortal.ApprovalRequests;
using Melteria.RequestsPortal.Localization;
using Melteria.Shared.Common;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;

namespace Melteria.RequestsPortal.Web.Pages.RequestsPortal.ApprovalRequest.CancelExtensionModal;

[Authorize("RequestsPortal.ApprovalRequest.CancelExtension")]
public partial class IndexModel : RequestsPortalPageModel
{
    [BindProperty(SupportsGet = true)]
    public Guid ApprovalRequestId { get; set; }

    [BindProperty(SupportsGet = true)]
    public Guid ExtensionId { get; set; }

    [BindProperty]
    public string Reason { get; set; }

    [BindProperty]
    public string Comment { get; set; }

    public void OnGet()
    {
        // ApprovalRequestId and ExtensionId are already set via BindProperty from query string
    }

    /// <summary>
    /// The service call runs inside ApprovalDialog.PostAsync with no files, so the callback ignores
    /// its file argument.
    /// </summary>
    public Task<IActionResult> OnPostAsync([FromServices] IApprovalRequestAppService service) =>
        ApprovalDialog.PostAsync(this, UploadFileAsync, null, _ => service.CancelExtensionAsync(ApprovalRequestId, ExtensionId, new ApprovalActionDto { Reason = Reason, Comment = Comment }));
}
