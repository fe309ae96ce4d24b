/*
 * Defines an attached property that carries a UserGuideDataModel; setting it on a UserGuideView
 * makes that view call Show with the model's UserUE.
 */
using System.Windows;
using EvlaZo.View.PopupView;
using EvlaZo.View.PopupView.View;

namespace EvlaZo.Attached
{
    public static class GuideViewHelper
    {
     


        /// <summary>
        /// 目标控件
        /// </summary>
        public static UserGuideDataModel GetTargetUserGuide(DependencyObject obj) => (UserGuideDataModel)obj.GetValue(TargetUserGuideProperty);
        public static void SetTargetUserGuide(DependencyObject obj, UserGuideDataModel value) => obj.SetValue(TargetUserGuideProperty, value); 

        /// <summary>
        /// 显示引导层附加属性
        /// </summary>
        public static readonly DependencyProperty TargetUserGuideProperty = DependencyProperty.RegisterAttached("TargetUserGuide", typeof(UserGuideDataModel), typeof(GuideViewHelper), new PropertyMetadata(null, OnTargetUserGuideChanged));
     
        private static void OnTargetUserGuideChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Reacts only when the target is a UserGuideView and the new value is a non-null
            // model; clearing the property to null, or attaching it to any other element, does
            // nothing.
            if (d is UserGuideView guideView && e.NewValue is UserGuideDataModel dataModel)
            {
                guideView.Show(dataModel.UserUE);
            }
        }
    }

}
