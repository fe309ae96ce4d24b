using System.Windows;
using System.Windows.Controls;

namespace EvlaZo.GameHotKey.Widget.KeysList
{
    /// <summary>
    /// The description panel of the key lists: the title and the explanation of the scheme under
    /// the mouse, shown beside the list and hidden again when a row is selected.
    /// </summary>
    public class KeyDescShow : UserControl
    {
        private readonly TextBlock titleText = new TextBlock { FontWeight = FontWeights.Bold, TextWrapping = TextWrapping.Wrap };
        private readonly TextBlock descText = new TextBlock { TextWrapping = TextWrapping.Wrap };

        public KeyDescShow()
        {
            StackPanel panel = new StackPanel();
            panel.Children.Add(titleText);
            panel.Children.Add(descText);
            Content = panel;
        }

        public void ShowPanel(string title, string desc)
        {
            titleText.Text = title ?? string.Empty;
            // The server sends line breaks as the two characters "\n".
            descText.Text = (desc ?? string.Empty).Replace("\\n", "\n");
            Visibility = Visibility.Visible;
        }

        public void HidePanel()
        {
            Visibility = Visibility.Collapsed;
        }
    }
}
