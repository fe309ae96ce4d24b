/*
 * Code-behind for a user control where scrolling the mouse wheel over _popup moves _keyTransSlider
 * in steps of 10.
 */
using System;
using System.Windows.Controls;
using System.Windows.Input;


namespace EvlaZo.Resources.Style
{
    public partial class RightBarButtonSpecialForKeySetting : UserControl
    {
        public RightBarButtonSpecialForKeySetting()
        {
            InitializeComponent();
        }

        private void _popup_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Any exception in this handler is caught and ignored.
            try
            {
                double trans = _keyTransSlider.Value;
                // A Delta of zero falls into the decrease branch below.
                if (e.Delta > 0)
                {
                    // Stepping up clamps at Maximum. For example, with Maximum 100, a value of 95
                    // rises to 105 and is set to 100.
                    if (trans < _keyTransSlider.Maximum)
                    {
                        trans += 10;
                        if (trans > _keyTransSlider.Maximum)
                        {
                            trans = _keyTransSlider.Maximum;
                        }
                        _keyTransSlider.Value = trans;
                    }
                }
                else
                {
                    // Stepping down clamps at 0, not at the slider's Minimum. For example, a value
                    // of 5 falls to -5 and is set to 0.
                    if (trans > 0)
                    {
                        trans -= 10;
                        if (trans < 0)
                        {
                            trans = 0;
                        }
                        _keyTransSlider.Value = trans;
                    }
                }
            }
            catch (Exception)
            {

            }
        }
    }
}
