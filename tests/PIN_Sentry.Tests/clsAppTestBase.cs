/*
 * Shared harness for all the app tests. The constructor wipes isolated storage, App's static
 * fields, the saved session state and the licence flag, and sends the console to this test's
 * m_out. xUnit builds a new instance for each test, so every test starts from the same state.
 * Helpers act on the shown page through s_app.RunHandler, and parallel runs are turned off because
 * the App, its statics and Console are shared.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Marketplace;
using Microsoft.Phone.Shell;
using PIN_Sentry;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PIN_Sentry.Tests
{
    /// <summary>
    /// One App for all tests, as the phone has one; the store and the app's state are cleared before each test
    /// </summary>
    public abstract class clsAppTestBase
    {
        protected static readonly App s_app = new App();
        protected static bool s_blEnded;
        protected readonly StringWriter m_out = new StringWriter();

        static clsAppTestBase()
        {
            // The static constructor subscribes once, so Exit sets s_blEnded; each test then
            // resets it.
            s_app.Exit += (s, e) => s_blEnded = true;
        }

        protected clsAppTestBase()
        {
            IsolatedStorageFile isf = IsolatedStorageFile.GetUserStoreForApplication();
            foreach (string sFile in isf.GetFileNames())
            {
                isf.DeleteFile(sFile);
            }
            App.sActPW = "";
            App.liPassRecords = null;
            App.cpassEdit = null;
            PhoneApplicationService.Current.State.Clear();
            LicenseInformation.s_blIsTrial = true;
            s_blEnded = false;
            Console.SetOut(m_out);
        }

        protected static T Shown<T>()
        {
            // The cast throws if another page is shown, so Shown<T>() alone already fails a test
            // on the wrong page.
            return (T)s_app.RootFrame.Content;
        }

        // starts the app at its first page, as the phone does
        protected static MainPage Start()
        {
            // The password and records are cleared so that nothing from an earlier step reaches
            // the new MainPage.
            App.sActPW = "";
            App.liPassRecords = null;
            s_app.RootFrame.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
            // Clearing the back stack drops the pages of earlier steps, as on a fresh launch.
            s_app.RootFrame.BackStack.Clear();
            return Shown<MainPage>();
        }

        protected static void Tap(Button b)
        {
            s_app.RunHandler(b.OnClick);
        }

        protected static void Bar(string sText)
        {
            ApplicationBar bar = Shown<PhoneApplicationPage>().ApplicationBar;
            // Bar buttons are searched before menu items, and the first text match is run. A
            // missing text throws.
            s_app.RunHandler(bar.Buttons.Concat(bar.MenuItems).First(m => m.Text == sText).OnClick);
        }

        /// <summary>
        /// Both password boxes get the same text, which must be at least three characters long, or
        /// Save stays disabled.
        /// </summary>
        protected static pagePWs SetUp(string sPW, string sHint)
        {
            MainPage main = Start();
            main.pwbPassword.Password = sPW;
            main.pwbPassword2.Password = sPW;
            main.txtPWHint.Text = sHint;
            Tap(main.btnSavePW);
            return Shown<pagePWs>();
        }

        protected static void Unlock(string sPW)
        {
            MainPage main = Start();
            main.pwbPassword.Password = sPW;
            Tap(main.btnOK);
        }

        // adds a record through pageAddNew: one row a name and its value
        protected static void Add(string sDescription, params string[] sNameValues)
        {
            Bar("Add");
            pageAddNew add = Shown<pageAddNew>();
            add.txtDescrption.Text = sDescription;
            for (int i = 0; i < sNameValues.Length; i += 2)
            {
                Bar("Add field");
                uscDescAndData row = (uscDescAndData)add.listFields.Items.Last();
                // Focus comes before the typing, since a focused untouched row reads an empty
                // description.
                row.txtDesc.Focus();
                row.txtDesc.Text = sNameValues[i];
                row.txtData.Text = sNameValues[i + 1];
            }
            Bar("Save");
        }

        protected static string[] ListShown()
        {
            return Shown<pagePWs>().listPWs.Rows.Cast<Button>().Select(b => (string)b.Content).ToArray();
        }

        protected static string[] FileLines()
        {
            IsolatedStorageFile isf = IsolatedStorageFile.GetUserStoreForApplication();
            using (StreamReader sr = new StreamReader(isf.OpenFile("passwords.txt", FileMode.Open)))
            {
                // Splitting on Environment.NewLine with empty entries removed keeps a trailing
                // line break from counting as a line. A missing file throws on open.
                return sr.ReadToEnd().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);
            }
        }
    }
}
