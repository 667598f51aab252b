using Microsoft.AspNetCore.Mvc.RazorPages;
using System;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Options;
using Melteria.RequestsPortal.Localization;
using Melteria.RequestsPortal.Permissions;
using Melteria.RequestsPortal.Web;
using Melteria.RequestsPortal.Web.Pages.RequestsPortal.ApprovalRequest.ApprovalModal;
namespace Melteria.RequestsPortal.Web.Pages.RequestsPortal.ApprovalRequest.ApprovalModal
{
    /// <summary>
    /// Page model for the approval dialog; the page sets Layout to null so only the modal markup is
    /// returned for the caller to insert.
    /// </summary>
    public partial class IndexModel
    {
    }
}
