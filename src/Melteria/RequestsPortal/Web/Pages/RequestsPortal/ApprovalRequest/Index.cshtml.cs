using Microsoft.AspNetCore.Authorization;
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
}
