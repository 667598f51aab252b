/*
 * Backs the request log page: OnGet only renders the page, and the List handler returns the log
 * for the request whose Id was bound from route or query.
 */
using AbpExt.FileManagement.Files;
using Microsoft.AspNetCore.Mvc;
using Melteria.RequestsPortal.Requests;
using System;
using System.Security.AccessControl;
using System.Threading.Tasks;

namespace Melteria.RequestsPortal.Web.Pages.RequestsPortal.ViewLog
{
    public class IndexModel : RequestsPortalPageModel
    {
        [BindProperty(SupportsGet = true)]
        public Guid Id { get; set; }

        public void OnGet() { }

        public async Task<IActionResult> OnGetListAsync() =>
            (await LazyServiceProvider.LazyGetRequiredService<IRequestAppService>().GetLogAsync(Id)).ToJsonResult();
    }
}
