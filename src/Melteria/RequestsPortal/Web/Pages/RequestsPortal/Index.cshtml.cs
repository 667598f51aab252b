/*
 * Razor Pages model for the requests list page. OnGetAsync fills the branch and requester
 * dropdowns from the two lookup services. The page then calls the separate List handler
 * (OnGetListAsync) with optional branch and requester ids. That handler resolves the request
 * service on demand and returns the matching requests as an action result.
 */
using AbpExt.FileManagement.FileUploaders;
using AbpExt.FileManagement.Files;
using Microsoft.AspNetCore.Mvc.Rendering;
using Melteria.Masterdata.Branch;
using Melteria.Masterdata.LocalUser;
using Melteria.RequestsPortal.Requests;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.AccessControl;
using System.Threading.Tasks;
using Melteria.Masterdata.RequestPortal;
using Microsoft.AspNetCore.Mvc;

namespace Melteria.RequestsPortal.Web.Pages.RequestsPortal
{
    public class IndexModel : RequestsPortalPageModel
    {

        private readonly IBranchAppService BranchAppService;
        private readonly ILocalUserLookupAppService LocalUserLookupAppService;
        /// <summary>
        /// Both lists start empty rather than null, so the view can enumerate them even before
        /// OnGetAsync has assigned them.
        /// </summary>
        public List<SelectListItem> BranchesList { get; set; } = new List<SelectListItem>();
        public List<SelectListItem> RequesterList { get; set; } = new List<SelectListItem>();

        public IndexModel(
            ILocalUserLookupAppService localUserLookupAppService,
            IBranchAppService branchAppService)
        {
            BranchAppService = branchAppService;
            LocalUserLookupAppService = localUserLookupAppService;
        }

        /// <summary>
        /// The two lookups run one after the other, so the requester query starts only after the
        /// branch query has completed.
        /// </summary>
        public async Task OnGetAsync()
        {
            var branches = await BranchAppService.GetBranchesSelectTwoListAsync();
            // Each lookup entry becomes an option whose display text is the entry's Text and whose
            // value is its Id as a string; that string is what comes back as branchId in
            // OnGetListAsync.
            BranchesList = branches.Value.Select(x => new SelectListItem(x.Text, x.Id.ToString())).ToList();

            var localUsersList = (await LocalUserLookupAppService.GetLocalUsersSelectTwoListAsync()).Value;
            // Built the same way as the branch options but with an object initializer; the option
            // value is again the Id string, later posted as requesterId.
            RequesterList = localUsersList.Select(s => new SelectListItem
            {
                Value = s.Id.ToString(),
                Text = s.Text
            }).ToList();
        }

        /// <summary>
        /// The requests of the list, filtered by branch and requester when given.
        /// </summary>
        public async Task<IActionResult> OnGetListAsync(Guid? branchId, Guid? requesterId) =>
            (await LazyServiceProvider.LazyGetRequiredService<IRequestAppService>().GetListAsync(branchId, requesterId)).ToJsonResult();
    }
}
