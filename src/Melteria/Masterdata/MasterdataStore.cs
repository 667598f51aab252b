/*
 * Deserializes the embedded resource masterdata.json into MasterdataData and registers it as an
 * ABP singleton. The lookup app services all read their lists from it, so every caller sees the
 * same data for the application's lifetime.
 */
using System.Text.Json;
using Melteria.Masterdata.PagedResultToSelectTwo;
using Melteria.Masterdata.RequestPortal;
using Volo.Abp.DependencyInjection;

namespace Melteria.Masterdata;

/// <summary>
/// The masterdata read once from the data file shipped with this module.
/// </summary>
public class MasterdataStore : ISingletonDependency
{
    /// <summary>
    /// Load runs when the singleton is first built, and every later read returns this one instance.
    /// </summary>
    public MasterdataData Data { get; } = Load();

    private static MasterdataData Load()
    {
        using var stream = typeof(MasterdataStore).Assembly.GetManifestResourceStream("masterdata.json")!;
        // Web defaults read camelCase JSON names case-insensitively. A list absent from the JSON
        // keeps its empty initializer.
        return JsonSerializer.Deserialize<MasterdataData>(stream, new JsonSerializerOptions(JsonSerializerDefaults.Web))!;
    }
}

public class MasterdataData
{
    public List<SelectTwoDto<Guid>> Branches { get; set; } = new();
    public List<SelectTwoDto<Guid>> LocalUsers { get; set; } = new();
    public List<RequestTypeDto> RequestTypes { get; set; } = new();
    public List<SelectTwoDto<Guid>> InsuranceProviders { get; set; } = new();
    public List<SelectTwoDto<Guid>> Services { get; set; } = new();
}
