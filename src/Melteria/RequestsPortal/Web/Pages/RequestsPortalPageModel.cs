/*
 * Base class for the portal's page models: sets their localization resource and object-mapping
 * context, and gives derived pages a file service plus a two-step upload helper.
 */
using Melteria.RequestsPortal.Localization;
using Volo.Abp.AspNetCore.Mvc.UI.RazorPages;
using AbpExt.FileManagement.Files;
using System;
using System.Threading.Tasks;
using Volo.Abp.Content;

namespace Melteria.RequestsPortal.Web.Pages;

public abstract class RequestsPortalPageModel : AbpPageModel
{
    /// <summary>
    /// Resolved through the lazy service provider on first access, so pages that never touch files
    /// do not resolve it.
    /// </summary>
    protected IFilesAppService FilesAppService => LazyServiceProvider.LazyGetRequiredService<IFilesAppService>();
    protected RequestsPortalPageModel()
    {
        LocalizationResourceType = typeof(RequestsPortalResource);
        ObjectMapperContext = typeof(RequestsPortalWebModule);
    }
    /// <summary>
    /// First stores the stream with UploadAsync, then records the stored file name, original name
    /// and content type with CreateAsync, leaving Code and Description empty, and returns the
    /// created record.
    /// </summary>
    protected async Task<FilesDto> UploadFileAsync(IRemoteStreamContent file)
    {
        var result = await FilesAppService.UploadAsync(file);
        return await FilesAppService.CreateAsync(new CreateUpdateFilesDto
        {
            FilePath = result.FileName,
            OriginalName = result.OriginalName,
            ContentType = result.ContentType,
            Code = string.Empty,
            Description = string.Empty
        });
    }
}
