/*
 * A RadioButton subclass that carries images for the normal, hover, pressed, checked and unchecked
 * states, plus a type tag that defaults to IconText. The values are plain dependency properties
 * that a style or template reads. The static constructor directs the default style lookup to a
 * resource keyed by this type. Two of the registered names differ from their field names, and XAML
 * uses the registered names.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace EvlaZo.PublicComponents
{
    /// <summary>
    /// 可编辑 RadioButton 的控件
    /// </summary>
    public class PublicRadioButtonsEx : RadioButton
    {

        /// <summary>
        /// The spelling Defualt is part of the enum and must be matched in XAML. It is not the
        /// property default, which is IconText.
        /// </summary>
        public enum RadioButtonTypes
        {
            Defualt,
            Icon,
            Text,
            IconText,
        }
        /// <summary>
        /// 用来标识不同的按钮类型
        /// </summary>
        public static readonly DependencyProperty RadioButtonTypeProperty =
           DependencyProperty.Register("RadioButtonType", typeof(RadioButtonTypes), typeof(PublicRadioButtonsEx),
           new PropertyMetadata(RadioButtonTypes.IconText));

        /// <summary>
        /// 图标
        /// </summary>
        public static readonly DependencyProperty IconProperty =
          DependencyProperty.Register("Icon", typeof(ImageSource), typeof(PublicRadioButtonsEx),
          new PropertyMetadata(null));
        /// <summary>
        /// 鼠标悬空的背景图片
        /// </summary>
        public static readonly DependencyProperty MouseOverBackgroundImageProperty =
        DependencyProperty.Register("IconHover", typeof(ImageSource), typeof(PublicRadioButtonsEx),
        new PropertyMetadata());
        /// <summary>
        /// 鼠标点击的背景图片
        /// </summary>
        public static readonly DependencyProperty MousePressedBackgroundImageProperty =
       DependencyProperty.Register("IconPress", typeof(ImageSource), typeof(PublicRadioButtonsEx),
       new PropertyMetadata());
        /// <summary>
        /// 选中时的图片
        /// </summary>
        public static readonly DependencyProperty IconCheckedProperty =
         DependencyProperty.Register("IconChecked", typeof(ImageSource), typeof(PublicRadioButtonsEx),
         new PropertyMetadata(null));
        /// <summary>
        /// 未选中时的图片
        /// </summary>
        public static readonly DependencyProperty IconUnCheckedProperty =
         DependencyProperty.Register("IconUnChecked", typeof(ImageSource), typeof(PublicRadioButtonsEx),
         new PropertyMetadata(null));

        /// <summary>
        /// 不同RadioButton类型
        /// </summary>
        public RadioButtonTypes RadioButtonType
        {
            // This value defaults to IconText when nothing sets it.
            get { return (RadioButtonTypes)GetValue(RadioButtonTypeProperty); }
            set { SetValue(RadioButtonTypeProperty, value); }
        }
        /// <summary>
        /// 图标
        /// </summary>
        public ImageSource Icon
        {
            // Icon, IconChecked and IconUnChecked all register null as their default, so they stay
            // null until a style or the caller sets them.
            get { return (ImageSource)GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }

        /// <summary>
        /// 鼠标悬空的背景图片
        /// </summary>
        public ImageSource IconHover
        {
            // The field is MouseOverBackgroundImageProperty, but its registered name is
            // "IconHover", which is the name XAML, setters and bindings use. This wrapper matches
            // that registered name.
            get { return (ImageSource)GetValue(MouseOverBackgroundImageProperty); }
            set { SetValue(MouseOverBackgroundImageProperty, value); }
        }
       
        /// <summary>
        /// 鼠标点击的背景图片
        /// </summary>
        public ImageSource IconPress
        {
            // The same applies here: MousePressedBackgroundImageProperty is registered as
            // "IconPress", and that is the name to use in XAML.
            get { return (ImageSource)GetValue(MousePressedBackgroundImageProperty); }
            set { SetValue(MousePressedBackgroundImageProperty, value); }
        }

        /// <summary>
        /// 当前选中图片
        /// </summary>
        public ImageSource IconChecked
        {
            // Both checked and unchecked images are separate from Icon. Which one is drawn depends
            // on the style, not on this code.
            get { return (ImageSource)GetValue(IconCheckedProperty); }
            set { SetValue(IconCheckedProperty, value); }
        }
        /// <summary>
        /// 当前未选中图片
        /// </summary>
        public ImageSource IconUnChecked
        {
            get { return (ImageSource)GetValue(IconUnCheckedProperty); }
            set { SetValue(IconUnCheckedProperty, value); }
        }
        /// <summary>
        /// This override makes WPF look up a style keyed by PublicRadioButtonsEx instead of
        /// RadioButton's. If no such style exists, the control has no template.
        /// </summary>
        static PublicRadioButtonsEx()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PublicRadioButtonsEx), new FrameworkPropertyMetadata(typeof(PublicRadioButtonsEx)));
        }
    }
}
