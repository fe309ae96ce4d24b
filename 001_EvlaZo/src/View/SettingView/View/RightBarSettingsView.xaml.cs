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

    }
}
