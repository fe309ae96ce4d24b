/*
 * Code-behind for one row in the key list. It links its ListRowViewModel back to itself through
 * IListRowViewHandle, stops right-button presses from routing further, and lets callers select or
 * copy the rename text box's text.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace EvlaZo.GameHotKey.Widget.KeysList
{
    public partial class ListRowView : UserControl, IEvent.IListRowViewHandle
    {
        /// <summary>
        /// The cast needs InitializeComponent to have left a ListRowViewModel as DataContext.
        /// </summary>
        public ListRowView()
        {
            InitializeComponent();

            ((KeyListViewModel.ListRowViewModel)this.DataContext).ListRowViewHandle = this;
        }

        private void Grid_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.RightButton == MouseButtonState.Pressed)
            {
                // Marking the tunnelling event as handled stops both preview and bubbling
                // handlers, so right clicks don't act on the row.
                e.Handled = true;
            }
        }

        public void TextSelectAll()
        {
            EditTextBox.Focus();
            EditTextBox.SelectAll();
        }

        /// <summary>
        /// The list's answers to the row; the row view keeps no state of its own to update.
        /// </summary>
        public void CallBackForKeySelectViewModel(object handle, object msg, object wparam, object lparam)
        {
        }

        public void UpdataText()
        {
           ((KeyListViewModel.ListRowViewModel)this.DataContext).EditNameStr = EditTextBox.Text;
        }
    }
}
