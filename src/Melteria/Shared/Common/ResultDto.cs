namespace Melteria.Shared.Common;

/// <summary>
/// The outcome of a service call: the value on success, the errors otherwise.
/// </summary>
public class ResultDto<T>
{
    public bool IsSuccess => Errors.Count == 0;

    public List<ErrorDto> Errors { get; set; } = new();

    public T ValueOrDefault { get; set; }

    /// <summary>
    /// Throws when the call failed; ValueOrDefault answers default instead.
    /// </summary>
    public T Value => IsSuccess ? ValueOrDefault : throw new InvalidOperationException(Errors[0].Message);

    public static ResultDto<T> Success(T value) => new() { ValueOrDefault = value };

    public static ResultDto<T> Failure(string message) => new() { Errors = { new ErrorDto(message) } };
}

public record ErrorDto(string Message);
