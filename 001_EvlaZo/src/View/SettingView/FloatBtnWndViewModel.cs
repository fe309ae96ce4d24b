/*
 * Holds a single bindable ShowContent value of any type and raises a change notification whenever
 * it is assigned.
 */
namespace EvlaZo.View.SettingView
{
    public class FloatBtnWndViewModel : ViewModel.ViewModelBase
    {
        public object ShowContent
        {
            get => _showContent;
            set
            {
                _showContent = value;
                this.OnPropertyChanged();
            }
        }
        private object _showContent;
    }
}
