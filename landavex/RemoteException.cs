/*
 * Defines an exception that carries a numeric status code alongside its message.
 */
namespace landavex
{
    using System;

    public class RemoteException : Exception
    {
        /// <summary>
        /// Defaults to 0 and is set by each public constructor.
        /// </summary>
        public int StatusCodeException = 0;

        protected RemoteException()
        {
        }

        /// <summary>
        /// Builds a default message, so code 400 gives "Error code 400".
        /// </summary>
        public RemoteException(int code) : base(string.Format("Error code {0}", code))
        {
            this.StatusCodeException = code;
        }

        public RemoteException(int code, string message) : base(message)
        {
            this.StatusCodeException = code;
        }

        public RemoteException(int code, string message, Exception innerException ) : base(message, innerException)
        {
            this.StatusCodeException = code;
        }

        public int StatusCode => this.StatusCodeException;
    }
}
