/*
 * Dialog page for creating an approval request under the Create policy. GET presets the form. POST
 * hands the bound DTO and any uploaded SupportingDocuments to ApprovalDialog.PostAsync, whose
 * callback passes the files it receives on to CreateAsync.
 */
using System;
using Microsoft.AspNetCore.Http;
using System.Threading.Tasks;
using Melteria.RequestsPortal.ApprovalRequests;
using Melteria.Shared.Common;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;

namespace Melteria.RequestsPortal.Web.Pages.RequestsPortal.ApprovalRequest.CreateModal;

/// <summary>
/// Guarded by the Create policy. Creates the request with its supporting documents; a referring physician
/// finds himself preset.
/// </summary>
[Authorize("RequestsPortal.ApprovalRequest.Create")]
public class IndexModel : RequestsPortalPageModel
{
    private readonly IApprovalRequestAppService _approvalRequestAppService;

    [BindProperty]
    public CreateApprovalRequestDto ApprovalRequest { get; set; } = new CreateApprovalRequestDto();

    [BindProperty]
    public List<IFormFile>? SupportingDocuments { get; set; }

    public IndexModel(IApprovalRequestAppService approvalRequestAppService)
    {
        _approvalRequestAppService = approvalRequestAppService;
    }

    public Task OnGetAsync()
    {
        // The form starts with local server time, not UTC.
        ApprovalRequest.RequestDate = DateTime.Now;
        if (CurrentUser.IsInRole("ReferringPhysician"))
        {
            // Only users in the ReferringPhysician role get themselves preset. The ! and .Value
            // assume a signed-in user with an id.
            ApprovalRequest.ReferringPhysicianId = CurrentUser.Id!.Value;
        }
        return Task.CompletedTask;
    }

    public Task<IActionResult> OnPostAsync() =>
        ApprovalDialog.PostAsync(this, UploadFileAsync, SupportingDocuments, files => _approvalRequestAppService.CreateAsync(ApprovalRequest, files));
}
