/*
 * Backs the mouse settings page. Each bound property reads and writes either the shared global
 * settings model or the current phone's MobileSettingsModel, and the matching command applies the
 * change and saves it. Desktop settings go to the global config through SaveInGlobalFile. Phone
 * settings go to the device config named through DevViewModel and are not saved while DevViewModel
 * is null. RefreshData supplies the phone model and device view model, and InitData loads the
 * system mouse acceleration and applies the cursor style. The cursor reaches a device window only
 * once DevViewModel has one, and the phone mouse and most cursor styles are gated on membership
 * through isVipOne.
 */
namespace EvlaZo.View.SettingView;

using Newtonsoft.Json;
using System;
using System.Windows;
using System.Windows.Controls;

public class MouseSettingsViewModel : ViewModel.ViewModelBase, IHandleViewModel
{
    #region 手机相关

    /// <summary>
    /// Replaced as a whole by RefreshData; IsOpenMobileMouse and MobileMouseShowMode read and write
    /// through whichever instance is current, so they follow the phone last passed in.
    /// </summary>
    private Model.MobileSettingsModel _mobileSettingsModel = new Model.MobileSettingsModel();
    public Model.MobileSettingsModel MobileSettingsModel
    {
        get => _mobileSettingsModel;
        set
        {
            _mobileSettingsModel = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Set only by RefreshData and may be null; while it is null, device-file saves do nothing and
    /// the cursor style is not pushed to a window.
    /// </summary>
    public Pages.DevViewModel DevViewModel { get; set; }

    /// <summary>
    /// 虚拟按键设置
    /// </summary>
    public SettingsMainViewModel SettingsMainViewModel { get; set; }

    /// <summary>
    /// MouseSetVis and MouseSetLoadingVis are flipped as a pair by MobileShowMouseCommand, hiding
    /// the mobile-mouse control and showing the loading state for the length of the check.
    /// </summary>
    private Visibility _mouseSetVis = Visibility.Visible;
    public Visibility MouseSetVis
    {
        get => _mouseSetVis;
        set
        {
            _mouseSetVis = value;
            OnPropertyChanged();
        }
    }

    private Visibility _mouseSetLoadingVis = Visibility.Collapsed;
    public Visibility MouseSetLoadingVis
    {
        get => _mouseSetLoadingVis;
        set
        {
            _mouseSetLoadingVis = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// 解锁鼠标
    /// </summary>
    public bool IsUnLockMouseOnCenterOfScreen
    {
        // There is no backing field: the value lives in the shared global settings model, so the
        // setter changes memory only and the file is written by the matching command through
        // SaveInGlobalFile.
        get { return Helper.GlobalConfigHelper.Instance.SettingsModel.IsUnLockMouseOnCenterOfScreen; }
        set
        {
            Helper.GlobalConfigHelper.Instance.SettingsModel.IsUnLockMouseOnCenterOfScreen = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// 鼠标加速
    /// </summary>
    public bool IsOpenMouseAddSpeed
    {
        get { return Helper.GlobalConfigHelper.Instance.SettingsModel.IsOpenMouseAddSpeed; }
        set
        {
            Helper.GlobalConfigHelper.Instance.SettingsModel.IsOpenMouseAddSpeed = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// 鼠标启用高级平滑
    /// </summary>
    public bool IsOpenSmoothMouse
    {
        get { return Helper.GlobalConfigHelper.Instance.SettingsModel.IsOpenSmoothMouse; }
        set
        {
            Helper.GlobalConfigHelper.Instance.SettingsModel.IsOpenSmoothMouse = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// 手机快捷鼠标
    /// </summary>
    public bool IsOpenMobileMouse
    {
        // Kept on the current MobileSettingsModel, so it is saved per device by SaveInDeviceFile
        // rather than in the global file.
        get { return MobileSettingsModel.IsOpenMobileMouse; }
        set
        {
            MobileSettingsModel.IsOpenMobileMouse = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// 鼠标速度选择
    /// </summary>
    public int SelectMouseSpeedMode
    {
        get
        {
            return Helper.GlobalConfigHelper.Instance.SettingsModel.SelectMouseSpeedMode;
        }
        set
        {
            Helper.GlobalConfigHelper.Instance.SettingsModel.SelectMouseSpeedMode = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// 鼠标样式选择
    /// </summary>
    public int SelectMouseCurStyle
    {
        get
        {
            return Helper.GlobalConfigHelper.Instance.SettingsModel.SelectMouseCurStyle;
        }
        set
        {
            Helper.GlobalConfigHelper.Instance.SettingsModel.SelectMouseCurStyle = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// 手机鼠标模式
    /// </summary>
    public int MobileMouseShowMode
    {
        get { return MobileSettingsModel.MobileMouseShowMode; }
        set
        {
            MobileSettingsModel.MobileMouseShowMode = value;
            OnPropertyChanged();
        }
    }

    #endregion

    #region 命令定义

    /// <summary>
    /// Each command property builds a new RelayCommand on every read. The executors never change
    /// the bound value themselves; they apply and save whatever value the property holds when they
    /// run.
    /// </summary>
    public ViewModel.RelayCommand UnLockMouseOnCenterOfScreenCommand => new ViewModel.RelayCommand(ExecuteUnLockMouseOnCenterOfScreenCommand);
    public ViewModel.RelayCommand OpenMouseAddSpeedCommand => new ViewModel.RelayCommand(ExecuteOpenMouseAddSpeedCommand);
    public ViewModel.RelayCommand IsOpenSmoothMouseCommand => new ViewModel.RelayCommand(ExecuteIsOpenSmoothMouseCommand);
    public ViewModel.RelayCommand MouseSpeedCommand => new ViewModel.RelayCommand(ExecuteMouseSpeedCommand);
    public ViewModel.RelayCommand MouseStyleCommand => new ViewModel.RelayCommand(ExecuteMouseStyleCommand);
    /// <summary>
    /// Checks the phone-mouse choice already held in IsOpenMobileMouse, first against membership
    /// and then against the app check, and resets the flag to false when either fails.
    /// </summary>
    public ViewModel.RelayCommand MobileShowMouseCommand => new ViewModel.RelayCommand(async obj =>
    {
        // 先改变按钮样式
        MouseSetVis = Visibility.Collapsed;
        MouseSetLoadingVis = Visibility.Visible;

        // On this failure path the flag is reset and the controls restored, but nothing is saved,
        // unlike the app-check failure below, which saves false.
        if (!AppCenter.TGWebUserHandler.Instance.isVipOne())
        {
            PopupView.PopupWndManager.Instance.ShowBuyVipTip(DevViewModel.ConnectManagerWnd.SettingsManager.SettingsWnd);
            IsOpenMobileMouse = false;
            MouseSetVis = Visibility.Visible;
            MouseSetLoadingVis = Visibility.Collapsed;
            return;
        }

        // 再检查当前手机是否安装了指定APP
        // With no window yet (phone not connected) the choice is saved for the window to apply.
        var rt = DevViewModel?.DevMainWnd == null ? true : await DevViewModel.DevMainWnd.ConnectControlManager.MobileMsgController.CheckTCAPPIsInstall("com.valbetec.tcg", 5);
        // A null answer and a false answer both count as not installed.
        if (rt == null || rt == false)
        {
            DevViewModel.DevMainWnd.PopupDevWndManager.ShowNeedInsAppWnd(DevViewModel.DevMainWnd.SettingsManager.SettingsWnd);
            IsOpenMobileMouse = false;
        }
        else
        {
            // 切换桌面鼠标和手机鼠标
            if (DevViewModel != null)
            {
                // The window call is skipped when DevMainWnd is null, which is the case that
                // forced rt to true above.
                DevViewModel.DevMainWnd?.SettingsController.ChangeMobileMouseShow(false);
                // The install flag is raised once; after it is true, later successful checks skip
                // the ConnectManagerWnd call and the global save.
                if (!Helper.GlobalConfigHelper.Instance.SettingsModel.IsNeedInstallApk)
                {
                    Helper.GlobalConfigHelper.Instance.SettingsModel.IsNeedInstallApk = true;
                    DevViewModel?.ConnectManagerWnd?.SetApkInstallFlag();
                    Helper.GlobalConfigHelper.Instance.SaveByAttribute("IsNeedInstallApk", true);
                }
            }
        }
        // Runs after both branches, so a failed app check saves false and a passed one saves the
        // value the flag already had.
        SaveInDeviceFile("IsOpenMobileMouse", IsOpenMobileMouse);

        // Restores the control after either outcome of the app check.
        MouseSetVis = Visibility.Visible;
        MouseSetLoadingVis = Visibility.Collapsed;
    });

    public ViewModel.RelayCommand MobileMouseShowModeCommand => new ViewModel.RelayCommand(ExecuteMobileMouseShowModeCommand);

    #endregion

    #region 命令方法

    /// <summary>
    /// 高级平滑开关
    /// </summary>
    /// <param name="obj"></param>
    void ExecuteIsOpenSmoothMouseCommand(object obj)
    {
        SaveInGlobalFile("IsOpenSmoothMouse", IsOpenSmoothMouse);
    }

    /// <summary>
    /// 手机鼠标划入显示方式
    /// </summary>
    /// <param name="obj"></param>
    private void ExecuteMobileMouseShowModeCommand(object obj)
    {
        if (DevViewModel != null)
        {
            // Applied to the device window before saving. Without DevViewModel, SaveInDeviceFile
            // also does nothing, so the choice stays in memory only.
            DevViewModel.DevMainWnd?.SettingsController.ChangeMobileMouseMode(false);
        }
        SaveInDeviceFile("MobileMouseShowMode", MobileMouseShowMode);
    }

    /// <summary>
    /// 鼠标样式选择
    /// </summary>
    private void ExecuteMouseStyleCommand(object obj)
    {
        // Non-members have only the default (9) and crystal-purple (1) cursors: any other pick shows
        // the buy tip and goes back to the one in use, unsaved.
        if (SelectMouseCurStyle != 1 && SelectMouseCurStyle != 9 && !AppCenter.TGWebUserHandler.Instance.isVipOne())
        {
            // Reverting through the property raises change notification, so the bound selector
            // returns to the applied style, and SaveInGlobalFile is never reached. For example, a
            // non-member showing style 9 who picks 4 sees the tip and is put back on 9.
            PopupView.PopupWndManager.Instance.ShowBuyVipTip(DevViewModel?.ConnectManagerWnd?.SettingsManager.SettingsWnd);
            SelectMouseCurStyle = _shownMouseStyle;
            return;
        }
        // Applied before saving; InitMouseStyle also records the shown style that later refused
        // picks revert to.
        InitMouseStyle();
        SaveInGlobalFile("SelectMouseCurStyle", SelectMouseCurStyle);
    }

    /// <summary>
    /// 鼠标速度选择
    /// </summary>
    private void ExecuteMouseSpeedCommand(object obj)
    {
        SaveInGlobalFile("SelectMouseSpeedMode", SelectMouseSpeedMode);
    }

    /// <summary>
    /// 鼠标加速
    /// </summary>
    /// <param name="obj"></param>
    void ExecuteOpenMouseAddSpeedCommand(object obj)
    {
        // Pushes the acceleration choice to the system mouse settings before saving it;
        // InitMouseAcee does the matching read.
        Common.GlobalMouseLlistener.SetSystemParametersMouseInfo(IsOpenMouseAddSpeed);

        SaveInGlobalFile("IsOpenMouseAddSpeed", IsOpenMouseAddSpeed);
    }

    private void ExecuteUnLockMouseOnCenterOfScreenCommand(object obj)
    {
        SaveInGlobalFile("IsUnLockMouseOnCenterOfScreen", IsUnLockMouseOnCenterOfScreen);
    }
    #endregion
    #region
    /// <summary>
    /// The target config name comes from DevViewModel.MobileSettingsExModel.DevConfigName.
    /// </summary>
    private void SaveInDeviceFile(string parName, object parVal)
    {
        if (DevViewModel != null)
        {
            Helper.DevicesConfigHelper.Instance.SaveByAttribute(DevViewModel.MobileSettingsExModel?.DevConfigName, parName, parVal);
        }
    }
    private void SaveInGlobalFile(string parName, object parVal)
    {
        Helper.GlobalConfigHelper.Instance.SaveByAttribute(parName, parVal);
    }
    #endregion
    #region 内部功能方法

    /// <summary>
    /// Style applied by the last InitMouseStyle run, starting at the default 9;
    /// ExecuteMouseStyleCommand puts the selector back to it when a pick is refused.
    /// </summary>
    private int _shownMouseStyle = 9;

    /// <summary>
    /// 对鼠标样式进行设置
    /// </summary>
    public void InitMouseStyle()
    {
        // Values 1 to 8 pick a cursor pair. Both 9 and any unknown value, such as 0 or an
        // out-of-range saved number, fall back to the default pair, so the two constants are
        // always set as a matched pair. A non-member's saved paid style shows as the default but
        // stays saved for when the membership returns.
        int style = SelectMouseCurStyle;
        // For example, a non-member with saved style 3 gets 9 here, so _shownMouseStyle becomes 9
        // while SelectMouseCurStyle still reads 3. A member with a saved 12 keeps 12, reaches the
        // default branch, sees the default pair and has _shownMouseStyle set to 12.
        if (style != 1 && !AppCenter.TGWebUserHandler.Instance.isVipOne())
            style = 9;
        _shownMouseStyle = style;
        switch (style)
        {
            case 1:
                Common.Constants.CURSOR_STYLE = Common.Constants.CURSOR_STYLE_CRYSTAL_PURPLE;
                Common.Constants.CURSOR_STYLE_RIGHT_MOUSE_CLICK = Common.Constants.CURSOR_STYLE_CRYSTAL_PURPLE_RIGHT_MOUSE_CLICK;
                break;
            case 2:
                Common.Constants.CURSOR_STYLE = Common.Constants.CURSOR_STYLE_CRYSTAL_BLUE;
                Common.Constants.CURSOR_STYLE_RIGHT_MOUSE_CLICK = Common.Constants.CURSOR_STYLE_CRYSTAL_BLUE_RIGHT_MOUSE_CLICK;
                break;
            case 3:
                Common.Constants.CURSOR_STYLE = Common.Constants.CURSOR_STYLE_CRYSTAL_GOLD;
                Common.Constants.CURSOR_STYLE_RIGHT_MOUSE_CLICK = Common.Constants.CURSOR_STYLE_CRYSTAL_GOLD_RIGHT_MOUSE_CLICK;
                break;
            case 4:
                Common.Constants.CURSOR_STYLE = Common.Constants.CURSOR_STYLE_STEEL_RED;
                Common.Constants.CURSOR_STYLE_RIGHT_MOUSE_CLICK = Common.Constants.CURSOR_STYLE_STEEL_RED_RIGHT_MOUSE_CLICK;
                break;
            case 5:
                Common.Constants.CURSOR_STYLE = Common.Constants.CURSOR_STYLE_STEEL_BLUE;
                Common.Constants.CURSOR_STYLE_RIGHT_MOUSE_CLICK = Common.Constants.CURSOR_STYLE_STEEL_BLUE_RIGHT_MOUSE_CLICK;
                break;
            case 6:
                Common.Constants.CURSOR_STYLE = Common.Constants.CURSOR_STYLE_STEEL_GOLD;
                Common.Constants.CURSOR_STYLE_RIGHT_MOUSE_CLICK = Common.Constants.CURSOR_STYLE_STEEL_GOLD_RIGHT_MOUSE_CLICK;
                break;
            case 7:
                Common.Constants.CURSOR_STYLE = Common.Constants.CURSOR_STYLE_IRONWARE_SWORD;
                Common.Constants.CURSOR_STYLE_RIGHT_MOUSE_CLICK = Common.Constants.CURSOR_STYLE_IRONWARE_SWORD_RIGHT_MOUSE_CLICK;
                break;
            case 8:
                Common.Constants.CURSOR_STYLE = Common.Constants.CURSOR_STYLE_IRONWARE_STONE;
                Common.Constants.CURSOR_STYLE_RIGHT_MOUSE_CLICK = Common.Constants.CURSOR_STYLE_IRONWARE_STONE_RIGHT_MOUSE_CLICK;
                break;
            case 9:
                Common.Constants.CURSOR_STYLE = Common.Constants.CURSOR_STYLE_DEFUALT;
                Common.Constants.CURSOR_STYLE_RIGHT_MOUSE_CLICK = Common.Constants.CURSOR_STYLE_DEFUALT_RIGHT_MOUSE_CLICK;
                break;

            default:
                Common.Constants.CURSOR_STYLE = Common.Constants.CURSOR_STYLE_DEFUALT;
                Common.Constants.CURSOR_STYLE_RIGHT_MOUSE_CLICK = Common.Constants.CURSOR_STYLE_DEFUALT_RIGHT_MOUSE_CLICK;
                break;
        }

        //设置鼠标显示的样式
        if (Common.Constants.CURSOR_STYLE != null)
        {
            // The constants are set either way; with no device window yet, showing the cursor
            // needs another InitMouseStyle call once DevViewModel has one.
            DevViewModel?.DevMainWnd?.ShowMouseAndIME( Common.Constants.CURSOR_STYLE);
        }
    }

    /// <summary>
    /// 初始化鼠标波速
    /// </summary>
    public void InitMouseAcee()
    {
        // Copies the current system acceleration setting into the global model through the
        // property setter, which notifies the view but does not write the file.
        IsOpenMouseAddSpeed = Common.GlobalMouseLlistener.GetSystemParametersMouseInfo();

    }

    public void InitData(SettingsMainViewModel settingsMainViewModel)
    {
        // InitMouseStyle uses DevViewModel, so if RefreshData has not run yet the style constants
        // are set but no window shows the cursor.
        SettingsMainViewModel = settingsMainViewModel;
        InitMouseAcee();
        InitMouseStyle();
    }

    public void RefreshData(Model.MobileSettingsModel mobileSettingsModel, Pages.DevViewModel devViewModel = null)
    {
        // DevViewModel raises no change notification. Replacing MobileSettingsModel raises it for
        // that property only, and the default null for devViewModel turns device saves off.
        DevViewModel = devViewModel;
        MobileSettingsModel = mobileSettingsModel;
    }
    #endregion
}
