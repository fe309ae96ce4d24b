// Stand-in for HandyControl, written from the program's uses: a tip shown beside an element.
// AdornerElement.SetInstance attaches it; with HitMode Hover it opens while the mouse is over the
// element, at PlacementType (below it).
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using HandyControl.Data;
using HandyControl.Data.Enum;

namespace HandyControl.Controls
{
    public class Poptip : ContentControl
    {
        public static readonly DependencyProperty HitModeProperty = DependencyProperty.Register(
            nameof(HitMode), typeof(HitMode), typeof(Poptip), new PropertyMetadata(HitMode.Hover));

        public static readonly DependencyProperty PlacementTypeProperty = DependencyProperty.Register(
            nameof(PlacementType), typeof(PlacementType), typeof(Poptip), new PropertyMetadata(PlacementType.Bottom));

        private Popup _popup;
        private UIElement _target;

        public HitMode HitMode
        {
            get => (HitMode)GetValue(HitModeProperty);
            set => SetValue(HitModeProperty, value);
        }

        public PlacementType PlacementType
        {
            get => (PlacementType)GetValue(PlacementTypeProperty);
            set => SetValue(PlacementTypeProperty, value);
        }

        internal void Attach(UIElement target)
        {
            Detach();
            _target = target;
            _popup = new Popup
            {
                Child = this,
                PlacementTarget = target,
                Placement = PlacementMode.Bottom,
                AllowsTransparency = true,
                StaysOpen = true
            };
            target.MouseEnter += OnTargetMouseEnter;
            target.MouseLeave += OnTargetMouseLeave;
        }

        internal void Detach()
        {
            if (_target == null) return;
            _target.MouseEnter -= OnTargetMouseEnter;
            _target.MouseLeave -= OnTargetMouseLeave;
            _popup.IsOpen = false;
            _popup.Child = null;
            _popup = null;
            _target = null;
        }

        private void OnTargetMouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (HitMode == HitMode.Hover) _popup.IsOpen = true;
        }

        private void OnTargetMouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (HitMode == HitMode.Hover) _popup.IsOpen = false;
        }
    }
}
