using Android.App;
using Android.OS;
using Android.Util;
using PrilaVik.Mobile.Droid.Services.Interfaces;

namespace PrilaVik.Mobile.Droid.Services
{
    /// <summary>
    /// Counts the started activities and logs when the app comes to the foreground (the first one
    /// starts) and when it goes to the background (the last one stops).
    /// </summary>
    public class AppLifecycleService : Java.Lang.Object, IAppLifecycleService
    {
        private const string Tag = "AppLifecycle";
        private int startedActivities;

        public void OnActivityStarted(Activity activity)
        {
            if (startedActivities++ == 0)
            {
                Log.Info(Tag, "Foreground");
            }
        }

        public void OnActivityStopped(Activity activity)
        {
            if (--startedActivities == 0)
            {
                Log.Info(Tag, "Background");
            }
        }

        public void OnActivityCreated(Activity activity, Bundle savedInstanceState)
        {
        }

        public void OnActivityDestroyed(Activity activity)
        {
        }

        public void OnActivityPaused(Activity activity)
        {
        }

        public void OnActivityResumed(Activity activity)
        {
        }

        public void OnActivitySaveInstanceState(Activity activity, Bundle outState)
        {
        }
    }
}
