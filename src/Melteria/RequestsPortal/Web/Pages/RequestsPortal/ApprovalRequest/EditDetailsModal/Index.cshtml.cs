/*
 * Dialog page for editing an approval request's core details under the Update policy. GET loads
 * the request by the query-string id and copies its patient, insurer, physician, visit and service
 * fields into the bound update DTO. It also keeps the current ids, names and services in separate
 * properties. POST sends the bound DTO through ApprovalDialog.PostAsync to UpdateDetailsAsync with
 * no files.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Melteria.RequestsPortal.ApprovalRequests;
using Melteria.Shared.Common;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;

namespace Melteria.RequestsPortal.Web.Pages.RequestsPortal.ApprovalRequest.EditDetailsModal;

[Authorize("RequestsPortal.ApprovalRequest.Update")]
public class IndexModel : RequestsPortalPageModel
{
    private readonly IApprovalRequestAppService _approvalRequestAppService;

    [BindProperty(SupportsGet = true)]
    public Guid ApprovalRequestId { get; set; }

    [BindProperty]
    public UpdateApprovalRequestDetailsDto ApprovalRequest { get; set; } = new();

    /// <summary>
    /// These are not bound. They hold the stored physician, insurer and services as loaded on GET,
    /// with names the update DTO does not carry. After a POST they keep their defaults.
    /// </summary>
    public Guid CurrentReferringPhysicianId { get; set; }
    public string CurrentReferringPhysicianName { get; set; } = string.Empty;

    public Guid CurrentInsuranceProviderId { get; set; }
    public string CurrentInsuranceProviderName { get; set; } = string.Empty;

    public List<ServiceSelectionDto> CurrentServices { get; set; } = new();

    public IndexModel(IApprovalRequestAppService approvalRequestAppService)
    {
        _approvalRequestAppService = approvalRequestAppService;
    }

    public async Task<IActionResult> OnGetAsync()
    {
        var result = await _approvalRequestAppService.GetAsync(ApprovalRequestId);
        // Only a found request fills the form; a failed lookup answers 400 with the service errors
        // instead of an empty form.
        if (result.IsSuccess)
        {
            var existing = result.Value!;
            // Only the detail fields listed here are copied from the loaded request.
            ApprovalRequest = new UpdateApprovalRequestDetailsDto
            {
                PatientName = existing.PatientName,
                PatientId = existing.PatientId,
                PatientMobileNumber = existing.PatientMobileNumber,
                InsuranceProviderId = existing.InsuranceProviderId,
                PolicyNumber = existing.PolicyNumber,
                ReferringPhysicianId = existing.ReferringPhysicianId,
                VisitType = existing.VisitType,
                Priority = existing.Priority,
                RequestDate = existing.RequestDate,
                Notes = existing.Notes,
                Services = existing.Services
            };

            CurrentReferringPhysicianId = existing.ReferringPhysicianId;
            CurrentReferringPhysicianName = existing.ReferringPhysicianName;
            CurrentInsuranceProviderId = existing.InsuranceProviderId;
            CurrentInsuranceProviderName = existing.InsuranceProviderName;
            // This is a new list of the same items, so adding or removing entries in
            // ApprovalRequest.Services leaves CurrentServices as loaded. The DTO itself shares the
            // loaded list.
            CurrentServices = [.. existing.Services];


        }
        return result.IsSuccess ? Page() : BadRequest(result.Errors);
    }

    public Task<IActionResult> OnPostAsync() =>
        ApprovalDialog.PostAsync(this, UploadFileAsync, null, _ => _approvalRequestAppService.UpdateDetailsAsync(ApprovalRequestId, ApprovalRequest));
}
