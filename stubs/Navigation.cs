// Stand-in for ABP's Volo.Abp.UI.Navigation menu types (package not served).
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Options;
using System.Security.Claims;
using Volo.Abp.DependencyInjection;

namespace Volo.Abp.UI.Navigation;

public interface IMenuContributor
{
    Task ConfigureMenuAsync(MenuConfigurationContext context);
}

public class MenuConfigurationContext
{
    public ApplicationMenu Menu { get; }
    public IServiceProvider ServiceProvider { get; }

    public MenuConfigurationContext(ApplicationMenu menu, IServiceProvider serviceProvider)
    {
        Menu = menu;
        ServiceProvider = serviceProvider;
    }

    public IStringLocalizer GetLocalizer<T>() => ServiceProvider.GetRequiredService<IStringLocalizer<T>>();
}

public class ApplicationMenu
{
    public string Name { get; }
    public List<ApplicationMenuItem> Items { get; } = new();

    public ApplicationMenu(string name)
    {
        Name = name;
    }

    public ApplicationMenu AddItem(ApplicationMenuItem item)
    {
        Items.Add(item);
        return this;
    }
}

/// <summary>
/// Carries fewer settings than ABP's item, which also has members such as IsDisabled, Target and
/// CssClass.
/// </summary>
public class ApplicationMenuItem
{
    public string Name { get; }
    public string DisplayName { get; set; }
    public string? Url { get; set; }
    public string? Icon { get; set; }
    public int Order { get; set; }
    public string? RequiredPermissionName { get; set; }
    public List<ApplicationMenuItem> Items { get; } = new();

    public ApplicationMenuItem(string name, string displayName, string? url = null, string? icon = null, int order = 1000, string? requiredPermissionName = null)
    {
        // Name and display name are taken as given, unlike ABP, which throws when either is null
        // or blank.
        Name = name;
        DisplayName = displayName;
        Url = url;
        Icon = icon;
        Order = order;
        RequiredPermissionName = requiredPermissionName;
    }

    public ApplicationMenuItem AddItem(ApplicationMenuItem item)
    {
        Items.Add(item);
        return this;
    }
}

public class AbpNavigationOptions
{
    public List<IMenuContributor> MenuContributors { get; } = new();
}

public interface IMenuManager
{
    Task<ApplicationMenu> GetAsync(string name);
}

public class MenuManager : IMenuManager, ITransientDependency
{
    private readonly IOptions<AbpNavigationOptions> _options;
    private readonly IServiceProvider _serviceProvider;
    private readonly IAuthorizationService _authorizationService;
    private readonly IHttpContextAccessor _httpContextAccessor;

    public MenuManager(IOptions<AbpNavigationOptions> options, IServiceProvider serviceProvider,
        IAuthorizationService authorizationService, IHttpContextAccessor httpContextAccessor)
    {
        _options = options;
        _serviceProvider = serviceProvider;
        _authorizationService = authorizationService;
        _httpContextAccessor = httpContextAccessor;
    }

    public async Task<ApplicationMenu> GetAsync(string name)
    {
        var menu = new ApplicationMenu(name);
        var context = new MenuConfigurationContext(menu, _serviceProvider);
        foreach (var contributor in _options.Value.MenuContributors)
        {
            await contributor.ConfigureMenuAsync(context);
        }

        var user = _httpContextAccessor.HttpContext?.User ?? new ClaimsPrincipal(new ClaimsIdentity());
        await FilterAsync(menu.Items, user);
        return menu;
    }

    private async Task FilterAsync(List<ApplicationMenuItem> items, ClaimsPrincipal user)
    {
        foreach (var item in items.ToList())
        {
            if (item.RequiredPermissionName != null &&
                !(await _authorizationService.AuthorizeAsync(user, item.RequiredPermissionName)).Succeeded)
            {
                items.Remove(item);
                continue;
            }

            await FilterAsync(item.Items, user);
            if (string.IsNullOrEmpty(item.Url) && item.Items.Count == 0)
            {
                items.Remove(item);
            }
        }

        var sorted = items.OrderBy(i => i.Order).ToList();
        items.Clear();
        items.AddRange(sorted);
    }
}
