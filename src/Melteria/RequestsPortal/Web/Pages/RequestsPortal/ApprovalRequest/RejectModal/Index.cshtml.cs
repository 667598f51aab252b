using Melteria.RequestsPortal.Localization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Localization;
using System;
using Volo.Abp.AspNetCore.Mvc.UI.RazorPages;

namespace Melteria.RequestsPortal.Web.Pages.RequestsPortal.ApprovalRequest.RejectModal;

/// <summary>
/// Page model for the reject dialog; the view writes the request id into a hidden field that the page
/// script posts back with the reason and comment.
/// </summary>
public partial class IndexModel : RequestsPortalPageModel
{
    /// <summary>
    /// SupportsGet lets the id bind from the GET query string; without it a GET leaves Guid.Empty.
    /// </summary>
    [BindProperty(SupportsGet = true)]
    public Guid ApprovalRequestId { get; set; }
}
