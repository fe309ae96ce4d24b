using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace EvlaZo.View.PopupView.View
{
    /// <summary>
    /// AIModSetView.xaml 的交互逻辑
    /// </summary>
    public partial class AIModSetView : UserControl
    {
        /// <summary>
        /// Only loads the XAML.
        /// </summary>
        public AIModSetView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A list's selection runs the command its Tag holds (the selected or local-selected command).
        /// </summary>
        private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (((FrameworkElement)sender).Tag is ICommand command && command.CanExecute(null))
                command.Execute(null);
        }
    }
}
