namespace Melteria.Masterdata.PagedResultToSelectTwo;

/// <summary>
/// One choice of a select-two list: the value and the text shown.
/// </summary>
public class SelectTwoDto<T>
{
    public T Id { get; set; }
    public string Text { get; set; }
}
