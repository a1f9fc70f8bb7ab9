/*
 * Contract of the HTTP client. A request is first set up by a Prepare overload, with a method, a
 * resource, headers and an optional body or form payload, and is then sent by one of the send
 * methods.
 */
namespace landavex
{
    using System.Collections.Generic;
    using System.IO;
    using System.Net.Http;
    using System.Threading.Tasks;

    public interface IClient
    {
        void PrepareRequest(HttpMethod method, string urlResource, Dictionary<string, string> headerParams);

        void PrepareRequest(HttpMethod method, string urlResource, Dictionary<string, string> headerParams, List<object> body);

        void PrepareRequest(HttpMethod method, string urlResource, Dictionary<string, string> headerParams, object body);

        void PrepareRequest(HttpMethod method, string urlResource, Dictionary<string, string> headerParams, Dictionary<string, string> payload);

        /// <summary>
        /// RemoteDataManager.Send uses this overload with POST and then calls SendRequest.
        /// </summary>
        void PrepareFromDeviceRequest(HttpMethod method, string urlResource, object classToSend);

        Task<HttpResponseMessage> SendRequest();

        Task<HttpResponseMessage> PostRequest(Dictionary<string, string> postVars);

        Task<HttpResponseMessage> SendLargeContentRequest();

        Task<Stream> GetStreamAsync();
    }
}
