using System;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace landavex
{
    /// <summary>
    /// Entry point of the remote calls; each service posts its request to the attendance server
    /// and answers with an Outcome, never blocking the caller's thread.
    /// </summary>
    public class RemoteDataManager
    {
        public static RemoteDataManager Instance { get; } = new RemoteDataManager();

        public bool IsConnected => ConnectivityStatus.Instance.IsConnected;

        public LoginDataService LoginDataService { get; } = new LoginDataService();

        public AttendanceDataService AttendanceDataService { get; } = new AttendanceDataService();

        /// <summary>
        /// Success with the parsed body when the status is okStatus; otherwise the error made from a
        /// RemoteException with the status and body; when the server cannot be reached, the error
        /// made by noInternet.
        /// </summary>
        internal static async Task<Outcome<TElement, TError>> Send<TElement, TError>(string resource, object request, int okStatus,
            Func<RemoteException, TError> fromRemote, Func<Exception, TError> noInternet)
        {
            var outcome = new Outcome<TElement, TError> { Event = OutcomeEvents.error };
            var client = new Client();
            client.PrepareFromDeviceRequest(HttpMethod.Post, resource, request);
            HttpResponseMessage response;
            try
            {
                response = await client.SendRequest().ConfigureAwait(false);
            }
            catch (HttpRequestException e)
            {
                outcome.Error = noInternet(e);
                return outcome;
            }

            var body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            if ((int)response.StatusCode == okStatus)
            {
                outcome.Event = OutcomeEvents.success;
                outcome.Element = JsonConvert.DeserializeObject<TElement>(body);
            }
            else
            {
                outcome.Error = fromRemote(new RemoteException((int)response.StatusCode, body));
            }
            return outcome;
        }
    }

    public class LoginDataService
    {
        public Task<Outcome<LoginModel, LoginException>> DoLogin(string code)
        {
            var request = new LoginModelRequest { Action = ClientConstants.Login.Action, Token = code };
            return RemoteDataManager.Send<LoginModel, LoginException>(ClientConstants.Login.Resource.ResourcePath, request,
                ClientConstants.Login.Resource.StatusCode.Ok, LoginException.FromRemoteException,
                e => new LoginException(LoginException.Types.nointernet, e.Message, e));
        }
    }

    public class AttendanceDataService
    {
        public Task<Outcome<AttendanceModel, AttendanceException>> DoSendAttendance(DetailViewModel detailVM)
        {
            var request = detailVM.GenerateAttendanceRequest(ClientConstants.Attendance.Action);
            return RemoteDataManager.Send<AttendanceModel, AttendanceException>(ClientConstants.Attendance.Resource.ResourcePath, request,
                ClientConstants.Attendance.Resource.StatusCode.Ok, AttendanceException.FromRemoteException,
                e => new AttendanceException(AttendanceException.Types.nointernet, e.Message, e));
        }
    }
}
