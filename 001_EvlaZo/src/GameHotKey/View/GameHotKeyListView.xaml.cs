using System.Windows.Controls;

namespace EvlaZo.GameHotKey.View
{
    /// <summary>
    /// Interaction logic for GameHotKeyListView.xaml
    /// </summary>
    public partial class GameHotKeyListView : UserControl
    {
        public GameHotKeyListView()
        {
            // The constructor casts DataContext right after this call, so DataContext must already
            // be a GameHotKeyListViewModel here or construction throws.
            InitializeComponent();
            (this.DataContext as GameHotKeyListViewModel).ScrollIntoViewRequested += ScrollIntoViewRequested;
        }

        /// <summary>
        /// Scrolls the list to whichever item the view model asks for.
        /// </summary>
        private void ScrollIntoViewRequested(object sender, ScrollIntoViewEventArgs e)
        {
            PART_ListBox.ScrollIntoView(e.Item);
        }
    }
}
