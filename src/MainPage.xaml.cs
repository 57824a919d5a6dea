/*
 * Keeps the app locked behind a master password stored in isolated storage. On construction it
 * checks for passwords.txt: if the file exists, the page shows the unlock button; if not, it shows
 * the setup fields. Setup writes one line made of the encrypted password, App.sSeparator and a
 * plain-text hint, then runs the same unlock path as btnOK. Unlock reads that line, splits it,
 * decrypts the first part with the typed password and, on a match, stores the password in
 * App.sActPW, loads entries through clsMain and navigates to pagePWs. Loaded skips straight to
 * pagePWs once App.sActPW is non-empty.
 */
using System;
using System.IO.IsolatedStorage;
using System.IO;
using System.Windows;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Net.NetworkInformation;
using System.Net;
using Microsoft.Phone.Tasks;
using System.Windows.Input;
using Microsoft.Phone.Marketplace;

namespace PIN_Sentry
{
    public partial class MainPage : PhoneApplicationPage
    {

        /// <summary>
        /// Decides whether typing in pwbPassword enables btnOK (unlock mode). In setup mode
        /// it checks btnSavePW as pwbPassword2 does.
        /// </summary>
        bool m_blNewPW; //Init with true if passwords.txt does not exists

        /// <summary>
        /// The mode is chosen once here, and m_blNewPW keeps it for the life of the page.
        /// </summary>
        public MainPage()
        {
            InitializeComponent();
            IsolatedStorageFile isoFile = IsolatedStorageFile.GetUserStoreForApplication();
            // Only the file's existence is checked; a bad file format is reported later by
            // btnOK_Click.
            if (isoFile.FileExists("passwords.txt")) //Username and password exists
            {
                m_blNewPW = false;
                btnOK.Visibility = Visibility.Visible;//Show button to enter a password
            }
            else //Password must be set
            {
                m_blNewPW = true;
                //Show fields and labels for PW creation
                pwbPassword2.Visibility = Visibility.Visible;
                lblPW2Info.Visibility = Visibility.Visible;
                btnSavePW.Visibility = Visibility.Visible;
                txtPWHint.Visibility = Visibility.Visible;
                lblPasswordHint.Visibility = Visibility.Visible;
                lblInfo.Visibility = Visibility.Visible;
            }
            //Enable buy button if in trail mode
            LicenseInformation appLicenseInformation = new LicenseInformation();//For demo mode
            // Trial status is read again each time the page is constructed.
            if (appLicenseInformation.IsTrial())
            {
                btnBuyNow.Visibility = Visibility.Visible;
            }
            else
            {
                btnBuyNow.Visibility = Visibility.Collapsed;
            }
        }


        /// <summary>
        /// If passwords.txt already exists, the write is skipped and the stored password still
        /// decides the unlock that follows.
        /// </summary>
        private void btnSavePW_Click(object sender, RoutedEventArgs e)
        {
            clsEncryptAES crypt = new clsEncryptAES();
            IsolatedStorageFile isoFile = IsolatedStorageFile.GetUserStoreForApplication();
            if (isoFile.FileExists("passwords.txt") == false) //Password not existing
            {
                IsolatedStorageFileStream isoStreamPWFile;
                StreamWriter sWriter;
                string sCrypt;
                //First create the file
                isoStreamPWFile = isoFile.OpenFile("passwords.txt", FileMode.Create);
                sWriter = new StreamWriter(isoStreamPWFile);
                // The password is encrypted with clsEncryptAES from both password boxes and
                // App.sSalt, and the hint is appended unencrypted after the separator.
                sCrypt = crypt.Encrypt(pwbPassword2.Password, pwbPassword.Password, App.sSalt);
                sCrypt = sCrypt + App.sSeparator + txtPWHint.Text;
                // Everything goes on a single line, because btnOK_Click reads only the first line.
                sWriter.WriteLine(sCrypt);
                sWriter.Close();
            }
            //Backup check
            NetworkInterfaceType interfacetype = NetworkInterface.NetworkInterfaceType;
            // The request runs only when some network interface is present, and its result is
            // ignored by the handler. Any exception is swallowed, so setup still finishes offline.
            if (interfacetype != Microsoft.Phone.Net.NetworkInformation.NetworkInterfaceType.None)
            {
                try
                {
                    WebClient wc = new WebClient();
                    wc.DownloadStringAsync(new Uri("http://www.elvotec.example/passwordsentry.html"));
                    wc.DownloadStringCompleted += new DownloadStringCompletedEventHandler(wc_DownloadStringCompleted);
                }
                catch { }
            }
            // Logs in right away with the password just entered; the null event args are unused by
            // btnOK_Click.
            btnOK_Click(this, null);
        }

        void wc_DownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
        {
            //do nothing
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            clsEncryptAES crypt = new clsEncryptAES();
            IsolatedStorageFile isoFile = IsolatedStorageFile.GetUserStoreForApplication();
            IsolatedStorageFileStream isoStreamPWFile;
            StreamReader sReader;
            string sText;
            string sCrypt;
            string[] sSeparatorCrypt;
            //Now we're sure, that passwords.txt exists
            isoStreamPWFile = isoFile.OpenFile("passwords.txt", FileMode.Open);
            sReader = new StreamReader(isoStreamPWFile);
            sText= sReader.ReadLine();
            sReader.Close();
            // GetUpperBound(0) == 1 means exactly two parts. For example, cipher + separator +
            // "dog" splits into ["cipher","dog"]. A hint that itself contains the separator gives
            // three parts and falls into the corrupted-file branch.
            sSeparatorCrypt = sText.Split(new string[] { App.sSeparator }, StringSplitOptions.None);
            if (sSeparatorCrypt.GetUpperBound(0) == 1) //Crypt string and hint can be recognized
            {
                try
                {
                    // The typed password is the key. A decrypt result that differs from it and any
                    // exception thrown by Decrypt both lead to the same hint message and a cleared
                    // box.
                    sCrypt = crypt.Decrypt(sSeparatorCrypt[0], pwbPassword.Password, App.sSalt);
                    if (sCrypt == pwbPassword.Password) //Compare with entered password to prove correct PW
                    {
                        // Set first, so it is already in place when clsMain loads the entries and
                        // when Loaded checks it on a later visit.
                        App.sActPW = pwbPassword.Password;
                        clsMain.LoadPasswordsFromFile();

                        NavigationService.Navigate(new Uri("/pagePWs.xaml", UriKind.Relative));
                    }
                    else /*not Ok*/
                    {
                        MessageBox.Show("Incorrect password. You password hint:" + sSeparatorCrypt[1]);
                        pwbPassword.Password = "";
                    }
                }
                catch
                {
                    MessageBox.Show("Incorrect password. You password hint:" + sSeparatorCrypt[1]);
                    pwbPassword.Password = "";
                }
            }
            else //File corrupted
            {
                MessageBox.Show("ERROR: Corrupted password file!)");
            }
        }

        private void pwbPassword_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // In unlock mode, at least 3 characters enable btnOK. In setup mode, the match check
            // is delegated so that edits to either box re-evaluate btnSavePW.
            if (m_blNewPW == false)
            {
                if (pwbPassword.Password.Length > 2)
                {
                    btnOK.IsEnabled = true;
                }
                else
                {
                    btnOK.IsEnabled = false;
                }
            }
            else
            {
                pwbPassword2_PasswordChanged(sender, e);
            }
        }

        /// <summary>
        /// Pressing Enter takes focus away from the text box by focusing the page itself.
        /// </summary>
        private void txtEnterCloseBill_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Enter)
                this.Focus();
        }


        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            // A user who is already unlocked and lands on this page is sent straight back to the
            // list.
            if (App.sActPW != "")
            {
                NavigationService.Navigate(new Uri("/pagePWs.xaml", UriKind.Relative));
            }
        }

        private void btnBuyNow_Click(object sender, RoutedEventArgs e)
        {
            // With no content identifier set, the task opens the store page of this app.
            MarketplaceDetailTask mtask = new MarketplaceDetailTask();
            mtask.Show();
        }

        private void pwbPassword2_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // Both boxes must match and hold at least 3 characters; for example "abc"/"abc"
            // enables the button, while "ab"/"ab" does not.
            if (pwbPassword.Password == pwbPassword2.Password && pwbPassword.Password.Length > 2)
            {
                btnSavePW.IsEnabled = true;
            }
            else
            {
                btnSavePW.IsEnabled = false;
            }
        }


    }
}
