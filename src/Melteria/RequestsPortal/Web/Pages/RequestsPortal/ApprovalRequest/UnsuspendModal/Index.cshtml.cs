/*
 * Declares a partial page model that gives the page a public parameterless constructor and adds no
 * fields, handlers or state.
 */
using System;
using System.Text.Encodings.Web;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Http;
using System.ComponentModel.DataAnnotations;
using Microsoft.Extensions.Localization;
using Melteria.RequestsPortal.Localization;

namespace Melteria.RequestsPortal.Web.Pages.RequestsPortal.ApprovalRequest.UnsuspendModal
{
    public partial class IndexModel
    {

        /// <summary>
        /// The constructor takes no arguments and sets nothing, so creating the model needs no
        /// injected services.
        /// </summary>
        public IndexModel()
        {
        }      
    }
}
