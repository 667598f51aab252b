/*
 * Menu item names. Each child name is the prefix plus a suffix, e.g. "RequestsPortal.Requests".
 */
namespace Melteria.RequestsPortal.Web.Menus;

public class RequestsPortalMenus
{
    public const string Prefix = "RequestsPortal";
    public const string Requests = Prefix + ".Requests";
    public const string ApprovalRequests = Prefix + ".ApprovalRequests";
}
