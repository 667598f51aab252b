// Stand-in for ABP's Volo.Abp.VirtualFileSystem embedded file provider (package not served).
using System.Reflection;
using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.Primitives;
using Volo.Abp.DependencyInjection;

namespace Volo.Abp.VirtualFileSystem;

public class AbpVirtualFileSystemOptions
{
    public VirtualFileSetList FileSets { get; } = new();
}

public class VirtualFileSetList : List<Assembly>
{
    /// <summary>
    /// Takes no base namespace or folder, unlike ABP's AddEmbedded.
    /// </summary>
    public void AddEmbedded<T>()
    {
        if (!Contains(typeof(T).Assembly))
        {
            Add(typeof(T).Assembly);
        }
    }
}

public interface IVirtualFileProvider : IFileProvider
{
}

public class VirtualFileProvider : IVirtualFileProvider, ISingletonDependency
{
    private readonly List<IFileProvider> _providers;

    public VirtualFileProvider(IOptions<AbpVirtualFileSystemOptions> options)
    {
        _providers = options.Value.FileSets.Select(a => (IFileProvider)new ManifestEmbeddedFileProvider(a)).ToList();
    }

    public IFileInfo GetFileInfo(string subpath)
    {
        var path = "/" + subpath.TrimStart('/');
        foreach (var candidate in new[] { "/wwwroot" + path, path })
        {
            foreach (var provider in _providers)
            {
                var file = provider.GetFileInfo(candidate);
                if (file.Exists)
                {
                    return file;
                }
            }
        }

        return new NotFoundFileInfo(subpath);
    }

    public IDirectoryContents GetDirectoryContents(string subpath)
    {
        var path = "/" + subpath.TrimStart('/');
        foreach (var candidate in new[] { "/wwwroot" + path, path })
        {
            foreach (var provider in _providers)
            {
                var contents = provider.GetDirectoryContents(candidate);
                if (contents.Exists)
                {
                    return contents;
                }
            }
        }

        return NotFoundDirectoryContents.Singleton;
    }

    /// <summary>
    /// Never signals a change; ABP's provider passes watches on to its file providers.
    /// </summary>
    public IChangeToken Watch(string filter) => NullChangeToken.Singleton;
}
