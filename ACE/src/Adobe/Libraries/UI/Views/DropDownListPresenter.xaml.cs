/*
 * A drop-down built from a toggle button, a popup and a list box of ListItem entries. The header
 * shows a localized caption plus the chosen item's title, and the list's selection change is
 * re-raised as this control's own SelectionChanged. _isChecked records that the popup was opened,
 * so the next Checked event closes it instead. Every path that closes the popup also resets the
 * flag, the button and the background. The top area uses the hover brush while pointed at or open,
 * and the default brush otherwise.
 */
using Adobe.Libraries.UI.Localization;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Adobe.Libraries.UI.Views
{

    public partial class DropDownListPresenter : UserControl
    {
        public event SelectionChangedEventHandler SelectionChanged;
        private SolidColorBrush _hoverColorBrush;
        private SolidColorBrush _defaultColorBrush;
        private bool _isChecked = false;

        public DropDownListPresenter()
        {
            InitializeComponent();
            // FindResource throws if either key is missing; the "as" cast gives null if the
            // resource is not a SolidColorBrush.
            _hoverColorBrush = FindResource("Green5ColorBrush") as SolidColorBrush;
            _defaultColorBrush = FindResource("Green11ColorBrush") as SolidColorBrush;
            ItemList.SelectionChanged += ItemList_SelectionChanged;
        }

        private void ItemList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ListItem selectedItem = ItemList.SelectedItem as ListItem;
            // Both branches set the same text, but only a nonzero Code makes the header visible;
            // Code 0 leaves its visibility as it was.
            if ((selectedItem).Code == 0)
            {
                Header.Text = Strings.ActivityPanelHeader + " : " + selectedItem.Title;
            }
            else
            {
                Header.Visibility = System.Windows.Visibility.Visible;
                Header.Text = Strings.ActivityPanelHeader + " : " + selectedItem.Title;
            }
            OnSelectionChanged(e);
        }

        /// <summary>
        /// Write-only: assigning it replaces the list's items.
        /// </summary>
        public IList<ListItem> ItemSource
        {
            set { ItemList.ItemsSource = value; }
        }

        public ListItem SelectedItem
        {
            get { return ItemList.SelectedItem as ListItem; }
        }

        public int SelectedIndex
        {
            // Assigning an index raises ItemList_SelectionChanged, which updates the header and
            // raises SelectionChanged.
            set { ItemList.SelectedIndex = value; }
        }

        private void DropDownButton_Checked(object sender, RoutedEventArgs e)
        {
            // Acts as a toggle on the recorded state rather than on the button's own checked
            // value.
            if (_isChecked == true)
            {
                DropDownButton.IsChecked = false;
                DropDownListPopup.IsOpen = false;
                _isChecked = false;
            }
            else
            {
                DropDownButton.IsChecked = true;
                DropDownListPopup.IsOpen = true;
                _isChecked = true;
            }
            // Applied in both branches, so the top stays in the hover colour after a click until
            // the popup closes or the pointer leaves.
            TopContainer.Background = _hoverColorBrush;
        }

        private void DropDownListPopup_Closed(object sender, EventArgs e)
        {
            DropDownButton.IsChecked = false;
            DropDownListPopup.IsOpen = false;
            TopContainer.Background = _defaultColorBrush;
            _isChecked = false;
        }

        private void DropDownButton_MouseEnter(object sender, MouseEventArgs e)
        {
            TopContainer.Background = _hoverColorBrush;
        }

        private void DropDownButton_MouseLeave(object sender, MouseEventArgs e)
        {

            // While the button is checked, the popup is open and the hover colour is kept.
            if (DropDownButton.IsChecked == false)
            {
                TopContainer.Background = _defaultColorBrush;
            }
        }

        private void SelectedItemClick(object sender, MouseEventArgs e)
        {
            // Clicking the list closes the popup even when the clicked item was already selected,
            // because no selection change fires in that case.
            if ((sender as ListBox).SelectedItem != null)
            {
                DropDownButton.IsChecked = false;
                DropDownListPopup.IsOpen = false;
                TopContainer.Background = _defaultColorBrush;
                _isChecked = false;
            }
        }

        private void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            // Stops the list's routed selection event from bubbling further; outside code hears
            // about it through this control's event instead.
            e.Handled = true;
            _isChecked = false;
            //Notify the app.
            SelectionChangedEventHandler theEvent = SelectionChanged;
            if (theEvent != null)
            {
                theEvent(this, e);
            }

            DropDownListPopup.IsOpen = false;

            // Regenerates the item views after the popup closes.
            ItemList.Items.Refresh();
        }

        /// <summary>
        /// One drop-down entry: Title appears in the header, Code 0 leaves header visibility
        /// unchanged, and Image is a string bound in markup.
        /// </summary>
        public class ListItem
        {
            public ListItem(String title, int code, String image)
            {
                Title = title;
                Code = code;
                Image = image;
            }
            public String Title { get; set; }
            public String Image { get; set; }
            public int Code { get; set; }
        }
    }
}
