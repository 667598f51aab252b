/*
 * Has the same shape as the suspend-extension page model: two ids bound from the incoming request
 * for the view to read.
 */
using Melteria.RequestsPortal.Localization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Localization;
using System;
using Volo.Abp.AspNetCore.Mvc.UI.RazorPages;

namespace Melteria.RequestsPortal.Web.Pages.RequestsPortal.ApprovalRequest.UnsuspendExtensionModal;

public partial class IndexModel : RequestsPortalPageModel
{
    [BindProperty(SupportsGet = true)]
    public Guid ApprovalRequestId { get; set; }

    /// <summary>
    /// Without SupportsGet, both ids would stay unbound when the page is loaded by a GET request.
    /// </summary>
    [BindProperty(SupportsGet = true)]
    public Guid ExtensionId { get; set; }
}
