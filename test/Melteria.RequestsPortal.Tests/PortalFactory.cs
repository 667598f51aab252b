/*
 * Hosts the portal in memory against a database file and a files folder inside a new temporary
 * directory, and hands out clients that sign in by picking a user on the login page and posting it
 * back with the antiforgery token. Used as a class fixture, one instance and so one database is
 * shared by every test of a class. PostAsync imitates the page scripts' multipart posts and
 * fetches a new token from the list page on each call.
 */
using System.Net.Http.Headers;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;

namespace Melteria.RequestsPortal.Tests;

/// <summary>
/// The host with its own database and file folder; clients sign in through the login page.
/// </summary>
public class PortalFactory : WebApplicationFactory<Program>
{
    private readonly string _dataFolder = Directory.CreateTempSubdirectory("requestsportal-tests").FullName;

    protected override void ConfigureWebHost(IWebHostBuilder builder)
    {
        builder.UseSetting("ConnectionStrings:Default", $"Data Source={Path.Combine(_dataFolder, "test.db")}");
        builder.UseSetting("FileManagement:Path", Path.Combine(_dataFolder, "files"));
    }

    public async Task<HttpClient> SignInAsync(string userName)
    {
        // With auto-redirect off, the login's 302 stays visible to the assertion below, and the
        // client keeps the cookie from that response for later calls.
        var client = CreateClient(new WebApplicationFactoryClientOptions { AllowAutoRedirect = false });
        var page = await client.GetStringAsync("/Account/Login");
        // Takes the 36-character id from the table cell just before the cell holding the user
        // name, so the login page must list the user in that layout.
        var userId = Regex.Match(page, $@"<td>([0-9a-f-]{{36}})</td>\s*<td>{Regex.Escape(userName)}</td>").Groups[1].Value;
        var response = await client.PostAsync("/Account/Login", new FormUrlEncodedContent(new Dictionary<string, string>
        {
            ["UserId"] = userId,
            ["__RequestVerificationToken"] = Token(page)
        }));
        Assert.Equal(System.Net.HttpStatusCode.Redirect, response.StatusCode);
        return client;
    }

    public static string Token(string html) =>
        Regex.Match(html, @"name=""__RequestVerificationToken"" type=""hidden"" value=""([^""]+)""").Groups[1].Value;

    /// <summary>
    /// Posts a dialog's fields and files as the page scripts do, with the antiforgery token of the list page.
    /// </summary>
    public static async Task<HttpResponseMessage> PostAsync(HttpClient client, string url, Dictionary<string, string> fields,
        params (string Name, string FileName, byte[] Content)[] files)
    {
        var form = new MultipartFormDataContent();
        foreach (var (name, value) in fields)
        {
            form.Add(new StringContent(value), name);
        }
        foreach (var file in files)
        {
            var content = new ByteArrayContent(file.Content);
            // Only the extension decides the type: ".pdf" gives application/pdf, anything else
            // image/png.
            content.Headers.ContentType = new MediaTypeHeaderValue(file.FileName.EndsWith(".pdf") ? "application/pdf" : "image/png");
            form.Add(content, file.Name, file.FileName);
        }
        var request = new HttpRequestMessage(HttpMethod.Post, url) { Content = form };
        request.Headers.Add("RequestVerificationToken", Token(await client.GetStringAsync("/RequestsPortal")));
        return await client.SendAsync(request);
    }
}
