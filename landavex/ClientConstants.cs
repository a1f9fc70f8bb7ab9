/*
 * Groups the client's fixed settings in nested structs: the base address, a relative request path,
 * the response buffer size and one group per remote action. Each action group holds an action
 * name, header key slots, a resource path and two status codes. All three action groups resolve to
 * the same path and the same codes, so they differ only in their Action value.
 */
namespace landavex
{
    public class ClientConstants
    {
        public struct BaseEndpoint
        {
            /// <summary>
            /// Read once when the type initializes; an unset LANDAVEX_BASE_API falls back to the
            /// built-in address, so changing the variable later has no effect.
            /// </summary>
            public static readonly string BaseApi = System.Environment.GetEnvironmentVariable("LANDAVEX_BASE_API") ?? "https://attendance-server.example/api/work";
            /// <summary>
            /// A relative path that Client appends to the base address by string concatenation.
            /// </summary>
            public static readonly string BaseRequestApiPost = @"/api.php";
        }

        public struct Configuration
        {
            /// <summary>
            /// 4096000 bytes, just under 4 MiB, used as HttpClient.MaxResponseContentBufferSize.
            /// </summary>
            public static readonly long DefaultBufferSize = 4096000;
        }
		
        public struct Parameter
        {
            /// <summary>
            /// Being a const, this value is compiled into callers, unlike the static readonly
            /// fields around it.
            /// </summary>
            public const string Action = "getDateTime";
            public struct HeaderKey
            {
                public static readonly string Authorization = "";
                public static readonly string UserId = "";
            }

            public struct Resource
            {
                /// <summary>
                /// Resolves to BaseRequestApiPost.
                /// </summary>
                public static readonly string ResourcePath = ClientConstants.BaseEndpoint.BaseRequestApiPost;
                public struct StatusCode
                {
                    /// <summary>
                    /// HTTP 200 OK and 400 Bad Request.
                    /// </summary>
                    public const int Ok = 200;
                    public const int Malformed = 400;
                }
            }
        }

        public struct Login
        {
            public const string Action = "getUser";
            public struct HeaderKey
            {
                public static readonly string Authorization = "";
                public static readonly string UserId = "";
            }

            public struct Resource
            {
                public static readonly string ResourcePath = ClientConstants.BaseEndpoint.BaseRequestApiPost;
                public struct StatusCode
                {
                    public const int Ok = 200;
                    public const int Malformed = 400;
                }
            }
        }

        public struct Attendance
        {
            public const string Action = "sendAttendance";
            public struct HeaderKey
            {
                public static readonly string Authorization = "";
                public static readonly string UserId = "";
            }

            public struct Resource
            {
                public static readonly string ResourcePath = ClientConstants.BaseEndpoint.BaseRequestApiPost;
                public struct StatusCode
                {
                    public const int Ok = 200;
                    public const int Malformed = 400;
                }
            }
        }
    }
}
