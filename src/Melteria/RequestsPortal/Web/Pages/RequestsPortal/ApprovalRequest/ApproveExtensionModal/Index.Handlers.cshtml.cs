using System;
using System.ComponentModel.DataAnnotations;
using Melteria.RequestsPortal.ApprovalRequests;
using Melteria.RequestsPortal.Localization;
using Melteria.Shared.Common;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;

namespace Melteria.RequestsPortal.Web.Pages.RequestsPortal.ApprovalRequest.ApproveExtensionModal;

/// <summary>
/// Guarded by the ApproveExtension policy. Both ids bind from the query string; the post approves the
/// extension with its notes.
/// </summary>
[Authorize("RequestsPortal.ApprovalRequest.ApproveExtension")]
public partial class IndexModel : RequestsPortalPageModel
{
    [BindProperty(SupportsGet = true)]
    public Guid ApprovalRequestId { get; set; }

    [BindProperty(SupportsGet = true)]
    public Guid ExtensionId { get; set; }

    [BindProperty, StringLength(1000)]
    public string? ApprovalNotes { get; set; }

    public void OnGet()
    {
        // ApprovalRequestId and ExtensionId are already set via BindProperty from query string
    }

    public Task<IActionResult> OnPostAsync([FromServices] IApprovalRequestAppService service) =>
        ApprovalDialog.PostAsync(this, UploadFileAsync, null, _ => service.ApproveExtensionAsync(ApprovalRequestId, ExtensionId, new ApprovalActionDto { Comment = ApprovalNotes }));
}
