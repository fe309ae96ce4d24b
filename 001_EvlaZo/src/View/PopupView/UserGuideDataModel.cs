using System.Windows;

namespace EvlaZo.View.PopupView
{
    /// <summary>
    /// One step of the user guide: the element the guide highlights.
    /// </summary>
    public class UserGuideDataModel
    {
        public FrameworkElement UserUE { get; set; }
    }
}
