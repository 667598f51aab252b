// Stand-in for ABP's Volo.Abp.Localization JSON resources (package not served).
using System.Collections.Concurrent;
using System.Text.Json;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Options;
using Volo.Abp.VirtualFileSystem;

namespace Volo.Abp.Localization;

public class AbpLocalizationOptions
{
    public LocalizationResourceDictionary Resources { get; } = new();
}

public class LocalizationResourceDictionary : Dictionary<Type, LocalizationResource>
{
    public LocalizationResource Add<TResource>(string defaultCultureName)
    {
        var resource = new LocalizationResource(typeof(TResource), defaultCultureName);
        this[typeof(TResource)] = resource;
        return resource;
    }
}

public class LocalizationResource
{
    public Type ResourceType { get; }
    public string DefaultCultureName { get; }
    public List<string> VirtualJsonPaths { get; } = new();

    public LocalizationResource(Type resourceType, string defaultCultureName)
    {
        ResourceType = resourceType;
        DefaultCultureName = defaultCultureName;
    }

    public LocalizationResource AddVirtualJson(string virtualPath)
    {
        VirtualJsonPaths.Add(virtualPath);
        return this;
    }
}

public class JsonStringLocalizerFactory : IStringLocalizerFactory
{
    private readonly AbpLocalizationOptions _options;
    private readonly IVirtualFileProvider _fileProvider;
    private readonly ConcurrentDictionary<Type, Dictionary<string, string>> _cache = new();

    public JsonStringLocalizerFactory(IOptions<AbpLocalizationOptions> options, IVirtualFileProvider fileProvider)
    {
        _options = options.Value;
        _fileProvider = fileProvider;
    }

    public IStringLocalizer Create(Type resourceSource) => new JsonStringLocalizer(_cache.GetOrAdd(resourceSource, Load));

    public IStringLocalizer Create(string baseName, string location) => new JsonStringLocalizer(new Dictionary<string, string>());

    private Dictionary<string, string> Load(Type resourceType)
    {
        var texts = new Dictionary<string, string>();
        if (!_options.Resources.TryGetValue(resourceType, out var resource))
        {
            return texts;
        }

        foreach (var path in resource.VirtualJsonPaths)
        {
            // Only the default culture's file is read, so the current UI culture never changes the
            // texts, unlike ABP, which picks them by culture.
            var file = _fileProvider.GetFileInfo(path.TrimEnd('/') + "/" + resource.DefaultCultureName + ".json");
            if (!file.Exists)
            {
                continue;
            }

            using var stream = file.CreateReadStream();
            using var document = JsonDocument.Parse(stream);
            if (document.RootElement.TryGetProperty("texts", out var items))
            {
                foreach (var item in items.EnumerateObject())
                {
                    texts[item.Name] = item.Value.GetString() ?? item.Name;
                }
            }
        }

        return texts;
    }
}

public class JsonStringLocalizer : IStringLocalizer
{
    private readonly Dictionary<string, string> _texts;

    public JsonStringLocalizer(Dictionary<string, string> texts)
    {
        _texts = texts;
    }

    public LocalizedString this[string name] =>
        _texts.TryGetValue(name, out var value)
            ? new LocalizedString(name, value)
            : new LocalizedString(name, name, resourceNotFound: true);

    public LocalizedString this[string name, params object[] arguments]
    {
        get
        {
            var text = this[name];
            return new LocalizedString(name, string.Format(text.Value, arguments), text.ResourceNotFound);
        }
    }

    /// <summary>
    /// includeParentCultures is ignored, as only one culture is loaded.
    /// </summary>
    public IEnumerable<LocalizedString> GetAllStrings(bool includeParentCultures) =>
        _texts.Select(t => new LocalizedString(t.Key, t.Value));
}
