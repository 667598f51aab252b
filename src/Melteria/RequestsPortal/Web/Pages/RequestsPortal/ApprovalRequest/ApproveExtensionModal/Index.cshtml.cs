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
using Melteria.RequestsPortal.Web.Pages.RequestsPortal.ApprovalRequest.ApproveExtensionModal;
using Volo.Abp.AspNetCore.Mvc.UI.Bootstrap.TagHelpers.Form;
namespace Melteria.RequestsPortal.Web.Pages.RequestsPortal.ApprovalRequest.ApproveExtensionModal
{
    public class IndexModel : PageModel
    {
        /// <summary>
        /// Copied into a hidden input for the approve-extension dialog; null renders as an empty
        /// value.
        /// </summary>
        public Guid? ApprovalRequestId { get; set; }

        public Guid? ExtensionId { get; set; }
        /// <summary>
        /// Both ids are optional query values; a missing or non-Guid value binds to null rather
        /// than failing the request.
        /// </summary>
        public void OnGet(Guid? approvalRequestId, Guid? extensionId)
        {
            ApprovalRequestId = approvalRequestId;
            ExtensionId = extensionId;
        }
    }
}
