// Stand-in for ABP's Volo.Abp.Authorization.Permissions checks, granting permissions per role from configuration (package not served).
using System.Security.Claims;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;

namespace Volo.Abp.Authorization.Permissions;

public class PermissionRequirement : IAuthorizationRequirement
{
    public string PermissionName { get; }

    public PermissionRequirement(string permissionName)
    {
        PermissionName = permissionName;
    }
}

public class PermissionPolicyProvider : DefaultAuthorizationPolicyProvider
{
    public PermissionPolicyProvider(IOptions<AuthorizationOptions> options) : base(options)
    {
    }

    /// <summary>
    /// Any name yields a permission policy here, even one registered in AuthorizationOptions; ABP
    /// returns a registered policy first and null for an undefined permission.
    /// </summary>
    public override Task<AuthorizationPolicy?> GetPolicyAsync(string policyName) =>
        Task.FromResult<AuthorizationPolicy?>(new AuthorizationPolicyBuilder()
            .RequireAuthenticatedUser()
            .AddRequirements(new PermissionRequirement(policyName))
            .Build());
}

public class PermissionRequirementHandler : AuthorizationHandler<PermissionRequirement>
{
    private readonly IConfiguration _configuration;

    public PermissionRequirementHandler(IConfiguration configuration)
    {
        _configuration = configuration;
    }

    protected override Task HandleRequirementAsync(AuthorizationHandlerContext context, PermissionRequirement requirement)
    {
        var rolePermissions = _configuration.GetSection("RolePermissions");
        foreach (var role in context.User.FindAll(ClaimTypes.Role).Select(c => c.Value))
        {
            if (rolePermissions.GetSection(role).GetChildren().Any(c => c.Value == requirement.PermissionName))
            {
                context.Succeed(requirement);
                break;
            }
        }

        return Task.CompletedTask;
    }
}
