// Stand-in for ABP's Volo.Abp.Users current user types (package not served).
using System.Security.Claims;
using Microsoft.AspNetCore.Http;
using Volo.Abp.DependencyInjection;

namespace Volo.Abp.Users;

public interface ICurrentUser
{
    bool IsAuthenticated { get; }
    Guid? Id { get; }
    string? UserName { get; }
    string? Name { get; }
    string[] Roles { get; }
    bool IsInRole(string role);
}

public class CurrentUser : ICurrentUser, ITransientDependency
{
    private readonly IHttpContextAccessor _httpContextAccessor;

    public CurrentUser(IHttpContextAccessor httpContextAccessor)
    {
        _httpContextAccessor = httpContextAccessor;
    }

    private ClaimsPrincipal? User => _httpContextAccessor.HttpContext?.User;

    /// <summary>
    /// Any authenticated identity counts here; ABP's CurrentUser is authenticated only when Id has
    /// a value.
    /// </summary>
    public bool IsAuthenticated => User?.Identity?.IsAuthenticated == true;

    public Guid? Id => Guid.TryParse(User?.FindFirst(ClaimTypes.NameIdentifier)?.Value, out var id) ? id : null;

    public string? UserName => User?.FindFirst(ClaimTypes.Name)?.Value;

    public string? Name => User?.FindFirst(ClaimTypes.GivenName)?.Value;

    public string[] Roles => User?.FindAll(ClaimTypes.Role).Select(c => c.Value).ToArray() ?? [];

    public bool IsInRole(string role) => Roles.Contains(role);
}
