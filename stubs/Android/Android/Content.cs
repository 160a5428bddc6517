// Stands in for Mono.Android's Android.Content (with .PM and .Res) and Android.Net types that the app uses.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Device;
using Android.Runtime;
using Android.Views.InputMethods;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string InputMethodService = "input_method";
        public const string ConnectivityService = "connectivity";

        protected Context()
        {
        }

        protected Context(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public virtual Context ApplicationContext => App.Application.Context;

        /// <summary>
        /// The package attribute of the app's AndroidManifest.xml.
        /// </summary>
        public virtual string PackageName => AppResources.Manifest.Attribute("package")?.Value;

        public virtual PM.PackageManager PackageManager => new PM.PackageManager();

        public virtual PM.ApplicationInfo ApplicationInfo => new PM.ApplicationInfo();

        public virtual Res.Resources Resources => new Res.Resources();

        /// <summary>
        /// The device has granted the app every permission it asks for.
        /// </summary>
        public virtual PM.Permission CheckSelfPermission(string permission) => PM.Permission.Granted;

        public virtual Java.Lang.Object GetSystemService(string name)
        {
            switch (name)
            {
                case InputMethodService:
                    return new InputMethodManager();
                case ConnectivityService:
                    return new Net.ConnectivityManager();
                default:
                    return null;
            }
        }

        /// <summary>
        /// Preferences of one name are shared by every context and keep their values while the device runs.
        /// </summary>
        public virtual ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode)
        {
            lock (SharedPreferences.All)
            {
                if (!SharedPreferences.All.TryGetValue(name, out var preferences))
                {
                    SharedPreferences.All[name] = preferences = new SharedPreferences(name);
                }

                return preferences;
            }
        }

        /// <summary>
        /// A view intent opens its URL on the device screen; another intent opens the screen its
        /// action names (such as the settings), shown as the action and its data.
        /// </summary>
        public virtual void StartActivity(Intent intent) =>
            DeviceScreen.OpenUrl(intent.Action == Intent.ActionView ? intent.Data.ToString() : $"{intent.Action} {intent.Data}".Trim());
    }

    public class ContextWrapper : Context
    {
        public ContextWrapper()
        {
        }

        protected ContextWrapper(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    public enum FileCreationMode
    {
        Private = 0
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";

        public Intent(string action)
        {
            Action = action;
        }

        public Intent(string action, Net.Uri uri)
        {
            Action = action;
            Data = uri;
        }

        public string Action { get; }

        public Net.Uri Data { get; }
    }

    public enum DialogButtonType
    {
        Negative = -2,
        Positive = -1
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which)
        {
            Which = which;
        }

        public int Which { get; }
    }

    public interface ISharedPreferences
    {
        string GetString(string key, string defValue);
        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor Clear();
        void Apply();
    }

    /// <summary>
    /// Values live in memory for the device's life, and in a file of the device's data folder when
    /// it has one; edits take effect on Apply.
    /// </summary>
    internal sealed class SharedPreferences : ISharedPreferences
    {
        internal static readonly Dictionary<string, SharedPreferences> All = new Dictionary<string, SharedPreferences>();

        private readonly Dictionary<string, string> values = new Dictionary<string, string>();
        private readonly string file;

        public SharedPreferences(string name)
        {
            if (Android.Device.DeviceScreen.DataFolder != null)
            {
                file = System.IO.Path.Combine(Android.Device.DeviceScreen.DataFolder, name + ".json");
                if (System.IO.File.Exists(file))
                {
                    values = System.Text.Json.JsonSerializer.Deserialize<Dictionary<string, string>>(System.IO.File.ReadAllText(file));
                }
            }
        }

        public string GetString(string key, string defValue)
        {
            lock (values)
            {
                return values.TryGetValue(key, out var value) ? value : defValue;
            }
        }

        public ISharedPreferencesEditor Edit() => new Editor(this);

        private sealed class Editor : ISharedPreferencesEditor
        {
            private readonly SharedPreferences preferences;
            private readonly List<Action<Dictionary<string, string>>> edits = new List<Action<Dictionary<string, string>>>();

            public Editor(SharedPreferences preferences)
            {
                this.preferences = preferences;
            }

            public ISharedPreferencesEditor PutString(string key, string value) => Add(values => values[key] = value);

            public ISharedPreferencesEditor Clear() => Add(values => values.Clear());

            public void Apply()
            {
                lock (preferences.values)
                {
                    edits.ForEach(edit => edit(preferences.values));
                    edits.Clear();
                    if (preferences.file != null)
                    {
                        System.IO.Directory.CreateDirectory(Android.Device.DeviceScreen.DataFolder);
                        System.IO.File.WriteAllText(preferences.file, System.Text.Json.JsonSerializer.Serialize(preferences.values));
                    }
                }
            }

            private ISharedPreferencesEditor Add(Action<Dictionary<string, string>> edit)
            {
                edits.Add(edit);
                return this;
            }
        }
    }
}

namespace Android.Content.PM
{
    public enum LaunchMode
    {
        Multiple = 0,
        SingleTop = 1,
        SingleTask = 2,
        SingleInstance = 3
    }

    public enum Permission
    {
        Denied = -1,
        Granted = 0
    }

    public enum PackageInfoFlags
    {
    }

    /// <summary>
    /// What the app's AndroidManifest.xml and the device's hardware tell.
    /// </summary>
    public class PackageManager : Java.Lang.Object
    {
        public const string FeatureCamera = "android.hardware.camera";

        /// <summary>
        /// The stand-in device has a camera and no other optional hardware.
        /// </summary>
        public virtual bool HasSystemFeature(string name) => name == FeatureCamera;

        public virtual PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags) =>
            new PackageInfo { VersionName = AppResources.Manifest.Attributes().FirstOrDefault(attribute => attribute.Name.LocalName == "versionName")?.Value };
    }

    public class PackageInfo : Java.Lang.Object
    {
        public string VersionName;
    }

    public class ApplicationInfo : Java.Lang.Object
    {
        /// <summary>
        /// The label of the manifest's application element.
        /// </summary>
        public string LoadLabel(PackageManager pm) =>
            AppResources.Text(new AppResources.ElementAttributes(AppResources.Manifest.Elements("application").First()).GetAttributeValue(null, "label"));
    }
}

namespace Android.Content.Res
{
    public enum Orientation
    {
        Undefined = 0,
        Portrait = 1,
        Landscape = 2
    }

    /// <summary>
    /// The device's screen as the app's resources see it.
    /// </summary>
    public class Resources : Java.Lang.Object
    {
        public Util.DisplayMetrics DisplayMetrics => DeviceScreen.DisplayMetrics;

        public Configuration Configuration => new Configuration(DisplayMetrics);
    }

    public class Configuration : Java.Lang.Object
    {
        public Configuration(Util.DisplayMetrics metrics)
        {
            SmallestScreenWidthDp = (int)(Math.Min(metrics.WidthPixels, metrics.HeightPixels) / metrics.Density);
            Orientation = metrics.WidthPixels > metrics.HeightPixels ? Orientation.Landscape : Orientation.Portrait;
        }

        public int SmallestScreenWidthDp;
        public Orientation Orientation;
    }

    /// <summary>
    /// Colours per view state; colours are not shown on the device screen.
    /// </summary>
    public class ColorStateList : Java.Lang.Object
    {
        public ColorStateList(int[][] states, int[] colors)
        {
        }
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        private readonly string uriString;

        private Uri(string uriString)
        {
            this.uriString = uriString;
        }

        public static Uri Parse(string uriString) => new Uri(uriString);

        public override string ToString() => uriString;
    }

    /// <summary>
    /// Reports the device's network: none while the device is set off-line.
    /// </summary>
    public class ConnectivityManager : Java.Lang.Object
    {
        public virtual NetworkInfo ActiveNetworkInfo => DeviceScreen.IsOnline ? new NetworkInfo() : null;
    }

    public class NetworkInfo : Java.Lang.Object
    {
        public virtual bool IsConnected => DeviceScreen.IsOnline;
    }
}
