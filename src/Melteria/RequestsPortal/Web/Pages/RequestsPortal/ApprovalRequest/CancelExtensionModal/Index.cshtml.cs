using Microsoft.AspNetCore.Mvc.RazorPages;
using System;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Options;
using Melteria.RequestsPortal.Localization;
using Melteria.RequestsPortal.Permissions;
using Melteria.RequestsPortal.Web;
using Melteria.RequestsPortal.Web.Pages.RequestsPortal.ApprovalRequest.CancelExtensionModal;
namespace Melteria.RequestsPortal.Web.Pages.RequestsPortal.ApprovalRequest.CancelExtensionModal
{
    /// <summary>
    /// Page model for the cancel-extension dialog; with Layout null only the modal markup is
    /// rendered.
    /// </summary>
    public partial class IndexModel
    {
    }
}
