/*
 * Lets an unlocked user replace the master password and hint. The change button is enabled only
 * when both boxes match and hold at least 3 characters. A click rejects a new password equal to
 * App.sActPW, otherwise hands the password and hint to clsMain.ChangeMasterPassword and returns to
 * pagePWs on success.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;

namespace PIN_Sentry
{
    public partial class pageChangePW : PhoneApplicationPage
    {
        public pageChangePW()
        {
            InitializeComponent();
        }

        private void btnChangePW_Click(object sender, RoutedEventArgs e)
        {
            // App.sActPW still holds the current unlocked password at this point, so this catches
            // an unchanged password before any file work.
            if (pwbPassword.Password == App.sActPW) //New PW same as old
            {
                MessageBox.Show("Your selected new password is the same as the existing one.");
                return;
            }
            bool blResult = clsMain.ChangeMasterPassword(pwbPassword.Password, txtPWHint.Text); //Sets the new PW to passwords.txt and altes App.sActPW - oldPW must be in App.sActPW
            if (blResult == true) //PW could be changed
            {
                MessageBox.Show("Your new password is alive now. If you use our online backup please backup again.");                
                NavigationService.Navigate(new Uri("/pagePWs.xaml", UriKind.Relative));
            }
            else //PW couldn't be changed
            {
                MessageBox.Show("Couldn't change your password.");
            }
        }


        private void pwbPassword_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // Disabling first and re-enabling only on a match keeps the button correct whichever
            // box was edited last.
            btnChangePW.IsEnabled = false;
            if (pwbPassword.Password.Length > 2 && pwbPassword.Password == pwbPassword2.Password)
            {
                btnChangePW.IsEnabled = true;
            }

        }

        private void pwbPassword2_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // Same rule as pwbPassword_PasswordChanged, so editing either box re-evaluates the
            // pair.
            btnChangePW.IsEnabled = false;
            if (pwbPassword.Password.Length > 2 && pwbPassword.Password == pwbPassword2.Password)
            {
                btnChangePW.IsEnabled = true;
            }
        }



    }
}
