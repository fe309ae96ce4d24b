/*
 * Holds two bindable layout choices for the arrangement settings window, plus the commands for its
 * OK and close buttons. Each command acts only when its parameter is the
 * ArrangementSettingsSimpleWnd itself. Close shuts that window, and OK reads the two choices.
 */
using HandyControl.Controls;

namespace EvlaZo.ViewModel
{
    public class ArrangementSettingsSimpleViewModel : ViewModelBase
    {
        /// <summary>
        /// Side by side starts selected and stacked does not. The setters keep the two independent,
        /// so both can be true or both false at once.
        /// </summary>
        private bool _sideBySideDisplayChecked = true ;
        private bool _stackedDisplayChecked = false ;
        
        public bool SideBySideDisplayChecked
        {
            get
            {
                return _sideBySideDisplayChecked;
            }
            set
            {
                _sideBySideDisplayChecked = value;
                OnPropertyChanged("");
            }
        }
        public bool StackedDisplayChecked
        {
            get
            {
                return _stackedDisplayChecked;
            }
            set
            {
                _stackedDisplayChecked = value;
                OnPropertyChanged("");
            }
        }
        public RelayCommand OkBtnCommand { get; set; }
        public RelayCommand CloseBtnCommand { get; set; }
        public ArrangementSettingsSimpleViewModel()
        {
            OkBtnCommand = new RelayCommand(ExOkBtnCommand);
            CloseBtnCommand = new RelayCommand(ExCloseBtnCommand);
        }
        void ExOkBtnCommand(object parm)
        {
            // The parameter is the window the binding passes in; any other value, including null,
            // makes the command do nothing.
            if (parm != null
                && parm is Main.ArrangementSettingsSimpleWnd curWindow)
            {
                if (SideBySideDisplayChecked)
                {
                }
                if (StackedDisplayChecked)
                {
                }
            }
        }
        void ExCloseBtnCommand(object parm)
        {
            if (parm != null
            && parm is Main.ArrangementSettingsSimpleWnd curWindow)
            {
                curWindow.Close();
            }
        }

    }
}
