using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace EvlaZo.Resources.Style.AnimationCtl
{
    /// <summary>
    /// Storyboard helpers that animate properties on a shared TransformGroup. Every method relies
    /// on a fixed slot order: index 0 is ScaleTransform, 1 is TranslateTransform and 2 is
    /// RotateTransform. The property paths below address those indices directly.
    /// </summary>
    public static class AnimationExtensions
    {
        #region ScaleTo
        /// <summary>
        /// 缩放元素
        /// </summary>
        /// <param name="element">绑定的依赖对象</param>
        /// <param name="scaleX">X 方向缩放系数（1.0 表示原大小）</param>
        /// <param name="scaleY">Y 方向缩放系数</param>
        /// <param name="durationSeconds">动画时长（秒）</param>
        /// <param name="autoReverse">启用反转</param>
        /// <param name="onCompleted">动画完成后回调</param>
        public static void ScaleTo(
            this FrameworkElement element,
            double scaleX,
            double scaleY,
            double durationSeconds = 0.3,
            bool autoReverse = false,
            Action onCompleted = null)
        {
            if (element == null) return;

            // If the element already has any TransformGroup, it is reused as it is. The
            // GetOrCreate helper then forces the expected transform type into its slot, which may
            // replace whatever was there before.
            var group = EnsureTransformGroup(element);
            var scale = GetOrCreateScaleTransform(group);

            var sb = new Storyboard();

            // The animation starts from the transform's current value, so a call made
            // mid-animation continues from the held value instead of snapping back. HoldEnd keeps
            // the final scale after the storyboard ends.
            var animX = new DoubleAnimation(scale.ScaleX, scaleX, TimeSpan.FromSeconds(durationSeconds))
            {
                AutoReverse = autoReverse,
                FillBehavior = FillBehavior.HoldEnd
            };
            Storyboard.SetTarget(animX, element);
            // This path reaches the transform through RenderTransform, not through the local
            // variable. It only lines up because the scale was just placed at index 0 of the group
            // that is set as RenderTransform.
            Storyboard.SetTargetProperty(animX, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[0].(ScaleTransform.ScaleX)"));

            var animY = new DoubleAnimation(scale.ScaleY, scaleY, TimeSpan.FromSeconds(durationSeconds))
            {
                AutoReverse = autoReverse,
                FillBehavior = FillBehavior.HoldEnd
            };
            Storyboard.SetTarget(animY, element);
            Storyboard.SetTargetProperty(animY, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[0].(ScaleTransform.ScaleY)"));

            sb.Children.Add(animX);
            sb.Children.Add(animY);

            if (onCompleted != null)
            {
                // The handler removes itself before invoking the callback, so the captured
                // callback runs at most once per storyboard.
                EventHandler handler = null;
                handler = (s, e) =>
                {
                    sb.Completed -= handler;
                    onCompleted();
                };
                sb.Completed += handler;
            }

            //执行动画
            sb.Begin(element);
        }

        /// <summary>
        /// 缩放元素(统一缩放)
        /// </summary>
        /// <param name="element">绑定的依赖对象</param>
        /// <param name="scale">X、Y 都缩放 scale 倍</param>
        /// <param name="durationSeconds">动画时长（秒）</param>
        /// <param name="autoReverse">启用反转</param>
        /// <param name="onCompleted">动画完成后回调</param>
        public static void ScaleTo(
            this FrameworkElement element,
            double scale,
            double durationSeconds = 0.3,
            bool autoReverse = false,
            Action onCompleted = null)
        {
            ScaleTo(element, scale, scale, durationSeconds, autoReverse, onCompleted);
        }
        #endregion

        #region MoveTo
        /// <summary>
        /// 平移元素
        /// </summary>
        /// <param name="element">要平移的元素</param>
        /// <param name="offsetX">以控件左上角为基准点，X方向上的偏移量</param>
        /// <param name="offsetY">以控件左上角为基准点，Y方向上的偏移量</param>
        /// <param name="durationSeconds">动画时长（秒）</param>
        /// <param name="autoReverse">启用反转</param>
        /// <param name="onCompleted">动画完成后回调</param>
        public static void MoveTo(
            this FrameworkElement element,
            double offsetX,
            double offsetY,
            double durationSeconds = 0.3,
            bool autoReverse = false,
            Action onCompleted = null)
        {
            if (element == null) return;

            var group = EnsureTransformGroup(element);
            var translate = GetOrCreateTranslateTransform(group);

            var sb = new Storyboard();

            // With offsetX = 40 and a current X of 10, the element slides 30 units further, ending
            // 40 units from its layout position. The offset is absolute, not relative to the call.
            var animX = new DoubleAnimation(translate.X, offsetX, TimeSpan.FromSeconds(durationSeconds))
            {
                AutoReverse = autoReverse,
                FillBehavior = FillBehavior.HoldEnd
            };
            Storyboard.SetTarget(animX, element);
            Storyboard.SetTargetProperty(animX, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[1].(TranslateTransform.X)"));

            var animY = new DoubleAnimation(translate.Y, offsetY, TimeSpan.FromSeconds(durationSeconds))
            {
                AutoReverse = autoReverse,
                FillBehavior = FillBehavior.HoldEnd
            };
            Storyboard.SetTarget(animY, element);
            Storyboard.SetTargetProperty(animY, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[1].(TranslateTransform.Y)"));

            sb.Children.Add(animX);
            sb.Children.Add(animY);

            if (onCompleted != null)
            {
                EventHandler handler = null;
                handler = (s, e) =>
                {
                    sb.Completed -= handler;
                    onCompleted();
                };
                sb.Completed += handler;
            }

            //执行动画
            sb.Begin(element);
        }
        #endregion

        #region RotateTo
        /// <summary>
        /// 旋转元素
        /// </summary>
        /// <param name="element">要旋转的元素</param>
        /// <param name="angle">旋转角度</param>
        /// <param name="durationSeconds">动画时长（秒）</param>
        /// <param name="autoReverse">反转角度</param>
        /// <param name="repeatForever">以顺时针旋转交替切换</param>
        /// <param name="onCompleted">动画完成后回调</param>
        public static void RotateTo(
            this FrameworkElement element,
            double angle,
            double durationSeconds = 1.0,
            bool autoReverse = false,
            bool repeatForever = false,
            Action onCompleted = null)
        {
            if (element == null) return;

            var group = EnsureTransformGroup(element);
            var rotate = GetOrCreateRotateTransform(group);
            // This sets the pivot at the centre even when an existing TransformGroup was reused,
            // which also changes the pivot for any scale applied afterwards.
            element.RenderTransformOrigin = new Point(0.5, 0.5); // 设置旋转中心在控件中间

            var sb = new Storyboard();

            // RepeatBehavior is Forever only when repeatForever is true; otherwise the animation
            // runs once, so the storyboard completes and onCompleted can be reached.
            var anim = new DoubleAnimation(rotate.Angle, angle, TimeSpan.FromSeconds(durationSeconds))
            {
                AutoReverse = autoReverse,
                RepeatBehavior = repeatForever ? RepeatBehavior.Forever : new RepeatBehavior(1),
                FillBehavior = repeatForever ? FillBehavior.HoldEnd : FillBehavior.HoldEnd
            };
            Storyboard.SetTarget(anim, element);
            Storyboard.SetTargetProperty(anim, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[2].(RotateTransform.Angle)"));

            sb.Children.Add(anim);

            // Skipping the handler when repeatForever is true avoids a callback that could never
            // fire.
            if (!repeatForever && onCompleted != null)
            {
                EventHandler handler = null;
                handler = (s, e) =>
                {
                    sb.Completed -= handler;
                    onCompleted();
                };
                sb.Completed += handler;
            }

            //执行动画
            sb.Begin(element);
        }
        #endregion

        #region ColorTo
        /// <summary>
        /// 逐渐修改控件的背景色
        /// </summary>
        /// <param name="control">要修改背景色的控件</param>
        /// <param name="from">初始颜色</param>
        /// <param name="to">目标颜色</param>
        /// <param name="durationSeconds">动画时长（秒）</param>
        /// <param name="autoReverse">启用反转</param>
        /// <param name="repeatForever">反转后重复</param>
        /// <param name="onCompleted">动画完成后回调</param>
        public static void AnimateBackgroundColor(
            this FrameworkElement control,
            Color from,
            Color to,
            double durationSeconds = 0.3,
            bool autoReverse = false,
            bool repeatForever = false,
            Action onCompleted = null)
        {
            if (control == null) return;

            var sb = new Storyboard();
            // The colour animation repeats forever only when repeatForever is true. It needs the
            // Background to be a SolidColorBrush that is not frozen; otherwise the property path
            // cannot be resolved or animated.
            var colorAnim = new ColorAnimation(from, to, TimeSpan.FromSeconds(durationSeconds))
            {
                AutoReverse = autoReverse,
                RepeatBehavior = repeatForever ? RepeatBehavior.Forever : new RepeatBehavior(1),
            };

            Storyboard.SetTarget(colorAnim, control);
            // The path starts at the Background property of the element's own type, so it resolves
            // on a Border, Panel or TextBlock as well as on a Control.
            var backgroundProperty = control is Border ? Border.BackgroundProperty
                : control is Panel ? Panel.BackgroundProperty
                : control is TextBlock ? TextBlock.BackgroundProperty
                : System.Windows.Controls.Control.BackgroundProperty;
            Storyboard.SetTargetProperty(colorAnim, new PropertyPath("(0).(1)", backgroundProperty, SolidColorBrush.ColorProperty));

            sb.Children.Add(colorAnim);

            if (!repeatForever && onCompleted != null)
            {
                EventHandler handler = null;
                handler = (s, e) =>
                {
                    sb.Completed -= handler;
                    onCompleted();
                };
                sb.Completed += handler;
            }

            //执行动画
            sb.Begin(control);
        }
        #endregion


        #region Helper
        /// <summary>
        /// 确保控件是否存在TransformGroup类型，为组合变换
        /// </summary>
        /// <param name="element">控件</param>
        /// <returns>TransformGroup对象</returns>
        private static TransformGroup EnsureTransformGroup(UIElement element)
        {
            if (element.RenderTransform is TransformGroup existing)
                return existing;

            var scale = new ScaleTransform(1.0, 1.0);
            var translate = new TranslateTransform(0.0, 0.0);
            var rotate = new RotateTransform(0.0);

            var group = new TransformGroup();
            group.Children.Add(scale);
            group.Children.Add(translate);
            group.Children.Add(rotate);

            element.RenderTransform = group;
            // New groups pivot at the element centre, so scaling grows and shrinks the element
            // around its middle rather than its top-left corner.
            element.RenderTransformOrigin = new Point(0.5, 0.5);

            return group;
        }

        /// <summary>
        /// 获取或创建缩放变换对象。
        /// </summary>
        /// <remarks>如果指定的变换组中不存在缩放变换，则会创建并添加一个新的 ScaleTransform 实例，
        /// 以支持后续的缩放操作。该方法保证始终返回一个可用的缩放变换对象。</remarks>
        /// <param name="group">要检查或添加缩放变换的变换组。</param>
        /// <returns>一个 ScaleTransform 对象，表示指定变换组中的缩放变换。  
        /// 如果变换组中不存在缩放变换，则返回一个新创建的 ScaleTransform 实例。</returns>
        private static ScaleTransform GetOrCreateScaleTransform(TransformGroup group)
        {
            if (group.Children.Count > 0 && group.Children[0] is ScaleTransform existing)
                return existing;

            var transform = new ScaleTransform(1.0, 1.0);
            // If the slot holds something other than a ScaleTransform, it is overwritten. With an
            // empty group it is inserted at 0 so that index 0 exists.
            if (group.Children.Count > 0)
                group.Children[0] = transform;
            else
                group.Children.Insert(0, transform);

            return transform;
        }

        /// <summary>
        /// 获取或创建 TranslateTransform 转换对象
        /// </summary>
        /// <param name="group">要检查或添加转换的变换集合</param>
        /// <returns>TranslateTransform 对象，表示指定索引位置或新建的平移转换</returns>
        private static TranslateTransform GetOrCreateTranslateTransform(TransformGroup group)
        {
            if (group.Children.Count > 1 && group.Children[1] is TranslateTransform existing)
                return existing;

            var transform = new TranslateTransform(0.0, 0.0);
            // Insert(1) needs a child at index 0, so a reused empty group gets its scale slot
            // filled first.
            if (group.Children.Count == 0)
                GetOrCreateScaleTransform(group);
            if (group.Children.Count > 1)
                group.Children[1] = transform;
            else
                group.Children.Insert(1, transform);

            return transform;
        }

        /// <summary>
        /// 获取或创建旋转变换对象。
        /// </summary>
        /// <param name="group">要检查或添加旋转变换的变换组。</param>
        /// <returns>RotateTransform 对象，表示指定索引位置或新建的旋转变换</returns>
        private static RotateTransform GetOrCreateRotateTransform(TransformGroup group)
        {
            if (group.Children.Count > 2 && group.Children[2] is RotateTransform existing)
                return existing;

            var transform = new RotateTransform(0.0);
            // Insert(2) needs at least two children already present, so a reused group with fewer
            // than two children gets its scale and translate slots filled first.
            if (group.Children.Count < 2)
            {
                GetOrCreateScaleTransform(group);
                GetOrCreateTranslateTransform(group);
            }
            if (group.Children.Count > 2)
                group.Children[2] = transform;
            else
                group.Children.Insert(2, transform);

            return transform;
        }
        #endregion
    }
}
