/*
 * Code-behind for an error banner bound to its view model in the home panel. Its dismiss image
 * grows by one unit in width and height on one mouse event and shrinks back on another, as hover
 * feedback.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Adobe.Libraries.UI.ViewModels;

namespace Adobe.Libraries.UI.Views
{
    public partial class ErrorBannerPanel : UserControl
    {
        public ErrorBannerPanel()
        {
            InitializeComponent();
            DataContext = App.Instance.MainPanel.LoggedInPanel.HomePanel.ErrorBannerPanel;
        }

        private void EnlargeCrossButton(Object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Each call adds 1 to both sizes; NormalizeCrossButton subtracts the same 1, so the
            // two must be raised in pairs to keep the original size.
            this.DismissBannerImage.Width = this.DismissBannerImage.Width + 1;
            this.DismissBannerImage.Height = this.DismissBannerImage.Height + 1;
        }

        private void NormalizeCrossButton(Object sender, System.Windows.Input.MouseEventArgs e)
        {

            this.DismissBannerImage.Width = this.DismissBannerImage.Width - 1;
            this.DismissBannerImage.Height = this.DismissBannerImage.Height - 1;
        }
    }
}
