using System;
using System.Text.Encodings.Web;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Http;
using System.ComponentModel.DataAnnotations;
using Microsoft.Extensions.Localization;
using Melteria.RequestsPortal.Localization;

namespace Melteria.RequestsPortal.Web.Pages.RequestsPortal.ApprovalRequest.ViewAuditLogModal
{
    /// <summary>
    /// Page model for the audit history dialog; requires a signed-in user and renders only the
    /// modal shell.
    /// </summary>
    public partial class IndexModel
    {
        
        public IndexModel()
        {
        }

        /// <summary>
        /// Renders the shell; timeline, empty and loading states are filled in client-side from the List handler.
        /// </summary>
        public void OnGet()
        {
        }
    }
}
