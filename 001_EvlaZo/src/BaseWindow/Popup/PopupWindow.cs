/*
 * Provides a popup window whose template supplies a title bar for dragging and a close button.
 * OnApplyTemplate finds both template parts and hooks their events. The close button first unhooks
 * them and clears command bindings through Dispose, then closes the window. The PopupStyle
 * dependency property defaults to Info and is there for templates to read.
 */
using System;
using System.Windows;
using System.Windows.Input;
using EvlaZo.ViewModel.Public;

namespace EvlaZo.BaseWindow.Popup
{
    [TemplatePart(Name = ElementTitleBar, Type = typeof(UIElement))]
    [TemplatePart(Name = ElementCloseBtn, Type = typeof(PublicButtonsControl))]
    public class PopupWindow : Window, IDisposable
    {
        #region 控件模板元素
        private const string ElementTitleBar = "PART_TitleBar";
        private const string ElementCloseBtn = "PART_CloseBtn";

        private UIElement _titleBar;
        private PublicButtonsControl _closeBtn;
        #endregion

        public static readonly DependencyProperty PopupStyleProperty;
        static PopupWindow()
        {
            PopupStyleProperty = DependencyProperty.Register("PopupStyle", typeof(PopupWindowStyle), typeof(PopupWindow), new PropertyMetadata(PopupWindowStyle.Info));
            // Points the default style key at this type, so WPF looks up a PopupWindow style in
            // the theme resources instead of the plain Window one.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PopupWindow), new FrameworkPropertyMetadata(typeof(PopupWindow)));
        }

        public PopupWindowStyle PopupStyle
        {
            get { return (PopupWindowStyle)GetValue(PopupStyleProperty); }
            set { SetValue(PopupStyleProperty, value); }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Setup title bar
            _titleBar = GetTemplateChild(ElementTitleBar) as UIElement;
            // The template has to supply PART_TitleBar, and PART_CloseBtn below. A missing part
            // leaves the field null, and the event hookup on that part throws.
            _titleBar.MouseLeftButtonDown += _titleBar_MouseLeftButtonDown;

            _closeBtn = GetTemplateChild(ElementCloseBtn) as PublicButtonsControl;
            _closeBtn.Click += _closeBtn_Click;
        }

        private void _closeBtn_Click(object sender, RoutedEventArgs e)
        {
            Dispose();
            Close();
        }

        private void _titleBar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove needs the left mouse button to be down. That holds here, because this only
            // runs from the title bar's MouseLeftButtonDown.
            DragMove();
        }

        public void Dispose()
        {
            CommandBindings.Clear();

            // Dispose can run before the template has been applied, so each part is null-checked
            // before its handler is removed.
            if (_titleBar != null)
            {
                _titleBar.MouseLeftButtonDown -= _titleBar_MouseLeftButtonDown;
            }

            if (_closeBtn != null)
            {
                _closeBtn.Click -= _closeBtn_Click;
            }
        }
    }
}
