/*
 * Integration tests for the approval request dialogs, plus the shared helpers that the extension
 * tests import. Each helper puts Base in front of a page name, then either posts form fields and
 * files through PortalFactory.PostAsync or fetches a JSON handler, and returns the parsed answer:
 * data holds the saved request, and errors holds refusals keyed by field name or general. Tests
 * sign in through the class-shared PortalFactory fixture, create their own request with
 * CreateAsync and move it through the status dialogs in order; Suspend, Unsuspend and the
 * extension dialogs need an approved request first. Status 1 is pending, 2 approved, 3 rejected, 4
 * suspended and 5 cancelled.
 */
using System.Net;
using System.Text.Json;

namespace Melteria.RequestsPortal.Tests;

public class ApprovalRequestTests(PortalFactory factory) : IClassFixture<PortalFactory>
{
    /// <summary>
    /// The referring physician id that the physician login is linked to: that login's list holds
    /// only this id, and its create dialog preselects it. CreateAsync uses it by default.
    /// </summary>
    public const string Khoury = "3d0b7e52-0002-4c41-8f57-6a9100000002";
    private const string Base = "/RequestsPortal/ApprovalRequest/";

    /// <summary>
    /// A (form field, file name, content) tuple. Every file has the same bytes, which lets the
    /// download test compare them back.
    /// </summary>
    public static (string, string, byte[]) File(string field, string name = "a.pdf") => (field, name, "%PDF-1.4"u8.ToArray());

    /// <summary>
    /// The body is parsed as JSON whatever the status code, so data answers and errors answers both
    /// come through here; the 403 test calls PortalFactory.PostAsync directly because it checks the
    /// status code.
    /// </summary>
    public static async Task<JsonElement> PostAsync(HttpClient client, string page, Dictionary<string, string> fields,
        params (string, string, byte[])[] files) =>
        JsonDocument.Parse(await (await PortalFactory.PostAsync(client, Base + page, fields, files)).Content.ReadAsStringAsync()).RootElement;

    /// <summary>
    /// GetStringAsync throws on a non-success status, so a refused GET fails the test instead of
    /// returning JSON.
    /// </summary>
    public static async Task<JsonElement> GetJsonAsync(HttpClient client, string url) =>
        JsonDocument.Parse(await client.GetStringAsync(Base + url)).RootElement;

    /// <summary>
    /// kind picks the document tab: supporting, approval, rejection or extension in these tests.
    /// </summary>
    public static Task<JsonElement> DocumentsAsync(HttpClient client, string id, string kind) =>
        GetJsonAsync(client, $"ViewDocumentsModal?handler=List&kind={kind}&ApprovalRequestId={id}");

    public static int Status(JsonElement answer) => answer.GetProperty("data").GetProperty("status").GetInt32();

    /// <summary>
    /// The pattern "is var e" always matches and only names the value. A field's errors come either
    /// as an array of strings, where the first one is taken, or as an object, where
    /// errors[0].errorMessage is taken.
    /// </summary>
    public static string Error(JsonElement answer, string key) => answer.GetProperty("errors").GetProperty(key) is var e
        && e.ValueKind == JsonValueKind.Array ? e[0].GetString() : e.GetProperty("errors")[0].GetProperty("errorMessage").GetString();

    /// <summary>
    /// Builds the create-dialog fields and prefixes each key with "ApprovalRequest.", so
    /// "PatientName" is posted as "ApprovalRequest.PatientName"; the Services[0] keys bind the
    /// first list entry. The posted service name "-" is not kept: the edit test gets the
    /// master-data name back.
    /// </summary>
    private static Dictionary<string, string> Details(string physician, string service = "e2d5a8b6-0005-4b7c-9f14-3c6d00000001") =>
        new Dictionary<string, string>
        {
            ["PatientName"] = "Maya Saleh", ["PatientId"] = "P-1", ["PatientMobileNumber"] = "555", ["PolicyNumber"] = "POL-1",
            ["InsuranceProviderId"] = "c7b2f1e4-0004-4d3a-a5c9-8e2f00000002", ["ReferringPhysicianId"] = physician, ["VisitType"] = "Outpatient",
            ["Priority"] = "High", ["RequestDate"] = "2026-12-01T09:00", ["Services[0].ServiceId"] = service, ["Services[0].ServiceName"] = "-"
        }.ToDictionary(x => "ApprovalRequest." + x.Key, x => x.Value);

    /// <summary>
    /// Each call makes a new request and returns its data.id, so tests on the shared portal never
    /// touch each other's requests.
    /// </summary>
    public static async Task<string> CreateAsync(HttpClient client, string physician = Khoury) =>
        (await PostAsync(client, "CreateModal", Details(physician), File("SupportingDocuments", "referral.pdf"))).GetProperty("data").GetProperty("id").GetString()!;

    /// <summary>
    /// The expiry 2027-03-31T12:00 comes back as 2027-03-31T12:00:00. One approval document is
    /// attached because the dialog refuses an approval without one.
    /// </summary>
    public static Task<JsonElement> ApproveAsync(HttpClient client, string id) =>
        PostAsync(client, "ApprovalModal", new() { ["ApprovalRequestId"] = id, ["ApprovalExpiryDate"] = "2027-03-31T12:00",
            ["InsuranceValue"] = "1250.50", ["PatientValue"] = "150", ["ApprovalNotes"] = "Approved for 3 months" }, File("ApprovalDocuments"));

    /// <summary>
    /// Sends both Reason and Comment, so one helper fits the Reject, Suspend and Cancel pages
    /// whichever field each requires.
    /// </summary>
    private static Task<JsonElement> MoveAsync(HttpClient client, string page, string id, string comment = "ok") =>
        PostAsync(client, page, new() { ["ApprovalRequestId"] = id, ["Reason"] = "Not covered", ["Comment"] = comment });

    /// <summary>
    /// Reads the status from the list the signed-in client sees; Single throws if the id is missing
    /// or repeated.
    /// </summary>
    private static async Task<int> StatusAsync(HttpClient client, string id) => (await GetJsonAsync(client, "Index?handler=List"))
        .EnumerateArray().Single(x => x.GetProperty("id").GetString() == id).GetProperty("status").GetInt32();

    [Fact]
    public async Task List_shows_every_request_to_the_admin_and_his_own_to_a_physician()
    {
        var admin = await factory.SignInAsync("admin");
        var mine = await CreateAsync(admin);
        var other = await CreateAsync(admin, "3d0b7e52-0002-4c41-8f57-6a9100000003");

        var all = (await GetJsonAsync(admin, "Index?handler=List")).EnumerateArray().Select(x => x.GetProperty("id").GetString()).ToList();
        // The distinct referring physician ids across the physician's whole list must be just that
        // constant's id, so requests for other physicians stay out of its list.
        var own = (await GetJsonAsync(await factory.SignInAsync("dr.khoury"), "Index?handler=List")).EnumerateArray()
            .Select(x => x.GetProperty("referringPhysicianId").GetString()).Distinct();

        Assert.Contains(mine, all);
        Assert.Contains(other, all);
        Assert.Equal([Khoury], own);
    }

    [Fact]
    public async Task Create_stores_a_pending_request_with_services_and_supporting_document()
    {
        var client = await factory.SignInAsync("admin");
        var id = await CreateAsync(client);

        var request = await client.GetStringAsync(Base + $"ViewDetailsModal?ApprovalRequestId={id}");
        // When the physician opens it, the create dialog preselects that physician in the
        // referring list.
        var physicianDialog = await (await factory.SignInAsync("dr.khoury")).GetStringAsync(Base + "CreateModal");

        // Status 1, pending, is the state every new request starts in.
        Assert.Equal(1, await StatusAsync(client, id));
        Assert.Equal("referral.pdf", (await DocumentsAsync(client, id, "supporting"))[0].GetProperty("fileName").GetString());
        Assert.Contains($"<option selected=\"selected\" value=\"{Khoury}\">", physicianDialog);
    }

    [Fact]
    public async Task Details_show_the_request_with_the_masterdata_names()
    {
        var client = await factory.SignInAsync("admin");
        var id = await CreateAsync(client);

        var page = await client.GetStringAsync(Base + $"ViewDetailsModal?ApprovalRequestId={id}");

        // The page shows the names resolved from the posted master-data ids, not the ids.
        Assert.Contains("Dr. Samir Khoury", page);
        Assert.Contains("MedCare Plus", page);
        Assert.Contains("MRI Scan", page);
    }

    [Fact]
    public async Task Edit_details_changes_patient_and_services()
    {
        var client = await factory.SignInAsync("admin");
        var id = await CreateAsync(client);
        // The same form with another service, plus the request id and a changed mobile number; the
        // other fields keep their created values.
        var fields = Details(Khoury, "e2d5a8b6-0005-4b7c-9f14-3c6d00000004");
        fields["ApprovalRequestId"] = id;
        fields["ApprovalRequest.PatientMobileNumber"] = "777";

        var request = (await PostAsync(client, "EditDetailsModal", fields)).GetProperty("data");

        // The edit page is filled from the stored request, so the created policy number appears as
        // a field value.
        Assert.Contains("value=\"POL-1\"", await client.GetStringAsync(Base + $"EditDetailsModal?ApprovalRequestId={id}"));
        Assert.Equal("777", request.GetProperty("patientMobileNumber").GetString());
        Assert.Equal("X-Ray", request.GetProperty("services")[0].GetProperty("serviceName").GetString());
    }

    [Fact]
    public async Task Edit_decision_changes_the_decision_fields()
    {
        var client = await factory.SignInAsync("admin");
        var id = await CreateAsync(client);
        await ApproveAsync(client, id);

        // The decision dialog names the request Id and takes the status by name; Suspended comes
        // back as status 4, and the date gains seconds.
        var answer = await PostAsync(client, "EditModal",
            new() { ["Id"] = id, ["ApprovalRequest.Status"] = "Suspended", ["ApprovalRequest.ExpirationDate"] = "2027-06-30T00:00" });

        Assert.Contains("name=\"Id\"", await client.GetStringAsync(Base + $"EditModal?id={id}"));
        Assert.Equal(4, Status(answer));
        Assert.Equal("2027-06-30T00:00:00", answer.GetProperty("data").GetProperty("expirationDate").GetString());
    }

    [Fact]
    public async Task Approve_records_documents_expiry_date_and_values()
    {
        var client = await factory.SignInAsync("admin");
        var id = await CreateAsync(client);

        var request = (await ApproveAsync(client, id)).GetProperty("data");

        Assert.Equal(2, request.GetProperty("status").GetInt32());
        Assert.Equal(1250.50m, request.GetProperty("insuranceValue").GetDecimal());
        Assert.Equal(150m, request.GetProperty("patientValue").GetDecimal());
        Assert.Equal("2027-03-31T12:00:00", request.GetProperty("expirationDate").GetString());
        // ApproveAsync attached one file under ApprovalDocuments, which is listed under the
        // approval kind.
        Assert.Equal(1, (await DocumentsAsync(client, id, "approval")).GetArrayLength());
    }

    [Fact]
    public async Task Reject_records_the_reason_and_the_rejection_document()
    {
        var client = await factory.SignInAsync("admin");
        var id = await CreateAsync(client);

        var answer = await PostAsync(client, "RejectModal", new() { ["ApprovalRequestId"] = id, ["Reason"] = "Not covered", ["Comment"] = "Policy" },
            File("RejectionDocuments", "letter.pdf"));

        // Status 3 is rejected; the reason is stored as rejectionReason, and the letter is listed
        // under the rejection kind.
        Assert.Equal(3, Status(answer));
        Assert.Equal("Not covered", answer.GetProperty("data").GetProperty("rejectionReason").GetString());
        Assert.Equal("letter.pdf", (await DocumentsAsync(client, id, "rejection"))[0].GetProperty("fileName").GetString());
    }

    [Fact]
    public async Task Suspend_moves_an_approved_request_to_suspended()
    {
        var client = await factory.SignInAsync("admin");
        var id = await CreateAsync(client);
        await ApproveAsync(client, id);

        // Suspension needs an approved request; from pending it is refused, as the status-rules
        // test shows.
        Assert.Equal(4, Status(await MoveAsync(client, "SuspendModal", id)));
    }

    [Fact]
    public async Task Unsuspend_returns_a_suspended_request_to_approved_with_its_document()
    {
        var client = await factory.SignInAsync("admin");
        var id = await CreateAsync(client);
        await ApproveAsync(client, id);
        await MoveAsync(client, "SuspendModal", id);

        var answer = await PostAsync(client, "UnsuspendModal", new() { ["ApprovalRequestId"] = id, ["Comment"] = "Back" }, File("SupportingDocuments"));

        Assert.Equal(2, Status(answer));
        // There are two supporting documents: referral.pdf from CreateAsync and the one attached
        // on unsuspend.
        Assert.Equal(2, (await DocumentsAsync(client, id, "supporting")).GetArrayLength());
    }

    [Fact]
    public async Task Cancel_moves_a_pending_request_to_cancelled()
    {
        var client = await factory.SignInAsync("admin");
        var id = await CreateAsync(client);

        Assert.Equal(5, Status(await MoveAsync(client, "CancelModal", id)));
    }

    [Fact]
    public async Task Audit_history_lists_each_change_with_user_and_comment()
    {
        var client = await factory.SignInAsync("admin");
        var id = await CreateAsync(client);
        await ApproveAsync(client, id);

        var entries = await GetJsonAsync(client, $"ViewAuditLogModal?handler=List&ApprovalRequestId={id}");

        // Entries come newest first. The approve entry records the admin's display name, the
        // ApprovalNotes text as its comment and fromStatus 1, the pending state it left.
        Assert.Equal(["Approve", "Create"], entries.EnumerateArray().Select(x => x.GetProperty("action").GetString()));
        Assert.Equal("Amira Haddad", entries[0].GetProperty("userName").GetString());
        Assert.Equal("Approved for 3 months", entries[0].GetProperty("comment").GetString());
        Assert.Equal(1, entries[0].GetProperty("fromStatus").GetInt32());
    }

    [Fact]
    public async Task Documents_dialog_adds_a_file_to_a_tab_and_downloads_it()
    {
        var client = await factory.SignInAsync("admin");
        var id = await CreateAsync(client);

        // The tab is chosen by the kind form field, and files go under the files field.
        await PostAsync(client, "ViewDocumentsModal", new() { ["ApprovalRequestId"] = id, ["kind"] = "approval" }, File("files", "added.pdf"));
        var document = (await DocumentsAsync(client, id, "approval"))[0];
        // Interpolating the JsonElement writes its ToString, which for a string value gives the
        // raw text without quotes.
        var download = await client.GetAsync(Base + $"ViewDocumentsModal?handler=Download&fileId={document.GetProperty("fileId")}&ApprovalRequestId={id}");

        Assert.Equal("added.pdf", document.GetProperty("fileName").GetString());
        Assert.Equal("added.pdf", download.Content.Headers.ContentDisposition!.FileName);
        // The download returns the exact bytes that File uploaded, under the uploaded file name.
        Assert.Equal("%PDF-1.4"u8.ToArray(), await download.Content.ReadAsByteArrayAsync());
    }

    [Fact]
    public async Task Status_rules_refuse_other_moves_with_a_message()
    {
        var client = await factory.SignInAsync("admin");
        var pending = await CreateAsync(client);
        var rejected = await CreateAsync(client);
        // This request is rejected through MoveAsync so that moves from the rejected state can be
        // tested.
        await MoveAsync(client, "RejectModal", rejected);

        Assert.Equal("Suspend is not allowed while the request is pending.", Error(await MoveAsync(client, "SuspendModal", pending), "general"));
        Assert.Equal("Unsuspend is not allowed while the request is pending.", Error(await MoveAsync(client, "UnsuspendModal", pending), "general"));
        Assert.Equal("Approve is not allowed while the request is rejected.", Error(await ApproveAsync(client, rejected), "general"));
        Assert.Equal("Cancel is not allowed while the request is rejected.", Error(await MoveAsync(client, "CancelModal", rejected), "general"));
        // The decision dialog checks the same rules when a status is set directly.
        Assert.Equal("The status cannot change from Pending to Suspended.",
            Error(await PostAsync(client, "EditModal", new() { ["Id"] = pending, ["ApprovalRequest.Status"] = "Suspended" }), "general"));
        // Refused moves leave both requests as they were: the pending one stays 1 and the rejected
        // one stays 3.
        Assert.Equal(1, await StatusAsync(client, pending));
        Assert.Equal(3, await StatusAsync(client, rejected));
    }

    [Fact]
    public async Task Dialogs_refuse_missing_or_invalid_inputs_under_their_field()
    {
        var client = await factory.SignInAsync("admin");
        var id = await CreateAsync(client);
        // One field set serves several dialogs, and each reports only its own fields: 1000000 is
        // above the 999999.99 limit, and the empty Reason and Comment fail where those fields are
        // required.
        var request = new Dictionary<string, string> { ["ApprovalRequestId"] = id, ["InsuranceValue"] = "1000000", ["Reason"] = "", ["Comment"] = "" };

        var approve = await PostAsync(client, "ApprovalModal", request);
        // Six files exceed the limit of five.
        var tooMany = await PostAsync(client, "ApprovalModal", request, Enumerable.Range(0, 6).Select(i => File("ApprovalDocuments")).ToArray());
        var reject = await PostAsync(client, "RejectModal", request);
        // Only an empty patient name is posted, and the assertion reads just that field's error.
        var unnamed = await PostAsync(client, "CreateModal", new() { ["ApprovalRequest.PatientName"] = "" });

        Assert.Equal("At least one approval document is required.", Error(approve, "ApprovalDocuments"));
        Assert.Equal("The field Insurance value must be between 0 and 999999.99.", Error(approve, "InsuranceValue"));
        Assert.Equal("The Patient name field is required.", Error(unnamed, "ApprovalRequest.PatientName"));
        Assert.Equal("At most 5 files can be attached.", Error(tooMany, "ApprovalDocuments"));
        Assert.Equal("The Reason field is required.", Error(reject, "Reason"));
        Assert.Equal("The Comment field is required.", Error(await PostAsync(client, "SuspendModal", request), "Comment"));
        // No refused dialog changed the request, which is still pending.
        Assert.Equal(1, await StatusAsync(client, id));
    }

    [Fact]
    public async Task A_physician_is_denied_the_approve_dialog()
    {
        var client = await factory.SignInAsync("dr.khoury");
        var id = await CreateAsync(await factory.SignInAsync("admin"));

        // Both GET and POST of the approve dialog give 403 to the physician, because the cookie
        // handler answers access denied with 403 instead of a redirect.
        Assert.Equal(HttpStatusCode.Forbidden, (await client.GetAsync(Base + $"ApprovalModal?ApprovalRequestId={id}")).StatusCode);
        Assert.Equal(HttpStatusCode.Forbidden, (await PortalFactory.PostAsync(client, Base + "ApprovalModal", new() { ["ApprovalRequestId"] = id })).StatusCode);
    }
}
