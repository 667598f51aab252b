using Melteria.RequestsPortal.ApprovalRequests;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System.Threading.Tasks;

namespace Melteria.RequestsPortal.Web.Pages.RequestsPortal.ApprovalRequest;

[Authorize("RequestsPortal.ApprovalRequest")]
public class IndexModel : RequestsPortalPageModel
{
    public bool IsReferringPhysicianUser { get; set; }

    /// <summary>
    /// Role check only sets a view flag; access to the page comes from the policy attribute.
    /// </summary>
    public Task OnGetAsync()
    {
        IsReferringPhysicianUser = CurrentUser.IsInRole("ReferringPhysician");
        return Task.CompletedTask;
    }

    /// <summary>
    /// The list that the page's table loads; a referring physician gets only his own requests.
    /// </summary>
    public async Task<JsonResult> OnGetListAsync([FromServices] IApprovalRequestAppService service)
    {
        await OnGetAsync();
        return new JsonResult((await service.GetListAsync(IsReferringPhysicianUser ? CurrentUser.Id : null)).Value);
    }
}
