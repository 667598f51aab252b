using AbpExt.FileManagement.Files;
using Melteria.Shared.Common;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Volo.Abp.Content;

namespace Melteria.RequestsPortal.Web.Pages.RequestsPortal.ApprovalRequest;

/// <summary>
/// Answers a dialog's post the way EditModal does: the invalid fields, else the service's answer once the posted
/// files are stored through the page's upload.
/// </summary>
public static class ApprovalDialog
{
    public static async Task<IActionResult> PostAsync<T>(PageModel page, Func<IRemoteStreamContent, Task<FilesDto>> upload,
        IEnumerable<IFormFile>? files, Func<List<FilesDto>, Task<ResultDto<T>>> call)
    {
        if (!page.ModelState.IsValid)
        {
            return new JsonResult(new { success = false, errors = page.ModelState });
        }

        var stored = new List<FilesDto>();
        foreach (var file in files ?? [])
        {
            stored.Add(await upload(new RemoteStreamContent(file.OpenReadStream(), file.FileName, file.ContentType)));
        }

        var result = await call(stored);
        return result.IsSuccess
            ? new JsonResult(new { success = true, data = result.Value })
            : new JsonResult(new { success = false, errors = new Dictionary<string, string[]> { ["general"] = result.Errors.Select(e => e.Message).ToArray() } });
    }
}
