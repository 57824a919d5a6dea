/*
 * Shows the records held in App.liPassRecords and routes the user to add, open, back up, or change
 * the master password. Add clears App.cpassEdit so pageAddNew opens an empty form, while a row
 * button sets it to the record whose description matches the button's Tag. In trial mode the title
 * says so and Add is refused once three records exist. Back clears the master password, the
 * records and the selection before exiting.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Microsoft.Phone.Marketplace;

namespace PIN_Sentry
{
    public partial class pagePWs : PhoneApplicationPage
    {
        public pagePWs()
        {
            InitializeComponent();

            LicenseInformation li = new LicenseInformation();
            if (li.IsTrial() == true)
            {
                this.ApplicationTitle.Text = "Password Sentry - Trial mode";
            }

            this.ApplicationBar = new ApplicationBar();
            this.ApplicationBar.IsMenuEnabled = true;
            this.ApplicationBar.IsVisible = true;

            ApplicationBarIconButton appBarAdd = new ApplicationBarIconButton(new Uri("Images/appbar.add.rest.png", UriKind.Relative));
            appBarAdd.Text = "Add";
            appBarAdd.Click += new EventHandler(buttonAdd_Click);
            this.ApplicationBar.Buttons.Add(appBarAdd);

            ApplicationBarMenuItem appBarMenuItemBackupPWs = new ApplicationBarMenuItem("Online Backup/restore");
            appBarMenuItemBackupPWs.Click += new EventHandler(menuBackup_Click);
            this.ApplicationBar.MenuItems.Add(appBarMenuItemBackupPWs);

            ApplicationBarMenuItem appBarMenuItemChangepw = new ApplicationBarMenuItem("Change master password");
            appBarMenuItemChangepw.Click += new EventHandler(menuChangePW_Click);
            this.ApplicationBar.MenuItems.Add(appBarMenuItemChangepw);

            ShowList();
        }

        private void menuBackup_Click(object sender, EventArgs e)
        {
            this.NavigationService.Navigate(new Uri("/pageBackup.xaml", UriKind.Relative));
        }

        private void menuChangePW_Click(object sender, EventArgs e)
        {
            this.NavigationService.Navigate(new Uri("/pageChangePW.xaml", UriKind.Relative));
        }

        private void buttonAdd_Click(object sender, EventArgs e)
        {
            App.cpassEdit = null;
            LicenseInformation li = new LicenseInformation();
            // Count > 2 refuses once three records exist: with 3 records 3 > 2 blocks, with 2 the
            // third is still allowed. App.cpassEdit is cleared even when the add is refused.
            if (li.IsTrial() == true && App.liPassRecords.Count > 2)
            {
                MessageBox.Show("You can't add more than three(3) records in the trial version.", "Trial version", MessageBoxButton.OK);
                return;
            }
            this.NavigationService.Navigate(new Uri("/pageAddNew.xaml", UriKind.Relative));
        }

        private void ShowList()
        {
            listPWs.Items.Clear();
            // The list displays App.liPassRecords itself, the same list pageAddNew adds to and
            // sorts.
            listPWs.ItemsSource = App.liPassRecords;
        }

        private void PhoneApplicationPage_BackKeyPress(object sender, System.ComponentModel.CancelEventArgs e)
        {
            App.sActPW = "";
            App.liPassRecords = null;
            App.cpassEdit = null;

            clsMain.ExitApplication();
        }

        private void listButton_Click(object sender, RoutedEventArgs e)
        {
            // The button's Tag holds a record description; pageAddNew refuses to save duplicate
            // descriptions, so normally a single record matches.
            Button btn = (Button)sender;
            String s = btn.Tag.ToString();

            foreach (clsPassRecord p in App.liPassRecords)
            {
                if (p.sDescription == s)
                {
                    App.cpassEdit = p;
                }
            }
            this.NavigationService.Navigate(new Uri("/pageAddNew.xaml", UriKind.Relative));
        }
    }
}
