using Microsoft.AspNetCore.Mvc;
using System;

namespace Melteria.RequestsPortal.Web.Pages.RequestsPortal.ViewComments
{
    public class IndexModel : RequestsPortalPageModel
    {
        /// <summary>
        /// Binds on GET so the comments page knows its request.
        /// </summary>
        [BindProperty(SupportsGet = true)]
        public Guid RequestId { get; set; }

        public void OnGet() { }
    }
}
