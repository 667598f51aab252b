/*
 * Shows the files attached to one request and serves their downloads. OnGetAsync reads the request
 * for the bound Id and copies its AttachedFiles list, and the download handler fetches one file's
 * bytes by file id.
 */
using AbpExt.FileManagement.Files;
using Melteria.RequestsPortal.Requests;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Melteria.RequestsPortal.Web.Pages.RequestsPortal.Attachments;

public class IndexModel : RequestsPortalPageModel
{
    private readonly IRequestAppService RequestAppService;
    private readonly IFilesAppService FilesAppService;

    /// <summary>
    /// Bound on GET as well, so OnGetAsync can read it from the query.
    /// </summary>
    [BindProperty(SupportsGet = true)]
    public Guid Id { get; set; }

    public List<AttachmentValueObjectDto> AttachedFiles { get; set; }
    public IndexModel(
        IRequestAppService requestAppService,
        IFilesAppService filesAppService)
    {
        FilesAppService = filesAppService;
        RequestAppService = requestAppService;
    }

    public async Task OnGetAsync()
    {
        // ValueOrDefault takes the request from the lookup's result, and the attachment list is
        // copied straight from it.
        var requestDto = (await RequestAppService.GetAsync(Id)).ValueOrDefault;
        AttachedFiles = requestDto.AttachedFiles;  
    }

    /// <summary>
    /// This id is a file id passed to the handler, not the bound request Id.
    /// </summary>
    public async Task<FileResult> OnGetDownloadFileAsync(Guid id)
    {
        var (fileDto, bytes) = await FilesAppService.DownloadFileAsync(id);

        // Only the content type is set on the result; no download file name is given.
        return File(bytes, fileDto.ContentType);
    }
}
