/*
 * Reusable row pairing a description box with a data box. The host page fills and reads it through
 * the Set and Get methods and locks or unlocks it with AllowFieldsToEdit. The choose button raises
 * TitleSelected so the host can offer a field-name list.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using Microsoft.Phone.Controls;

namespace PIN_Sentry
{
    public partial class uscDescAndData : UserControl
    {
        public event EventHandler TitleSelected; //Custom control

        public uscDescAndData()
        {
            InitializeComponent();
        }

        private void txtData_TextChanged(object sender, TextChangedEventArgs e)
        {

        }

        public void SetData(string sData)
        {
            txtData.Text = sData;
        }

        public void SetDesc(string sDesc)
        {
            txtDesc.Text = sDesc;
        }

        public string GetData()
        {
            return txtData.Text;
        }

        public string GetDesc()
        {
            return txtDesc.Text;
        }

        /// <summary>
        /// A single flag switches both text boxes and the choose button together.
        /// </summary>
        public void AllowFieldsToEdit(bool blIsAllowed)
        {
            txtData.IsEnabled = blIsAllowed;
            txtDesc.IsEnabled = blIsAllowed;
            btnChooseField.IsEnabled = blIsAllowed;
        }

        private void txtDesc_GotFocus(object sender, RoutedEventArgs e)
        {
            // Only the exact placeholder text is cleared; any text the user typed is kept on
            // focus.
            if (txtDesc.Text == "Enter or select new field name")
            {
                txtDesc.Text = "";
            }
        }

        /// <summary>
        /// The control passes itself as sender, so a host with several rows knows which one asked.
        /// </summary>
        private void btnChooseField_Click(object sender, RoutedEventArgs e)
        {
            //Event for opening titlelist form
            TitleSelected(this, e);
        }



    }
}
