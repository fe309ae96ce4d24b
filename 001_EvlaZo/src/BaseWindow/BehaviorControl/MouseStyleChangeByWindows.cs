/*
 * Swallows key presses on the attached window whenever Alt is held, alone or with Shift, so the
 * window never acts on them. The handler is hooked to KeyDown when the behavior attaches and
 * unhooked when it detaches.
 */
using Microsoft.Xaml.Behaviors;
using System.Windows;
using System.Windows.Input;

namespace EvlaZo.BaseWindow.BehaviorControl
{
    public class MouseStyleChangeByWindows:Microsoft.Xaml.Behaviors.Behavior<Window>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            this.AssociatedObject.KeyDown += AssociatedObject_KeyDown;
        }

        private void AssociatedObject_KeyDown(object sender, KeyEventArgs e)
        {
            // While Alt is down, WPF reports the key as Key.System and puts the real key in
            // SystemKey, so the real key is read from there. For example, Alt+Shift+Space yields
            // Key.Space.
            Key key = (e.Key == Key.System ? e.SystemKey : e.Key);
            // This branch and the next both mark the event handled whenever Alt and Shift are
            // held, whatever the key. The third branch needs Alt to be the only modifier, so
            // Alt+Ctrl passes through.
            if ((Keyboard.Modifiers & (ModifierKeys.Alt | ModifierKeys.Shift)) == (ModifierKeys.Alt | ModifierKeys.Shift) &&
              key == Key.Space)
            {
                e.Handled = true;
            }
            else if ((Keyboard.Modifiers & (ModifierKeys.Alt | ModifierKeys.Shift)) == (ModifierKeys.Alt | ModifierKeys.Shift))
            {
                e.Handled = true;
            }
            else if (Keyboard.Modifiers == ModifierKeys.Alt)
            {
                e.Handled = true;
            }
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            this.AssociatedObject.KeyDown -= AssociatedObject_KeyDown;
        }
    }
}
