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
using Melteria.RequestsPortal.Web.Pages.RequestsPortal.ApprovalRequest.ApprovalModal;
using Volo.Abp.AspNetCore.Mvc.UI.Bootstrap.TagHelpers.Form;
namespace Melteria.RequestsPortal.Web.Pages.RequestsPortal.ApprovalRequest.ApprovalModal
{
    /// <summary>
    /// Page model for the approval dialog; the page sets Layout to null so only the modal markup is
    /// returned for the caller to insert.
    /// </summary>
    public class IndexModel : PageModel
    {
        /// <summary>
        /// Written into a hidden input; when null the input's value is empty.
        /// </summary>
        public Guid? ApprovalRequestId { get; set; }

        public void OnGet(Guid? approvalRequestId = null)
        {
            ApprovalRequestId = approvalRequestId;
        }
    }
}
