/*
 * An empty ABP module class with no configuration of its own.
 */
using Volo.Abp.Modularity;

namespace Melteria.Shared.Web;

public class sharedWebModule : AbpModule
{
}
