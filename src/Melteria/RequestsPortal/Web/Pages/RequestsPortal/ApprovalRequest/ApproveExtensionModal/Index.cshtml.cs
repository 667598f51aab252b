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
using Melteria.RequestsPortal.Web.Pages.RequestsPortal.ApprovalRequest.ApproveExtensionModal;
namespace Melteria.RequestsPortal.Web.Pages.RequestsPortal.ApprovalRequest.ApproveExtensionModal
{
    public partial class IndexModel
    {
    }
}
