using System;
using System.Diagnostics;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;


using PIN_Sentry.ServiceReference1;


namespace PIN_Sentry
{
    public partial class App : Application
    {
        /// <summary>
        /// Provides easy access to the root frame of the Phone Application.
        /// </summary>
        /// <returns>The root frame of the Phone Application.</returns>
        public PhoneApplicationFrame RootFrame { get; private set; }

        /// <summary>
        /// Together with sSalt this is part of the app-wide static state. Neither is saved to or
        /// restored from the phone state in this file.
        /// </summary>
        public static string sSalt = "SALT_PLACEHOLDER";
        public static string sSeparator = ".|||.";

        // To store active password
        public static String sActPW = "";
        /// <summary>
        /// These are static so that every page shares the same record list and the same record
        /// being edited. They are copied into the phone state on deactivation and read back on
        /// activation.
        /// </summary>
        public static List<clsPassRecord> liPassRecords;
        public static clsPassRecord cpassEdit;

        /// <summary>
        /// Constructor for the Application object.
        /// </summary>
        public App()
        {
            // Global handler for uncaught exceptions.
            UnhandledException += Application_UnhandledException;

            // Standard Silverlight initialization
            InitializeComponent();

            // Phone-specific initialization
            InitializePhoneApplication();
        }

        // Code to execute when the application is launching (eg, from Start)
        // This code will not execute when the application is reactivated
        private void Application_Launching(object sender, LaunchingEventArgs e)
        {
        }

        // Code to execute when the application is activated (brought to foreground)
        // This code will not execute when the application is first launched
        private void Application_Activated(object sender, ActivatedEventArgs e)
        {
            // After the app is tombstoned, statics start again from their initializers, so each
            // value is restored only when its key was saved. The "as" casts give null if a stored
            // value has another type.
            if (PhoneApplicationService.Current.State.ContainsKey("actpw"))
            {
                sActPW = PhoneApplicationService.Current.State["actpw"] as string;
            }
            if (PhoneApplicationService.Current.State.ContainsKey("lipassrecords"))
            {
                liPassRecords = PhoneApplicationService.Current.State["lipassrecords"] as List<clsPassRecord>;
            }
            if (PhoneApplicationService.Current.State.ContainsKey("cpassedit"))
            {
                cpassEdit = PhoneApplicationService.Current.State["cpassedit"] as clsPassRecord;
            }

        }

        // Code to execute when the application is deactivated (sent to background)
        // This code will not execute when the application is closing
        private void Application_Deactivated(object sender, DeactivatedEventArgs e)
        {
            // An empty password and null objects are not stored. On activation those keys are
            // absent, so the initial values stay in place. Stored values must be serializable for
            // the phone state to keep them.
            if (sActPW != "")
            {
                PhoneApplicationService.Current.State["actpw"] = sActPW;
            }
            if (liPassRecords != null)
            {
                PhoneApplicationService.Current.State["lipassrecords"] = liPassRecords;
            }
            if (cpassEdit != null)
            {
                PhoneApplicationService.Current.State["cpassedit"] = cpassEdit;
            }
        }

        // Code to execute when the application is closing (eg, user hit Back)
        // This code will not execute when the application is deactivated
        private void Application_Closing(object sender, ClosingEventArgs e)
        {
        }

        // Code to execute if a navigation fails
        private void RootFrame_NavigationFailed(object sender, NavigationFailedEventArgs e)
        {
            if (Debugger.IsAttached)
            {
                // A navigation has failed; break into the debugger
                Debugger.Break();
            }
        }

        // Code to execute on Unhandled Exceptions
        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            // A QuitException returns before any message box or log entry.
            if( e.ExceptionObject is QuitException ) 
            {
                // Ignore application quit
                return;
            }
            /* From msdn
             * When an exception forces the program to terminate, 
             * your Application.UnhandledException exception handler is called before the program terminates. 
             * You can use the Application.UnhandledException handler to log exception information or to display a final message box before the program terminates
             */

            if (Debugger.IsAttached)
            {
                // An unhandled exception has occurred; break into the debugger
                Debugger.Break();
            }
            else
            {
                // When no debugger is attached, the user sees the message first and it is then
                // appended to error.txt in isolated storage. The app still terminates afterwards.
                MessageBox.Show(e.ExceptionObject.Message);

                IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForApplication();
                IsolatedStorageFileStream fs;

                if (isoStore.FileExists("error.txt"))
                {
                    fs = isoStore.OpenFile("error.txt", System.IO.FileMode.Append);

                    // In Append mode, Length is the current file size. Once error.txt passes 16 KB
                    // (16384 bytes), new errors are shown but no longer logged. The file is never
                    // trimmed.
                    if (fs.Length > 16 * 1024)
                    {  //cap it at 16 kb
                        fs.Close();
                        return;
                    }
                }
                else
                {
                    fs = isoStore.CreateFile("error.txt");
                }

                StreamWriter strm = new StreamWriter(fs);
                // "0##" pads milliseconds to three digits, so 7 becomes "007" and log lines keep a
                // fixed width.
                strm.WriteLine(DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss:") + DateTime.Now.Millisecond.ToString("0##"));
                strm.WriteLine(e.ExceptionObject.Message);
                strm.Close();

                fs.Close();
            }
        }

        #region Phone application initialization

        // Avoid double-initialization
        private bool phoneApplicationInitialized = false;

        // Do not add any additional code to this method
        private void InitializePhoneApplication()
        {
            if (phoneApplicationInitialized)
                return;

            // Create the frame but don't set it as RootVisual yet; this allows the splash
            // screen to remain active until the application is ready to render.
            RootFrame = new PhoneApplicationFrame();
            RootFrame.Navigated += CompleteInitializePhoneApplication;

            // Handle navigation failures
            RootFrame.NavigationFailed += RootFrame_NavigationFailed;

            // Ensure we don't initialize again
            phoneApplicationInitialized = true;
        }

        // Do not add any additional code to this method
        private void CompleteInitializePhoneApplication(object sender, NavigationEventArgs e)
        {
            // Set the root visual to allow the application to render
            if (RootVisual != RootFrame)
                RootVisual = RootFrame;

            // Remove this handler since it is no longer needed
            RootFrame.Navigated -= CompleteInitializePhoneApplication;
        }

        #endregion
    }
}
