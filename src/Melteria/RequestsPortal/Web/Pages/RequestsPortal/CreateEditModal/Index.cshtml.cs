using System;
using System.Collections.Generic;
using System.Security;
using System.Threading.Tasks;
using Melteria.Masterdata.Enums;
using Melteria.Masterdata.Web;
using Melteria.RequestsPortal.Documents;
using Melteria.RequestsPortal.Handlers;
using Melteria.RequestsPortal.Requests;
using Melteria.RequestsPortal.Types;
using Melteria.RequestsPortal.Web;
using Melteria.UserManagement.Branches;
using Melteria.UserManagement.Web;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Volo.Abp.ObjectMapping;

namespace Melteria.RequestsPortal.Web.Pages.RequestsPortal.CreateEditModal;

public class IndexModel : RequestsPortalPageModel
{
  public List<SelectListItem> BranchesList { get; set; } = new List<SelectListItem>();
  public List<SelectListItem> RequesterList { get; set; } = new List<SelectListItem>();
  public List<SelectListItem> RequestTypesList { get; set; } = new List<SelectListItem>();
  public List<SelectListItem> Handlers { get; set; } = new List<SelectListItem>();
  public List<SelectListItem> RequestTypeHandlers { get; set; } = new List<SelectListItem>();
  /// <summary>
  /// Only RequestDto binds from posted form data.
  /// </summary>
  [BindProperty] public CreateUpdateRequestDto RequestDto { get; set; } = new CreateUpdateRequestDto();
  /// <summary>
  /// Guid.Empty means create mode. Any other value means edit mode, where the handler selects show
  /// only the first entry of RequestDto.Handlers.
  /// </summary>
  public Guid Id { get; set; }

  /// <summary>
  /// The stored-attachment row and its delete button render only when FileName is non-empty. FileId
  /// tags that row.
  /// </summary>
  public string? FileId { get; set; }
  public string? FileName { get; set; }
  public byte[]? FileBytes { get; set; }


  public async Task OnGetAsync()
  {
  }
}
