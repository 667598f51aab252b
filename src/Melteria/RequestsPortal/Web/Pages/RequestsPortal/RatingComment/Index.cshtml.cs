/*
 * Page model for rating a single request and leaving a comment on it. A GET with an id loads the
 * request into RequestDto so the view can show it. A POST sends the bound Id together with the
 * posted rating and comment to RateAsync and returns the service result as an action result.
 */
using AbpExt.FileManagement.FileUploaders;
using AbpExt.FileManagement.Files;
using Microsoft.AspNetCore.Mvc.Rendering;
using Melteria.Masterdata.Branch;
using Melteria.Masterdata.LocalUser;
using Melteria.RequestsPortal.Requests;
using System;
using System.Collections.Generic;
using System.Security.AccessControl;
using System.Threading.Tasks;
using Melteria.Masterdata.RequestPortal;
using Microsoft.AspNetCore.Mvc;

namespace Melteria.RequestsPortal.Web.Pages.RequestsPortal.RatingComment
{
    public class IndexModel : RequestsPortalPageModel
    {

        private readonly IBranchAppService BranchAppService;
        private readonly ILocalUserLookupAppService LocalUserLookupAppService;
        private readonly IRequestAppService RequestAppService;

        private readonly IRequestTypeAppService _requestTypeAppService;

        /// <summary>
        /// SupportsGet lets the id bind from route or query on GET as well as on POST, so both
        /// OnGetAsync and OnPostAsync read the same request id.
        /// </summary>
        [BindProperty(SupportsGet = true)]
        public Guid Id { get; set; }
        /// <summary>
        /// Without SupportsGet this binds only on POST; on GET its value comes solely from
        /// OnGetAsync.
        /// </summary>
        [BindProperty]
        public RequestDto RequestDto { get; set; }
        public string FileName { get; set; }
        public Guid? FileId { get; set; }
        public List<SelectListItem> BranchesList { get; set; } = new List<SelectListItem>();
        public List<SelectListItem> RequesterList { get; set; } = new List<SelectListItem>();
        public List<SelectListItem> RequestTypeHandlers { get; set; } = new List<SelectListItem>();
        public List<SelectListItem> Handlers { get; set; } = new List<SelectListItem>();

        public CreateUpdateRequestDto createUpdateRequestDto = new CreateUpdateRequestDto();

        public IndexModel(IRequestAppService requestAppService, IBranchAppService branchAppService, ILocalUserLookupAppService localUserLookupAppService, IRequestTypeAppService requestTypeAppService)
        {
            BranchAppService = branchAppService;
            LocalUserLookupAppService = localUserLookupAppService;
            RequestAppService = requestAppService;
            _requestTypeAppService = requestTypeAppService;

        }

        public async Task OnGetAsync()
        {
            // A missing or unparsable id leaves Id as Guid.Empty, so no lookup runs and RequestDto
            // stays unset.
            if (Id != default(Guid))
            {
                RequestDto = (await RequestAppService.GetAsync(Id)).Value;
            }

        }

        /// <summary>
        /// Only Rating and RatingComment are taken from the posted DTO; any other posted fields of
        /// RequestDto are not passed on.
        /// </summary>
        public async Task<IActionResult> OnPostAsync() =>
            (await RequestAppService.RateAsync(Id, RequestDto.Rating, RequestDto.RatingComment)).ToJsonResult();
    }
}
