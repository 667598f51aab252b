/*
 * Root ABP module of the host; it loads the requests portal web module.
 */
using Melteria.RequestsPortal.Web;
using Volo.Abp.Modularity;

namespace Melteria.Host;

[DependsOn(typeof(RequestsPortalWebModule))]
public class HostModule : AbpModule
{
}
