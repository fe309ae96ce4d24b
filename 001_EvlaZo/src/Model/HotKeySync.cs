/*
 * Pairs a hot key code with a sync flag and an optional grid widget. Setting IsSync pushes the
 * value into the widget when one is attached. Setting HotKeyCode raises a property change
 * notification with an empty name.
 */
using Newtonsoft.Json;
using EvlaZo.GameHotKey.Widget;
using EvlaZo.ViewModel;

namespace EvlaZo.Model
{
    public class HotKeySync : ViewModelBase
    {
        private bool _isSync = false;
        private string _hotKeyCode = string.Empty;
        /// <summary>
        /// This can be null; IsSync checks for that, and the flag is then kept only here.
        /// </summary>
        public GameHotKeyGridWidget HotKeyWidget { get; set; }
        public bool IsSync
        {
            get { return _isSync; }
            set
            {
                // The widget is updated from the stored value, but no property change is raised
                // for IsSync itself.
                _isSync = value;
                if (HotKeyWidget != null)
                {
                    HotKeyWidget.IsSync = _isSync;
                }
            }
        }
        public string HotKeyCode
        {
            get { return _hotKeyCode; }
            set
            {
                _hotKeyCode = value;
                // Passes an empty name to OnPropertyChanged; WPF reads an empty property name as
                // all properties having changed.
                OnPropertyChanged("");
            }
        }
    }
}
