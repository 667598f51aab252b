/*
 * Empty class in the requests portal's localization namespace; it has no members.
 */
namespace Melteria.RequestsPortal.Localization;

public class RequestsPortalResource
{
}
