/*
 * Minimal INotifyPropertyChanged base. A call without a name sends null, which WPF bindings treat
 * as every property changing.
 */
using System.ComponentModel;

namespace EvlaZo.ViewModel
{
    public class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
