// Stand-in for ABP's Volo.Abp.AspNetCore.Mvc.UI.Theme.Shared.Bundling bundle names (package not served).
namespace Volo.Abp.AspNetCore.Mvc.UI.Theme.Shared.Bundling;

public static class StandardBundles
{
    public static class Scripts
    {
        public const string Global = "Global";
    }

    public static class Styles
    {
        public const string Global = "Global";
    }
}
