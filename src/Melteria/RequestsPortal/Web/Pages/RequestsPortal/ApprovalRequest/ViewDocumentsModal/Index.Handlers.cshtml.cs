using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System;
using Melteria.RequestsPortal.ApprovalRequests;
using Microsoft.AspNetCore.Http;

namespace Melteria.RequestsPortal.Web.Pages.RequestsPortal.ApprovalRequest.ViewDocumentsModal;

/// <summary>
/// Carries the bound ApprovalRequestId for the view; its handlers list, add and download the documents of a kind.
/// </summary>
[Authorize("RequestsPortal.ApprovalRequest")]
public partial class IndexModel : RequestsPortalPageModel
{
    [BindProperty(SupportsGet = true)]
    public Guid ApprovalRequestId { get; set; }

    public void OnGet()
    {
        // This method is called when the page is requested via GET
    }

    public async Task<JsonResult> OnGetListAsync([FromServices] IApprovalRequestAppService service, ApprovalDocumentKind kind) =>
        new((await service.GetDocumentsAsync(ApprovalRequestId, kind)).Value);

    public async Task<FileResult> OnGetDownloadAsync(Guid fileId)
    {
        var (file, bytes) = await FilesAppService.DownloadFileAsync(fileId);
        return File(bytes, file.ContentType, file.OriginalName);
    }

    public Task<IActionResult> OnPostAsync([FromServices] IApprovalRequestAppService service, ApprovalDocumentKind kind, List<IFormFile> files) =>
        ApprovalDialog.PostAsync(this, UploadFileAsync, files, stored => service.AddDocumentsAsync(ApprovalRequestId, kind, stored));
}
