using Melteria.RequestsPortal.Localization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Localization;
using System;
using Volo.Abp.AspNetCore.Mvc.UI.RazorPages;

namespace Melteria.RequestsPortal.Web.Pages.RequestsPortal.ApprovalRequest.SuspendModal;

/// <summary>
/// Page model for suspending a whole request by its id.
/// </summary>
public partial class IndexModel : RequestsPortalPageModel
{
    /// <summary>
    /// Binds from the GET query string; a missing or malformed value leaves Guid.Empty.
    /// </summary>
    [BindProperty(SupportsGet = true)]
    public Guid ApprovalRequestId { get; set; }
}
