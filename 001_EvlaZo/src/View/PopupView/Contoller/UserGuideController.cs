/*
 * Lays a no-focus overlay window exactly over a parent window and fills it with a UserGuideView
 * that receives pairs of target elements and texts. Show copies the parent's current bounds into
 * both the overlay and the guide view before showing it, and Hide hides the overlay. A left-button
 * drag on the overlay moves it with DragMove, and while the drag flag is set each LocationChanged
 * copies the overlay's position back to the parent so the two stay aligned.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using EvlaZo.View.PopupView.View;
using EvlaZo.View.SettingView;
using EvlaZo.Windows;

namespace EvlaZo.View.PopupView.Contoller
{
    public class UserGuideController
    {
        private FloatBtnWndViewModel _noFocusWndVM;
        private UserGuideView _userGuideV;
        private UserGuideViewModel _userGuideVM;
        private NoFocusWnd _noFocusWnd;
        private Window _parentWindow;

        public UserGuideController(Window window)
        {
            _parentWindow = window;
            _noFocusWnd = new NoFocusWnd(window);
            _noFocusWnd.MouseLeftButtonDown += NoFocusWnd_MouseLeftButtonDown;
            _noFocusWnd.MouseLeftButtonUp += NoFocusWnd_MouseLeftButtonUp;
            _noFocusWnd.LocationChanged += NoFocusWnd_LocationChanged;
            _noFocusWndVM = new FloatBtnWndViewModel();
            _userGuideV = new UserGuideView();
            _userGuideVM = _userGuideV.DataContext as UserGuideViewModel;
            // The guide's view model is handed the overlay, not the parent, as its window.
            _userGuideVM.PartentWindow = _noFocusWnd;
            _noFocusWndVM.ShowContent = _userGuideV;
            _noFocusWnd.DataContext = _noFocusWndVM;

            _userGuideV.PreviewMouseDown += _userGuideV_MouseDown;
        }

        private void _userGuideV_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Clicks on the guide activate the parent only when it is not already active.
            if (!_parentWindow.IsActive) _parentWindow.Activate();
        }

        public void Show(List<(FrameworkElement Target, string Content)> data)
        {
            // Bounds are copied on every call, so a parent that was moved or resized since the
            // last show is matched again; for example a parent at 200,100 sized 1024x768 puts both
            // the overlay and the guide at 200,100 with 1024x768.
            _noFocusWnd.Owner = _parentWindow;
            _noFocusWnd.Width = _parentWindow.Width;
            _noFocusWnd.Height = _parentWindow.Height;
            _noFocusWnd.Left = _parentWindow.Left;
            _noFocusWnd.Top = _parentWindow.Top;
            _userGuideV.Width = _parentWindow.Width;
            _userGuideV.Height = _parentWindow.Height;
            // Content is refreshed before Show, so the window appears with the new targets and
            // texts.
            _userGuideVM.Refresh(data);
            _noFocusWnd.Show();
        }


        private void NoFocusWnd_LocationChanged(object sender, EventArgs e)
        {
            // Only drags started on the overlay move the parent; the Left and Top assignments in
            // Show happen while the flag is false and leave the parent alone.
            if (_parentWindow != null && _isDragMove)
            {
                _parentWindow.Left = _noFocusWnd.Left;
                _parentWindow.Top = _noFocusWnd.Top;
            }
        }
        private bool _isDragMove;

        private void NoFocusWnd_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            _isDragMove = true;
            // WPF's DragMove runs a move loop that returns when the left button is released, and
            // every position change along the way raises LocationChanged.
            _noFocusWnd.DragMove();
        }
        private void NoFocusWnd_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            _isDragMove = false;
        }

        public void Hide()
        {
            _noFocusWnd?.Hide();
        }

    }
}
