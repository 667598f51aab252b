/*
 * Page handler of the approval dialog: the request id comes from the query and the rest from the
 * form. A post adds a per-file size check to the attribute checks. It then passes the page, its
 * upload method, the documents and a callback that builds ApproveApprovalRequestDto from the
 * uploaded files to ApprovalDialog.PostAsync.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Microsoft.AspNetCore.Http;
using Melteria.RequestsPortal.ApprovalRequests;
using Melteria.RequestsPortal.Localization;
using Melteria.Shared.Common;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;

namespace Melteria.RequestsPortal.Web.Pages.RequestsPortal.ApprovalRequest.ApprovalModal;

/// <summary>
/// Guarded by the Approve policy. Posts the approval with its documents (1 to 5, 10 MB each), expiry date,
/// insurance and patient values and notes.
/// </summary>
[Authorize("RequestsPortal.ApprovalRequest.Approve")]
[RequestSizeLimit(51 << 20)]
public partial class IndexModel : RequestsPortalPageModel
{
    [BindProperty(SupportsGet = true)]
    public Guid ApprovalRequestId { get; set; }

    /// <summary>
    /// An empty list fails MinLength(1) and more than five files fail MaxLength(5); a null list
    /// passes both, since these attributes accept null.
    /// </summary>
    [BindProperty, MinLength(1, ErrorMessage = "ApprovalDocumentsRequired"), MaxLength(5, ErrorMessage = "AtMostFiveFiles")]
    public List<IFormFile>? ApprovalDocuments { get; set; } = new();

    [BindProperty]
    public DateTime? ApprovalExpiryDate { get; set; }

    [BindProperty, Range(0, 999999.99)]
    public decimal? InsuranceValue { get; set; }

    [BindProperty, Range(0, 999999.99)]
    public decimal? PatientValue { get; set; }

    [BindProperty, StringLength(1000)]
    public string? ApprovalNotes { get; set; }

    public void OnGet()
    {
        // ApprovalRequestId is already set via BindProperty from query string
    }

    public Task<IActionResult> OnPostAsync([FromServices] IApprovalRequestAppService service)
    {
        // 10 << 20 is 10,485,760 bytes, and a file of exactly that size passes; the request limit
        // 51 << 20 is 53,477,376 bytes, above the 52,428,800 that five such files take.
        if (ApprovalDocuments?.Any(f => f.Length > 10 << 20) == true)
        {
            ModelState.AddModelError(nameof(ApprovalDocuments), L["FileTooLarge"]);
        }

        return ApprovalDialog.PostAsync(this, UploadFileAsync, ApprovalDocuments, files => service.ApproveAsync(ApprovalRequestId,
            new ApproveApprovalRequestDto
            {
                ExpirationDate = ApprovalExpiryDate, InsuranceValue = InsuranceValue, PatientValue = PatientValue,
                Comment = ApprovalNotes, Documents = files
            }));
    }
}
