/*
 * Wraps a single HttpClient aimed at a fixed base address and holds one pending request at a time.
 * A caller first builds a request with a PrepareRequest overload or PrepareFromDeviceRequest, each
 * of which replaces _request, and then dispatches it with SendRequest or SendLargeContentRequest.
 * PostRequest uses only the prepared request's URI, and GetStreamAsync ignores _request
 * altogether. An HttpRequestMessage can be sent only once, so a new prepare call is needed before
 * every send.
 */
namespace landavex
{
    using System;
    using System.Collections.Generic;
    using System.Net.Http;
    using System.Text;
    using System.Threading.Tasks;
    using Newtonsoft.Json;
    using System.IO;

    public class Client : IClient
    {
        private static readonly string baseUrl = ClientConstants.BaseEndpoint.BaseApi;
        private static readonly long bufferSize = ClientConstants.Configuration.DefaultBufferSize;
        readonly Uri _uri;
        HttpRequestMessage _request;
        HttpClient _client;

        //Va specificato anche la dimensione massima dei dati scaricati dal webserver
        public Client(bool versionApi = false)
        {
            var handler = new HttpClientHandler();
            // Caps buffered response bodies at ClientConstants' default of 4096000 bytes; a larger
            // body fails when it is read in full, as SendRequest does.
            _client = new HttpClient(handler) { MaxResponseContentBufferSize = Client.bufferSize };
            _uri = new Uri(Client.baseUrl);
        }

        public void PrepareRequest(HttpMethod method, String urlResource, Dictionary<string, string> headerParams)
        {
            // Joins the base URI text with the resource path by plain concatenation, so a base
            // ending in /work plus /api.php gives .../work/api.php, and the resource must begin
            // with its own slash.
            var url = _uri?.ToString() + urlResource;
            var request = new HttpRequestMessage(method, url);

            if (headerParams != null && headerParams.Count > 0)
            {
                foreach (var param in headerParams)
                {
                    // These are request headers only, so a content header such as Content-Type
                    // makes Add throw here rather than being attached.
                    request.Headers.Add(param.Key, param.Value);
                }
            }

            _request = request;
        }

        public void PrepareRequest(System.Net.Http.HttpMethod method, string urlResource, System.Collections.Generic.Dictionary<string, string> headerParams, System.Collections.Generic.List<object> body)
        {
            var url = _uri?.ToString() + urlResource;
            var request = new HttpRequestMessage(method, url);

            if (headerParams != null && headerParams.Count > 0)
            {
                foreach (var param in headerParams)
                {
                    request.Headers.Add(param.Key, param.Value);
                }
            }

            // The list is serialized as a JSON array and sent as UTF-8 with an application/json
            // content type.
            var content = new StringContent(JsonConvert.SerializeObject(body),
                                                         Encoding.UTF8,
                                                         "application/json");
            request.Content = content;
            _request = request;
        }

        public void PrepareRequest(HttpMethod method, string urlResource, Dictionary<string, string> headerParams, object body)
        {
            var url = _uri?.ToString() + urlResource;
            var request = new HttpRequestMessage(method, url);

            if (headerParams != null)
            {
                foreach (var param in headerParams)
                {
                    request.Headers.Add(param.Key, param.Value);
                }
            }

            // Any object is serialized as-is; a null body becomes the JSON literal null.
            var content = new StringContent(JsonConvert.SerializeObject(body),
                                                         Encoding.UTF8,
                                                         "application/json");
            request.Content = content;
            _request = request;
        }

        public void PrepareRequest(HttpMethod method, string urlResource, Dictionary<string, string> headerParams, Dictionary<string, string> payload)
        {
            var url = _uri?.ToString() + urlResource;
            var request = new HttpRequestMessage(method, url);

            if (headerParams != null)
            {
                foreach (var param in headerParams)
                {
                    request.Headers.Add(param.Key, param.Value);
                }
            }

            // Sends the payload as application/x-www-form-urlencoded with keys and values
            // percent-encoded; a null payload throws.
            var content = new FormUrlEncodedContent(payload);
            request.Content = content;
            _request = request;
        }

        public void PrepareFromDeviceRequest(HttpMethod method, string urlResource, object classToSend)
        {
            var url = _uri?.ToString() + urlResource;
            var request = new HttpRequestMessage(method, url);

            // The whole object becomes one JSON string sent as the single form field fromDevice,
            // and no headers are added on this path.
            string fromDevice = JsonConvert.SerializeObject(classToSend);

            var content = new FormUrlEncodedContent(new Dictionary<string, string>
            {
                { "fromDevice", fromDevice },
            });

            request.Content = content;
            _request = request;
        }

        public Task<HttpResponseMessage> SendRequest()
        {
            // Waits until the full body is buffered, which is why the buffer cap applies here.
            return _client.SendAsync(_request, HttpCompletionOption.ResponseContentRead);
        }

        public Task<HttpResponseMessage> PostRequest(Dictionary<string, string> postVars)
        {
            var encodedPostVars = new FormUrlEncodedContent(postVars);
            // Posts the form fields to the prepared request's URI, leaving that request's method,
            // headers and content unused.
            return _client.PostAsync(_request.RequestUri, encodedPostVars);
        }

        public Task<HttpResponseMessage> SendLargeContentRequest()
        {
            // Completes once headers arrive and leaves the body unbuffered, so downloads beyond
            // the buffer cap can be read as a stream.
            return _client.SendAsync(_request, HttpCompletionOption.ResponseHeadersRead);
        }

        public Task<Stream> GetStreamAsync()
        {
            // Performs a GET on the base URI itself.
            return _client.GetStreamAsync(_uri);
        }
    }
}
