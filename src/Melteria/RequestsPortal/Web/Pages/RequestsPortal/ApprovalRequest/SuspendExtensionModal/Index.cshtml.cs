/*
 * Page model that binds a request id and an extension id from the incoming request for its view to
 * use.
 */
using Melteria.RequestsPortal.Localization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Localization;
using System;
using Volo.Abp.AspNetCore.Mvc.UI.RazorPages;

namespace Melteria.RequestsPortal.Web.Pages.RequestsPortal.ApprovalRequest.SuspendExtensionModal;

public partial class IndexModel : RequestsPortalPageModel
{
    [BindProperty(SupportsGet = true)]
    public Guid ApprovalRequestId { get; set; }

    /// <summary>
    /// SupportsGet lets this bind from the query string on GET requests, not only from posted
    /// values.
    /// </summary>
    [BindProperty(SupportsGet = true)]
    public Guid ExtensionId { get; set; }
}
