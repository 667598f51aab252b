using System;
using Melteria.RequestsPortal.ApprovalRequests;
using System.ComponentModel.DataAnnotations;
using Melteria.RequestsPortal.Localization;
using Melteria.Shared.Common;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;

namespace Melteria.RequestsPortal.Web.Pages.RequestsPortal.ApprovalRequest.UnsuspendExtensionModal;

/// <summary>
/// Only users granted the UnsuspendExtension policy reach this modal. It carries both ids to the view
/// and its post unsuspends the extension with the comment.
/// </summary>
[Authorize("RequestsPortal.ApprovalRequest.UnsuspendExtension")]
public partial class IndexModel : RequestsPortalPageModel
{
    [BindProperty]
    public string Comment { get; set; }

    public void OnGet()
    {
        // ApprovalRequestId and ExtensionId are already set via BindProperty from query string
    }

    public Task<IActionResult> OnPostAsync([FromServices] IApprovalRequestAppService service) =>
        ApprovalDialog.PostAsync(this, UploadFileAsync, null, _ => service.UnsuspendExtensionAsync(ApprovalRequestId, ExtensionId, new ApprovalActionDto { Comment = Comment }));
}
