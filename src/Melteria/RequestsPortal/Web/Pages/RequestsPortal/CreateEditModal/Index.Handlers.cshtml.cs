/*
 * Backs the create and edit dialog of a request. OnGetAsync fills the branch, requester and
 * request-type drop-downs and, when Id is set, loads the request and marks its current choices.
 * OnPostAsync maps the bound RequestDto onto a CreateUpdateRequestDto, validates it, stores an
 * optional uploaded file, and then creates or updates the request. The other handlers delete one
 * attachment and list the handlers of a chosen type.
 */
using AbpExt.FileManagement.Files;
using Melteria.Masterdata.Branch;
using Melteria.Masterdata.LocalUser;
using Melteria.Masterdata.PagedResultToSelectTwo;
using Melteria.Masterdata.RequestPortal;
using Melteria.RequestsPortal.Requests;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.Content;

namespace Melteria.RequestsPortal.Web.Pages.RequestsPortal.CreateEditModal;

public partial class IndexModel : RequestsPortalPageModel
{
    private readonly IBranchAppService BranchAppService;
    private readonly ILocalUserLookupAppService LocalUserLookupAppService;
    private readonly IRequestAppService RequestAppService;
    private readonly IRequestTypeAppService _requestTypeAppService;


    /// <summary>
    /// An empty Guid means a new request; OnPostAsync uses this same test to choose between create
    /// and update.
    /// </summary>
    [BindProperty(SupportsGet = true)]
    public Guid Id { get; set; }

    /// <summary>
    /// Bound on POST only; OnPostAsync reads its nested Branch, Requester and Handlers to build the
    /// save DTO.
    /// </summary>
    [BindProperty]
    public RequestDto RequestDto{ get; set; }

    public List<SelectListItem> BranchesList { get; set; } = new();
    public List<SelectListItem> RequesterList { get; set; } = new();
    /// <summary>
    /// FileName and FileId describe the first attached file, and they are set only when an existing
    /// request with attachments is loaded.
    /// </summary>
    public string FileName { get; set; }

    public Guid? FileId { get; set; }
    public List<SelectListItem> RequestTypeHandlers { get; set; } = new();
    public List<SelectListItem> Handlers { get; set; } = new();

    /// <summary>
    /// Rebuilt on each post; this is the object that gets validated and then sent to the app
    /// service.
    /// </summary>
    public CreateUpdateRequestDto createUpdateRequestDto = new CreateUpdateRequestDto();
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
        var BranchResult = await BranchAppService.GetBranchesSelectTwoListAsync();
        var branches = BranchResult.Value;

        BranchesList = branches
            .Select(x => new SelectListItem
            {
                Value = x.Id.ToString(),
                Text = x.Text,
            })
            .ToList();

        var result = await LocalUserLookupAppService.GetLocalUsersSelectTwoListAsync();
        var requesters = result.Value;

        RequesterList = requesters
        .Select(s => new SelectListItem
        {
            Value = s.Id.ToString(),
            Text = s.Text,
            
        })
        .ToList();

        // The same type list is fetched again by OnGetHandlersAsync, which looks up a type's
        // handlers in these Items.
        var requestTypes = await _requestTypeAppService.GetListAsync(new RequestTypeGetListDto());

        RequestTypeHandlers = requestTypes.Value.Items
            .Select(x=>new SelectListItem
            {
               Text=x.Name, 
               Value=x.Id.ToString()
            }).ToList();

        // When editing, the three lists are rebuilt with Selected set from the loaded request,
        // reusing the branches, requesters and types fetched above.
        if (Id != default)
        {
            var requestDto = await RequestAppService.GetAsync(Id);
            RequestDto = requestDto.Value;

            RequesterList = requesters
                .Select(s => new SelectListItem
                {
                    Value = s.Id.ToString(),
                    Text = s.Text,
                    Selected = RequestDto != null && RequestDto.Requester.Id == s.Id
                })
                .ToList();


			// The selected type is the one whose Id equals the RequestId of the request's first
			// handler entry; any later entries play no part.
			RequestTypeHandlers = requestTypes.Value.Items
     .Select(s => new SelectListItem
     {
         Text = s.Name,
         Value = s.Id.ToString(),
         Selected = RequestDto != null && s.Id == RequestDto.Handlers?.FirstOrDefault()?.RequestId
     })
     .ToList();


            BranchesList = branches
                  .Select(x => new SelectListItem
                  {
                      Value = x.Id.ToString(),
                      Text = x.Text,
                      Selected = RequestDto != null && RequestDto.Branch.Id == x.Id
                  })
                  .ToList();

            // Only the first attachment feeds the dialog's file fields.
            if (RequestDto.AttachedFiles.Any())
            {
                FileName = RequestDto?.AttachedFiles?.FirstOrDefault()?.Name;
                FileId = RequestDto?.AttachedFiles?.FirstOrDefault()?.Id;
            }
        }
    }

    /// <summary>
    /// Saves the dialog: checks the required fields, stores the posted file, then creates the request
    /// (Id empty) or updates it.
    /// </summary>
    public async Task<IActionResult> OnPostAsync(IFormFile? file)
    {
        // Only the first handler entry counts: its RequestId becomes RequestTypeHandlerId and its
        // HandlerId becomes HandlerId.
        var handler = RequestDto.Handlers.FirstOrDefault();
        createUpdateRequestDto = new CreateUpdateRequestDto
        {
            Title = RequestDto.Title,
            Priority = RequestDto.Priority,
            Description = RequestDto.Description,
            RequestType = RequestDto.RequestType,
            BranchId = Chosen(RequestDto.Branch.Id),
            RequesterId = Chosen(RequestDto.Requester.Id),
            RequestTypeHandlerId = Chosen(handler?.RequestId),
            HandlerId = Chosen(handler?.HandlerId)
        };
        // Clearing drops the errors left by binding RequestDto, so only the mapped DTO's rules
        // decide; its errors are reported under the RequestDto prefix.
        ModelState.Clear();
        if (!TryValidateModel(createUpdateRequestDto, nameof(RequestDto)))
        {
            // An invalid form returns its errors as JSON before any file is stored.
            return ModelState.ToJsonResult();
        }
        // The upload happens before the save so that the stored file's Id and OriginalName can
        // travel in the DTO.
        if (file != null)
        {
            var stored = await UploadFileAsync(new RemoteStreamContent(file.OpenReadStream(), file.FileName, file.ContentType));
            (createUpdateRequestDto.FileId, createUpdateRequestDto.FileName) = (stored.Id, stored.OriginalName);
        }
        // A default Id creates the request, and any other Id updates that request; both results
        // are returned as JSON.
        var result = Id == default
            ? await RequestAppService.CreateAsync(createUpdateRequestDto)
            : await RequestAppService.UpdateAsync(Id, createUpdateRequestDto);
        return result.ToJsonResult();
    }

    /// <summary>
    /// Removes one file from the request given by the bound Id.
    /// </summary>
    public async Task<IActionResult> OnPostDeleteAttachmentAsync(Guid fileId) =>
        (await RequestAppService.DeleteAttachmentAsync(Id, fileId)).ToJsonResult();

    /// <summary>
    /// The handlers of a handler type, for the handler list that follows the chosen type.
    /// </summary>
    public async Task<IActionResult> OnGetHandlersAsync(Guid requestTypeId) => new JsonResult(
        (await _requestTypeAppService.GetListAsync(new RequestTypeGetListDto())).Value.Items.FirstOrDefault(t => t.Id == requestTypeId)?.Handlers ?? new());

    /// <summary>
    /// Turns Guid.Empty into null and passes any other value through, so a posted empty Guid gives
    /// null, null stays null, and a real id is kept.
    /// </summary>
    private static Guid? Chosen(Guid? id) => id == Guid.Empty ? null : id;
}
