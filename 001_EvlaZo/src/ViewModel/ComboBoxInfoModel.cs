/*
 * Holds one combo box entry as Key, Text and VIP. Each setter stores the value and then calls
 * OnPropertyChanged, even when the value has not changed.
 */
using HandyControl.Controls;

namespace EvlaZo.ViewModel
{
    public class ComboBoxInfoModel : ViewModelBase
    {
        private string _key;
        private string _text;
        private bool _vip;
        public string Key
        {
            get
            {
                return _key;
            }
            set
            {
                _key = value;
                this.OnPropertyChanged("");
            }
        }
        public string Text
        {
            get
            {
                return _text;
            }
            set
            {
                _text = value;
                this.OnPropertyChanged("");
            }
        }
        public bool VIP
        {
            get
            {
                return _vip;
            }
            set
            {
                _vip = value;
                this.OnPropertyChanged("");
            }
        }

        /// <summary>
        /// Leaves Key and Text null and VIP false until they are set through the properties, which
        /// notify any binding.
        /// </summary>
        public ComboBoxInfoModel()
        {

        }
    }
}
