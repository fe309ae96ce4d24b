using System.Collections.Generic;
using System.Windows;
using EvlaZo.ViewModel;

namespace EvlaZo.View.PopupView
{
    /// <summary>
    /// Steps through the guide: each step highlights one element and shows its text; Next after
    /// the last step hides the overlay window.
    /// </summary>
    public class UserGuideViewModel : ViewModelBase
    {
        private List<(FrameworkElement Target, string Content)> _data = new List<(FrameworkElement Target, string Content)>();
        private int _index;

        public Window PartentWindow { get; set; }

        private UserGuideDataModel _currentGuide;
        /// <summary>
        /// Bound to GuideViewHelper.TargetUserGuide on the view, which moves the highlight.
        /// </summary>
        public UserGuideDataModel CurrentGuide
        {
            get => _currentGuide;
            set { _currentGuide = value; OnPropertyChanged(); }
        }

        private string _tipContent;
        public string TipContent
        {
            get => _tipContent;
            set { _tipContent = value; OnPropertyChanged(); }
        }

        public RelayCommand NextCommand => new RelayCommand(obj => Next());

        public void Refresh(List<(FrameworkElement Target, string Content)> data)
        {
            _data = data ?? new List<(FrameworkElement Target, string Content)>();
            _index = -1;
            Next();
        }

        public void Next()
        {
            _index++;
            if (_index >= _data.Count)
            {
                PartentWindow?.Hide();
                return;
            }
            TipContent = _data[_index].Content;
            CurrentGuide = new UserGuideDataModel { UserUE = _data[_index].Target };
        }
    }
}
