/*
 * Shows the online website and guest link settings bound to a view model, styling the guest link
 * as clickable only when the model's website plan is Premium. Left-click handlers start the text
 * of the clicked text box through Process.Start, and right-click handlers copy the model's
 * marketing website or guest link to the clipboard; every launch and copy failure is caught and
 * ignored.
 */
using CyreRel;
using log4net;
using ScansTable.ViewModels;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;


namespace ScansTable.Views
{
    /// <summary>
    /// Interaction logic for OnlineWebsiteView.xaml
    /// </summary>
    public partial class OnlineWebsiteView : UserControl
    {
        private OnlineWebsiteViewModel model = new OnlineWebsiteViewModel(true);
        public OnlineWebsiteView()
        {
            InitializeComponent();
            this.DataContext = model;

            // The plan is read only once here, so the link's look does not follow later plan
            // changes; Link_MouseDown checks the plan again on each click.
            if (model.WebsitePlan == OnlineWebsiteViewModel.webPlan.Premium)
            {
                tbGuestLink.Cursor = Cursors.Hand;
                tbGuestLink.TextDecorations = TextDecorations.Underline;
                tbGuestLink.Foreground = Brushes.Blue;
                tbGuestLink.FontWeight = FontWeights.Normal;
            }
            else
            {
                tbGuestLink.Cursor = Cursors.Arrow;
                // Non-Premium plans get an arrow cursor and lose the first text decoration, so the
                // link reads as plain blue text.
                tbGuestLink.TextDecorations.Remove(tbGuestLink.TextDecorations[0]);
                tbGuestLink.Foreground = Brushes.Blue;
                tbGuestLink.FontWeight = FontWeights.Normal;
            }
        }

        private void OpenLink(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Casts the sender to TextBox and starts whatever its text holds; any exception,
                // including a failed cast, is swallowed.
                System.Diagnostics.Process.Start(((TextBox)sender).Text);
            }
            catch 
            {

            }
        }

        private void Link_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (model.WebsitePlan == OnlineWebsiteViewModel.webPlan.Premium)
                {
                    System.Diagnostics.Process.Start(((TextBox)sender).Text);
                }
            }
            catch
            {

            }
        }

        private void CopyToClipBoard(string text)
        {
            try
            {
                Clipboard.SetText(text);
            }
            catch (Exception)
            {

            }
        }

        private  void TextBox_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
           
            // Copies the model value, not the clicked box's text, so the clipboard gets the bound
            // source value.
            CopyToClipBoard(model.MarketingWebsite);
        }

        private void TbGuestLink_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            CopyToClipBoard(model.GuestLink);
        }
    }
}
