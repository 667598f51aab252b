/*
 * Loads one approval request for the details dialog: OnGetAsync queries the injected app service
 * with the ApprovalRequestId bound from the query and puts the result in ApprovalRequest for the
 * view.
 */
using Melteria.RequestsPortal.ApprovalRequests;
using Microsoft.AspNetCore.Authorization;
using Melteria.Shared.Common;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Threading.Tasks;
using Volo.Abp.Application.Services;

namespace Melteria.RequestsPortal.Web.Pages.RequestsPortal.ApprovalRequest.ViewDetailsModal;

[Authorize("RequestsPortal.ApprovalRequest")]
public class IndexModel : RequestsPortalPageModel
{
    private readonly IApprovalRequestAppService _approvalRequestAppService;
    public IndexModel(IApprovalRequestAppService approvalRequestAppService)
    {
        _approvalRequestAppService = approvalRequestAppService;
    }

    [BindProperty(SupportsGet = true)]
    public Guid ApprovalRequestId { get; set; }

    public ApprovalRequestDto ApprovalRequest { get; set; }

    public async Task OnGetAsync()
    {
        // An empty Guid skips the lookup, so ApprovalRequest stays null.
        if (ApprovalRequestId != Guid.Empty)
        {
            var result = await _approvalRequestAppService.GetAsync(ApprovalRequestId);
            // A failed result leaves ApprovalRequest null, the same state as an empty id, and
            // raises nothing.
            if (result.IsSuccess)
            {
                ApprovalRequest = result.Value;
            }
        }
    }
}
