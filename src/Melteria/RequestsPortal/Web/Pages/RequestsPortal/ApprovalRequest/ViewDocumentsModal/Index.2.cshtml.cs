using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System;

namespace Melteria.RequestsPortal.Web.Pages.RequestsPortal.ApprovalRequest.ViewDocumentsModal;

/// <summary>
/// Only carries the bound ApprovalRequestId for the view; no data is loaded on the server.
/// </summary>
[Authorize("RequestsPortal.ApprovalRequest")]
public partial class IndexModel : RequestsPortalPageModel
{
    [BindProperty(SupportsGet = true)]
    public Guid ApprovalRequestId { get; set; }

    public void OnGet()
    {
        // This method is called when the page is requested via GET
    }
}
