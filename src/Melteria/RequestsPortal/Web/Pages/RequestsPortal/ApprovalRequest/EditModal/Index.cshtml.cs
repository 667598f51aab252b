/*
 * Dialog page for the decision fields of an approval request: status, rejection reason, decision
 * and expiration dates, and notes. It works under the Update policy. It derives directly from
 * PageModel rather than RequestsPortalPageModel. It answers its own POST with JSON that carries a
 * success flag plus either the updated value or the errors.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Melteria.RequestsPortal.ApprovalRequests;
using Melteria.Shared.Common;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.RazorPages;

namespace Melteria.RequestsPortal.Web.Pages.RequestsPortal.ApprovalRequest.EditModal;

[Authorize("RequestsPortal.ApprovalRequest.Update")]
public class IndexModel : PageModel
{
    private readonly IApprovalRequestAppService _approvalRequestAppService;

    [BindProperty]
    public UpdateApprovalRequestDto ApprovalRequest { get; set; } = new UpdateApprovalRequestDto();

    public IndexModel(IApprovalRequestAppService approvalRequestAppService)
    {
        _approvalRequestAppService = approvalRequestAppService;
    }

    [BindProperty]
    public Guid Id { get; set; }

    public async Task<IActionResult> OnGetAsync(Guid id)
    {
        // Id is bound only from the form on POST, so GET copies the handler argument into it. A
        // POST that omits Id gets Guid.Empty.
        Id = id;
        var result = await _approvalRequestAppService.GetAsync(id);
            if (!result.IsSuccess)
                return BadRequest(result.Errors);

            var approvalRequest = result.Value!;
            ApprovalRequest = new UpdateApprovalRequestDto
            {
                Status = approvalRequest.Status,
                RejectionReason = approvalRequest.RejectionReason,
                DecisionDate = approvalRequest.DecisionDate,
                ExpirationDate = approvalRequest.ExpirationDate,
                Notes = approvalRequest.Notes
            };

        return Page();
    }

    public async Task<IActionResult> OnPostAsync()
    {
        if (!ModelState.IsValid)
        {
            // Validation failures return the raw ModelState. All of these JSON results go out with
            // status 200, so callers must read the success flag.
            return new JsonResult(new { success = false, errors = ModelState });
        }

        var result = await _approvalRequestAppService.UpdateAsync(Id, ApprovalRequest);

        if (result.IsSuccess)
        {
            return new JsonResult(new { success = true, data = result.Value });
        }

        var errors = new Dictionary<string, string[]>();
        // Example: errors "A" then "B" end up as { "general": ["A", "B"] }. With no errors the
        // dictionary stays empty.
        foreach (var error in result.Errors)
        {
            // Every error is added under the same "general" key, after the ones before it.
            errors["general"] = [.. errors.GetValueOrDefault("general", []), error.Message];
        }

        return new JsonResult(new { success = false, errors = errors });
    }
}
