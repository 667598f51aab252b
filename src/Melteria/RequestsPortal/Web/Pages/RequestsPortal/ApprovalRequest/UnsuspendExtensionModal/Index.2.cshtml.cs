using System;
using System.ComponentModel.DataAnnotations;
using Melteria.RequestsPortal.Localization;
using Melteria.Shared.Common;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;

namespace Melteria.RequestsPortal.Web.Pages.RequestsPortal.ApprovalRequest.UnsuspendExtensionModal;

/// <summary>
/// Only users granted the UnsuspendExtension policy reach this modal. The page itself performs no
/// action; it only carries both ids to the view.
/// </summary>
[Authorize("RequestsPortal.ApprovalRequest.UnsuspendExtension")]
public partial class IndexModel : RequestsPortalPageModel
{
    public void OnGet()
    {
        // ApprovalRequestId and ExtensionId are already set via BindProperty from query string
    }
}
