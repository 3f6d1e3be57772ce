/*
 * Checks the Response types. The factory methods set the level and record the calling method as
 * Context, only Success counts as IsSuccess, and Value throws for errors or missing values. It
 * also checks the JSON shape of the API success and empty envelopes.
 */
using System.Text.Json;
using Prireto.Common.Core.Enums;
using Prireto.Common.Core.Responses;

namespace Prireto.Common.Core.Tests;

public class ResponseTests
{
    [Fact]
    public void ResponsesCarryLevelsAndOnlyNonErrorsGiveTheirValue()
    {
        var success = Response<string>.Success("done");
        var info = Response<string>.Info("done", "note");
        var warning = Response<string>.Warning("done", "careful");
        var error = Response<string>.Error("done", "failed");

        Assert.True(success.IsSuccess);
        // Context is filled with the calling method's name, here the test's own name, without it
        // being passed in.
        Assert.Equal(nameof(ResponsesCarryLevelsAndOnlyNonErrorsGiveTheirValue), success.Context);
        Assert.Equal([ResponseLevel.Success, ResponseLevel.Info, ResponseLevel.Warning, ResponseLevel.Error],
            new[] { success, info, warning, error }.Select(r => r.ResponseLevel));
        // Warning and Info still expose their value; only the level differs.
        Assert.Equal("done", warning.Value);
        Assert.False(info.IsSuccess);

        // Reading Value on an error throws, and the exception message carries the error text.
        var thrown = Assert.Throws<InvalidOperationException>(() => error.Value);
        Assert.Contains("failed", thrown.Message);
        Assert.Throws<InvalidOperationException>(() => Response<string>.Error("no value").Value);
        // A null value makes Value throw even on success.
        Assert.Throws<InvalidOperationException>(() => Response<string?>.Success(null).Value);
        // Two Response instances with equal members compare equal.
        Assert.Equal(new Response("m", ResponseLevel.Info, "c"), new Response("m", ResponseLevel.Info, "c"));
    }

    [Fact]
    public void EnvelopesSerializeDataMessageAndStatus()
    {
        var success = JsonSerializer.Serialize(new ApiSuccessResponse<DropdownResponse>(new DropdownResponse { Label = "One", Value = 1 }));
        using var document = JsonDocument.Parse(success);
        // The envelope uses lowercase data, message and status, while the payload keeps its own
        // property names such as Label.
        Assert.Equal("One", document.RootElement.GetProperty("data").GetProperty("Label").GetString());
        Assert.Equal("Data Retrieved Successfully.", document.RootElement.GetProperty("message").GetString());
        Assert.Equal(200, document.RootElement.GetProperty("status").GetInt32());

        using var empty = JsonDocument.Parse(JsonSerializer.Serialize(new ApiEmptyResponse()));
        // An empty response serializes data as an empty array with a 404 status.
        Assert.Equal(0, empty.RootElement.GetProperty("data").GetArrayLength());
        Assert.Equal("No data available.", empty.RootElement.GetProperty("message").GetString());
        Assert.Equal(404, empty.RootElement.GetProperty("status").GetInt32());
    }
}
