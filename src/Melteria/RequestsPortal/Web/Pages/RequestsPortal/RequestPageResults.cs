/*
 * Extension methods that turn a service ResultDto or an invalid ModelState into one JSON shape,
 * with errors keyed by field.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using Melteria.Shared.Common;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ModelBinding;

namespace Melteria.RequestsPortal.Web.Pages.RequestsPortal;

/// <summary>
/// JSON answers of the request pages' handlers: { success: true, data } or { success: false, errors }.
/// </summary>
public static class RequestPageResults
{
    /// <summary>
    /// Web defaults give camelCase property names, and enums are written as their names; only
    /// success answers use these options.
    /// </summary>
    private static readonly JsonSerializerOptions Options = new(JsonSerializerDefaults.Web) { Converters = { new JsonStringEnumConverter() } };

    /// <summary>
    /// All service errors go under the single key general.
    /// </summary>
    public static JsonResult ToJsonResult<T>(this ResultDto<T> result) => result.IsSuccess
        ? new JsonResult(new { success = true, data = result.Value }, Options)
        : Failure(new() { ["general"] = result.Errors.Select(e => e.Message).ToArray() });

    /// <summary>
    /// Fields without errors are dropped, so each remaining key maps to its own messages.
    /// </summary>
    public static JsonResult ToJsonResult(this ModelStateDictionary modelState) => Failure(modelState
        .Where(e => e.Value!.Errors.Count > 0)
        .ToDictionary(e => e.Key, e => e.Value!.Errors.Select(x => x.ErrorMessage).ToArray()));

    private static JsonResult Failure(Dictionary<string, string[]> errors) => new(new { success = false, errors });
}
