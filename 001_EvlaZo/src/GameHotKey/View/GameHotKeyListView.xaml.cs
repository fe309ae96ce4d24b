using System.Windows.Controls;
using System.Windows.Input;

namespace EvlaZo.GameHotKey.View
{
    /// <summary>
    /// Interaction logic for GameHotKeyListView.xaml
    /// </summary>
    public partial class GameHotKeyListView : UserControl
    {
        public GameHotKeyListView()
        {
            // The XAML sets DataContext to a GameHotKeyListViewModel, which is cast right after
            // this call.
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

        /// <summary>
        /// These pass the list's events on to the view model's commands, with the event data.
        /// </summary>
        private void PART_ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            (DataContext as GameHotKeyListViewModel).HotKeySelectionChangedCommand.Execute(e);
        }

        private void PART_ListBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            (DataContext as GameHotKeyListViewModel).PreviewMouseDownCommand.Execute(e);
        }

        /// <summary>
        /// Enter in the search box starts the search with the typed text.
        /// </summary>
        private void Search_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
                (DataContext as GameHotKeyListViewModel).SearchStartedCommand.Execute(new HandyControl.Data.FunctionEventArgs<string>(null, sender, ((TextBox)sender).Text));
        }
    }
}
