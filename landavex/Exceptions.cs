/*
 * Defines three exception types for the attendance, login and parameter flows. All three follow
 * one pattern: a Types enum gives the error category, and a set of constructors sets that category
 * and, in the attendance and login types, an optional Name. Each type also has a static
 * FromRemoteException that maps a RemoteException to the category invalidData when its status code
 * equals the Malformed constant of its own resource, and to generic otherwise. Callers such as
 * DetailInteractor create instances directly with the category that matches the failure.
 */
using System;

namespace landavex {
    #region -------------ATTENDANCE EXCEPTION-------------

    public class AttendanceException : Exception {
        #region Properties

        public string Name { get; private set; }

        public Types Type { get; private set; }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Leaves Type at the enum's default value, invalidUser, and Name at null.
        /// </summary>
        protected AttendanceException() : base() { }

        /// <summary>
        /// The message is built from the enum member name, so Types.nointernet gives "Error type
        /// nointernet".
        /// </summary>
        public AttendanceException(Types type) : base(string.Format("Error type {0}", type)) {
            Type = type;
        }

        public AttendanceException(Types type, string message, string name = null) : base(message) {
            Name = name;
            Type = type;
        }

        /// <summary>
        /// Wrapping an inner exception without a category marks the result as inherited.
        /// </summary>
        public AttendanceException(string message, Exception innerException) : base(message, innerException) {
            Type = Types.inherited;
        }

        public AttendanceException(Types type, string message, Exception innerException) : base(message, innerException) {
            Type = type;
        }

        /// <summary>
        /// Here the name comes before the message, the reverse of the order in the three-argument
        /// constructor above.
        /// </summary>
        public AttendanceException(Types type, string name, string message, Exception innerException) : base(message, innerException) {
            Name = name;
            Type = type;
        }

        #endregion Constructors

        #region Class

        public enum Types {
            invalidUser,
            authFailed,
            invalidData,
            nointernet,
            generic,
            inherited,
            canceled
        }

        /// <summary>
        /// The remote exception's message is carried over, but the remote exception itself is not
        /// attached as the inner exception.
        /// </summary>
        public static AttendanceException FromRemoteException(RemoteException exception) {
            if (exception.StatusCode == ClientConstants.Attendance.Resource.StatusCode.Malformed) {
                return new AttendanceException(Types.invalidData, exception.Message);
            }
            return new AttendanceException(Types.generic, exception.Message);
        }
        #endregion Class

    }

    #endregion -------------ATTENDANCE EXCEPTION-------------

    #region -------------LOGIN EXCEPTION-------------
    /// <summary>
    /// Mirrors AttendanceException, but FromRemoteException compares against the Login resource's
    /// Malformed status code.
    /// </summary>
    public class LoginException : Exception {
        #region Properties

        public string Name { get; private set; }

        public Types Type { get; private set; }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Leaves Type at its default value, invalidUser.
        /// </summary>
        protected LoginException() : base() { }

        public LoginException(Types type) : base(string.Format("Error type {0}", type)) {
            Type = type;
        }

        public LoginException(Types type, string message, string name = null) : base(message) {
            Name = name;
            Type = type;
        }

        public LoginException(string message, Exception innerException) : base(message, innerException) {
            Type = Types.inherited;
        }

        public LoginException(Types type, string message, Exception innerException) : base(message, innerException) {
            Type = type;
        }

        public LoginException(Types type, string name, string message, Exception innerException) : base(message, innerException) {
            Name = name;
            Type = type;
        }

        #endregion Constructors

        #region Class

        public enum Types {
            invalidUser,
            authFailed,
            invalidData,
            nointernet,
            generic,
            inherited,
            canceled
        }

        public static LoginException FromRemoteException(RemoteException exception) {
            if (exception.StatusCode == ClientConstants.Login.Resource.StatusCode.Malformed) {
                return new LoginException(Types.invalidData, exception.Message);
            }
            return new LoginException(Types.generic, exception.Message);
        }



        #endregion Class

    }

    #endregion -------------LOGIN EXCEPTION-------------

    #region -------------PARAMETER EXCEPTION-------------
    /// <summary>
    /// Unlike the other two types, this one has no Name property, and its categories begin with
    /// registerFailed, which is also the value the protected constructor leaves Type at.
    /// </summary>
    public class ParameterException : Exception {
        #region Properties

        public Types Type { get; private set; }

        #endregion Properties

        #region Constructors

        protected ParameterException() : base() { }

        public ParameterException(Types type) : base(string.Format("Error type {0}", type)) {
            Type = type;
        }

        public ParameterException(Types type, string message) : base(message) {
            Type = type;
        }

        public ParameterException(string message, Exception innerException) : base(message, innerException) {
            Type = Types.inherited;
        }

        #endregion Constructors

        #region Class

        public enum Types {
            registerFailed,
            invalidData,
            generic,
            inherited,
            canceled
        }

        /// <summary>
        /// Uses the Parameter resource's Malformed status code. The message is kept, and the remote
        /// exception is not attached as the inner exception.
        /// </summary>
        public static ParameterException FromRemoteException(RemoteException exception) {
            if (exception.StatusCode == ClientConstants.Parameter.Resource.StatusCode.Malformed) {
                return new ParameterException(Types.invalidData, exception.Message);
            }
            else
                return new ParameterException(Types.generic, exception.Message);
        }

        #endregion Class
    }
    #endregion -------------PARAMETER EXCEPTION-------------
}
