/*
 * Empty ABP module for the masterdata web layer.
 */
using Volo.Abp.Modularity;

namespace Melteria.Masterdata.Web;

public class MasterdataWebModule : AbpModule
{
}
