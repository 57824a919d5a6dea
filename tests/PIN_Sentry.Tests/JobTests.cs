/*
 * End-to-end tests that drive the app's pages through the base class helpers. They check three
 * things: the page shown, the messages written to the console, and the lines of passwords.txt.
 * Each test starts on an emptied store with the trial licence. Console input stands in for the
 * answers to confirmations.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Marketplace;
using Microsoft.Phone.Shell;
using Xunit;

namespace PIN_Sentry.Tests
{
    public class JobTests : clsAppTestBase
    {
        [Fact]
        public void FirstStartSetsMasterPasswordAndOpensEmptyList()
        {
            MainPage main = Start();
            Assert.Equal(Visibility.Visible, main.pwbPassword2.Visibility);
            // The master password pair is tried case by case. "ab"/"ab" is too short, "abc"/"abd"
            // doesn't match, and "abc"/"abc" enables Save. Changing the first box to "abcd"
            // disables it again.
            main.pwbPassword.Password = "ab";
            main.pwbPassword2.Password = "ab";
            Assert.False(main.btnSavePW.IsEnabled);
            main.pwbPassword.Password = "abc";
            main.pwbPassword2.Password = "abd";
            Assert.False(main.btnSavePW.IsEnabled);
            main.pwbPassword2.Password = "abc";
            Assert.True(main.btnSavePW.IsEnabled);
            main.pwbPassword.Password = "abcd";
            Assert.False(main.btnSavePW.IsEnabled);
            main.pwbPassword.Password = "abc";
            Assert.True(main.btnSavePW.IsEnabled);
            main.txtPWHint.Text = "hint";
            Tap(main.btnSavePW);

            // Setting the master password writes exactly one line, the header, which ends with the
            // separator and the hint.
            Assert.Single(FileLines());
            Assert.EndsWith(".|||.hint", FileLines()[0]);
            Assert.Equal("abc", App.sActPW);
            Assert.Empty(ListShown());
        }

        [Fact]
        public void LaterStartUnlocksAndWrongPasswordShowsHint()
        {
            SetUp("secret", "my hint");
            MainPage main = Start();
            // With a password file present, MainPage asks only for the password, with OK shown and
            // the repeat box hidden.
            Assert.Equal(Visibility.Visible, main.btnOK.Visibility);
            Assert.Equal(Visibility.Collapsed, main.pwbPassword2.Visibility);
            main.pwbPassword.Password = "wrong";
            Tap(main.btnOK);
            Assert.Contains("Incorrect password. You password hint:my hint", m_out.ToString());
            // A wrong password clears the box and stays on MainPage, after showing the hint from
            // the file.
            Assert.Equal("", main.pwbPassword.Password);
            Assert.IsType<MainPage>(Shown<MainPage>());

            Unlock("secret");
            Assert.IsType<pagePWs>(Shown<pagePWs>());
        }

        [Fact]
        public void CorruptPasswordFileShowsItsError()
        {
            IsolatedStorageFile isf = IsolatedStorageFile.GetUserStoreForApplication();
            // A line with no separator stands in for a damaged file. Unlock then reports the
            // corruption instead of opening the list.
            using (StreamWriter sw = new StreamWriter(isf.OpenFile("passwords.txt", FileMode.Create)))
            {
                sw.WriteLine("no separator here");
            }
            Unlock("secret");
            Assert.Contains("ERROR: Corrupted password file!)", m_out.ToString());
        }

        [Fact]
        public void ListIsSortedAndTitledTrial()
        {
            SetUp("secret", "hint");
            Add("Zeta", "User name", "z");
            Add("Alpha", "User name", "a");
            Unlock("secret");
            // The records were added Zeta first, so the list's order comes from sorting, not from
            // insertion.
            Assert.Equal(new[] { "Alpha", "Zeta" }, ListShown());
            Assert.Equal("Password Sentry - Trial mode", Shown<pagePWs>().ApplicationTitle.Text);
        }

        [Fact]
        public void AddPicksFieldTitlesDropsEmptyRowsAndRefusesBadDescriptions()
        {
            SetUp("secret", "hint");
            Bar("Add");
            pageAddNew add = Shown<pageAddNew>();
            // A new record offers only Save and Add field, without Edit or Delete.
            Assert.Equal(new[] { "Save", "Add field" }, add.ApplicationBar.Buttons.Select(b => b.Text));
            Bar("Add field");
            Bar("Add field");
            Bar("Add field");
            uscDescAndData[] rows = add.listFields.Items.Cast<uscDescAndData>().ToArray();

            // Choose field opens the name list over the page. Back then only closes that list and
            // keeps the same pageAddNew instance shown.
            Tap(rows[0].btnChooseField);
            Assert.Equal(Visibility.Visible, add.listFieldnames.Visibility);
            s_app.RunHandler(s_app.RootFrame.PressBack);
            Assert.Same(add, Shown<pageAddNew>());
            Assert.Equal(Visibility.Collapsed, add.listFieldnames.Visibility);

            Tap(rows[0].btnChooseField);
            // Picking a name sets the row's description and hides the list again.
            add.listFieldnames.SelectedItem = add.listFieldnames.Items.Cast<ListBoxItem>().First(i => (string)i.Content == "PIN");
            Assert.Equal("PIN", rows[0].GetDesc());
            Assert.Equal(Visibility.Collapsed, add.listFieldnames.Visibility);
            Tap(rows[1].btnChooseField);
            add.listFieldnames.SelectedItem = add.listFieldnames.Items.Cast<ListBoxItem>().First(i => (string)i.Content == "PIN");
            Assert.Equal("PIN", rows[1].GetDesc());
            Assert.Equal(Visibility.Collapsed, add.listFieldnames.Visibility);
            // Row 0 gets PIN and data 1234, row 1 a description but no data, and row 2 is only
            // focused, so its description reads empty.
            rows[0].txtData.Text = "1234";
            rows[1].txtDesc.Text = "Not used";
            rows[2].txtDesc.Focus();
            Assert.Equal("", rows[2].GetDesc());

            // Save is refused while the record's own Description is empty, and nothing is written.
            Bar("Save");
            Assert.Contains("You must fill out the field:Description.", m_out.ToString());
            add.txtDescrption.Text = "Bank";
            Bar("Save");
            Assert.Equal(new[] { "Bank" }, ListShown());
            // Two lines are the header plus the one record. Only row 0, the one with data, is
            // kept, so its single field is PIN.
            Assert.Equal(2, FileLines().Length);
            Assert.Equal("PIN", App.liPassRecords[0].liDescAndData.Single().sDesc);

            // A second "Bank" is refused, and the file still holds two lines.
            Add("Bank");
            Assert.Contains("Item with the same 'Description' already exists.", m_out.ToString());
            Assert.Equal(2, FileLines().Length);
        }

        [Fact]
        public void TrialKeepsThreeRecordsAndFullLicenceAddsMore()
        {
            SetUp("secret", "hint");
            Add("One");
            Add("Two");
            Add("Three");
            // The fourth Add is refused in trial mode, and the list stays shown. After the licence
            // flag flips, Add works with no restart.
            Bar("Add");
            Assert.Contains("You can't add more than three(3) records in the trial version.", m_out.ToString());
            Assert.IsType<pagePWs>(Shown<pagePWs>());

            LicenseInformation.s_blIsTrial = false;
            Add("Four");
            Assert.Equal(4, ListShown().Length);
        }

        [Fact]
        public void BuyButtonOpensStoreOnlyInTrial()
        {
            MainPage main = Start();
            Assert.Equal(Visibility.Visible, main.btnBuyNow.Visibility);
            // Launching the store shows as the "[Marketplace]" marker in the output.
            Tap(main.btnBuyNow);
            Assert.Contains("[Marketplace]", m_out.ToString());

            LicenseInformation.s_blIsTrial = false;
            // A fresh Start builds a new MainPage, which reads the changed licence and hides Buy.
            Assert.Equal(Visibility.Collapsed, Start().btnBuyNow.Visibility);
        }

        [Fact]
        public void RecordIsViewedEditedAndDeleted()
        {
            SetUp("secret", "hint");
            Add("Mail", "User name", "bob");
            Add("Bank", "PIN", "1");
            // Opening a record shows it read-only, with the description disabled and only Edit and
            // Delete offered.
            Tap(Shown<pagePWs>().listPWs.Rows.Cast<Button>().First(b => (string)b.Content == "Mail"));
            pageAddNew view = Shown<pageAddNew>();
            Assert.False(view.txtDescrption.IsEnabled);
            Assert.Equal(new[] { "Edit", "Delete" }, view.ApplicationBar.Buttons.Select(b => b.Text));

            Bar("Edit");
            // Edit turns the bar into Delete, Save and Add field.
            Assert.Equal(new[] { "Delete", "Save", "Add field" }, view.ApplicationBar.Buttons.Select(b => b.Text));
            ((uscDescAndData)view.listFields.Items[0]).txtData.Text = "alice";
            Bar("Save");
            Assert.Equal(new[] { "Bank", "Mail" }, ListShown());
            // Still three lines after the edit: the Mail line is replaced, not appended, and the
            // list stays sorted.
            Assert.Equal(3, FileLines().Length);
            Assert.Equal("alice", App.liPassRecords.Single(p => p.sDescription == "Mail").liDescAndData[0].sData);

            Tap(Shown<pagePWs>().listPWs.Rows.Cast<Button>().First(b => (string)b.Content == "Mail"));
            // The first Delete is answered "cancel" and keeps all three lines. The second is
            // answered "ok" and removes Mail.
            Console.SetIn(new StringReader("cancel\nok\n"));
            Bar("Delete");
            Assert.Equal(3, FileLines().Length);
            Bar("Delete");
            Assert.Equal(new[] { "Bank" }, ListShown());
            Assert.Equal(2, FileLines().Length);
        }

        [Fact]
        public void MasterPasswordChangeReencryptsRecords()
        {
            SetUp("oldpw", "old");
            Add("Mail", "User name", "bob");
            Bar("Change master password");
            pageChangePW change = Shown<pageChangePW>();
            // "ne" is too short, so Change stays disabled. Then a new password equal to the old
            // one is refused with a message.
            change.pwbPassword.Password = "ne";
            change.pwbPassword2.Password = "ne";
            Assert.False(change.btnChangePW.IsEnabled);
            change.pwbPassword.Password = "oldpw";
            change.pwbPassword2.Password = "oldpw";
            Tap(change.btnChangePW);
            Assert.Contains("Your selected new password is the same as the existing one.", m_out.ToString());

            change.pwbPassword.Password = "newpw";
            change.pwbPassword2.Password = "newpw";
            change.txtPWHint.Text = "new";
            Tap(change.btnChangePW);
            Assert.Equal(new[] { "Mail" }, ListShown());
            // The header line now ends with the new hint.
            Assert.EndsWith(".|||.new", FileLines()[0]);

            // The old password no longer unlocks and MainPage stays shown. The new one decrypts
            // "bob", so the records were re-encrypted.
            Unlock("oldpw");
            Assert.IsType<MainPage>(Shown<MainPage>());
            Unlock("newpw");
            Assert.Equal("bob", App.liPassRecords.Single().liDescAndData[0].sData);
        }

        [Fact]
        public void BackOnListClosesTheAppSilently()
        {
            SetUp("secret", "hint");
            // Back on the list ends the app with no message and clears the password and records
            // held in memory.
            s_app.RunHandler(s_app.RootFrame.PressBack);
            Assert.True(s_blEnded);
            Assert.Equal("", App.sActPW);
            Assert.Null(App.liPassRecords);
            Assert.Equal("", m_out.ToString());
        }

        [Fact]
        public void SwitchingAwayAndBackKeepsTheSession()
        {
            SetUp("secret", "hint");
            Add("Mail");
            // An open record is set so that deactivation has it to save. The fields are then
            // cleared to stand for a lost process, and activation must restore all three.
            App.cpassEdit = App.liPassRecords[0];
            PhoneApplicationService.Current.RaiseDeactivated();
            App.sActPW = "";
            App.liPassRecords = null;
            App.cpassEdit = null;
            PhoneApplicationService.Current.RaiseActivated();
            Assert.Equal("secret", App.sActPW);
            Assert.Equal("Mail", App.liPassRecords.Single().sDescription);
            Assert.Equal("Mail", App.cpassEdit.sDescription);
        }

        [Fact]
        public void UnexpectedErrorIsShownAndLogged()
        {
            SetUp("secret", "hint");
            MainPage main = Start();
            // The file is removed after MainPage is built, so OK's read fails unexpectedly. The
            // app then ends, and the second line of error.txt holds the message, which was also
            // shown in a message box.
            IsolatedStorageFile.GetUserStoreForApplication().DeleteFile("passwords.txt");
            main.pwbPassword.Password = "secret";
            Tap(main.btnOK);
            Assert.True(s_blEnded);
            using (StreamReader sr = new StreamReader(IsolatedStorageFile.GetUserStoreForApplication().OpenFile("error.txt", FileMode.Open)))
            {
                string sMessage = sr.ReadToEnd().Split('\n')[1].Trim();
                Assert.NotEqual("", sMessage);
                Assert.Contains("[MessageBox] " + sMessage, m_out.ToString());
            }
        }
    }
}
