using System.Text.Json.Serialization;

namespace Prireto.Common.Core.Responses;

/// <summary>
/// Base for JSON reply envelopes: subclasses fix Message and Status, while Data carries the payload
/// under "data".
/// </summary>
public abstract class ApiBaseResponse<T>
{
    /// <summary>
    /// Gets or sets the payload of the wrapped response.
    /// </summary>
    [JsonPropertyName("data")]
    public T? Data { get; set; }

    /// <summary>
    /// Gets a human-readable message describing the response.
    /// </summary>
    [JsonPropertyName("message")]
    public abstract string Message { get; }

    /// <summary>
    /// Gets the HTTP status code of the response.
    /// </summary>
    [JsonPropertyName("status")]
    public abstract int Status { get; }
}

public class ApiSuccessResponse<T> : ApiBaseResponse<T>
{
    /// <summary>
    /// Creates a successful response containing the provided data.
    /// </summary>
    /// <param name="data">The response payload.</param>
    public ApiSuccessResponse(T data)
    {
        Data = data;
    }

    /// <summary>
    /// Repeats the base JSON name on the override so the "message" key stays the same on the
    /// derived type.
    /// </summary>
    [JsonPropertyName("message")]
    public override string Message => "Data Retrieved Successfully.";

    [JsonPropertyName("status")]
    public override int Status => 200;
}

/// <summary>
/// Typed on Array so an empty reply still serializes a "data" value rather than null.
/// </summary>
public class ApiEmptyResponse : ApiBaseResponse<Array>
{
    public ApiEmptyResponse()
    {
        // An empty byte array stands in as the payload, so "data" is an empty value and not null.
        Data = Array.Empty<byte>();
    }

    [JsonPropertyName("message")]
    public override string Message => "No data available.";
    /// <summary>
    /// Status is 404 here, so an empty result is reported as not found rather than success.
    /// </summary>
    [JsonPropertyName("status")]
    public override int Status => 404;
}
