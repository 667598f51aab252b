/*
 * Adds two more view properties to the create/edit dialog's page model, whose lookup lists,
 * loading and saving are handled in the other part of the same partial class.
 */
using System;
using System.Collections.Generic;
using System.Security;
using System.Threading.Tasks;
using Melteria.Masterdata.Enums;
using Melteria.Masterdata.Web;
using Melteria.RequestsPortal.Requests;
using Melteria.RequestsPortal.Web;
using Melteria.UserManagement.Web;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;

namespace Melteria.RequestsPortal.Web.Pages.RequestsPortal.CreateEditModal;

public partial class IndexModel : RequestsPortalPageModel
{
  /// <summary>
  /// Starts as an empty list, so the view can enumerate it before any handler assigns it.
  /// </summary>
  public List<SelectListItem> RequestTypesList { get; set; } = new List<SelectListItem>();
  public byte[]? FileBytes { get; set; }
}
