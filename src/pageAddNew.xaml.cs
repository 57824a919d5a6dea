/*
 * Shows one password record as a list of description/data rows and lets the user create, edit or
 * delete it. The constructor reads App.cpassEdit: null opens an empty editable form with Save and
 * Add field, while a record opens read-only with Edit and Delete until Edit swaps in Save and Add
 * field. Tapping a row's title stores that row in m_uSelectedDescData and shows the field-name
 * picker; choosing a name writes it back to that row and hides the picker again. Saving drops
 * placeholder rows, checks for a duplicate description, writes the record through clsMain and
 * returns to pagePWs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;


namespace PIN_Sentry
{
    public partial class pageAddNew : PhoneApplicationPage
    {
        /// <summary>
        /// Description the record had when the page opened, kept so that saving with an unchanged
        /// description is not refused as a duplicate of itself; stays empty for a new record.
        /// </summary>
        string m_sOrigEditDesc = "";
        /// <summary>
        /// Row whose title tap opened the field-name picker; null whenever the picker is not
        /// waiting to fill a row.
        /// </summary>
        uscDescAndData m_uSelectedDescData = null;
        public pageAddNew()
        {
            InitializeComponent();

            listFieldnames.Margin = new System.Windows.Thickness(12, 9, 0, 0);
            listFieldnames.Height = 623;

            this.ApplicationBar = new ApplicationBar();
            this.ApplicationBar.IsVisible = true;
            this.ApplicationBar.IsMenuEnabled = true;

            // A null App.cpassEdit means pagePWs asked for a new record; otherwise the page shows
            // the record pagePWs selected.
            if (App.cpassEdit == null)
            {
                AllowFieldsToEdit(true);

                ApplicationBarIconButton appBarSave = new ApplicationBarIconButton(new Uri("Images/appbar.save.rest.png", UriKind.Relative));
                appBarSave.Text = "Save";
                appBarSave.Click += new EventHandler(buttonSave_Click);
                this.ApplicationBar.Buttons.Add(appBarSave);

                ApplicationBarIconButton appBarAdd = new ApplicationBarIconButton(new Uri("Images/appbar.add.rest.png", UriKind.Relative));
                appBarAdd.Text = "Add field";
                appBarAdd.Click += new EventHandler(buttonAddField_Click);
                this.ApplicationBar.Buttons.Add(appBarAdd);
                return;
            }
            else
            {
                txtDescrption.Text = App.cpassEdit.sDescription;
                m_sOrigEditDesc = App.cpassEdit.sDescription;

                ShowRecords();

                ApplicationBarIconButton appBarEdit = new ApplicationBarIconButton(new Uri("Images/appbar.edit.rest.png", UriKind.Relative));
                appBarEdit.Text = "Edit";
                appBarEdit.Click += new EventHandler(buttonEdit_Click);
                this.ApplicationBar.Buttons.Add(appBarEdit);

                ApplicationBarIconButton appBarDel = new ApplicationBarIconButton(new Uri("Images/appbar.delete.rest.png", UriKind.Relative));
                appBarDel.Text = "Delete";
                appBarDel.Click += new EventHandler(buttonDelete_Click);
                this.ApplicationBar.Buttons.Add(appBarDel);

                // Runs after ShowRecords so the rows just added are locked as well as the
                // description box.
                AllowFieldsToEdit(false);
            }
        }


        /// <summary>
        /// Builds one row per name/data pair of App.cpassEdit, in list order, each wired to open
        /// the picker when its title is tapped.
        /// </summary>
        private void ShowRecords()
        {
            List<clsNameValuePair> liDescrAndData;
            uscDescAndData u;

            listFields.Items.Clear();
            liDescrAndData = App.cpassEdit.liDescAndData;
            foreach (clsNameValuePair nv in liDescrAndData)
            {
                u = new uscDescAndData();
                u.SetDesc(nv.sDesc);
                u.SetData(nv.sData);
                u.TitleSelected += new EventHandler(u_TitleSelected);
                listFields.Items.Add(u);
            }

        }

        private void buttonDelete_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("Do you really want to delete this record?", "Delete record", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
            {
                // Removes the record by its original file line, then reloads so App.liPassRecords
                // no longer holds it when pagePWs shows the list.
                clsMain.DeleteLineFromFile(App.cpassEdit.sOrigLine);
                clsMain.LoadPasswordsFromFile();
                this.NavigationService.Navigate(new Uri("/pagePWs.xaml", UriKind.Relative));
            }
        }

        private void buttonSave_Click(object sender, EventArgs e)
        {
            clsNameValuePair nv;

            if (txtDescrption.Text.Length == 0)
            {
                MessageBox.Show("You must fill out the field:Description.");
                return;
            }

            // Runs before both branches so placeholder rows never reach the saved record.
            RemoveEmptyFields();
            if (App.cpassEdit == null)
            {
                if (clsMain.CheckIfItemExits(this.txtDescrption.Text) == true)
                {
                    MessageBox.Show("Item with the same 'Description' already exists.");
                    return;
                }

                clsPassRecord p = new clsPassRecord();
                p.sDescription = txtDescrption.Text;
                p.liDescAndData = new List<clsNameValuePair>();
                foreach (uscDescAndData u in this.listFields.Items)
                {
                    nv = new clsNameValuePair();
                    nv.sDesc = u.GetDesc();
                    nv.sData = u.GetData();
                    p.liDescAndData.Add(nv);
                }
                App.liPassRecords.Add(p);  
                // Sorting after the add puts the new record in order within the list that pagePWs
                // displays.
                App.liPassRecords.Sort();
                clsMain.SaveRecordToFile(p);
                listFields.Items.Clear();
                this.NavigationService.Navigate(new Uri("/pagePWs.xaml", UriKind.Relative));
            }
            else
            {
                // The duplicate lookup only runs when the description changed; with "Bank" kept as
                // "Bank" the first test is false, so the record is not reported as clashing with
                // itself.
                if (m_sOrigEditDesc != txtDescrption.Text && clsMain.CheckIfItemExits(this.txtDescrption.Text) == true)
                {
                    MessageBox.Show("Item with the same 'Description' already exists.");
                    return;
                }
                App.cpassEdit.sDescription = txtDescrption.Text;
                App.cpassEdit.liDescAndData = new List<clsNameValuePair>();
                foreach (uscDescAndData u in this.listFields.Items)
                {
                    nv = new clsNameValuePair();
                    nv.sDesc = u.GetDesc();
                    nv.sData = u.GetData();
                    App.cpassEdit.liDescAndData.Add(nv);

                }

                //Delete this record from file and save it again
                clsMain.DeleteLineFromFile(App.cpassEdit.sOrigLine);
                clsMain.SaveRecordToFile(App.cpassEdit);
                // Reloading rebuilds App.liPassRecords from the file so the list reflects the
                // rewritten line.
                clsMain.LoadPasswordsFromFile();
                listFields.Items.Clear();
                this.NavigationService.Navigate(new Uri("/pagePWs.xaml", UriKind.Relative));
            }
        }

        /// <summary>
        /// Drops rows whose description is empty or one of the two placeholder texts; the data is
        /// not checked, so a row "PIN" with empty data stays. Example: rows "PIN", "", "Not used"
        /// leave only "PIN".
        /// </summary>
        private void RemoveEmptyFields()
        {
            // Rows are gathered first and removed afterwards because removing from
            // listFields.Items while the foreach walks it would break the enumeration.
            List<uscDescAndData> liMarkRemove = new List<uscDescAndData>();
            foreach (uscDescAndData u in this.listFields.Items)
            {
                if (u.GetDesc() == "" || u.GetDesc() == "Enter or select new field name" || u.GetDesc() == "Not used")
                    liMarkRemove.Add(u);
            }
            foreach (uscDescAndData r in liMarkRemove)
            {
                if (this.listFields.Items.Contains(r))
                    this.listFields.Items.Remove(r);
            }
            liMarkRemove.Clear();
        }

        /// <summary>
        /// New rows get empty data and the same title handler as loaded rows, so their field name
        /// can be chosen from the picker.
        /// </summary>
        private void buttonAddField_Click(object sender, EventArgs e)
        {
            uscDescAndData u = new uscDescAndData();
            u.TitleSelected += new EventHandler(u_TitleSelected);
            u.SetData("");
            listFields.Items.Add(u);
        }
        private void buttonEdit_Click(object sender, EventArgs e)
        {
            // Index 0 is the Edit button, added first in the constructor; removing it leaves
            // Delete in place and appends Save and Add field after it.
            this.ApplicationBar.Buttons.RemoveAt(0);
            ApplicationBarIconButton appBarSave = new ApplicationBarIconButton(new Uri("Images/appbar.save.rest.png", UriKind.Relative));
            appBarSave.Text = "Save";
            appBarSave.Click += new EventHandler(buttonSave_Click);
            this.ApplicationBar.Buttons.Add(appBarSave);

            ApplicationBarIconButton appBarAdd = new ApplicationBarIconButton(new Uri("Images/appbar.add.rest.png", UriKind.Relative));
            appBarAdd.Text = "Add field";
            appBarAdd.Click += new EventHandler(buttonAddField_Click);
            this.ApplicationBar.Buttons.Add(appBarAdd);

            AllowFieldsToEdit(true);
        }

        /// <summary>
        /// Toggles the description box, its label and each row present at the moment of the call.
        /// </summary>
        private void AllowFieldsToEdit(bool blIsAllowed)
        {
            txtDescrption.IsEnabled = blIsAllowed;
            lblDescription.IsHitTestVisible = blIsAllowed;

            foreach (uscDescAndData u in this.listFields.Items)
            {
                u.AllowFieldsToEdit(blIsAllowed);
            }
        }

        /// <summary>
        /// Enter moves focus from the text box to the page itself.
        /// </summary>
        private void txtEnterCloseBill_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Enter:
                    this.Focus();
                    break;
            }
        }

        /// <summary>
        /// While the picker is open, Back only closes it and cancels leaving the page; otherwise
        /// the rows are cleared and navigation back goes ahead.
        /// </summary>
        private void PhoneApplicationPage_BackKeyPress(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (this.listFieldnames.Visibility == Visibility.Visible)
            {
                HideFieldsList(true);
                m_uSelectedDescData = null;
                e.Cancel = true;
            }
            else
                listFields.Items.Clear();
        }

        private void listFieldnames_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ListBoxItem l = (ListBoxItem)listFieldnames.SelectedItem;

            // Picking a name only has an effect when a row asked for it; the row reference and the
            // selection are cleared afterwards so a later pick cannot change it, and picking the
            // same name again raises a change.
            if (this.m_uSelectedDescData != null && l != null)
            {
                m_uSelectedDescData.SetDesc(l.Content.ToString());
                HideFieldsList(true);
                m_uSelectedDescData = null;
                listFieldnames.SelectedItem = null;
            }
        }

        /// <summary>
        /// true shows the description, its label and the rows and hides the picker; false does the
        /// reverse and retitles the page, so each call flips both groups together.
        /// </summary>
        private void HideFieldsList(bool blIsFieldListHidden)
        {
            Visibility v;

            if (blIsFieldListHidden == false)
            {
                v = Visibility.Collapsed;
                listFieldnames.Visibility = Visibility.Visible;
                ApplicationTitle.Text = "Pick a field title";
            }
            else
            {
                v = Visibility.Visible;
                listFieldnames.Visibility = Visibility.Collapsed;
                ApplicationTitle.Text = "Password Sentry";
            }
            this.txtDescrption.Visibility = v;
            this.lblDescription.Visibility = v;
            foreach (object o in this.listFields.Items)
            {
                ((uscDescAndData)o).Visibility = v;
            }
        }

        /// <summary>
        /// Remembers which row raised the event so listFieldnames_SelectionChanged knows where to
        /// write the chosen name.
        /// </summary>
        void u_TitleSelected(object sender, EventArgs e)
        {
            m_uSelectedDescData = sender as uscDescAndData;
            HideFieldsList(false);

        }
    }
}
