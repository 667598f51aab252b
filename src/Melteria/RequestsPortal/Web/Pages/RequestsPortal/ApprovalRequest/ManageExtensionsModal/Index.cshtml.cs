using System;
using Melteria.RequestsPortal.ApprovalRequests;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Melteria.RequestsPortal.Web.Pages.RequestsPortal.ApprovalRequest.ManageExtensionsModal;

/// <summary>
/// Uses the base ApprovalRequest policy, the same one the menu entry requires, so anyone who sees
/// the list can open this modal.
/// </summary>
[Authorize("RequestsPortal.ApprovalRequest")]
public class IndexModel : RequestsPortalPageModel
{
    [BindProperty(SupportsGet = true)]
    public Guid ApprovalRequestId { get; set; }

    public void OnGet()
    {
        // ApprovalRequestId is already set via BindProperty from query string
    }

    /// <summary>
    /// The request's extensions, and per status the actions allowed with their texts.
    /// </summary>
    public async Task<JsonResult> OnGetListAsync([FromServices] IApprovalRequestAppService service) => new(new
    {
        extensions = (await service.GetExtensionsAsync(ApprovalRequestId)).Value,
        actions = Enum.GetValues<ApprovalRequestStatus>().ToDictionary(s => (int)s,
            s => ApprovalStatusRules.ActionsFrom(s).ToDictionary(a => a, a => L[a].Value))
    });
}
