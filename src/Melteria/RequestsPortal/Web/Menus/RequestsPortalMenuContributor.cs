/*
 * Adds a "RequestsPortal" group to the menu named "Main" and leaves every other menu untouched.
 * The group holds two links, and each is shown only to users with its permission name.
 */
using System.Threading.Tasks;
using Melteria.RequestsPortal.Localization;
using Volo.Abp.UI.Navigation;
using Microsoft.Extensions.Localization;


namespace Melteria.RequestsPortal.Web.Menus;

public class RequestsPortalMenuContributor : IMenuContributor
{
    public async Task ConfigureMenuAsync(MenuConfigurationContext context)
    {
        var l = context.GetLocalizer<RequestsPortalResource>();
        // Menus with any other name get no items from this contributor.
        if (context.Menu.Name == "Main")
        {
            await ConfigureMainMenuAsync(context, l);
        }
    }

    private async Task ConfigureMainMenuAsync(MenuConfigurationContext context, IStringLocalizer l)
    {
        // Order 1000 places the group among the top-level items. Its children use 1010 and 1020,
        // so Requests sorts before Approval Requests inside it.
        var requestsPortalMenu = new ApplicationMenuItem(RequestsPortalMenus.Prefix, l["RequestsPortal"], icon: "fas fa-clipboard-list", order: 1000);

        requestsPortalMenu.AddItem(
            new ApplicationMenuItem(RequestsPortalMenus.Requests, l["Requests"],
                    url: "~/RequestsPortal", icon: "fas fa-ticket-alt", order: 1010, requiredPermissionName: "RequestsPortal.RequestPortal")
            );

        requestsPortalMenu.AddItem(
            new ApplicationMenuItem(RequestsPortalMenus.ApprovalRequests, l["ApprovalRequests"],
                    url: "~/RequestsPortal/ApprovalRequest", icon: "fas fa-user-check", order: 1020, requiredPermissionName: "RequestsPortal.ApprovalRequest")
            );

        context.Menu.AddItem(requestsPortalMenu);
    }
}
