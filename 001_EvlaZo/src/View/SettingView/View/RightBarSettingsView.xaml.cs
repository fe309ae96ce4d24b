using System.Collections.Concurrent;

using System.Windows;
using System.Windows.Controls;
using Newtonsoft.Json;
using EvlaZo.Helper;
using EvlaZo.AppCenter;
using EvlaZo.Pages;
using EvlaZo.View.SettingView.Model;
using EvlaZo.ViewModel;
using EvlaZo.Setting;

namespace EvlaZo.View.SettingView.View
{
    /// <summary>
    /// RightBarSettingsView.xaml 的交互逻辑
    /// </summary>
    public partial class RightBarSettingsView : UserControl
    {
        /// <summary>
        /// Unlike the other settings views, this one builds its own view model. It passes itself
        /// in, so the DataContext does not come from the parent.
        /// </summary>
        public RightBarSettingsView()
        {
            InitializeComponent();
            this.DataContext = new RightBarSettingsViewModel(this);
        }

        /// <summary>
        /// The list's mouse moves and drops go, with their event args, to the view model's
        /// commands, which start a row drag and move the dropped row.
        /// </summary>
        private void PART_ListBox_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            (this.DataContext as RightBarSettingsViewModel)?.ListBoxMouseMoveCommand.Execute(e);
        }

        private void PART_ListBox_Drop(object sender, DragEventArgs e)
        {
            (this.DataContext as RightBarSettingsViewModel)?.ListBoxDropCommand.Execute(e);
        }

    }
}
