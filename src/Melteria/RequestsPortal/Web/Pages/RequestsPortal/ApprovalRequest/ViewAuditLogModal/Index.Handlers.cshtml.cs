using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System;
using Melteria.RequestsPortal.ApprovalRequests;

namespace Melteria.RequestsPortal.Web.Pages.RequestsPortal.ApprovalRequest.ViewAuditLogModal;

/// <summary>
/// Carries the bound ApprovalRequestId for the view; the List handler answers the request's audit entries.
/// </summary>
[Authorize("RequestsPortal.ApprovalRequest")]
public partial class IndexModel : RequestsPortalPageModel
{
    [BindProperty(SupportsGet = true)]
    public Guid ApprovalRequestId { get; set; }

    public async Task<JsonResult> OnGetListAsync([FromServices] IApprovalRequestAppService service)
    {
        var entries = (await service.GetAuditLogAsync(ApprovalRequestId)).Value;
        entries.ForEach(x => x.Action = L[x.Action]);
        return new JsonResult(entries);
    }
}
