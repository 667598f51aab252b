/*
 * Backs a page for escalating a request to another request type and handler. On every GET it fills
 * select lists of branches, local users and request types from their services. When an id is
 * given, it also loads the request and rebuilds those lists with the request's branch and
 * requester preselected. That rebuild leaves out the request type the request is currently handled
 * under, and exposes the first attached file. On POST only the first posted handler entry is read
 * and passed with the id to the escalation service, whose result comes back as JSON.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Melteria.Masterdata.Branch;
using Melteria.Masterdata.LocalUser;
using Melteria.Masterdata.PagedResultToSelectTwo;
using Melteria.Masterdata.RequestPortal;
using Melteria.RequestsPortal.Requests;
using Melteria.Shared.Common;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Logging;
using Volo.Abp.Application.Dtos;
using Volo.Abp.AspNetCore.Mvc.UI.RazorPages;
using Volo.Abp.Validation;

namespace Melteria.RequestsPortal.Web.Pages.RequestsPortal.Esclation
{
    public class IndexModel : RequestsPortalPageModel
    {
        private readonly IBranchAppService BranchAppService;
        private readonly ILocalUserLookupAppService LocalUserLookupAppService;
        private readonly IRequestAppService RequestAppService;
        /// <summary>
        /// Bound on GET too, so the query or route id reaches OnGetAsync, and the same id targets
        /// the escalation on POST.
        /// </summary>
        [BindProperty(SupportsGet = true)]
        public Guid Id { get; set; }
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
            IRequestTypeAppService requestTypeAppService)
        {
            BranchAppService = branchAppService;
            LocalUserLookupAppService = localUserLookupAppService;
            RequestAppService = requestAppService;
            _requestTypeAppService = requestTypeAppService;
        }

        public async Task OnGetAsync()
        {
            // The lists are built before the id check, so the form has its options even when no
            // request is loaded.
            ResultDto<List<SelectTwoDto<Guid>>> resultBranches = await BranchAppService.GetBranchesSelectTwoListAsync();
            var BranchesData = resultBranches.Value;
            // Each option shows the text and carries the id as its string value, which is what the
            // form posts back.
            BranchesList = BranchesData.Select(x => new SelectListItem(x.Text, x.Id.ToString())).ToList();

            ResultDto<List<SelectTwoDto<Guid>>> resultRequester = await LocalUserLookupAppService.GetLocalUsersSelectTwoListAsync();
            var RequesterData = resultRequester.Value;
            RequesterList = RequesterData.Select(s => new SelectListItem(s.Text, s.Id.ToString())).ToList();

            // No filter values are set on the query object; the types offered are the Items of the
            // paged result the service returns.
            ResultDto<PagedResultDto<Masterdata.RequestPortal.RequestTypeDto>> requestTypes = await _requestTypeAppService.GetListAsync(
                    new Masterdata.RequestPortal.RequestTypeGetListDto());

            RequestTypeHandlers = requestTypes.Value.Items.Select(x => new SelectListItem(x.Name, x.Id.ToString())).ToList();

            if (Id != default)
            {
                RequestDto = (await RequestAppService.GetAsync(Id)).Value;
     
                // Rebuilt rather than changed in place so that the option whose id matches the
                // request's requester carries Selected.
                RequesterList = RequesterData.Select(s => new SelectListItem(s.Text, s.Id.ToString())
                {
                    Selected = s.Id == RequestDto?.Requester.Id
                }).ToList();

                // The type whose id equals the RequestId of the request's first handler is
                // dropped, so only other types are offered. For example, types A, X, B with a
                // first handler on X give A, B. With no handlers the comparison is against null
                // and every type stays.
                RequestTypeHandlers = requestTypes.Value.Items.Where(c => !(c.Id == RequestDto.Handlers?.FirstOrDefault()?.RequestId)
                ).Select(s => new SelectListItem(s.Name, s.Id.ToString())
                {
                    Selected = s.Id == RequestDto?.Handlers?.FirstOrDefault()?.RequestId
                }).ToList();

                // As with requesters, the option matching the request's branch is marked as
                // selected.
                BranchesList = BranchesData.Select(x => new SelectListItem(x.Text, x.Id.ToString())
                {
                    Selected = x.Id == RequestDto?.Branch.Id
                }).ToList();

                // Only the first attachment's name and id are exposed, even when several files are
                // attached.
                if (RequestDto.AttachedFiles.Any())
                {
                    FileName = RequestDto?.AttachedFiles?.FirstOrDefault()?.Name;
                    FileId = RequestDto?.AttachedFiles?.FirstOrDefault()?.Id;
                }
            }
        }

        /// <summary>
        /// Escalates to the posted handler type (RequestDto.Handlers[0].RequestId) and handler.
        /// </summary>
        public async Task<IActionResult> OnPostAsync()
        {
            // Only the first posted handler entry is used; any entries after it are ignored.
            var handler = RequestDto.Handlers.FirstOrDefault();
            // When no handler is posted, Guid.Empty is sent as the type and null as the handler
            // id, leaving the service to handle the missing target.
            return (await RequestAppService.EscalateAsync(Id, handler?.RequestId ?? Guid.Empty, handler?.HandlerId)).ToJsonResult();
        }
    }
}
