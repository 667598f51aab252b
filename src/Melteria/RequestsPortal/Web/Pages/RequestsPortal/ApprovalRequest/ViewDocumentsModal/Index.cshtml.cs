using System;

namespace Melteria.RequestsPortal.Web.Pages.RequestsPortal.ApprovalRequest.ViewDocumentsModal
{
    public partial class IndexModel
    {
    }
}
