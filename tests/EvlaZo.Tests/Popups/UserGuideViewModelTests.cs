using System.Collections.Generic;
using System.Windows;
using EvlaZo.View.PopupView;
using Xunit;

namespace EvlaZo.Tests.Popups
{
    public class UserGuideViewModelTests
    {
        private static List<(FrameworkElement Target, string Content)> Steps(params string[] texts)
        {
            var list = new List<(FrameworkElement Target, string Content)>();
            foreach (var text in texts) list.Add((null, text));
            return list;
        }

        [Fact]
        public void StepsThroughTheGuideInOrder()
        {
            var vm = new UserGuideViewModel();
            vm.Refresh(Steps("build keys", "switch mode"));
            Assert.Equal("build keys", vm.TipContent);
            vm.Next();
            Assert.Equal("switch mode", vm.TipContent);
        }

        [Fact]
        public void PastTheLastStepTheTipStaysAndRefreshStartsAgain()
        {
            var vm = new UserGuideViewModel();
            vm.Refresh(Steps("only"));
            var shown = vm.CurrentGuide;
            vm.Next();
            Assert.Same(shown, vm.CurrentGuide);
            vm.Refresh(Steps("first", "second"));
            Assert.Equal("first", vm.TipContent);
        }

        [Fact]
        public void AnEmptyOrMissingGuideShowsNothing()
        {
            var vm = new UserGuideViewModel();
            vm.Refresh(null);
            Assert.Null(vm.CurrentGuide);
            Assert.Null(vm.TipContent);
        }
    }
}
