using Android.App;

namespace PrilaVik.Mobile.Droid.Services.Interfaces
{
    /// <summary>
    /// Follows the activities of the app; PreloadActivity registers it with the application.
    /// </summary>
    public interface IAppLifecycleService : Application.IActivityLifecycleCallbacks
    {
    }
}
