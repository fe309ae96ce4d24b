using EvlaZo.ViewModel.Public;

namespace EvlaZo.PublicComponents
{
    /// <summary>
    /// The dialogs' name for the shared button: it is PublicButtonsControl, with its properties
    /// and its default style.
    /// </summary>
    public class PublicButtons : PublicButtonsControl
    {
    }
}
