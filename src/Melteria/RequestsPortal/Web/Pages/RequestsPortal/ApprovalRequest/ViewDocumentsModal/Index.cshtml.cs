using System;
using Volo.Abp.AspNetCore.Mvc.UI.RazorPages;

namespace Melteria.RequestsPortal.Web.Pages.RequestsPortal.ApprovalRequest.ViewDocumentsModal
{
    public class IndexModel : AbpPageModel
    {
        /// <summary>
        /// Written into the hidden ApprovalRequestId input that the modal's script reads.
        /// </summary>
        public Guid ApprovalRequestId { get; set; }
    }
}
