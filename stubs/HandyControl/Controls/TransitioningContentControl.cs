// Stand-in for HandyControl, written from the program's uses: a content control whose content
// fades in when it is shown and whenever the content changes.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace HandyControl.Controls
{
    public class TransitioningContentControl : ContentControl
    {
        public TransitioningContentControl()
        {
            Loaded += (s, e) => FadeIn();
        }

        protected override void OnContentChanged(object oldContent, object newContent)
        {
            base.OnContentChanged(oldContent, newContent);
            if (IsLoaded) FadeIn();
        }

        private void FadeIn()
        {
            BeginAnimation(OpacityProperty, new DoubleAnimation(0, 1, TimeSpan.FromMilliseconds(300)));
        }
    }
}
