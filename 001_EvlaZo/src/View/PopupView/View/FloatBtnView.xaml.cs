/*
 * Code-behind for a floating button that expands and collapses a panel of buttons. The constructor
 * builds two storyboards after InitializeComponent, so that PART_BorderBtns exists; they scale the
 * panel's ScaleTransform to 1 or to 0 over 0.3 s. A click on the strip button toggles _isShow and
 * starts the matching storyboard, and moves the scale origin first when expanding.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace EvlaZo.View.PopupView.View
{
    /// <summary>
    /// FloatBtnView.xaml 的交互逻辑
    /// </summary>
    public partial class FloatBtnView : UserControl
    {
        private Storyboard _mouseEnterSb;
        private Storyboard _mouseLeaveSb;

        /// <summary>
        /// False means the panel counts as collapsed, so the first click expands it.
        /// </summary>
        private bool _isShow = false;
        public FloatBtnView()
        {
            InitializeComponent();
            AnimateEnter();
            AnimateLeave();
        }

        #region 动画效果
        private void AnimateEnter()
        {
            _mouseEnterSb = new Storyboard();

            // Only To is set, so each animation starts from the current scale, and a click during
            // an animation reverses from where the scale is.
            DoubleAnimation enterScaleX = new DoubleAnimation()
            {
                To = 1,
                Duration = new Duration(TimeSpan.FromSeconds(0.3)),
                AutoReverse = false
            };

            DoubleAnimation enterScaleY = new DoubleAnimation()
            {
                To = 1,
                Duration = new Duration(TimeSpan.FromSeconds(0.3)),
                AutoReverse = false
            };

            Storyboard.SetTarget(enterScaleX, PART_BorderBtns);
            // The path assumes that the RenderTransform of PART_BorderBtns is a ScaleTransform.
            Storyboard.SetTargetProperty(enterScaleX, new PropertyPath("(UIElement.RenderTransform).(ScaleTransform.ScaleX)"));
            Storyboard.SetTarget(enterScaleY, PART_BorderBtns);
            Storyboard.SetTargetProperty(enterScaleY, new PropertyPath("(UIElement.RenderTransform).(ScaleTransform.ScaleY)"));

            _mouseEnterSb.Children.Add(enterScaleX);
            _mouseEnterSb.Children.Add(enterScaleY);
        }

        private void AnimateLeave()
        {
            _mouseLeaveSb = new Storyboard();

            // A scale of 0 hides the panel visually; as a render transform, it does not change the
            // layout size.
            DoubleAnimation leaveScaleX = new DoubleAnimation()
            {
                To = 0,
                Duration = new Duration(TimeSpan.FromSeconds(0.3)),
                AutoReverse = false
            };

            DoubleAnimation leaveScaleY = new DoubleAnimation()
            {
                To = 0,
                Duration = new Duration(TimeSpan.FromSeconds(0.3)),
                AutoReverse = false
            };

            Storyboard.SetTarget(leaveScaleX, PART_BorderBtns);
            Storyboard.SetTargetProperty(leaveScaleX, new PropertyPath("(UIElement.RenderTransform).(ScaleTransform.ScaleX)"));
            Storyboard.SetTarget(leaveScaleY, PART_BorderBtns);
            Storyboard.SetTargetProperty(leaveScaleY, new PropertyPath("(UIElement.RenderTransform).(ScaleTransform.ScaleY)"));

            _mouseLeaveSb.Children.Add(leaveScaleX);
            _mouseLeaveSb.Children.Add(leaveScaleY);
        }

        private void PART_StripBtn_Click(object sender, RoutedEventArgs e)
        {
            if (!_isShow)
            {
                _isShow = true;
                // The center is updated only before expanding, from the current ActualHeight, so
                // the panel grows from a point 20 units above its bottom edge.
                UpdateScaleTransformCenter();
                _mouseEnterSb.Begin();
            }
            else
            {
                _isShow = false;
                _mouseLeaveSb.Begin();
            }
        }

        private void UpdateScaleTransformCenter()
        {
            // 设置 ScaleTransform 的中心点
            if (PART_BorderBtns != null && PART_BorderBtns.RenderTransform is ScaleTransform borderScale)
            {
                // For example, an ActualHeight of 200 gives a CenterY of 180. The step is skipped
                // when the transform is not a ScaleTransform.
                borderScale.CenterY = PART_BorderBtns.ActualHeight - 20;
            }
            if (PART_StripBtn != null && PART_StripBtn.RenderTransform is ScaleTransform paiScale)
            {
                // The strip button's center is set the same way, though the storyboards here
                // animate only the panel.
                paiScale.CenterY = PART_StripBtn.ActualHeight - 20;
            }
        }
        #endregion
    }
}
