using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System;

namespace Melteria.RequestsPortal.Web.Pages.RequestsPortal.ApprovalRequest.UnsuspendModal;

/// <summary>
/// Needs the Unsuspend policy, which is separate from the policy for viewing approval requests.
/// </summary>
[Authorize("RequestsPortal.ApprovalRequest.Unsuspend")]
public partial class IndexModel : RequestsPortalPageModel
{
    [BindProperty(SupportsGet = true)]
    public Guid ApprovalRequestId { get; set; }

    public void OnGet()
    {

    }
}
