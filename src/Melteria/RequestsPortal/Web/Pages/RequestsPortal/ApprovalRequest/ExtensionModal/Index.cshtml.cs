using System;
using System.ComponentModel.DataAnnotations;
using Melteria.RequestsPortal.Localization;
using Melteria.RequestsPortal.Web.Pages.RequestsPortal;
using Melteria.Shared.Common;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;

namespace Melteria.RequestsPortal.Web.Pages.RequestsPortal.ApprovalRequest.ExtensionModal;

/// <summary>
/// Guarded by the CreateExtension policy. Id here holds the approval request the new extension
/// belongs to.
/// </summary>
[Authorize("RequestsPortal.ApprovalRequest.CreateExtension")]
public class IndexModel : RequestsPortalPageModel
{
    [BindProperty(SupportsGet = true)]
    public Guid Id { get; set; }

    public void OnGet()
    {
        // Id is already set via BindProperty from query string
    }
}
