/*
 * An empty ABP module class that configures nothing itself.
 */
using Volo.Abp.Modularity;

namespace Melteria.UserManagement.Web;

public class UserManagementWebModule : AbpModule
{
}
