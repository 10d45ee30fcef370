using RestSharp;
using System.Globalization;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using MiriRo.Helpers;

namespace MiriRo.Services;

/// <summary>
/// Every call returns a ResultService and turns exceptions into failures, so screens only need to
/// check IsSuccess.
/// </summary>
public static class RestService
{
    /// <summary>
    /// One shared client for all calls, so no client is created per request.
    /// </summary>
    private static readonly RestClient _client = new RestClient();

    /// <summary>
    /// Method responsible for making a user request with a file!
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="data"></param>
    /// <param name="endpoint"></param>
    /// <param name="filePath"></param>
    /// <param name="contentType"></param>
    /// <returns></returns>

    public static async Task<ResultService> PostFileAsync<T>(T data, string endpoint, string filePath = "", string contentType = "image/jpeg", bool useToken = true) where T : class
    {
        // Sends data as form fields plus an optional file; non-generic result, so only success or
        // a message comes back.
        var request = new RestRequest(endpoint, Method.Post);

        // Adicionar cabeçalhos
        if (useToken)
            request.AddHeader("AUTH-TOKEN", App.ActivationDetails.Token);

        try
        {
            // Adicionar cada propriedade do objeto data como form data
            foreach (var prop in typeof(T).GetProperties())
            {
                // Null properties are skipped entirely, so the server sees the field as absent
                // rather than empty.
                var value = prop.GetValue(data);
                if (value != null)
                {
                    string formatteValue;

                    // Dates go out as UTC with a Z suffix; a local 09:00 at UTC-3 is sent as
                    // 12:00Z.
                    if (value is DateTime dtValue) formatteValue = dtValue.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ssZ");

                    else if (value is DateTimeOffset dtoValue) formatteValue = dtoValue.UtcDateTime.ToString("yyyy-MM-ddTHH:mm:ssZ");

                    else formatteValue = Convert.ToString(value, CultureInfo.InvariantCulture);

                    // The form field name is the C# property name exactly, with no camel-casing,
                    // unlike PostAsync.
                    request.AddParameter(prop.Name, formatteValue); // Adiciona como form data
                }
            }

            // Adicionar arquivo ao request como form data
            if (!string.IsNullOrEmpty(filePath) && File.Exists(filePath))
            {
                // A missing or empty path is silently ignored and the request is still sent
                // without a file.
                request.AddFile("file", filePath, contentType);
            }

            // Enviar a requisição
            var response = await _client.ExecuteAsync(request);

            if (response != null && response.IsSuccessful)
            {
                return ResultService.Success();
            }
            else
            {
                // On failure the raw response body, minus quotes, becomes the message shown to the
                // user.
                return ResultService.Failure(response != null ? response.Content.RemoveQuotation() : "error not identified");
            }
        }
        catch (Exception ex)
        {
            return ResultService.Failure($"Unexpected error: {ex.Message}");
        }
    }

    /// <summary>
    /// Make the calls to the apis that contain json and file in the request!
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="filePath"></param>
    /// <param name="endpoint"></param>
    /// <param name="contentType"></param>
    /// <returns></returns>
    public static async Task<ResultService<T>> PostFileAsync<T>(string filePath, string endpoint, string contentType = "image/jpeg", bool useToken = true)
    {
        // Sends only a file and deserialises the reply into T.
        var request = new RestRequest(endpoint, Method.Post);

        // Adicionar cabeçalhos
        if (useToken) request.AddHeader("AUTH-TOKEN", App.ActivationDetails.Token);

        try
        {
            // Adicionar arquivo ao request
            request.AddFile("file", filePath, contentType);

            // Unlike the form overload, AddFile here runs without an existence check; a bad path
            // ends in the catch below.
            var response = await _client.ExecuteAsync<T>(request);

            if (response != null) Console.WriteLine($"Response Content: {response.Content}");

            if (response!= null && response.IsSuccessful)
            {
                // When T is ResultService the body is not needed, so success carries a default
                // value.
                if (typeof(T) == typeof(ResultService))
                {
                    return ResultService<T>.Success(default);
                }

                // A successful status with an empty or unparseable body is treated as failure.
                return response.Data != null ? ResultService<T>.Success(response.Data) : ResultService<T>.Failure("No data returned.");
            }
            else
            {
                return response != null ? ResultService<T>.Failure($"Error: {response.StatusCode}, Message: {response.ErrorMessage}") : ResultService<T>.Failure("Error not identified");
            }
        }
        catch (Exception ex)
        {
            return ResultService<T>.Failure($"Unexpected error: {ex.Message}");
        }
    }

    /// <summary>
    /// Method responsible for returning the API result!
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="endpoint"></param>
    /// <returns></returns>
    public static async Task<ResultService<T>> GetAsync<T>(string endpoint, bool useToken = true) where T : new()
    {
        // Success requires both a 2xx status and a deserialised body.
        var request = new RestRequest(endpoint, Method.Get);
        if (useToken) request.AddHeader("AUTH-TOKEN",  App.ActivationDetails.Token);

        try
        {
            // Timeouts and network faults surface as the typed catches below.
            var response = await _client.ExecuteAsync<T>(request);

            if (response!= null && response.IsSuccessful && response.Data != null)
            {
                return ResultService<T>.Success(response.Data);
            }
            else
            {
                return response != null ? ResultService<T>.Failure($"Error: {response.StatusCode}, Message: {response.ErrorMessage}") : ResultService<T>.Failure("error not identified");
            }
        }
        catch (HttpRequestException httpEx)
        {
            return ResultService<T>.Failure($"HTTP error: {httpEx.Message}");
        }
        catch (TaskCanceledException)
        {
            return ResultService<T>.Failure("Request timed out.");
        }
        catch (Exception ex)
        {
            return ResultService<T>.Failure($"Unexpected error: {ex.Message}");
        }
    }

    /// <summary>
    /// Method responsible for making an API DELETE call!
    /// </summary>
    /// <param name="endpoint"></param>
    /// <returns></returns>
    public static async Task<ResultService> DeleteAsync(string endpoint)
    {
        try
        {
            // Always sends the token; there is no anonymous delete.
            var request = new RestRequest(endpoint, Method.Delete);
            request.AddHeader("AUTH-TOKEN", App.ActivationDetails.Token);

            var response = await _client.ExecuteAsync(request);

            if (response != null && response.IsSuccessful)
            {
                return ResultService.Success();
            }
            else
            {
                // Prefers the server body as message and falls back to the library error text when
                // the body is blank.
                return response!= null? ResultService.Failure((!string.IsNullOrWhiteSpace(response.Content) ? response.Content : response.ErrorMessage).RemoveQuotation().ConvertBR()) : ResultService.Failure("error not identified");
            }
        }
        catch (HttpRequestException httpEx)
        {
            return ResultService.Failure($"HTTP error: {httpEx.Message}");
        }
        catch (TaskCanceledException)
        {
            return ResultService.Failure("Request timed out.");
        }
        catch (Exception ex)
        {
            return ResultService.Failure($"Unexpected error: {ex.Message}");
        }
    }

    /// <summary>
    /// Method responsible for making an API GET call (return not null)!
    /// </summary>
    /// <param name="endpoint"></param>
    /// <returns></returns>
    public static async Task<ResultService> GetAsync(string endpoint, bool useToken = true)
    {
        // Checks only the status, for endpoints whose body is not needed.
        var request = new RestRequest(endpoint, Method.Get);
        if (useToken) request.AddHeader("AUTH-TOKEN", App.ActivationDetails.Token);

        try
        {
            var response = await _client.ExecuteAsync(request);

            if (response != null && response.IsSuccessful)
            {
                return ResultService.Success();
            }
            else
            {
                return response != null ? ResultService.Failure($"Error: {response.StatusCode}, Message: {response.ErrorMessage}") : ResultService.Failure("error not identified");
            }
        }
        catch (HttpRequestException httpEx)
        {
            return ResultService.Failure($"HTTP error: {httpEx.Message}");
        }
        catch (TaskCanceledException)
        {
            return ResultService.Failure("Request timed out.");
        }
        catch (Exception ex)
        {
            return ResultService.Failure($"Unexpected error: {ex.Message}");
        }
    }

    /// <summary>
    /// Método responsável por fazer uma chamada de POST para uma  API, onde a requisição retornará um resultado!
    /// Isto é genérico e tem o tipo do resultado!
    /// </summary>
    /// <typeparam name="TRequest"></typeparam>
    /// <typeparam name="TResult"></typeparam>
    /// <param name="data"></param>
    /// <param name="endpoint"></param>
    /// <returns></returns>
    public static async Task<ResultService<TResult>> PostReturnAsync<TRequest,TResult>(TRequest data, string endpoint, string filePath = null, string contentType = "image/jpeg", bool useToken = true) where TRequest : class where TResult : class
    {
        // Adds a JSON body and optionally a file, then expects a TResult back; a null data sends
        // no body.
        var request = new RestRequest(endpoint, Method.Post);

        //Adicionando o cabeçalho!
        if (useToken)
        request.AddHeader("AUTH-TOKEN", App.ActivationDetails.Token);

        try
        {
            //Adicionando o parâmetro!
            if (data != null)
            {
                request.AddJsonBody(data);
            }

            // Adicionar arquivo ao request
            if (!string.IsNullOrEmpty(filePath) && File.Exists(filePath))
            {
                request.AddFile("file", filePath, contentType);
            }

            // Success requires a deserialised TResult, so an empty 2xx reply is a failure.
            var response = await _client.ExecuteAsync<TResult>(request);

            if (response != null && response.IsSuccessful && response.Data != null)
            {
                return ResultService<TResult>.Success(response.Data);
            }
            else
            {
                // The server's sentence when it gave one (as PostAsync does), else the library's error.
                return response != null ? ResultService<TResult>.Failure((!string.IsNullOrWhiteSpace(response.Content) ? response.Content : response.ErrorMessage).RemoveQuotation().ConvertBR()) : ResultService<TResult>.Failure("error not identified");
            }
        }
        catch (HttpRequestException httpEx)
        {
            return ResultService<TResult>.Failure($"HTTP error: {httpEx.Message}");
        }
        catch (TaskCanceledException)
        {
            return ResultService<TResult>.Failure("Request timed out.");
        }
        catch (Exception ex)
        {
            return ResultService<TResult>.Failure($"Unexpected error: {ex.Message}");
        }
    }

    /// <summary>
    /// Method responsible for making an API POST call, where it will have no return!
    /// This is generic and has the type of the T result!
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="data"></param>
    /// <param name="endpoint"></param>
    /// <returns></returns>
    public static async Task<ResultService> PostAsync<T>(T data, string endpoint, bool useToken = true) where T : class
    {
        // Serialises with camelCase names and dates written without an offset.
        var request = new RestRequest(endpoint, Method.Post);

        //Adicionando o cabeçalho!
        if (useToken)
        request.AddHeader("AUTH-TOKEN", App.ActivationDetails.Token);

        try
        {
            //Configuring the serialization; For some reason, it was taking 3hrs instead of 00:00, when storing it in the database.
            var options = new JsonSerializerOptions
            {
                PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
                Converters = { new UnspecifiedDateTimeConverter() }
            };

            //Adding the parameters!
            var content = JsonSerializer.Serialize(data, options);
            // The body is added as a preformatted string, so the library does not reserialise it
            // with its own options.
            request.AddParameter("application/json", content, ParameterType.RequestBody);

            // The reply is typed as T but never read; only the status decides the result.
            var response = await _client.ExecuteAsync<T>(request);

            if (response!= null && response.IsSuccessful)
            {
                return ResultService.Success();
            }
            else
            {
                // Server text is shown to the user after stripping quotes and ConvertBR.
                return response!= null ? ResultService.Failure((!string.IsNullOrWhiteSpace(response.Content)? response.Content: response.ErrorMessage).RemoveQuotation().ConvertBR()) : ResultService.Failure("error not identified");
            }
        }
        catch (HttpRequestException httpEx)
        {
            return ResultService.Failure($"HTTP error: {httpEx.Message}");
        }
        catch (TaskCanceledException)
        {
            return ResultService.Failure("Request timed out.");
        }
        catch (Exception ex)
        {
            return ResultService.Failure($"Unexpected error: {ex.Message}");
        }
    }

    /// <summary>
    /// Class used to convert unspecified DateTime so that they are consistent between apps on different platforms with the same SQLite version!
    /// </summary>
    public class UnspecifiedDateTimeConverter : JsonConverter<DateTime>
    {
        /// <summary>
        /// Incoming dates lose any kind marker, so the clock value is kept as written.
        /// </summary>
        public override DateTime Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            return DateTime.SpecifyKind(reader.GetDateTime(), DateTimeKind.Unspecified);
        }

        public override void Write(Utf8JsonWriter writer, DateTime value, JsonSerializerOptions options)
        {
            // Drops the kind without converting, so 2024-01-01T00:00 local is sent as
            // "2024-01-01T00:00:00", not shifted to UTC.
            var unspecifiedDateTime = DateTime.SpecifyKind(value, DateTimeKind.Unspecified);
            writer.WriteStringValue(unspecifiedDateTime.ToString("yyyy-MM-ddTHH:mm:ss"));
        }
    }

    /// <summary>
    /// Generic method that checks all DateTime properties on a generic type, and sets them to Unspecified. To fix an issue with different formats from sqlite!
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="input"></param>
    /// <returns></returns>
    public static T ForceUnspecifiedDateTimes<T>(T input)
    {
        // Mutates input in place and returns it; only plain DateTime properties are changed,
        // nullable ones are left alone.
        foreach(var prop in typeof(T).GetProperties())
        {
            if(prop.PropertyType == typeof(DateTime))
            {
                var value = (DateTime)prop.GetValue(input);
                var unspecified = DateTime.SpecifyKind(value, DateTimeKind.Unspecified);
                // Needs a setter on every DateTime property of T, otherwise SetValue throws.
                prop.SetValue(input, unspecified);
            }
        }

        return input;
    }
}
