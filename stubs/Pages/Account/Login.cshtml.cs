// Stand-in for the sign-in page of ABP's account module: signs in as a user from configuration (package not served).
using System.Security.Claims;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authentication.Cookies;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Configuration;

namespace Volo.Abp.Account.Web.Pages.Account;

public class LoginModel : PageModel
{
    private readonly IConfiguration _configuration;

    public LoginModel(IConfiguration configuration)
    {
        _configuration = configuration;
    }

    public List<ConfiguredUser> Users { get; private set; } = new();

    [BindProperty]
    public Guid UserId { get; set; }

    [BindProperty(SupportsGet = true)]
    public string? ReturnUrl { get; set; }

    public void OnGet()
    {
        Users = LoadUsers();
    }

    /// <summary>
    /// Signs in the configured user whose id is posted, with claims taken from configuration; ABP's
    /// page instead checks a user name and password through ASP.NET Core Identity.
    /// </summary>
    public async Task<IActionResult> OnPostAsync()
    {
        var user = LoadUsers().FirstOrDefault(u => u.Id == UserId);
        if (user == null)
        {
            return BadRequest();
        }

        var claims = new List<Claim>
        {
            new(ClaimTypes.NameIdentifier, user.Id.ToString()),
            new(ClaimTypes.Name, user.UserName),
            new(ClaimTypes.GivenName, user.Name)
        };
        claims.AddRange(user.Roles.Select(role => new Claim(ClaimTypes.Role, role)));
        var identity = new ClaimsIdentity(claims, CookieAuthenticationDefaults.AuthenticationScheme);
        await HttpContext.SignInAsync(CookieAuthenticationDefaults.AuthenticationScheme, new ClaimsPrincipal(identity));

        return LocalRedirect(Url.IsLocalUrl(ReturnUrl) ? ReturnUrl : "/");
    }

    private List<ConfiguredUser> LoadUsers() =>
        _configuration.GetSection("Users").Get<List<ConfiguredUser>>() ?? new();
}

public class ConfiguredUser
{
    public Guid Id { get; set; }
    public string UserName { get; set; } = "";
    public string Name { get; set; } = "";
    public string[] Roles { get; set; } = [];
}
