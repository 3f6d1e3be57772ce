/*
 * Runs an in-process HttpListener at the configured base URL. It checks that the factory's client
 * sends GET and form POST requests, parses JSON bodies, and turns non-success status codes into
 * error responses. The listener task serves a fixed number of requests and is awaited at the end,
 * so that count has to match the calls the test makes.
 */
using System.Net;
using System.Text;
using Prireto.Common.Core.Configuration;
using Prireto.Common.Core.Enums;
using Prireto.Common.Core.Extensions;
using Prireto.Common.Core.Utils;

namespace Prireto.Common.Core.Tests;

/// <summary>
/// The base URL comes from Application:Url in appsettings.json, which points at this listener.
/// </summary>
[Collection("WorkingDirectory")]
public class HttpTests
{
    public class Item
    {
        public int Id { get; set; }
        public string Name { get; set; } = "";
    }

    /// <summary>
    /// Handles exactly the given number of requests, one after another. GET /items/1 gets a fixed
    /// JSON item, POST /form has its body echoed back, and everything else gets 404. If fewer calls
    /// arrive, the returned task never completes.
    /// </summary>
    private static async Task ServeAsync(HttpListener listener, int requests)
    {
        for (var i = 0; i < requests; i++)
        {
            var context = await listener.GetContextAsync();
            var request = context.Request;
            // The body is read for every request, though only the form route uses it.
            var body = await new StreamReader(request.InputStream).ReadToEndAsync();
            var (status, text) = (request.HttpMethod, request.Url!.AbsolutePath) switch
            {
                ("GET", "/items/1") => (200, "{\"Id\":1,\"Name\":\"one\"}"),
                ("POST", "/form") => (200, body),
                _ => (404, ""),
            };
            context.Response.StatusCode = status;
            var bytes = Encoding.UTF8.GetBytes(text);
            await context.Response.OutputStream.WriteAsync(bytes);
            // Closing the response sends it, and the loop then waits for the next context.
            context.Response.Close();
        }
    }

    [Fact]
    public async Task EndpointsAreCalledUnderTheConfiguredBaseUrl()
    {
        using var listener = new HttpListener();
        listener.Prefixes.Add(ConfigurationHelper.Get().GetString("Application:Url"));
        listener.Start();
        // The server task is started without awaiting so the client calls below can run. The count
        // of four matches the four requests made.
        var server = ServeAsync(listener, 4);
        var factory = new TestHttpClientFactory();
        var client = factory.CreateClient("items");
        // The factory hands back the same client whatever name is asked for.
        Assert.Same(client, factory.CreateClient("other"));

        var item = await client.GetAndParseAsync<Item>("items/1");
        Assert.True(item.IsSuccess);
        Assert.Equal("one", item.Value.Name);

        var posted = await client.PostFormUrlAsync("form", new FormUrlEncodedContent([new("name", "two words")]));
        Assert.True(posted.IsSuccess);
        // The echoed body shows that the form encoder turned the space into a plus sign.
        Assert.Equal("name=two+words", await posted.Value.Content.ReadAsStringAsync());

        var missing = await client.GetAndParseAsync<Item>("items/2");
        Assert.Equal(ResponseLevel.Error, missing.ResponseLevel);
        // A 404 comes back as an Error-level response with a fixed message rather than as an
        // exception.
        Assert.Equal("Http get not success", missing.Message);

        var notFound = await client.PostFormUrlAsync("nowhere", new FormUrlEncodedContent([]));
        Assert.Equal("Http post not success", notFound.Message);

        await server;
    }
}
