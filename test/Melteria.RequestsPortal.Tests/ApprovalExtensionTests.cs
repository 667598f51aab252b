/*
 * Integration tests for the extension dialogs of an approval request, driven over HTTP by clients
 * that the class-shared PortalFactory fixture signs in. The static import brings in the request
 * helpers of ApprovalRequestTests, so every extension sits on a fresh request that an admin
 * created and approved, since only approved requests accept one. Statuses are compared as numbers:
 * 1 after asking, 2 after approval or unsuspension, 3 after rejection, 4 after suspension and 5
 * after cancellation. The portal is shared by the whole class, so each test works only with the
 * ids it created.
 */
using System.Text.Json;
using static Melteria.RequestsPortal.Tests.ApprovalRequestTests;

namespace Melteria.RequestsPortal.Tests;

public class ApprovalExtensionTests(PortalFactory factory) : IClassFixture<PortalFactory>
{
    /// <summary>
    /// Unlike the action pages, the ask dialog names the request Id rather than ApprovalRequestId;
    /// its date 2027-06-30T12:00 is what the approve test later finds as the request's expiration
    /// date.
    /// </summary>
    private static Task<JsonElement> AskAsync(HttpClient client, string id, params (string, string, byte[])[] files) =>
        PostAsync(client, "ExtensionModal", new() { ["Id"] = id, ["ExpirationDate"] = "2027-06-30T12:00", ["Reason"] = "Therapy continues" }, files);

    private static Task<JsonElement> ListAsync(HttpClient client, string id) =>
        GetJsonAsync(client, $"ManageExtensionsModal?handler=List&ApprovalRequestId={id}");

    /// <summary>
    /// Posts to page + "ExtensionModal", so "Approve" reaches ApproveExtensionModal; every action
    /// page gets the same field set, and an empty reason is how the rules test triggers the
    /// required-Reason error. ApprovalNotes "Granted" is what the audit shows as the comment.
    /// </summary>
    private static Task<JsonElement> ActAsync(HttpClient client, string page, string id, string extension, string reason = "Not covered") =>
        PostAsync(client, page + "ExtensionModal", new()
        {
            ["ApprovalRequestId"] = id, ["ExtensionId"] = extension, ["Reason"] = reason, ["Comment"] = "Checked", ["ApprovalNotes"] = "Granted"
        });

    /// <summary>
    /// Single throws unless the list holds exactly one extension with that id.
    /// </summary>
    private static async Task<int> StatusAsync(HttpClient client, string id, string extension) => (await ListAsync(client, id))
        .GetProperty("extensions").EnumerateArray().Single(x => x.GetProperty("id").GetString() == extension).GetProperty("status").GetInt32();

    /// <summary>
    /// An approved request with a pending extension, or an approved one when approved is set.
    /// </summary>
    private async Task<(HttpClient Client, string Id, string Extension)> ExtensionAsync(bool approved = false)
    {
        var client = await factory.SignInAsync("admin");
        var id = await CreateAsync(client);
        // The approval must come first: asking on an unapproved request is refused, as the rules
        // test shows.
        await ApproveAsync(client, id);
        await AskAsync(client, id);
        // The new extension is the request's only one, so index 0 is it.
        var extension = (await ListAsync(client, id)).GetProperty("extensions")[0].GetProperty("id").GetString()!;
        if (approved)
        {
            await ActAsync(client, "Approve", id, extension);
        }
        return (client, id, extension);
    }

    [Fact]
    public async Task Request_extension_adds_a_pending_extension_with_its_document()
    {
        var admin = await factory.SignInAsync("admin");
        var id = await CreateAsync(admin);
        await ApproveAsync(admin, id);
        // A physician, not the admin, asks here, so requestedBy carries that physician's display
        // name.
        var client = await factory.SignInAsync("dr.khoury");

        await AskAsync(client, id, File("ExtensionDocuments", "plan.pdf"));
        var extension = (await ListAsync(client, id)).GetProperty("extensions")[0];

        Assert.Equal(1, extension.GetProperty("status").GetInt32());
        Assert.Equal("Dr. Samir Khoury", extension.GetProperty("requestedBy").GetString());
        // A file posted under ExtensionDocuments is listed under the extension kind.
        Assert.Equal("plan.pdf", (await DocumentsAsync(client, id, "extension"))[0].GetProperty("fileName").GetString());
    }

    [Fact]
    public async Task Manage_lists_the_extensions_with_the_actions_each_status_allows()
    {
        var (client, id, _) = await ExtensionAsync(approved: true);
        // The request now holds one approved and one pending extension, and the list gives the
        // approved one first.
        await AskAsync(client, id);

        var list = await ListAsync(client, id);

        Assert.Equal([2, 1], list.GetProperty("extensions").EnumerateArray().Select(x => x.GetProperty("status").GetInt32()));
        // The actions object is keyed by status number as text; status 3, rejected, offers no
        // action at all.
        Assert.Equal(["Approve", "Reject", "Cancel"], list.GetProperty("actions").GetProperty("1").EnumerateObject().Select(x => x.Name));
        Assert.Equal(["Suspend", "Cancel"], list.GetProperty("actions").GetProperty("2").EnumerateObject().Select(x => x.Name));
        Assert.Empty(list.GetProperty("actions").GetProperty("3").EnumerateObject());
    }

    [Fact]
    public async Task Approve_extension_moves_the_request_expiration_date_and_is_audited()
    {
        var (client, id, extension) = await ExtensionAsync();

        var answer = await ActAsync(client, "Approve", id, extension);
        var audit = await GetJsonAsync(client, $"ViewAuditLogModal?handler=List&ApprovalRequestId={id}");

        // The request's expiration moves from the 2027-03-31 date set by ApproveAsync to the
        // 2027-06-30 date asked for, with seconds added in the answer. The newest audit entry
        // comes first, and its comment is the ApprovalNotes text, not Comment.
        Assert.Equal("2027-06-30T12:00:00", answer.GetProperty("data").GetProperty("expirationDate").GetString());
        Assert.Equal(2, await StatusAsync(client, id, extension));
        Assert.Equal("Approve extension", audit[0].GetProperty("action").GetString());
        Assert.Equal("Granted", audit[0].GetProperty("comment").GetString());
    }

    [Fact]
    public async Task Reject_extension_keeps_the_request_expiration_date()
    {
        var (client, id, extension) = await ExtensionAsync();

        var answer = await ActAsync(client, "Reject", id, extension);

        // The date is still the one ApproveAsync set, because a rejected extension changes nothing
        // on the request.
        Assert.Equal("2027-03-31T12:00:00", answer.GetProperty("data").GetProperty("expirationDate").GetString());
        Assert.Equal(3, await StatusAsync(client, id, extension));
    }

    [Fact]
    public async Task Cancel_extension_moves_it_to_cancelled()
    {
        var (client, id, extension) = await ExtensionAsync();

        await ActAsync(client, "Cancel", id, extension);

        Assert.Equal(5, await StatusAsync(client, id, extension));
    }

    [Fact]
    public async Task Suspend_extension_moves_an_approved_one_to_suspended()
    {
        var (client, id, extension) = await ExtensionAsync(approved: true);

        await ActAsync(client, "Suspend", id, extension);

        Assert.Equal(4, await StatusAsync(client, id, extension));
    }

    [Fact]
    public async Task Unsuspend_extension_returns_it_to_approved()
    {
        var (client, id, extension) = await ExtensionAsync(approved: true);
        await ActAsync(client, "Suspend", id, extension);

        await ActAsync(client, "Unsuspend", id, extension);

        Assert.Equal(2, await StatusAsync(client, id, extension));
    }

    [Fact]
    public async Task Extension_rules_refuse_other_moves_with_a_message()
    {
        var (client, id, extension) = await ExtensionAsync(approved: true);
        var pending = await CreateAsync(client);

        Assert.Equal("An extension can only be asked for on an approved request.", Error(await AskAsync(client, pending), "general"));
        Assert.Equal("Approve is not allowed while the extension is approved.", Error(await ActAsync(client, "Approve", id, extension), "general"));
        Assert.Equal("Unsuspend is not allowed while the extension is approved.", Error(await ActAsync(client, "Unsuspend", id, extension), "general"));
        // The extension id belongs to another request, so looking it up within the pending request
        // finds nothing.
        Assert.Equal("The extension was not found.", Error(await ActAsync(client, "Suspend", pending, extension), "general"));
        Assert.Equal("The Reason field is required.", Error(await ActAsync(client, "Reject", id, extension, ""), "Reason"));
        Assert.Equal("The Expiration date field is required.",
            Error(await PostAsync(client, "ExtensionModal", new() { ["Id"] = id, ["ExpirationDate"] = "", ["Reason"] = "x" }), "ExpirationDate"));
        // None of the refused moves changed the extension or added a second one.
        Assert.Equal(2, await StatusAsync(client, id, extension));
        Assert.Single((await ListAsync(client, id)).GetProperty("extensions").EnumerateArray());
    }
}
