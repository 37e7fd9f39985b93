/*
 * Hosts the Xamarin.Forms application on Android as a single-instance activity. OnCreate starts
 * App Center crash and analytics reporting, styles the window, registers a notification channel
 * and global exception hooks, initialises the plugins and Forms, then loads App and subscribes to
 * messages. Notification taps arrive through OnNewIntent, where string-array extras become
 * MessagingCenter messages or modal welfare-check pages, and the notification whose id is the
 * array's second element is cancelled. The download manager chooses each file's save path when the
 * download starts, asking CheckStoragePermission whether the public Downloads folder may be used.
 * Every unhandled exception source funnels into LogUnhandledException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Core.App;
using FFImageLoading.Svg.Forms;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Plugin.CurrentActivity;
using Plugin.DownloadManager;
using Plugin.Media;

using global::TORRERIO.Core.Interface;
using global::TORRERIO.Core.Model.Helper;
using global::TORRERIO.Core.Views;
using ZaltaTo.Captin.Models.Notifications;
using ZaltaTo.Captin.Models.OfficerWelfareCheck;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Platform = Xamarin.Forms.Platform.Android.Platform;
using Uri = Android.Net.Uri;

namespace ZaltaTo.TORRERIO.Droid
{
    /// <summary>
    /// SingleInstance means a later notification intent reaches the running activity through
    /// OnNewIntent instead of starting a new one, and handling ScreenSize and Orientation itself
    /// keeps the activity from being recreated on rotation.
    /// </summary>
    [Activity(Label = "TORRERIO", Icon = "@mipmap/icon", Theme = "@style/MainTheme", MainLauncher = false, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation, LaunchMode = LaunchMode.SingleInstance)]
    public class MainActivity : Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        /// <summary>
        /// Id of the channel that CreateNotificationChannel registers; on API 26 and later,
        /// notifications posted to this id appear only once the channel exists.
        /// </summary>
        internal static readonly string CHANNEL_ID = "push_nnotification_channel";
        internal static int NOTIFICATION_ID = 100;
        /// <summary>
        /// Action strings for notification buttons; NotificationClickedOn compares intent.Action
        /// against YES to tell a YES button press from other actions.
        /// </summary>
        internal static readonly string YES = "YES";
        internal static readonly string NEED_MEDICAL_ASSISTANCE = "NEED_MEDICAL_ASSISTANCE";
        internal static readonly string NO = "NO";

        /// <summary>
        /// Set to this activity before base.OnCreate runs, so static code can reach an Android
        /// context as early as possible during creation.
        /// </summary>
        public static Context Context;

        /// <summary>
        /// Assigned right after base.OnCreate and stays null until then; it points at the most
        /// recently created activity.
        /// </summary>
        internal static MainActivity Instance { get; private set; }

        /// <summary>
        /// Order matters here: the layout resources are set before base.OnCreate builds the Forms
        /// chrome, and Essentials and Forms are initialised before LoadApplication builds App.
        /// Being async void, everything after the awaited media initialisation runs as a
        /// continuation, and an exception there cannot reach any caller.
        /// </summary>
        protected override async void OnCreate(Bundle savedInstanceState)
        {
            // Started first, so crashes during the rest of start-up can be reported; Analytics and
            // Crashes are the two services enabled.
            AppCenter.Start("android=APP_CENTER_SECRET_PLACEHOLDER;", typeof(global::Microsoft.AppCenter.Analytics.Analytics),
                  typeof(global::Microsoft.AppCenter.Crashes.Crashes));

            TabLayoutResource = Resource.Layout.Tabbar;
            ToolbarResource = Resource.Layout.Toolbar;

            // RGB 8, 30, 68 gives a dark navy status bar.
            Window.SetStatusBarColor(Android.Graphics.Color.Rgb(8, 30, 68));

            // Cutout mode exists from API 28; Never keeps the window content out of the notch
            // area.
            if ((int)Build.VERSION.SdkInt >= 28)
            {
                Window.Attributes.LayoutInDisplayCutoutMode = LayoutInDisplayCutoutMode.Never;
            }

            Context = this;
            base.OnCreate(savedInstanceState);
            Instance = this;
            // The channel setup, exception hooks and everything after them run only once the media
            // plugin has finished initialising.
            await CrossMedia.Current.Initialize();
            CreateNotificationChannel();

            SvgCachedImage.Init();

            // The three hooks cover managed exceptions on any thread, faulted tasks that nobody
            // observed, and exceptions raised through the Android runtime; each wraps the
            // exception under its source name before logging.
            AppDomain.CurrentDomain.UnhandledException += CurrentDomainOnUnhandledException;
            TaskScheduler.UnobservedTaskException += TaskSchedulerOnUnobservedTaskException;
            AndroidEnvironment.UnhandledExceptionRaiser += UnhandledExceptionHandler;

            CrossCurrentActivity.Current.Init(this, savedInstanceState);
            Xamarin.FormsGoogleMaps.Init(this, savedInstanceState);
           
            //enable below flag for using experimental apis
            Xamarin.Forms.Forms.SetFlags(new string[] { "CarouselView_Experimental", "SwipeView_Experimental", "IndicatorView_Experimental" });
            Xamarin.Essentials.Platform.Init(this, savedInstanceState);
            global::Xamarin.Forms.Forms.Init(this, savedInstanceState);
            FFImageLoading.Forms.Platform.CachedImageRenderer.Init(true);
            Syncfusion.XForms.Android.PopupLayout.SfPopupLayoutRenderer.Init();
            // Phones are locked to portrait, while tablets keep free rotation, which
            // ConfigurationChanges handles without recreating the activity.
            if (Device.Idiom == TargetIdiom.Phone )
            {
                RequestedOrientation = ScreenOrientation.Portrait;
            }

            // Configured before LoadApplication so that any download the app starts already uses
            // the path callback.
            InitDownloadManager();
            LoadApplication(new App());
            // Other code sends an int notification id under "ClearNotification" to remove a shown
            // notification; ClearNotification ignores negative ids.
            MessagingCenter.Subscribe<object, int>(this, "ClearNotification", (sender, args) =>
            {
                ClearNotification(args);
                return;
            });
            // Registers the welfare-check notification handling with this activity as the
            // subscriber.
            WelfareCheckNotification.Subscribe(this);

            // Resize shrinks the window above the soft keyboard so that focused entries stay
            // visible.
            Xamarin.Forms.Application.Current.On<Xamarin.Forms.PlatformConfiguration.Android>().UseWindowSoftInputModeAdjust(Xamarin.Forms.PlatformConfiguration.AndroidSpecific.WindowSoftInputModeAdjust.Resize);
        }
        /// <summary>
        /// Essentials and the base class receive the same grantResults array, so patching it first
        /// makes the storage permissions look granted to both.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            // On Android 13 and later the external storage permissions are no longer granted, so report them as granted
            if (DeviceInfo.Version.Major >= 13)
            {
                if (permissions.Any(p => p.Equals("android.permission.WRITE_EXTERNAL_STORAGE")) ||
                     permissions.Any(p => p.Equals("android.permission.READ_EXTERNAL_STORAGE")))
                {
                    // Find the index of the external storage permissions in the permissions array
                    int writePermissionIndex = Array.IndexOf(permissions, "android.permission.WRITE_EXTERNAL_STORAGE");
                    // IndexOf returns -1 for a permission that is absent, so only the entries
                    // actually requested are patched; for [WRITE_EXTERNAL_STORAGE, CAMERA], only
                    // grantResults[0] changes.
                    int readPermissionIndex = Array.IndexOf(permissions, "android.permission.READ_EXTERNAL_STORAGE");

                    // Mark the storage permissions as granted
                    if (writePermissionIndex != -1 && writePermissionIndex < permissions.Length)
                    {
                        grantResults[writePermissionIndex] = Permission.Granted;
                    }

                    if (readPermissionIndex != -1 && readPermissionIndex < permissions.Length)
                    {
                        grantResults[readPermissionIndex] = Permission.Granted;
                    }
                }
            }

            // Call the base method to handle permissions
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        /// <summary>
        /// Both settings cast the shared instance to the Android implementation, which exposes
        /// notification visibility and listing in the Downloads UI.
        /// </summary>
        private void InitDownloadManager()
        {
            // Get the download manager instance.
            ((CrossDownloadManager.Current as DownloadManagerImplementation)).NotificationVisibility = DownloadVisibility.VisibleNotifyCompleted;
            ((CrossDownloadManager.Current as DownloadManagerImplementation)).IsVisibleInDownloadsUi = true;
            // Runs for each download to choose its path; when permission is missing, the check
            // also fires a permission request, and this download falls back to the app-specific
            // folder while later downloads may use the public one.
            CrossDownloadManager.Current.PathNameForDownloadedFile = file =>
            {
                // Extract the original filename from the URL.
                var uri = Uri.Parse(file.Url);
                // Only the URL path's last segment is used, so a path of /files/report.pdf yields
                // report.pdf, and a path ending in a slash yields an empty name.
                var originalFileName = uri.Path.Split('/').Last();

                // Check for permissions.
                if (CheckStoragePermission())
                {
                    var directory = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDownloads);
                    // Files go into a TORRERIO subfolder of the public Downloads directory.
                    return System.IO.Path.Combine(directory.AbsolutePath, "TORRERIO", originalFileName);
                }
                else
                {
                    var directory = this?.ApplicationContext?.GetExternalFilesDir(Android.OS.Environment.DirectoryDownloads);
                    // The app-specific external folder needs no storage permission; files go into
                    // a TORRERIO subfolder there.
                    return System.IO.Path.Combine(directory.AbsolutePath, "TORRERIO", originalFileName);
                }
            };
        }

        /// <summary>
        /// Returns true below API 23, where permissions are granted at install, and from Tiramisu
        /// (API 33) on, where these storage permissions are no longer granted. In between, it
        /// returns true only when both permissions are already held.
        /// </summary>
        public bool CheckStoragePermission()
        {
            if ((int)Build.VERSION.SdkInt >= 23 && Build.VERSION.SdkInt < BuildVersionCodes.Tiramisu)
            {
                if (CheckSelfPermission(Android.Manifest.Permission.WriteExternalStorage) != Permission.Granted ||
                    CheckSelfPermission(Android.Manifest.Permission.ReadExternalStorage) != Permission.Granted)
                {
                    // Permission is not granted. Request it.
                    ActivityCompat.RequestPermissions(this, new[]
                    {
                Android.Manifest.Permission.WriteExternalStorage,
                Android.Manifest.Permission.ReadExternalStorage
                    }, 1);

                    // The user's answer arrives later through OnRequestPermissionsResult, so this
                    // call returns false without waiting for it.
                    return false;
                }

                return true;
            }

            return true;
        }

        public void CreateNotificationChannel()
        {
            // Notification channels exist only from API level 26 on.
            if ((int)Build.VERSION.SdkInt < 26)
            {
                return;
            }

            // Default importance lets notifications make sound without popping up on screen;
            // creating the same channel id again on later launches keeps the user's channel
            // settings.
            var channel = new NotificationChannel(CHANNEL_ID, "Push Notifications channel for android", NotificationImportance.Default)
            {
                // Configure the channel's initial settings.
                Description = "Messages appear in this channel"
            };
            // Register the channel with the system. You can't change the importance
            // or other notification behaviors after this.
            var notificationManager = (NotificationManager)Android.App.Application.Context.GetSystemService(Android.App.Application.NotificationService);
            notificationManager?.CreateNotificationChannel(channel);
        }

        /// <summary>
        /// Cancels by id; negative ids are skipped, as is a null manager through the
        /// null-conditional call.
        /// </summary>
        public void ClearNotification(int id)
        {
            int notificationId = id;
            if (notificationId >= 0)
            {
                var notificationManager = (NotificationManager)Android.App.Application.Context.GetSystemService(Android.App.Application.NotificationService);
                notificationManager?.Cancel(notificationId);
            }
        }

        /// <summary>
        /// With SingleInstance, tapping a notification while the activity exists delivers that
        /// notification's intent here.
        /// </summary>
        protected override void OnNewIntent(Intent intent)
        {
            NotificationClickedOn(intent);
        }

        /// <summary>
        /// Each extra is read as a string array whose first element is a Guid string and whose
        /// second is the notification id; for example, a YES_Intent of [guid, "101"] cancels
        /// notification 101 and sends the Guid.
        /// </summary>
        private void NotificationClickedOn(Intent intent)
        {
            if (intent.Action != null)
            {
                // if button is pressed.
                if (intent.Action == YES)
                {
                    if (intent.Extras != null)
                    {
                        var keys = intent.Extras.KeySet();
                        foreach (var key in keys)
                        {
                            var val = intent.Extras.GetStringArray(key);

                            if (key == "YES_Intent")
                            {
                                ClearNotification(int.Parse(val[1]));

                                // Subscribers receive the welfare-check Guid and can handle the
                                // YES answer without any page being shown.
                                MessagingCenter.Send<object, Guid>(this, "SendYesOfficerWelfare", new Guid(val[0]));
                            }
                        }
                    }
                }
                else
                {
                    // any non button related intent
                    if (intent.Extras != null)
                    {
                        var keys = intent.Extras.KeySet();
                        foreach (var key in keys)
                        {
                            var val = intent.Extras.GetStringArray(key);

                            // Officer Welfare Check
                            if (key == "NEED_MEDICAL_ASSISTANCE_Intent" && val.Length != 0)
                            {
                                Xamarin.Forms.Application.Current.MainPage.Navigation.PushModalAsync(new OfficerWelfareCheckMainPage(new Guid(val[0]), OfficerWelfareStatus.NeedsMedicalAssistance));
                                MessagingCenter.Send<object>(this, "OpenWelfarePopup");
                                ClearNotification(int.Parse(val[1]));
                            }
                            else if (key == "NO_Intent" && val.Length != 0)
                            {
                                Xamarin.Forms.Application.Current.MainPage.Navigation.PushModalAsync(new OfficerWelfareCheckMainPage(new Guid(val[0]), OfficerWelfareStatus.No));
                                MessagingCenter.Send<object>(this, "OpenWelfarePopup");
                                ClearNotification(int.Parse(val[1]));
                            }
                        }
                    }
                }
            }
            else
            {
                // notification message click.

                if (intent.Extras != null)
                {
                    // For plain taps, the key is the notification type's name, and the whole array
                    // goes to the matching chat subscriber.
                    var keys = intent.Extras.KeySet();
                    foreach (var key in keys)
                    {
                        var val = intent.Extras.GetStringArray(key);
                        if (key == NotificationType.Message.ToString())
                        {
                            MessagingCenter.Send<object, string[]>(this, "OpenPrivateChat", val);
                        }
                        else if (key == NotificationType.GroupMessage.ToString())
                        {
                            MessagingCenter.Send<object, string[]>(this, "OpenGroupChat", val);
                        }
                        else if (key == NotificationType.PrivateMessage.ToString())
                        {
                            MessagingCenter.Send<object, string[]>(this, "OpenPrivateMessage", val);
                        }
                        // Cancelling is separate from the type checks, so any extra holding at
                        // least two elements clears its notification; for example, ["a", "7"]
                        // cancels notification 7.
                        if (val != null && val.Length > 1)
                        {
                            ClearNotification(int.Parse(val[1]));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The flag is cleared before the base call and ScreenOff is sent after it, so subscribers
        /// already see the app as not awake.
        /// </summary>
        protected override void OnPause()
        {
            App.IsAppAwake = false;
            base.OnPause();
            MessagingCenter.Send<object>(this, "ScreenOff");
        }

        protected override void OnResume()
        {
            // Set before base.OnResume, so code running during resume sees the app as awake.
            App.IsAppAwake = true;
            base.OnResume();
            // After the location settings page was opened, returning here refreshes the agent
            // location, passing null.
            if (GarviTec.Helper.AgentLocation.IsOpenLocationSettingPage)
                App.UpdateAgentLocation(null);
        }

        static void TaskSchedulerOnUnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs unobservedTaskExceptionEventArgs)
        {
            // The event name becomes the outer message and the original exception becomes the
            // inner one, whose stack trace goes into the second attachment.
            var exception = new Exception("TaskSchedulerOnUnobservedTaskException", unobservedTaskExceptionEventArgs.Exception);
            LogUnhandledException(exception);
        }

        static void CurrentDomainOnUnhandledException(object sender, UnhandledExceptionEventArgs unhandledExceptionEventArgs)
        {
            var exception = new Exception("CurrentDomainOnUnhandledException", unhandledExceptionEventArgs.ExceptionObject as Exception);
            LogUnhandledException(exception);
        }

        private static void UnhandledExceptionHandler(object sender, RaiseThrowableEventArgs e)
        {
            var exception = new Exception("UnHandledExceptionHandler", e.Exception);
            LogUnhandledException(exception);
        }

        /// <summary>
        /// Reports to App Center Crashes with the messages and stack traces as properties and two
        /// text attachments; the inner entries are null when there is no inner exception. Any
        /// failure while building or sending is swallowed, so logging cannot throw out of a
        /// handler.
        /// </summary>
        internal static void LogUnhandledException(Exception ex)
        {
            try
            {
                var errorMessageLogInFile = new Dictionary<string, string>
                      {
                          { "Exception: ", ex.Message},
                          { "StackTrace: ", ex.StackTrace},
                          { "Inner Exception: ", ex.InnerException?.Message},
                          {"InnerException StackTrace: ", ex.InnerException?.StackTrace},
                      };
                var errorAttachmentLog = new ErrorAttachmentLog[]{
                   ErrorAttachmentLog.AttachmentWithText(ex.StackTrace,"Exception.txt"),
                   ErrorAttachmentLog.AttachmentWithText(ex.InnerException?.StackTrace,"InnerException.txt") };

                Crashes.TrackError(ex, errorMessageLogInFile, errorAttachmentLog);
            }
            catch (Exception)
            {
                // do nothing
            }
        }

        /// <summary>
        /// Looks up the shared IErrorLog service and passes it the message; a failure in the lookup
        /// or in the logging is swallowed.
        /// </summary>
        private static void LogErrorMessage(string errorMessage)
        {
            try
            {
                DependencyService.Get<IErrorLog>(DependencyFetchTarget.GlobalInstance).LogError(errorMessage);
            }
            catch (Exception)
            {
                // do nothing
            }
        }
    }
}
