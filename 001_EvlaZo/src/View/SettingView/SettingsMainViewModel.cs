/*
 * Owns the nine settings pages and acts as their single entry point. The constructor creates every
 * page view and records each one in a list. InitData, RefreshData and Dispose walk that list and
 * pass the call on to each page's DataContext. The first two run on the UI dispatcher, and only
 * pages whose DataContext implements the matching interface take part. The remaining methods reach
 * into the shortcut and right-bar pages' view models, so a caller can register hotkeys, check
 * conflicts or change toolbar buttons without holding those pages directly.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using EvlaZo.Setting.View;
using EvlaZo.View.SettingView.View;
using EvlaZo.View.SettingView.Model;
using EvlaZo.ViewModel;
using EvlaZo.Pages;
using EvlaZo.Pages.ConncetPages;
using System;
using System.Windows;

namespace EvlaZo.View.SettingView
{
    /// <summary>
    /// Implements IHandleViewModel itself, so a parent can drive the whole settings window through
    /// the same InitData and RefreshData calls a single page gets.
    /// </summary>
    public class SettingsMainViewModel : ViewModelBase, IHandleViewModel, IDisposable
    {
        #region 成员变量

        /// <summary>
        /// Each field holds one page view, and the same instance is also stored in the page list,
        /// so properties and list always refer to the same objects.
        /// </summary>
        private MirrorSettingsView _castSettingsView;
        private WindowSettingsView _windowSettingsView;
        private InputSettingsView _inputSettingsView;
        private MouseSettingsView _mouseSettingsView;
        private SavePowerSettingsView _powerSettingsView;
        private OtherSettingsView _otherSettingsView;
        private ShortcutKeySettingsView _shortcutSettingsView;
        private JavaScriptSettingsView _javaScriptSettingsView;
        private RightBarSettingsView _toolsSettingsView;

        public MirrorSettingsView CastSettingsView
        {
            get { return _castSettingsView; }
            set { _castSettingsView = value; this.OnPropertyChanged(); }
        }

        public WindowSettingsView WindowSettingsView
        {
            get { return _windowSettingsView; }
            set { _windowSettingsView = value; this.OnPropertyChanged(); }
        }

        public InputSettingsView InputSettingsView
        {
            get { return _inputSettingsView; }
            set { _inputSettingsView = value; this.OnPropertyChanged(); }
        }

        public MouseSettingsView MouseSettingsView
        {
            get { return _mouseSettingsView; }
            set { _mouseSettingsView = value; this.OnPropertyChanged(); }
        }

        public SavePowerSettingsView PowerSettingsView
        {
            get { return _powerSettingsView; }
            set { _powerSettingsView = value; this.OnPropertyChanged(); }
        }

        public OtherSettingsView OtherSettingsView
        {
            get { return _otherSettingsView; }
            set { _otherSettingsView = value; this.OnPropertyChanged(); }
        }

        public ShortcutKeySettingsView ShortcutSettingsView
        {
            get { return _shortcutSettingsView; }
            set { _shortcutSettingsView = value; this.OnPropertyChanged(); }
        }

        public JavaScriptSettingsView JavaScriptSettingsView
        {
            get { return _javaScriptSettingsView; }
            set { _javaScriptSettingsView = value; this.OnPropertyChanged(); }
        }

        public RightBarSettingsView ToolsSettingsView
        {
            get { return _toolsSettingsView; }
            set { _toolsSettingsView = value; this.OnPropertyChanged(); }
        }

        /// <summary>
        /// Starts at 1 because the backing field below is initialised to 1, and this class only
        /// exposes the value for binding.
        /// </summary>
        public int SelectedIndex
        {
            get { return _selectedIndex; }
            set { _selectedIndex = value; this.OnPropertyChanged(); }
        }

        public ConnectPagesManager ConnectPagesManager { get; set; }

        /// <summary>
        /// The order of entries is the order Init adds them, and every fan-out method visits the
        /// pages in that order.
        /// </summary>
        private List<UserControl> _settingControls = new List<UserControl>();
        private int _selectedIndex = 1;

        #endregion

        #region 初始化定义

        /// <summary>
        /// 初始化
        /// </summary>
        public SettingsMainViewModel()
        {
            // Init is public, and calling it again would add nine more views to the list, so later
            // fan-out calls would reach both sets.
            this.Init();
        }

        /// <summary>
        /// 初始化设置控件对象数据
        /// </summary>
        public void Init()
        {
            // Going through the property setter raises a change notification, so anything bound to
            // the page property sees the new view.
            this.CastSettingsView = new MirrorSettingsView();
            _settingControls.Add(this.CastSettingsView);

            this.WindowSettingsView = new WindowSettingsView();
            _settingControls.Add(this.WindowSettingsView);

            this.InputSettingsView = new InputSettingsView();
            _settingControls.Add(this.InputSettingsView);

            this.MouseSettingsView = new MouseSettingsView();
            _settingControls.Add(this.MouseSettingsView);

            this.PowerSettingsView = new SavePowerSettingsView();
            _settingControls.Add(this.PowerSettingsView);

            this.OtherSettingsView = new OtherSettingsView();
            _settingControls.Add(this.OtherSettingsView);

            this.ShortcutSettingsView = new ShortcutKeySettingsView();
            _settingControls.Add(this.ShortcutSettingsView);

            this.JavaScriptSettingsView = new JavaScriptSettingsView();
            _settingControls.Add(this.JavaScriptSettingsView);

            this.ToolsSettingsView = new RightBarSettingsView();
            _settingControls.Add(this.ToolsSettingsView);
        }

        #endregion

        #region 数据初始化和刷新

        /// <summary>
        /// 初始化数据
        /// </summary>
        /// <param name="settingsMainViewModel"></param>
        public void InitData(SettingsMainViewModel settingsMainViewModel)
        {
            // An empty list makes the call a no-op.
            if (_settingControls != null && _settingControls.Count > 0)
            {
                foreach (var item in _settingControls)
                {
                    {
                        // DataContext is read inside the dispatcher call because WPF elements may
                        // only be touched on their UI thread. Invoke is synchronous, so the pages
                        // are initialised one after another and the method returns only after the
                        // last one.
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            // Pages whose DataContext is not an IHandleViewModel are skipped
                            // without error, and each page receives this instance as its parent.
                            IHandleViewModel dataObj = item.DataContext as IHandleViewModel;
                            if (dataObj != null)
                            {
                                dataObj.InitData(this);
                            }
                        }));
                    }
                }
            }
        }

        /// <summary>
        /// 刷新数据
        /// </summary>
        /// <param name="mobileSettingsModel"></param>
        /// <param name="devViewModel"></param>
        public void RefreshData(MobileSettingsModel mobileSettingsModel, DevViewModel devViewModel = null)
        {
            // Every page receives the same model and device references, so pages that store them,
            // like the power page, share a single MobileSettingsModel object.
            if (_settingControls != null && _settingControls.Count > 0)
            {
                foreach (var item in _settingControls)
                {
                    {
                        // Dispatched and synchronous for the same reason as InitData, so refresh
                        // is safe to call from a background thread and blocks until every page has
                        // its data.
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            IHandleViewModel dataObj = item.DataContext as IHandleViewModel;
                            if (dataObj != null)
                            {
                                dataObj.RefreshData(mobileSettingsModel, devViewModel);
                            }
                        }));
                    }
                }
            }
        }

        #endregion


        #region 资源释放

        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            // Only DataContexts that implement IDisposable are disposed, while the views and the
            // list themselves are kept.
            if (_settingControls != null && _settingControls.Count > 0)
            {
                foreach (var item in _settingControls)
                {
                    if (item.DataContext is IDisposable)
                    {
                        IDisposable dataObj = item.DataContext as IDisposable;
                        dataObj.Dispose();
                    }
                }
            }

        }

        #endregion

        /// <summary>
        /// 注册或者反注册快捷键
        /// </summary>
        /// <param name="isReg"></param>
        public void RegisterShortCutKey(bool isReg)
        {
            // Without the shortcut page this does nothing.
            if (this.ShortcutSettingsView != null)
            {
                var dataObj = this.ShortcutSettingsView.DataContext as ShortcutKeySettingsViewModel;
                // Registering always pairs with leaving edit mode, and unregistering with entering
                // it, so the mode flag stays in step with whether hotkeys are active.
                if (isReg)
                {
                    dataObj.IsEditHotKeyMode = false;
                    dataObj.Register();
                }
                else
                {
                    dataObj.IsEditHotKeyMode = true;
                    dataObj.UnRegister();
                }
            }
        }

        /// <summary>
        /// 检测快捷键是否冲突
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public bool ShortCutKeyConflictCheck(string key)
        {
            // False is also returned when the shortcut page or its view model is missing, so
            // absence reads as no conflict.
            bool isConflict = false;
            if (this.ShortcutSettingsView != null)
            {
                var dataObj = this.ShortcutSettingsView.DataContext as ShortcutKeySettingsViewModel;
                if (dataObj != null)
                {
                    // The check itself belongs to the shortcut view model, which holds the current
                    // key assignments.
                    isConflict = dataObj.ShortCutKeyConflictCheck(key);
                }
            }
            return isConflict;
        }

        /// <summary>
        /// 改变右侧工具栏显示状态
        /// </summary>
        /// <param name="isVisible"></param>
        public void ChangeRightBarIconStatus(DevicesMainWindow devMainWnd,bool isVisible)
        {
            // Does nothing when the right-bar page or its RightBarSettingsViewModel is missing,
            // and otherwise passes on both the device window and the visibility flag unchanged.
            if (this.ToolsSettingsView != null)
            {
                var dataObj = this.ToolsSettingsView.DataContext as RightBarSettingsViewModel;
                if (dataObj != null)
                {
                    dataObj.ControlEnableRightBarBtn(devMainWnd,isVisible);
                }
            }
        }
    }
}
