/*
 * Dialog page that requests an extension of an approval request under the CreateExtension policy.
 * Id comes from the query string. The new expiration date, reason and uploaded ExtensionDocuments
 * are posted, and the files that ApprovalDialog.PostAsync passes back go into the DTO's Documents.
 */
using System;
using Melteria.RequestsPortal.ApprovalRequests;
using Microsoft.AspNetCore.Http;
using System.ComponentModel.DataAnnotations;
using Melteria.RequestsPortal.Localization;
using Melteria.RequestsPortal.Web.Pages.RequestsPortal;
using Melteria.Shared.Common;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;

namespace Melteria.RequestsPortal.Web.Pages.RequestsPortal.ApprovalRequest.ExtensionModal;

[Authorize("RequestsPortal.ApprovalRequest.CreateExtension")]
public class IndexModel : RequestsPortalPageModel
{
    [BindProperty(SupportsGet = true)]
    public Guid Id { get; set; }

    /// <summary>
    /// The field is nullable so that a missing date fails Required instead of binding to
    /// DateTime.MinValue. The post's .Value throws if it is still null.
    /// </summary>
    [BindProperty, Required]
    public DateTime? ExpirationDate { get; set; }

    [BindProperty]
    public string Reason { get; set; }

    [BindProperty]
    public List<IFormFile>? ExtensionDocuments { get; set; }

    public void OnGet()
    {
        // Id is already set via BindProperty from query string
    }

    public Task<IActionResult> OnPostAsync([FromServices] IApprovalRequestAppService service) =>
        ApprovalDialog.PostAsync(this, UploadFileAsync, ExtensionDocuments, files => service.CreateExtensionAsync(Id,
            new CreateApprovalExtensionDto { ExpirationDate = ExpirationDate!.Value, Reason = Reason, Documents = files }));
}
