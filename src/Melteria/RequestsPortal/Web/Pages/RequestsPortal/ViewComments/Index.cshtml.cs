/*
 * Backs the comments dialog of one request: OnGet renders the page for the RequestId bound from
 * the query, and the List handler returns that request's comments as JSON.
 */
using Microsoft.AspNetCore.Mvc;
using Melteria.RequestsPortal.Requests;
using System;
using System.Threading.Tasks;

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

        /// <summary>
        /// The service is resolved only when this handler runs, and an absent RequestId reaches it
        /// as Guid.Empty.
        /// </summary>
        public async Task<IActionResult> OnGetListAsync() =>
            (await LazyServiceProvider.LazyGetRequiredService<IRequestAppService>().GetCommentsAsync(RequestId)).ToJsonResult();
    }
}
