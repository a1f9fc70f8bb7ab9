/*
 * Contracts that split the attendance screen into parts. The view exposes its page and turns the
 * buttons back on, and the router shows messages and goes back. The interactor sends an
 * attendance, and the presenters take the tap and its outcome.
 */
using System.Threading.Tasks;
using Xamarin.Forms;
namespace landavex {

    public interface IDetailView {
        Page CurrentPage { get; }

        void EnableEntries();
    }

    public interface IDetailRouter {
        void SuccessMessage(string title, string message);

        void GoBack();

        Task<bool> Message(string title, string message);
    }

    public interface IDetailInteractor {
        void DoSendAttendance(DetailViewModel detailVM);
    }

    public interface IDetailInputActionPresenter {
        void ActionSendAttendanceStarted(string value);
    }

    public interface IDetailOutputActionPresenter {
        void ActionSendAttendanceEndedWithError(AttendanceException exception);

        void ActionSendAttendanceEndedWithSuccess();
    }

    public interface IDetailDataPresenter {
    }
}
