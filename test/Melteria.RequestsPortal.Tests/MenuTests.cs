/*
 * Checks in the rendered HTML that the portal's menu shows each entry only to users granted it,
 * keeps entries added by contributors registered before its own, and fills the request list's
 * drop-downs from the seeded data. Each test signs in, or calls anonymously, through the shared
 * host fixture.
 */
using Microsoft.AspNetCore.TestHost;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using Volo.Abp.UI.Navigation;

namespace Melteria.RequestsPortal.Tests;

public class MenuTests(PortalFactory factory) : IClassFixture<PortalFactory>
{
    /// <summary>
    /// Each row gives a user name and whether that user should see the request list entry and the
    /// approval list entry.
    /// </summary>
    [Theory]
    [InlineData("admin", true, true)]
    [InlineData("dr.khoury", false, true)]
    [InlineData("omar", false, false)]
    public async Task Menu_shows_the_entries_the_user_is_granted(string userName, bool requests, bool approvalRequests)
    {
        var client = await factory.SignInAsync(userName);

        var page = await client.GetStringAsync("/RequestsPortal");

        // The clipboard icon belongs to the menu group, so it must appear when at least one entry
        // is shown and vanish when neither is.
        Assert.Equal(requests || approvalRequests, page.Contains("fas fa-clipboard-list"));
        Assert.Equal(requests, page.Contains("href=\"/RequestsPortal\""));
        Assert.Equal(approvalRequests, page.Contains("href=\"/RequestsPortal/ApprovalRequest\""));
    }

    [Fact]
    public async Task Menu_keeps_the_entries_of_modules_configured_before()
    {
        // Inserting at index 0 makes this options setup run before the portal's own, so the test
        // passes only if the portal adds its contributor to the list instead of replacing it.
        var client = factory.WithWebHostBuilder(builder => builder.ConfigureTestServices(services => services.Insert(0,
            ServiceDescriptor.Singleton<IConfigureOptions<AbpNavigationOptions>>(new ConfigureOptions<AbpNavigationOptions>(
                options => options.MenuContributors.Add(new EarlierMenuContributor())))))).CreateClient();

        // The login page renders the menu without signing in.
        var page = await client.GetStringAsync("/Account/Login");

        Assert.Contains("href=\"/Masterdata\"", page);
    }

    private class EarlierMenuContributor : IMenuContributor
    {
        public Task ConfigureMenuAsync(MenuConfigurationContext context)
        {
            context.Menu.AddItem(new ApplicationMenuItem("Masterdata", "Masterdata", "/Masterdata"));
            return Task.CompletedTask;
        }
    }

    [Fact]
    public async Task Request_list_offers_the_branches_and_requesters_of_the_data_file()
    {
        var client = await factory.SignInAsync("admin");

        var page = await client.GetStringAsync("/RequestsPortal");

        Assert.Contains("North Clinic</option>", page);
        Assert.Contains("Rana Aziz</option>", page);
    }
}
