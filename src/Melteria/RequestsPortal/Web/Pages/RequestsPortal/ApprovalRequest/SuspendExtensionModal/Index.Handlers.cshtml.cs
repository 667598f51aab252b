/*
 * Dialog page that suspends one extension of an approval request under the SuspendExtension
 * policy. Only Comment is posted with it, and no files pass through ApprovalDialog.PostAsync.
 */
using System;
using Melteria.RequestsPortal.ApprovalRequests;
using System.ComponentModel.DataAnnotations;
using Melteria.RequestsPortal.Localization;
using Melteria.Shared.Common;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;

namespace Melteria.RequestsPortal.Web.Pages.RequestsPortal.ApprovalRequest.SuspendExtensionModal;

[Authorize("RequestsPortal.ApprovalRequest.SuspendExtension")]
public partial class IndexModel : RequestsPortalPageModel
{
    [BindProperty]
    public string Comment { get; set; }

    public void OnGet()
    {
        // ApprovalRequestId and ExtensionId are already set via BindProperty from query string
    }

    /// <summary>
    /// Comment alone fills the action DTO; Reason stays unset.
    /// </summary>
    public Task<IActionResult> OnPostAsync([FromServices] IApprovalRequestAppService service) =>
        ApprovalDialog.PostAsync(this, UploadFileAsync, null, _ => service.SuspendExtensionAsync(ApprovalRequestId, ExtensionId, new ApprovalActionDto { Comment = Comment }));
}
