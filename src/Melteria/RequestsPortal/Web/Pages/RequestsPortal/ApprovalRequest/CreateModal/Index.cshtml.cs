using System;
using System.Threading.Tasks;
using Melteria.RequestsPortal.ApprovalRequests;
using Melteria.Shared.Common;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;

namespace Melteria.RequestsPortal.Web.Pages.RequestsPortal.ApprovalRequest.CreateModal;

/// <summary>
/// Guarded by the Create policy. The injected service is unused here; creation happens elsewhere.
/// </summary>
[Authorize("RequestsPortal.ApprovalRequest.Create")]
public class IndexModel : RequestsPortalPageModel
{
    private readonly IApprovalRequestAppService _approvalRequestAppService;

    [BindProperty]
    public CreateApprovalRequestDto ApprovalRequest { get; set; } = new CreateApprovalRequestDto();

    public IndexModel(IApprovalRequestAppService approvalRequestAppService)
    {
        _approvalRequestAppService = approvalRequestAppService;
    }

    public Task OnGetAsync()
    {
        // Uses server local time, not UTC, so the default date depends on the server time zone.
        ApprovalRequest.RequestDate = DateTime.Now;
        return Task.CompletedTask;
    }
}
