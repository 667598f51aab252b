// Stand-in for ABP's Volo.Abp.Application.Dtos types (package not served).
namespace Volo.Abp.Application.Dtos;

public class EntityDto
{
}

public class EntityDto<TKey> : EntityDto
{
    public TKey Id { get; set; }
}

public class ListResultDto<T>
{
    public IReadOnlyList<T> Items { get; set; } = new List<T>();

    public ListResultDto()
    {
    }

    public ListResultDto(IReadOnlyList<T> items)
    {
        Items = items;
    }
}

public class PagedResultDto<T> : ListResultDto<T>
{
    public long TotalCount { get; set; }

    public PagedResultDto()
    {
    }

    public PagedResultDto(long totalCount, IReadOnlyList<T> items) : base(items)
    {
        TotalCount = totalCount;
    }
}

public class PagedResultRequestDto
{
    public int SkipCount { get; set; } = 0;
    /// <summary>
    /// Unlike ABP's, these carry no range validation and no upper limit for MaxResultCount.
    /// </summary>
    public int MaxResultCount { get; set; } = 10;
}

public class PagedAndSortedResultRequestDto : PagedResultRequestDto
{
    public string? Sorting { get; set; }
}
