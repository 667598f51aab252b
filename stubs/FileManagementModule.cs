// Stand-in for the AbpExt.FileManagement module (package not served).
using Volo.Abp.Modularity;

namespace AbpExt.FileManagement;

public class FileManagementModule : AbpModule
{
}
