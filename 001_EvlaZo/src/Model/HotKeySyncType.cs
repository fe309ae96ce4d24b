/*
 * Describes one hot key type: plain Path and FileName strings, plus a type name and a VIP flag
 * whose setters raise a change notification with an empty name.
 */
using EvlaZo.ViewModel;

namespace EvlaZo.Model
{
    internal class HotKeySyncType : ViewModelBase
    {
        private string _keyTypeName = string.Empty;
        private bool _isVipHotKey = false;
        /// <summary>
        /// Path and FileName are plain auto-properties and raise no change notification, so a view
        /// bound to them won't refresh when they change.
        /// </summary>
        public string Path { get; set; } = string.Empty;
        public string FileName { get; set; } = string.Empty;
        public string KeyTypeName
        {
            get { return _keyTypeName; }
            set
            {
                _keyTypeName = value;
                OnPropertyChanged("");
            }
        }
        public bool IsVipHotKey
        {
            get { return _isVipHotKey; }
            set
            {
                _isVipHotKey = value;
                OnPropertyChanged("");
            }
        }
    }
}
