// Stand-in for ABP's Volo.Abp.AspNetCore.Mvc.UI.Bundling options (package not served).
namespace Volo.Abp.AspNetCore.Mvc.UI.Bundling;

public class AbpBundlingOptions
{
    public BundleConfigurationCollection ScriptBundles { get; } = new();
    public BundleConfigurationCollection StyleBundles { get; } = new();
}

public class BundleConfigurationCollection
{
    private readonly Dictionary<string, BundleConfiguration> _bundles = new();

    public BundleConfigurationCollection Configure(string bundleName, Action<BundleConfiguration> configure)
    {
        if (!_bundles.TryGetValue(bundleName, out var bundle))
        {
            bundle = new BundleConfiguration();
            _bundles[bundleName] = bundle;
        }

        configure(bundle);
        return this;
    }

    public IReadOnlyList<string> GetFiles(string bundleName) =>
        _bundles.TryGetValue(bundleName, out var bundle) ? bundle.Files : [];
}

/// <summary>
/// Bundles here hold only a file list, without ABP's contributors or base bundles.
/// </summary>
public class BundleConfiguration
{
    public List<string> Files { get; } = new();

    public BundleConfiguration AddFiles(params string[] files)
    {
        Files.AddRange(files);
        return this;
    }
}
