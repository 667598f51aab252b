// Stand-in for ABP's Volo.Abp.AspNetCore.Mvc.UI.RazorPages page model base (package not served).
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Localization;
using Volo.Abp.DependencyInjection;
using Volo.Abp.Users;

namespace Volo.Abp.AspNetCore.Mvc.UI.RazorPages;

public abstract class AbpPageModel : PageModel
{
    public IAbpLazyServiceProvider LazyServiceProvider => HttpContext.RequestServices.GetRequiredService<IAbpLazyServiceProvider>();

    public ICurrentUser CurrentUser => LazyServiceProvider.LazyGetRequiredService<ICurrentUser>();

    public Type? LocalizationResourceType { get; set; }

    public Type? ObjectMapperContext { get; set; }

    /// <summary>
    /// A null type falls back to the page type; ABP uses the default resource.
    /// </summary>
    public IStringLocalizer L =>
        LazyServiceProvider.LazyGetRequiredService<IStringLocalizerFactory>().Create(LocalizationResourceType ?? GetType());
}
