/*
 * Sends HTTP requests to paths under one base address read from configuration and reports the
 * outcome as a Response instead of throwing. Both methods prepend BaseUrl, catch every exception,
 * log it with Serilog and return Response.Error carrying the exception message. A non-success
 * status code also becomes an Error.
 */
using Prireto.Common.Core.Configuration;
using Microsoft.Extensions.Configuration;
using Serilog;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading;

namespace Prireto.Common.Core.Extensions;

public static class HttpClientExtensions
{
    /// <summary>
    /// Read once, when the class is first used; relative URLs are appended by plain string
    /// concatenation, so one side must supply the slash between them.
    /// </summary>
    private static readonly string BaseUrl = ConfigurationHelper.Get().GetString("Application:Url");

    public static async Task<Response<HttpResponseMessage>> PostFormUrlAsync(this HttpClient httpClient, string relativeUrl, FormUrlEncodedContent content)
    {
        var url = BaseUrl + relativeUrl;
        
        try
        {
            // On success the HttpResponseMessage is returned undisposed inside the Response, so
            // the caller owns it and its content.
            var response = await httpClient.PostAsync(url, content);
            if (response.IsSuccessStatusCode)
                return Response<HttpResponseMessage>.Success(response);

            Log.Logger.Error("Http client post not success. Url => [{url}]. Status Code => [{statusCode}]", url, response.StatusCode);
            return Response<HttpResponseMessage>.Error("Http post not success");
        }
        catch (Exception exception)
        {
            Log.Logger.Error(exception, "Error on sending http client to [{url}] with exception: [{exceptionMessage}]", url, exception.Message);
            return Response<HttpResponseMessage>.Error(exception.Message);
        }
    }
    
    public static async Task<Response<T>> GetAndParseAsync<T>(this HttpClient httpClient, string relativeUrl, CancellationToken cancellationToken = default)
        where T : class
    {
        var url = BaseUrl + relativeUrl;

        try
        {
            // ResponseHeadersRead returns once the headers arrive, so the body is deserialized
            // straight from the stream, and the using disposes the response after that. A
            // non-success status returns Error here without a log entry, unlike the post method. A
            // cancelled token also ends in the catch as an Error.
            using var response = await httpClient.GetAsync(url, HttpCompletionOption.ResponseHeadersRead, cancellationToken);
            
            if (!response.IsSuccessStatusCode)
                return Response<T>.Error("Http get not success");

            // Stream the response directly without reading it all into memory
            await using var responseStream = await response.Content.ReadAsStreamAsync(cancellationToken);

            // Deserialize directly from the stream without intermediate string conversion
            var json = await JsonSerializer.DeserializeAsync<T>(responseStream, cancellationToken: cancellationToken);

            return Response<T>.Success(json!);
        }
        catch (Exception exception)
        {
            Log.Logger.Error(exception, "Error on sending http client to [{url}] with exception: [{exceptionMessage}]", url, exception.Message);
            return Response<T>.Error(exception.Message);
        }
    }
}
