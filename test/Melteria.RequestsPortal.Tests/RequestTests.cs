/*
 * Drives the request workflows end to end through the portal's page handlers: create with a file,
 * filter the list, edit and remove an attachment, download, change priority, escalate, rate, and
 * read the comments and change log. Each test first creates its own request as the admin through
 * CreateAsync. It then reads the JSON each handler answers: the stored request under "data", or a
 * refusal under "success" and "errors". The fixture's database is shared by the whole class, so
 * assertions look for the test's own ids instead of counting all rows.
 */
using System.Text.Json.Nodes;

namespace Melteria.RequestsPortal.Tests;

public class RequestTests(PortalFactory factory) : IClassFixture<PortalFactory>
{
    /// <summary>
    /// These branch, person and handler-type ids must match the host's seeded data, since the
    /// handlers turn them into the display names asserted below.
    /// </summary>
    private const string North = "6f1c2a10-0001-4a6e-9b1d-2c5e00000002";
    private const string South = "6f1c2a10-0001-4a6e-9b1d-2c5e00000003";
    private const string Omar = "3d0b7e52-0002-4c41-8f57-6a9100000004";
    private const string Rana = "3d0b7e52-0002-4c41-8f57-6a9100000005";
    private const string ItSupport = "a4e9d3c8-0003-4f0e-8d62-1b7300000001";
    private const string Maintenance = "a4e9d3c8-0003-4f0e-8d62-1b7300000002";
    private static readonly byte[] Pdf = "%PDF-1.4 report"u8.ToArray();

    /// <summary>
    /// Wraps the factory's multipart post and parses the body as JSON; an answer that is not JSON
    /// makes Parse throw, which fails the test.
    /// </summary>
    private static async Task<JsonNode> PostAsync(HttpClient client, string url, Dictionary<string, string> fields,
        params (string, string, byte[])[] files) =>
        JsonNode.Parse(await (await PortalFactory.PostAsync(client, url, fields, files)).Content.ReadAsStringAsync())!;

    private static async Task<JsonNode> GetAsync(HttpClient client, string url) => JsonNode.Parse(await client.GetStringAsync(url))!;

    /// <summary>
    /// Builds a valid create form. Priority 3 shows on the stored request as "High", request type
    /// is 1, and one handler row binds the IT support type to a person. The names use the
    /// "RequestDto." prefix and the indexed list syntax the model binder expects.
    /// </summary>
    private static Dictionary<string, string> Fields(string title, string branch, string requester) => new()
    {
        ["RequestDto.Title"] = title,
        ["RequestDto.Branch.Id"] = branch,
        ["RequestDto.Priority"] = "3",
        ["RequestDto.Requester.Id"] = requester,
        ["RequestDto.RequestType"] = "1",
        ["RequestDto.Handlers[0].RequestId"] = ItSupport,
        ["RequestDto.Handlers[0].HandlerId"] = Rana
    };

    /// <summary>
    /// Defaults to the north branch and the first requester, and attaches the PDF bytes under the
    /// form name "file".
    /// </summary>
    private async Task<(HttpClient Client, JsonNode Request)> CreateAsync(string branch = North, string requester = Omar)
    {
        var client = await factory.SignInAsync("admin");
        var result = await PostAsync(client, "/RequestsPortal/CreateEditModal", Fields("Printer broken", branch, requester), ("file", "report.pdf", Pdf));
        return (client, result["data"]!);
    }

    private static string Id(JsonNode request) => (string)request["id"]!;

    [Fact]
    public async Task Create_stores_the_request_with_its_names_handler_and_file()
    {
        var (_, request) = await CreateAsync();

        Assert.Equal("North Clinic", (string)request["branch"]!["text"]!);
        Assert.Equal("Omar Saleh", (string)request["requester"]!["text"]!);
        Assert.Equal("High", (string)request["priority"]!);
        Assert.Equal("IT Support", (string)request["handlers"]![0]!["name"]!);
        Assert.Equal("Rana Aziz", (string)request["handlers"]![0]!["handlerName"]!);
        Assert.Equal("report.pdf", (string)request["attachedFiles"]![0]!["name"]!);
    }

    [Fact]
    public async Task List_filters_by_branch_and_by_requester()
    {
        var (client, north) = await CreateAsync(North, Omar);
        var (_, south) = await CreateAsync(South, Rana);

        // Each call fetches the list again with a query-string filter and reduces it to ids.
        async Task<List<string>> ListAsync(string query) =>
            (await GetAsync(client, "/RequestsPortal?handler=List&" + query))["data"]!.AsArray().Select(r => Id(r!)).ToList();

        Assert.Contains(Id(north), await ListAsync("branchId=" + North));
        Assert.DoesNotContain(Id(south), await ListAsync("branchId=" + North));
        Assert.Contains(Id(south), await ListAsync("requesterId=" + Rana));
        Assert.DoesNotContain(Id(north), await ListAsync("requesterId=" + Rana));
    }

    [Fact]
    public async Task Edit_preselects_the_stored_values_deletes_the_attachment_and_saves()
    {
        var (client, request) = await CreateAsync(South);
        var url = "/RequestsPortal/CreateEditModal?Id=" + Id(request);

        var dialog = await client.GetStringAsync(url);
        // The stored branch must come back as the selected option of the edit dialog.
        Assert.Contains($"<option selected=\"selected\" value=\"{South}\">", dialog);
        Assert.Contains("report.pdf", dialog);

        var fileId = (string)request["attachedFiles"]![0]!["id"]!;
        // The attachment is removed through its own handler before saving, and the later save
        // posts no file, so the saved request must list no attachments.
        await PostAsync(client, "/RequestsPortal/CreateEditModal?handler=DeleteAttachment&fileId=" + fileId, new() { ["Id"] = Id(request) });
        Assert.DoesNotContain("report.pdf", await client.GetStringAsync(url));

        var fields = Fields("Printer fixed", South, Omar);
        fields["Id"] = Id(request);
        var saved = await PostAsync(client, "/RequestsPortal/CreateEditModal", fields);
        Assert.Equal("Printer fixed", (string)saved["data"]!["title"]!);
        Assert.Empty(saved["data"]!["attachedFiles"]!.AsArray());
    }

    [Fact]
    public async Task Attachment_is_listed_and_downloads_with_its_bytes()
    {
        var (client, request) = await CreateAsync();
        var fileId = (string)request["attachedFiles"]![0]!["id"]!;

        Assert.Contains("report.pdf", await client.GetStringAsync("/RequestsPortal/Attachments?Id=" + Id(request)));
        Assert.Equal(Pdf, await client.GetByteArrayAsync("/RequestsPortal/Attachments?handler=DownloadFile&id=" + fileId));
    }

    [Fact]
    public async Task Priority_changes()
    {
        var (client, request) = await CreateAsync();

        // Posting priority 4 over the stored 3 should turn "High" into "Urgent".
        var result = await PostAsync(client, "/RequestsPortal/EditPriority", new() { ["Id"] = Id(request), ["RequestDto.Priority"] = "4" });

        Assert.Equal("Urgent", (string)result["data"]!["priority"]!);
    }

    [Fact]
    public async Task Escalation_makes_another_handler_type_current_and_needs_a_type()
    {
        var (client, request) = await CreateAsync();

        var dialog = await client.GetStringAsync("/RequestsPortal/Esclation?Id=" + Id(request));
        // The escalation dialog leaves out the request's current handler type.
        Assert.DoesNotContain($"value=\"{ItSupport}\"", dialog);
        var result = await PostAsync(client, "/RequestsPortal/Esclation", new()
        {
            ["Id"] = Id(request),
            ["RequestDto.Handlers[0].RequestId"] = Maintenance,
            ["RequestDto.Handlers[0].HandlerId"] = Omar
        });
        Assert.Equal("Maintenance", (string)result["data"]!["handlers"]![0]!["name"]!);
        Assert.Equal("Omar Saleh", (string)result["data"]!["handlers"]![0]!["handlerName"]!);

        // With no handler row, the escalation is refused with success false.
        var refused = await PostAsync(client, "/RequestsPortal/Esclation", new() { ["Id"] = Id(request) });
        Assert.False((bool)refused["success"]!);
    }

    [Fact]
    public async Task Rating_is_stored_with_its_comment()
    {
        var (client, request) = await CreateAsync();

        var result = await PostAsync(client, "/RequestsPortal/RatingComment", new()
        {
            ["Id"] = Id(request),
            ["RequestDto.Rating"] = "4",
            ["RequestDto.RatingComment"] = "Quick fix"
        });

        Assert.Equal(4, (int)result["data"]!["rating"]!);
        Assert.Equal("Quick fix", (string)result["data"]!["ratingComment"]!);
    }

    [Fact]
    public async Task Comments_show_the_rating_comment_only()
    {
        var (client, request) = await CreateAsync();
        // Neither the priority change nor a second rating that repeats the same comment may add an
        // entry, so exactly one comment is expected, carrying the signed-in admin's display name.
        await PostAsync(client, "/RequestsPortal/EditPriority", new() { ["Id"] = Id(request), ["RequestDto.Priority"] = "1" });
        await PostAsync(client, "/RequestsPortal/RatingComment", new() { ["Id"] = Id(request), ["RequestDto.Rating"] = "5", ["RequestDto.RatingComment"] = "Great" });
        await PostAsync(client, "/RequestsPortal/RatingComment", new() { ["Id"] = Id(request), ["RequestDto.Rating"] = "4", ["RequestDto.RatingComment"] = "Great" });

        var comment = Assert.Single((await GetAsync(client, "/RequestsPortal/ViewComments?handler=List&RequestId=" + Id(request)))["data"]!.AsArray());

        Assert.Equal("Great", (string)comment!["text"]!);
        Assert.Equal("Amira Haddad", (string)comment["userName"]!);
    }

    [Fact]
    public async Task Log_shows_who_changed_what()
    {
        var (client, request) = await CreateAsync();
        await PostAsync(client, "/RequestsPortal/EditPriority", new() { ["Id"] = Id(request), ["RequestDto.Priority"] = "4" });

        var log = (await GetAsync(client, "/RequestsPortal/ViewLog?handler=List&Id=" + Id(request)))["data"]!.AsArray();

        // One entry for the creation and one for the priority change, in that order. Each text is
        // a heading line followed by field lines, for example "Priority: High → Urgent" when 3
        // becomes 4.
        Assert.Equal(2, log.Count);
        Assert.StartsWith("Created\nTitle: Printer broken", (string)log[0]!["text"]!);
        Assert.Equal("Priority changed\nPriority: High → Urgent", (string)log[1]!["text"]!);
        Assert.All(log, entry => Assert.Equal("Amira Haddad", (string)entry!["userName"]!));
    }

    [Fact]
    public async Task Saving_without_a_title_answers_the_error_and_stores_nothing()
    {
        var client = await factory.SignInAsync("admin");
        // Counts the rows first, because the shared database may already hold requests from other
        // tests.
        var count = (await GetAsync(client, "/RequestsPortal?handler=List"))["data"]!.AsArray().Count;

        // The form is valid apart from the empty title and still carries a file, so the title
        // alone must make the handler refuse.
        var result = await PostAsync(client, "/RequestsPortal/CreateEditModal", Fields("", North, Omar), ("file", "report.pdf", Pdf));

        Assert.False((bool)result["success"]!);
        // Validation errors are keyed by the form field name.
        Assert.NotNull(result["errors"]!["RequestDto.Title"]);
        Assert.Equal(count, (await GetAsync(client, "/RequestsPortal?handler=List"))["data"]!.AsArray().Count);
    }
}
