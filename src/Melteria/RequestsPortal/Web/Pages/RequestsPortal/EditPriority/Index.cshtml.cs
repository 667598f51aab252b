/*
 * Backs a page that changes one request's priority. A GET carrying a request id loads that request
 * into RequestDto so the form can show it. A POST sends only the id and the posted priority to the
 * request service and returns the service result as JSON.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Melteria.Masterdata.Branch;
using Melteria.Masterdata.LocalUser;
using Melteria.Masterdata.PagedResultToSelectTwo;
using Melteria.Masterdata.RequestPortal;
using Melteria.RequestsPortal.Requests;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Volo.Abp.Application.Dtos;
using Volo.Abp.AspNetCore.Mvc.UI.RazorPages;


namespace Melteria.RequestsPortal.Web.Pages.RequestsPortal.EditPriority
{
    public class IndexModel : RequestsPortalPageModel
    {
        private readonly IBranchAppService BranchAppService;
        private readonly ILocalUserLookupAppService LocalUserLookupAppService;
        private readonly IRequestAppService RequestAppService;
        /// <summary>
        /// Bound on GET as well as POST, so an id from the query or route reaches OnGetAsync, and
        /// the same binding supplies the target id on POST.
        /// </summary>
        [BindProperty(SupportsGet = true)]
        public Guid Id { get; set; }
        /// <summary>
        /// Filled by model binding only on POST; on GET it is set by OnGetAsync instead.
        /// </summary>
        [BindProperty]
        public RequestDto RequestDto { get; set; }
        public CreateUpdateRequestDto createUpdateRequestDto = new();
        public string FileName { get; set; }
        public Guid? FileId { get; set; }
        public List<SelectListItem> BranchesList { get; set; } = new List<SelectListItem>();
        public List<SelectListItem> RequesterList { get; set; } = new List<SelectListItem>();
        public List<SelectListItem> RequestTypeHandlers { get; set; } = new List<SelectListItem>();
        public List<SelectListItem> Handlers { get; set; } = new List<SelectListItem>();

        private readonly IRequestTypeAppService _requestTypeAppService;

        public IndexModel(
            IRequestAppService requestAppService,
           IBranchAppService branchAppService,
           ILocalUserLookupAppService localUserLookupAppService,
           IRequestTypeAppService requestTypeAppService
            
            )
        {
            BranchAppService = branchAppService;
            LocalUserLookupAppService = localUserLookupAppService;
            RequestAppService = requestAppService;
            _requestTypeAppService = requestTypeAppService;
        }
        public async Task OnGetAsync()
        {
            // Guid.Empty, the default, means no request was asked for, so RequestDto stays null
            // and the page renders with no request data.
            if (Id != default)
            {
                // The service returns a result wrapper, and only its Value payload is kept for the
                // page.
                RequestDto = (await RequestAppService.GetAsync(Id)).Value;
                
            }
        }

        /// <summary>
        /// Only Priority is read from the posted RequestDto; any other posted fields have no effect
        /// on the update.
        /// </summary>
        public async Task<IActionResult> OnPostAsync() =>
            (await RequestAppService.UpdatePriorityAsync(Id, RequestDto.Priority)).ToJsonResult();
    }
}
