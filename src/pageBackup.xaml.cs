/*
 * Lets the user back up the local password file to a remote service or restore it from there,
 * identified by a name, a birth date and the active app password. Each edit to the name or the
 * date runs CheckValues, which enables the controls once both look filled in. The overwrite
 * checkbox then switches between backup and restore. Both operations hash the name and the active
 * password, call the service asynchronously, and handle the outcome in a completion handler that
 * shows the result and navigates to the password list on success.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using PIN_Sentry.ServiceReference1;
using System.IO.IsolatedStorage;
using System.IO;

namespace PIN_Sentry
{
    public partial class pageBackup : PhoneApplicationPage
    {
        /// <summary>
        /// Random default shown in the date picker; CheckValues treats a picker still at this value
        /// as not yet entered.
        /// </summary>
        private DateTime m_dDefBirthDate;

        public pageBackup()
        {
            InitializeComponent();

            Random rdm = new Random();

            // Next excludes its upper bound, so iVal is 20 to 39; for example 25 becomes -25, and
            // the default date is 25 years before now.
            int iVal = rdm.Next(20, 40);
            iVal = iVal * -1;

            m_dDefBirthDate = DateTime.Now.AddYears( iVal );
            dpBirth.Value = m_dDefBirthDate;
        }

        /// <summary>
        /// Checking overwrite puts the page in restore mode, where only Restore can be used.
        /// </summary>
        private void chkOverWrite_Checked(object sender, RoutedEventArgs e)
        {
           btnRestore.IsEnabled = true;
           btnBackup.IsEnabled = false;
        }

        private void btnBackup_Click(object sender, RoutedEventArgs e)
        {
            BackupPWs();
        }

        private void btnRestore_Click(object sender, RoutedEventArgs e)
        {
            RestorePWs();
        }

        private void chkOverWrite_Unchecked(object sender, RoutedEventArgs e)
        {
            btnRestore.IsEnabled = false;
            btnBackup.IsEnabled = true;
        }

        private void CheckValues()
        {
            bool bEnable = true;

            // The user must move the date away from the random default and type a name of at least
            // six characters.
            if ( this.dpBirth.Value == m_dDefBirthDate ) bEnable = false;

            if (this.txtName.Text.Length < 6) bEnable = false;

            if (bEnable)
            {
                chkOverWrite.IsEnabled = true;
                btnRestore.IsEnabled = false;
                btnBackup.IsEnabled = true;
            }
            else
            {
                chkOverWrite.IsEnabled = false;
                
                btnRestore.IsEnabled = false;
                btnBackup.IsEnabled = false;
            }
        }

        private void BackupPWs()
        {
            // Verify connection

            if (clsMain.IsNetConnected() == false)
            {
                MessageBox.Show("ERROR: You are not connected to the internet.");
                return;
            }

            // Send to server 

            ServicePINSentryClient ssc = new ServicePINSentryClient();
            ssc.SavePasswordsCompleted +=new EventHandler<SavePasswordsCompletedEventArgs>(rem_SavePasswordsCompleted);
            
            // Only MD5 hashes of the name and the active password are sent. Restore sends the same
            // values, so both must match what was given at backup.
            string sName = MD5Core.GetHashString( this.txtName.Text );
            string sPW = MD5Core.GetHashString(App.sActPW);
            string sPasswords ="";

            IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForApplication();
            // OpenOrCreate creates the file if it is missing, so an empty string is sent in that
            // case.
            IsolatedStorageFileStream fs = isoStore.OpenFile("passwords.txt", System.IO.FileMode.OpenOrCreate);

            using (StreamReader strm = new StreamReader(fs))
            {
                sPasswords = strm.ReadToEnd();
            }

            DateTime dBirth = Convert.ToDateTime(this.dpBirth.Value);
            // Returns immediately; the result arrives in rem_SavePasswordsCompleted.
            ssc.SavePasswordsAsync(dBirth, sName, sPW, sPasswords);
        }

        void rem_SavePasswordsCompleted(object sender, SavePasswordsCompletedEventArgs e)
        { 
            if (e.Cancelled == false && e.Error == null)
            {
                MessageBox.Show("Succesfully backed up.");
                NavigationService.Navigate(new Uri("/pagePWs.xaml", UriKind.Relative));
            }
            else
            {
                MessageBox.Show("Probelem occured. Your values were NOT saved!");
            }
        }

        private void RestorePWs()
        {
            // Verify connection

            if (clsMain.IsNetConnected() == false)
            {
                MessageBox.Show("ERROR: You are not connected to the internet.");
                return;
            }

            // Send to server 

            ServicePINSentryClient ssc = new ServicePINSentryClient();
            ssc.RetrievePasswordsCompleted += new EventHandler<RetrievePasswordsCompletedEventArgs>(rem_RetrievePasswordsCompleted);
            
            string sName = MD5Core.GetHashString(this.txtName.Text);
            string sPW = MD5Core.GetHashString(App.sActPW);
            DateTime dBirth = Convert.ToDateTime(this.dpBirth.Value);

            ssc.RetrievePasswordsAsync(dBirth, sName, sPW);
        }

        void rem_RetrievePasswordsCompleted(object sender, RetrievePasswordsCompletedEventArgs e)
        { 
            if (e.Cancelled == false && e.Error == null)
            {
                // An empty reply means the service found no backup for these details, and the
                // local file is left untouched.
                if (e.sText != "")
                {
                    // Delete old passwords file
                    IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForApplication();

                    if (isoStore.FileExists("passwords.txt"))
                    {    
                        isoStore.DeleteFile("passwords.txt");
                    }
                    // Save text to file
                    IsolatedStorageFileStream fs = isoStore.OpenFile("passwords.txt", System.IO.FileMode.Create);

                    using (StreamWriter strm = new StreamWriter(fs))
                    {
                        strm.Write(e.sText);
                        strm.Close();

                        MessageBox.Show("Succesfully restored.");
                    }
                    // Runs after the writer is closed, so the reload reads the restored contents
                    // rather than the old list.
                    clsMain.LoadPasswordsFromFile();

                    NavigationService.Navigate(new Uri("/pagePWs.xaml", UriKind.Relative));
                }
                else
                {
                    MessageBox.Show("Couldn't find your password file. You can check your details and try again.");
                }
            }
            else
            {
                MessageBox.Show("Probelem occured. Your passwords were NOT restored.");
            }
        }

        /// <summary>
        /// Both inputs re-run the validation on every change.
        /// </summary>
        private void dpBirth_ValueChanged(object sender, DateTimeValueChangedEventArgs e)
        {
            CheckValues();
        }

        private void txtName_TextChanged(object sender, TextChangedEventArgs e)
        {
            CheckValues();
        }

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            
        }
    }
}
