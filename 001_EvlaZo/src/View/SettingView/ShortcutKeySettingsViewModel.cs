/*
 * Backs the WPF shortcut settings page: each action's key text lives in the shared
 * GlobalConfigHelper settings model, and the properties here only read and write it there. A key
 * press in an input box comes in through one of the key-down commands. It is turned into text such
 * as "Ctrl + Alt + B", checked against the other actions in ShortCutKeyValuePairs, saved, and
 * registered as a system hotkey whose id is the action's enum value. ShortCutKeyValuePairs is the
 * shared state that the conflict checks, Register, UnRegister and Dispose all walk. InitData must
 * run before any registration, because the register and unregister calls take their window handle
 * from SettingsMainViewModel. The ban flag gates Register, and edit mode stops RegisterShortCutKey
 * from binding anything.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Windows.Input;
using Keys = System.Windows.Forms.Keys;
using EvlaZo.Common;
using EvlaZo.GameHotKey;
using EvlaZo.Helper;
using EvlaZo.ViewModel;
using EvlaZo.View.SettingView.Model;
using EvlaZo.Pages;

namespace EvlaZo.View.SettingView;

/// <summary>
/// Implements IDisposable so that Dispose can unregister the hotkeys it bound to the connect
/// manager window's handle.
/// </summary>
public class ShortcutKeySettingsViewModel : ViewModelBase, IHandleViewModel, IDisposable
{
    /// <summary>
    /// Each key-text property keeps no copy of its own: get and set go straight to the shared
    /// settings model. OnPropertyChanged(null) tells WPF bindings that every property may have
    /// changed, so all key and tip boxes re-read. Setting a property neither writes the config file
    /// nor registers a hotkey; ChangeShortCutKey and the defaults command do that.
    /// </summary>
    public string BossKey
    {
        get => GlobalConfigHelper.Instance.SettingsModel.BossKey;
        set
        {
            GlobalConfigHelper.Instance.SettingsModel.BossKey = value;
            OnPropertyChanged(null);
        }
    }

    public string LockMouseKey
    {
        get => GlobalConfigHelper.Instance.SettingsModel.LockMouseKey;
        set
        {
            GlobalConfigHelper.Instance.SettingsModel.LockMouseKey = value;
            OnPropertyChanged(null);
        }
    }

    public string LockKey
    {
        get => GlobalConfigHelper.Instance.SettingsModel.LockKey;
        set
        {
            GlobalConfigHelper.Instance.SettingsModel.LockKey = value;
            OnPropertyChanged(null);
        }
    }

    public string RecoveryKey
    {
        get => GlobalConfigHelper.Instance.SettingsModel.RecoveryKey;
        set
        {
            GlobalConfigHelper.Instance.SettingsModel.RecoveryKey = value;
            OnPropertyChanged(null);
        }
    }

    public string BackKey
    {
        get => GlobalConfigHelper.Instance.SettingsModel.BackKey;
        set
        {
            GlobalConfigHelper.Instance.SettingsModel.BackKey = value;
            OnPropertyChanged(null);
        }
    }

    public string HomeKey
    {
        get => GlobalConfigHelper.Instance.SettingsModel.HomeKey;
        set
        {
            GlobalConfigHelper.Instance.SettingsModel.HomeKey = value;
            OnPropertyChanged(null);
        }
    }

    public string RecentTaskKey
    {
        get => GlobalConfigHelper.Instance.SettingsModel.RecentTaskKey;
        set
        {
            GlobalConfigHelper.Instance.SettingsModel.RecentTaskKey = value;
            OnPropertyChanged(null);
        }
    }

    public string MouseSyncKey
    {
        get => GlobalConfigHelper.Instance.SettingsModel.MouseSyncKey;
        set
        {
            GlobalConfigHelper.Instance.SettingsModel.MouseSyncKey = value;
            OnPropertyChanged(null);
        }
    }

    public string SigmaInputKey
    {
        get => GlobalConfigHelper.Instance.SettingsModel.SigmaInputKey;
        set
        {
            GlobalConfigHelper.Instance.SettingsModel.SigmaInputKey = value;
            OnPropertyChanged(null);
        }
    }

    public string ScreenPauseKey
    {
        get => GlobalConfigHelper.Instance.SettingsModel.ScreenPauseKey;
        set
        {
            GlobalConfigHelper.Instance.SettingsModel.ScreenPauseKey = value;
            OnPropertyChanged(null);
        }
    }

    public string ScreenShotKey
    {
        get => GlobalConfigHelper.Instance.SettingsModel.ScreenShotKey;
        set
        {
            GlobalConfigHelper.Instance.SettingsModel.ScreenShotKey = value;
            OnPropertyChanged(null);
        }
    }

    public string ScreenRecordKey
    {
        get => GlobalConfigHelper.Instance.SettingsModel.ScreenRecordKey;
        set
        {
            GlobalConfigHelper.Instance.SettingsModel.ScreenRecordKey = value;
            OnPropertyChanged(null);
        }
    }

    public string ScreenFullKey
    {
        get => GlobalConfigHelper.Instance.SettingsModel.ScreenFullKey;
        set
        {
            GlobalConfigHelper.Instance.SettingsModel.ScreenFullKey = value;
            OnPropertyChanged(null);
        }
    }

    public string ScreenExitFullKey
    {
        get => GlobalConfigHelper.Instance.SettingsModel.ScreenExitFullKey;
        set
        {
            GlobalConfigHelper.Instance.SettingsModel.ScreenExitFullKey = value;
            OnPropertyChanged(null);
        }
    }

    /// <summary>
    /// The four slide keys differ from the fourteen actions above. InitShortCutKeyValuePairs does
    /// not put them into ShortCutKeyValuePairs, the defaults command does not reset them, and
    /// ChangeShortCutKey has no case that writes them.
    /// </summary>
    public string UpSlideKey
    {
        get => GlobalConfigHelper.Instance.SettingsModel.UpSlideKey;
        set
        {
            GlobalConfigHelper.Instance.SettingsModel.UpSlideKey = value;
            OnPropertyChanged(null);
        }
    }

    public string DownSlideKey
    {
        get => GlobalConfigHelper.Instance.SettingsModel.DownSlideKey;
        set
        {
            GlobalConfigHelper.Instance.SettingsModel.DownSlideKey = value;
            OnPropertyChanged(null);
        }
    }

    public string LeftSlideKey
    {
        get => GlobalConfigHelper.Instance.SettingsModel.LeftSlideKey;
        set
        {
            GlobalConfigHelper.Instance.SettingsModel.LeftSlideKey = value;
            OnPropertyChanged(null);
        }
    }

    public string RightSlideKey
    {
        get => GlobalConfigHelper.Instance.SettingsModel.RightSlideKey;
        set
        {
            GlobalConfigHelper.Instance.SettingsModel.RightSlideKey = value;
            OnPropertyChanged(null);
        }
    }

    /// <summary>
    /// While true, RegisterShortCutKey returns at once, so keys are still stored and saved but
    /// bound to nothing. The setter raises no change notification.
    /// </summary>
    public bool IsEditHotKeyMode { get; set; } = false;

    /// <summary>
    /// The setter only stores the flag in the settings model. Registering, unregistering and saving
    /// to the file happen in ExecuteBanShortCutCommand.
    /// </summary>
    public bool IsBanShortCut
    {
        get => GlobalConfigHelper.Instance.SettingsModel.IsBanShortCut;
        set
        {
            GlobalConfigHelper.Instance.SettingsModel.IsBanShortCut = value;
            OnPropertyChanged(null);
        }
    }

    /// <summary>
    /// Every tip field starts with the normal label text. CheckKeyForConflicts or a failed
    /// registration sets it to the conflict text, and a successful registration or a cleared key
    /// sets it back.
    /// </summary>
    private string _bossKeyTip = CommonHelper.GetLanguageStr("tg.setting.item.shortcut.label.1");

    public string BossKeyTip
    {
        get => _bossKeyTip;
        set { _bossKeyTip = value; OnPropertyChanged(null); }
    }

    private string _lockMouseKeyTip = CommonHelper.GetLanguageStr("tg.setting.item.shortcut.label.1");

    public string LockMouseKeyTip
    {
        get => _lockMouseKeyTip;
        set { _lockMouseKeyTip = value; OnPropertyChanged(null); }
    }

    private string _lockKeyTip = CommonHelper.GetLanguageStr("tg.setting.item.shortcut.label.1");

    public string LockKeyTip
    {
        get => _lockKeyTip;
        set { _lockKeyTip = value; OnPropertyChanged(null); }
    }

    private string _recoveryKeyTip = CommonHelper.GetLanguageStr("tg.setting.item.shortcut.label.1");

    public string RecoveryKeyTip
    {
        get => _recoveryKeyTip;
        set { _recoveryKeyTip = value; OnPropertyChanged(null); }
    }

    private string _backKeyTip = CommonHelper.GetLanguageStr("tg.setting.item.shortcut.label.1");

    public string BackKeyTip
    {
        get => _backKeyTip;
        set { _backKeyTip = value; OnPropertyChanged(null); }
    }

    private string _homeKeyTip = CommonHelper.GetLanguageStr("tg.setting.item.shortcut.label.1");

    public string HomeKeyTip
    {
        get => _homeKeyTip;
        set { _homeKeyTip = value; OnPropertyChanged(null); }
    }

    private string _recentTaskKeyTip = CommonHelper.GetLanguageStr("tg.setting.item.shortcut.label.1");

    public string RecentTaskKeyTip
    {
        get => _recentTaskKeyTip;
        set { _recentTaskKeyTip = value; OnPropertyChanged(null); }
    }

    private string _mouseSyncKeyTip = CommonHelper.GetLanguageStr("tg.setting.item.shortcut.label.1");

    public string MouseSyncKeyTip
    {
        get => _mouseSyncKeyTip;
        set { _mouseSyncKeyTip = value; OnPropertyChanged(null); }
    }

    private string _sigmaInputKeyTip = CommonHelper.GetLanguageStr("tg.setting.item.shortcut.label.1");

    public string SigmaInputKeyTip
    {
        get => _sigmaInputKeyTip;
        set { _sigmaInputKeyTip = value; OnPropertyChanged(null); }
    }

    private string _screenPauseKeyTip = CommonHelper.GetLanguageStr("tg.setting.item.shortcut.label.1");

    public string ScreenPauseKeyTip
    {
        get => _screenPauseKeyTip;
        set { _screenPauseKeyTip = value; OnPropertyChanged(null); }
    }

    private string _screenShotKeyTip = CommonHelper.GetLanguageStr("tg.setting.item.shortcut.label.1");

    public string ScreenShotKeyTip
    {
        get => _screenShotKeyTip;
        set { _screenShotKeyTip = value; OnPropertyChanged(null); }
    }

    private string _screenRecordKeyTip = CommonHelper.GetLanguageStr("tg.setting.item.shortcut.label.1");

    public string ScreenRecordKeyTip
    {
        get => _screenRecordKeyTip;
        set { _screenRecordKeyTip = value; OnPropertyChanged(null); }
    }

    private string _screenFullKeyTip = CommonHelper.GetLanguageStr("tg.setting.item.shortcut.label.1");

    public string ScreenFullKeyTip
    {
        get => _screenFullKeyTip;
        set { _screenFullKeyTip = value; OnPropertyChanged(null); }
    }

    private string _screenExitFullKeyTip = CommonHelper.GetLanguageStr("tg.setting.item.shortcut.label.1");

    public string ScreenExitFullKeyTip
    {
        get => _screenExitFullKeyTip;
        set { _screenExitFullKeyTip = value; OnPropertyChanged(null); }
    }

    /// <summary>
    /// ChangeShortCutKeyTip has no case for the four slide actions, so these tips keep their
    /// starting label.
    /// </summary>
    private string _upSlideKeyTip = CommonHelper.GetLanguageStr("tg.setting.item.shortcut.label.1");

    public string UpSlideKeyTip
    {
        get => _upSlideKeyTip;
        set { _upSlideKeyTip = value; OnPropertyChanged(null); }
    }

    private string _downSlideKeyTip = CommonHelper.GetLanguageStr("tg.setting.item.shortcut.label.1");

    public string DownSlideKeyTip
    {
        get => _downSlideKeyTip;
        set { _downSlideKeyTip = value; OnPropertyChanged(null); }
    }

    private string _leftSlideKeyTip = CommonHelper.GetLanguageStr("tg.setting.item.shortcut.label.1");

    public string LeftSlideKeyTip
    {
        get => _leftSlideKeyTip;
        set { _leftSlideKeyTip = value; OnPropertyChanged(null); }
    }

    private string _rightSlideKeyTip = CommonHelper.GetLanguageStr("tg.setting.item.shortcut.label.1");

    public string RightSlideKeyTip
    {
        get => _rightSlideKeyTip;
        set { _rightSlideKeyTip = value; OnPropertyChanged(null); }
    }

    /// <summary>
    /// Maps each action to its key text. Conflict checks compare against it, Register binds from
    /// it, and UnRegister frees its ids. An empty string means the action's key was cleared.
    /// </summary>
    public ConcurrentDictionary<ShortCutEnum, string> ShortCutKeyValuePairs { get; set; } = new ConcurrentDictionary<ShortCutEnum, string>();

    /// <summary>
    /// Set by InitData. Its ConnectPagesManager window supplies the handle that every hotkey is
    /// registered on, so it must be set before any registration.
    /// </summary>
    public SettingsMainViewModel SettingsMainViewModel
    {
        get;
        set;
    }

    /// <summary>
    /// Each read of a command property builds a new RelayCommand around the same private method.
    /// </summary>
    public RelayCommand ShortcutKeyDefualtCommand => new RelayCommand(ExecuteShortcutKeyDefualtCommand);

    public RelayCommand BanShortCutCommand => new RelayCommand(ExecuteBanShortCutCommand);

    /// <summary>
    /// Each key-down command is bound to one action's input box and forwards the key event to
    /// ExecuteKeyDownCommand with that action's enum value.
    /// </summary>
    public RelayCommand<KeyEventArgs> BossKeyDownCommand => new RelayCommand<KeyEventArgs>(ExecuteBossKeyDownCommand);

    public RelayCommand<KeyEventArgs> LockMouseKeyDownCommand => new RelayCommand<KeyEventArgs>(ExecuteLockMouseKeyDownCommand);

    public RelayCommand<KeyEventArgs> LockKeyDownCommand => new RelayCommand<KeyEventArgs>(ExecuteLockKeyDownCommand);

    public RelayCommand<KeyEventArgs> RecoveryKeyDownCommand => new RelayCommand<KeyEventArgs>(ExecuteRecoveryKeyDownCommand);

    public RelayCommand<KeyEventArgs> BackKeyDownCommand => new RelayCommand<KeyEventArgs>(ExecuteBackKeyDownCommand);

    public RelayCommand<KeyEventArgs> HomeKeyDownCommand => new RelayCommand<KeyEventArgs>(ExecuteHomeKeyDownCommand);

    public RelayCommand<KeyEventArgs> RecentTaskKeyDownCommand => new RelayCommand<KeyEventArgs>(ExecuteRecentTaskKeyDownCommand);

    public RelayCommand<KeyEventArgs> MouseSyncKeyDownCommand => new RelayCommand<KeyEventArgs>(ExecuteMouseSyncKeyDownCommand);

    public RelayCommand<KeyEventArgs> SigmaInputKeyDownCommand => new RelayCommand<KeyEventArgs>(ExecuteSigmaInputKeyDownCommand);

    public RelayCommand<KeyEventArgs> ScreenPauseKeyDownCommand => new RelayCommand<KeyEventArgs>(ExecuteScreenPauseKeyDownCommand);

    public RelayCommand<KeyEventArgs> ScreenShotKeyDownCommand => new RelayCommand<KeyEventArgs>(ExecuteScreenShotKeyDownCommand);

    public RelayCommand<KeyEventArgs> ScreenRecordKeyDownCommand => new RelayCommand<KeyEventArgs>(ExecuteScreenRecordKeyDownCommand);

    public RelayCommand<KeyEventArgs> ScreenFullKeyDownCommand => new RelayCommand<KeyEventArgs>(ExecuteScreenFullKeyDownCommand);

    public RelayCommand<KeyEventArgs> ScreenExitFullKeyDownCommand => new RelayCommand<KeyEventArgs>(ExecuteScreenExitFullKeyDownCommand);

    public RelayCommand<KeyEventArgs> UpSlideKeyDownCommand => new RelayCommand<KeyEventArgs>(ExecuteUpSlideKeyDownCommand);

    public RelayCommand<KeyEventArgs> DownSlideKeyDownCommand => new RelayCommand<KeyEventArgs>(ExecuteDownSlideKeyDownCommand);

    public RelayCommand<KeyEventArgs> LeftSlideKeyDownCommand => new RelayCommand<KeyEventArgs>(ExecuteLeftSlideKeyDownCommand);

    public RelayCommand<KeyEventArgs> RightSlideKeyDownCommand => new RelayCommand<KeyEventArgs>(ExecuteRightSlideKeyDownCommand);

    /// <summary>
    /// Each of these wrappers only chooses the enum value; all of the key handling is shared in
    /// ExecuteKeyDownCommand.
    /// </summary>
    private void ExecuteRightSlideKeyDownCommand(KeyEventArgs args)
    {
        this.ExecuteKeyDownCommand(ShortCutEnum.SHORTCUT_RIGHTSLIDE_KEY, args);
    }

    private void ExecuteLeftSlideKeyDownCommand(KeyEventArgs args)
    {
        this.ExecuteKeyDownCommand(ShortCutEnum.SHORTCUT_LEFTSLIDE_KEY, args);
    }

    private void ExecuteDownSlideKeyDownCommand(KeyEventArgs args)
    {
        this.ExecuteKeyDownCommand(ShortCutEnum.SHORTCUT_DOWNSLIDE_KEY, args);
    }

    private void ExecuteUpSlideKeyDownCommand(KeyEventArgs args)
    {
        this.ExecuteKeyDownCommand(ShortCutEnum.SHORTCUT_UPSLIDE_KEY, args);
    }

    private void ExecuteScreenExitFullKeyDownCommand(KeyEventArgs args)
    {
        this.ExecuteKeyDownCommand(ShortCutEnum.SHORTCUT_SCREENEXITFULL_KEY, args);
    }

    private void ExecuteScreenFullKeyDownCommand(KeyEventArgs args)
    {
        this.ExecuteKeyDownCommand(ShortCutEnum.SHORTCUT_SCREENFULL_KEY, args);
    }

    private void ExecuteScreenRecordKeyDownCommand(KeyEventArgs args)
    {
        this.ExecuteKeyDownCommand(ShortCutEnum.SHORTCUT_SCREENRECORD_KEY, args);
    }

    private void ExecuteScreenShotKeyDownCommand(KeyEventArgs args)
    {
        this.ExecuteKeyDownCommand(ShortCutEnum.SHORTCUT_SCREENSHOT_KEY, args);
    }

    private void ExecuteScreenPauseKeyDownCommand(KeyEventArgs args)
    {
        this.ExecuteKeyDownCommand(ShortCutEnum.SHORTCUT_SCREENPAUSE_KEY, args);
    }

    private void ExecuteSigmaInputKeyDownCommand(KeyEventArgs args)
    {
        this.ExecuteKeyDownCommand(ShortCutEnum.SHORTCUT_SIGMAINPUT_KEY, args);
    }

    private void ExecuteMouseSyncKeyDownCommand(KeyEventArgs args)
    {
        this.ExecuteKeyDownCommand(ShortCutEnum.SHORTCUT_MOUSESYNC_KEY, args);
    }

    private void ExecuteRecentTaskKeyDownCommand(KeyEventArgs args)
    {
        this.ExecuteKeyDownCommand(ShortCutEnum.SHORTCUT_RECNETTASK_KEY, args);
    }

    private void ExecuteHomeKeyDownCommand(KeyEventArgs args)
    {
        this.ExecuteKeyDownCommand(ShortCutEnum.SHORTCUT_HOME_KEY, args);
    }

    private void ExecuteBackKeyDownCommand(KeyEventArgs args)
    {
        this.ExecuteKeyDownCommand(ShortCutEnum.SHORTCUT_BACK_KEY, args);
    }

    private void ExecuteRecoveryKeyDownCommand(KeyEventArgs args)
    {
        this.ExecuteKeyDownCommand(ShortCutEnum.SHORTCUT_RECOVERY_KEY, args);
    }

    private void ExecuteLockKeyDownCommand(KeyEventArgs args)
    {
        this.ExecuteKeyDownCommand(ShortCutEnum.SHORTCUT_LOCKHOT_KEY, args);
    }

    private void ExecuteLockMouseKeyDownCommand(KeyEventArgs args)
    {
        this.ExecuteKeyDownCommand(ShortCutEnum.SHORTCUT_LOCKMOUSE_KEY, args);
    }

    private void ExecuteBossKeyDownCommand(KeyEventArgs args)
    {
        this.ExecuteKeyDownCommand(ShortCutEnum.SHORTCUT_BOSS_KEY, args);
    }

    /// <summary>
    /// Acts on the flag's value at the moment the command runs: false registers every stored key,
    /// and true unregisters every id in the map. The flag is then saved whether or not anything was
    /// registered.
    /// </summary>
    private void ExecuteBanShortCutCommand(object obj)
    {
        if (!this.IsBanShortCut)
        {
            Register();
        }
        else
        {
            UnRegister();
        }

        this.SaveInGlobalFile("IsBanShortCut", this.IsBanShortCut);
    }

    /// <summary>
    /// Restores the fixed default key text for the actions listed here and saves them, as the
    /// page's other commands save their keys.
    /// </summary>
    private void ExecuteShortcutKeyDefualtCommand(object obj)
    {
        // Only the fourteen mapped actions get defaults here; the slide keys keep whatever they
        // held. No conflict check runs on these values.
        this.BossKey = "Ctrl + Alt + B";
        this.LockMouseKey = "Ctrl + Alt + M";
        this.LockKey = "Ctrl + Alt + P";
        this.RecoveryKey = "Ctrl + F5";
        this.BackKey = "Alt + 1";
        this.HomeKey = "Alt + 2";
        this.RecentTaskKey = "Alt + 3";
        this.MouseSyncKey = "Alt + 4";
        this.SigmaInputKey = "F4";
        this.ScreenPauseKey = "F6";
        this.ScreenShotKey = "F7";
        this.ScreenRecordKey = "F8";
        this.ScreenFullKey = "F9";
        this.ScreenExitFullKey = "F10";
        // The setters above write the settings model, which Save writes whole.
        GlobalConfigHelper.Instance.Save();

        // Clear is needed because InitShortCutKeyValuePairs uses TryAdd, which would leave the old
        // texts in place for keys that already exist.
        this.ShortCutKeyValuePairs.Clear();
        this.InitShortCutKeyValuePairs();
        // RegisterShortCutKey frees each id before binding it again, so the new defaults replace
        // the old bindings. Nothing is bound while shortcuts are banned or edit mode is on.
        this.Register();
    }

    /// <summary>
    /// Builds the key text from the modifiers held and the key pressed, then either gives up
    /// (illegal key or conflict) or hands the text to ChangeShortCutKey to save and bind. The
    /// branches are tried in order: Ctrl+Alt, Ctrl only, Shift only, Alt only, bare Backspace, then
    /// everything else.
    /// </summary>
    private void ExecuteKeyDownCommand(ShortCutEnum shortCutEnum, KeyEventArgs e)
    {
        try
        {
            // When Alt is held, WPF reports Key.System and puts the real key in SystemKey, so
            // without this the Alt branches would see only Key.System.
            Key key = (e.Key == Key.System ? e.SystemKey : e.Key);
            // This test masks only the Ctrl and Alt bits, so Ctrl+Alt+Shift also lands here, and
            // the text then leaves Shift out. The later branches need an exact match of the
            // modifier set.
            if (((Keyboard.Modifiers & (ModifierKeys.Alt | ModifierKeys.Control)) == (ModifierKeys.Alt | ModifierKeys.Control)))
            {
                // Pressing a modifier itself, such as LeftCtrl while Alt is already down, is
                // rejected here. Holding the modifiers first therefore records nothing until the
                // final key comes.
                if (!this.IllegalKeyCheck(key, e))
                    return;

                // The WPF Key is turned into a Win32 virtual-key code, and KeyCodeMap gives the
                // description that follows the prefix. The same map turns it back into a key code
                // in RegisterShortCutKey.
                var keyDes = KeyCodeMap.getKey(KeyInterop.VirtualKeyFromKey(key));
                var keyStr = "Ctrl + Alt + " + keyDes;

                // On a conflict the action keeps its old text, and CheckKeyForConflicts has
                // already switched that action's tip to the conflict message.
                if (CheckKeyForConflicts(keyStr, shortCutEnum))
                    return;

                this.ChangeShortCutKey(keyStr, shortCutEnum);
            }
            else if (e.KeyboardDevice.Modifiers == ModifierKeys.Control)
            {
                if (!this.IllegalKeyCheck(key, e))
                    return;

                // Ctrl with A, V, C or Z is refused only in this Ctrl-only branch; Ctrl+Alt with
                // those keys passes.
                if (!this.IllegalKeyCtrlCheck(key, e))
                    return;

                var keyDes = KeyCodeMap.getKey(KeyInterop.VirtualKeyFromKey(key));
                var keyStr = "Ctrl + " + keyDes;

                if (CheckKeyForConflicts(keyStr, shortCutEnum))
                    return;

                this.ChangeShortCutKey(keyStr, shortCutEnum);
            }
            else if (e.KeyboardDevice.Modifiers == ModifierKeys.Shift)
            {
                // Shift is accepted with any key that IllegalKeyCheck allows. The Ctrl-only
                // blacklist does not apply here.
                if (!this.IllegalKeyCheck(key, e))
                    return;

                var keyDes = KeyCodeMap.getKey(KeyInterop.VirtualKeyFromKey(key));
                var keyStr = "Shift + " + keyDes;

                if (CheckKeyForConflicts(keyStr, shortCutEnum))
                    return;

                this.ChangeShortCutKey(keyStr, shortCutEnum);
            }
            else if (e.KeyboardDevice.Modifiers == ModifierKeys.Alt)
            {
                if (!this.IllegalKeyCheck(key, e))
                    return;

                var keyDes = KeyCodeMap.getKey(KeyInterop.VirtualKeyFromKey(key));
                var keyStr = "Alt + " + keyDes;

                if (CheckKeyForConflicts(keyStr, shortCutEnum))
                    return;

                this.ChangeShortCutKey(keyStr, shortCutEnum);
            }
            else if (e.Key == Key.Back)
            {
                // Only a bare Backspace clears a key, because Backspace with any modifier is
                // refused by IllegalKeyCheck. isDel makes ChangeShortCutKey unbind the id instead
                // of registering an empty text.
                this.ChangeShortCutKey(String.Empty, shortCutEnum, true);
            }
            else
            {
                // Any other modifier set, such as Ctrl+Shift, also ends here, so only the key name
                // is recorded. Without modifiers, only F1 to F12 and Escape are accepted.
                if (!this.IllegalKeyCheck(key, e))
                    return;

                if (!this.LegitimateKeySingleCheck(key, e))
                    return;

                var keyStr = KeyCodeMap.getKey(KeyInterop.VirtualKeyFromKey(key));
                // A null description from KeyCodeMap is stored as an empty string.
                var keyStrTmp = keyStr ?? "";

                // An empty candidate equals any other action whose key was cleared, so it is
                // reported as a conflict.
                if (CheckKeyForConflicts(keyStrTmp, shortCutEnum))
                    return;

                this.ChangeShortCutKey(keyStrTmp, shortCutEnum);
            }
        }
        catch (Exception)
        {
            throw;
        }
    }

    /// <summary>
    /// 通用参数按键校验,参数，win,alt
    /// </summary>
    /// <param name="key"></param>
    /// <param name="e"></param>
    /// <returns></returns>
    private bool IllegalKeyCheck(Key key, KeyEventArgs e)
    {
        // Both branches set Handled, so the pressed key is never passed on to the input box,
        // whether or not it is accepted. Refused keys are the modifiers themselves, the lock keys,
        // Tab, Apps, Print Screen, Pause and the navigation and editing keys.
        if (key == Key.LeftAlt || key == Key.LeftCtrl || key == Key.LeftShift || key == Key.LWin || key == Key.RightAlt || key == Key.RightCtrl
            || key == Key.RightShift || key == Key.RWin || key == Key.Tab || key == Key.Capital || key == Key.NumLock || key == Key.Scroll || key == Key.Snapshot
            || key == Key.Pause || key == Key.Insert || key == Key.Home || key == Key.Prior || key == Key.Delete || key == Key.End
            || key == Key.Next || key == Key.Back || key == Key.Apps
        )
        {
            e.Handled = true;
            return false;
        }
        else
        {
            e.Handled = true;
            return true;
        }
    }

    /// <summary>
    /// 非法组合键校验，目前校验：ctrl + A,ctrl + V,ctrl + C,ctrl + Z
    /// </summary>
    /// <param name="key"></param>
    /// <param name="e"></param>
    /// <returns></returns>
    private bool IllegalKeyCtrlCheck(Key key, KeyEventArgs e)
    {
        // Called only from the Ctrl-only branch of ExecuteKeyDownCommand.
        if (key == Key.A || key == Key.V || key == Key.C || key == Key.Z)
        {
            e.Handled = true;
            return false;
        }
        else
        {
            e.Handled = true;
            return true;
        }
    }

    /// <summary>
    /// 非法单键校验
    /// </summary>
    /// <param name="key"></param>
    /// <param name="e"></param>
    /// <returns></returns>
    private bool LegitimateKeySingleCheck(Key key, KeyEventArgs e)
    {
        // The range test works because F1 to F12 are consecutive values in the WPF Key enum.
        if ((key >= Key.F1 && key <= Key.F12) || key == Key.Escape)
        {
            e.Handled = true;
            return true;
        }
        else
        {
            e.Handled = true;
            return false;
        }
    }

    /// <summary>
    /// 更改快捷键
    /// </summary>
    /// <param name="keys"></param>
    /// <param name="shortCutEnum"></param>
    /// <param name="isDel">是否清除快捷键操作</param>
    private void ChangeShortCutKey(String keys, ShortCutEnum shortCutEnum, bool isDel = false)
    {
        // First the property is set and the setting saved under a name equal to the property's
        // name. Then the hotkey is bound or, for a cleared key, unbound, and last the map entry is
        // updated.
        switch (shortCutEnum)
        {
            case ShortCutEnum.SHORTCUT_BOSS_KEY:
                this.BossKey = keys;
                this.SaveInGlobalFile("BossKey", this.BossKey);
                break;

            case ShortCutEnum.SHORTCUT_LOCKMOUSE_KEY:
                this.LockMouseKey = keys;
                this.SaveInGlobalFile("LockMouseKey", this.LockMouseKey);
                break;

            case ShortCutEnum.SHORTCUT_RECOVERY_KEY:
                this.RecoveryKey = keys;
                this.SaveInGlobalFile("RecoveryKey", this.RecoveryKey);
                break;

            case ShortCutEnum.SHORTCUT_SIGMAINPUT_KEY:
                this.SigmaInputKey = keys;
                this.SaveInGlobalFile("SigmaInputKey", this.SigmaInputKey);
                break;

            case ShortCutEnum.SHORTCUT_SCREENPAUSE_KEY:
                this.ScreenPauseKey = keys;
                this.SaveInGlobalFile("ScreenPauseKey", this.ScreenPauseKey);
                break;

            case ShortCutEnum.SHORTCUT_SCREENSHOT_KEY:
                this.ScreenShotKey = keys;
                this.SaveInGlobalFile("ScreenShotKey", this.ScreenShotKey);
                break;

            case ShortCutEnum.SHORTCUT_SCREENRECORD_KEY:
                this.ScreenRecordKey = keys;
                this.SaveInGlobalFile("ScreenRecordKey", this.ScreenRecordKey);
                break;

            case ShortCutEnum.SHORTCUT_SCREENFULL_KEY:
                this.ScreenFullKey = keys;
                this.SaveInGlobalFile("ScreenFullKey", this.ScreenFullKey);
                break;

            case ShortCutEnum.SHORTCUT_LOCKHOT_KEY:
                this.LockKey = keys;
                this.SaveInGlobalFile("LockKey", this.LockKey);
                break;

            case ShortCutEnum.SHORTCUT_BACK_KEY:
                this.BackKey = keys;
                this.SaveInGlobalFile("BackKey", this.BackKey);
                break;

            case ShortCutEnum.SHORTCUT_HOME_KEY:
                this.HomeKey = keys;
                this.SaveInGlobalFile("HomeKey", this.HomeKey);
                break;

            case ShortCutEnum.SHORTCUT_RECNETTASK_KEY:
                this.RecentTaskKey = keys;
                this.SaveInGlobalFile("RecentTaskKey", this.RecentTaskKey);
                break;

            case ShortCutEnum.SHORTCUT_SCREENEXITFULL_KEY:
                this.ScreenExitFullKey = keys;
                this.SaveInGlobalFile("ScreenExitFullKey", this.ScreenExitFullKey);
                break;

            case ShortCutEnum.SHORTCUT_MOUSESYNC_KEY:
                this.MouseSyncKey = keys;
                this.SaveInGlobalFile("MouseSyncKey", this.MouseSyncKey);
                break;

            // Other enum values, such as the four slide actions, change no property or saved
            // setting here; only the binding step and the map update below apply to them.
            default:
                break;
        }

        // An empty text is never passed on to registration: clearing unbinds the id and resets the
        // tip to the normal label.
        if (isDel)
        {
            UnRegister(shortCutEnum);
        }
        else
        {
            this.RegisterShortCutKey(shortCutEnum, keys);
        }

        // After a conflict check passed with a non-empty map, the entry already holds this text.
        // For a cleared key this is the only place the map changes.
        this.ShortCutKeyValuePairs[shortCutEnum] = keys;
    }

    /// <summary>
    /// Sets the tooltip text shown next to one action's input box. Actions without a case keep
    /// their current tip.
    /// </summary>
    private void ChangeShortCutKeyTip(ShortCutEnum shortCutEnum, String toolTip)
    {
        switch (shortCutEnum)
        {
            case ShortCutEnum.SHORTCUT_BOSS_KEY:
                this.BossKeyTip = toolTip;
                break;

            case ShortCutEnum.SHORTCUT_LOCKMOUSE_KEY:
                this.LockMouseKeyTip = toolTip;
                break;

            case ShortCutEnum.SHORTCUT_RECOVERY_KEY:
                this.RecoveryKeyTip = toolTip;
                break;

            case ShortCutEnum.SHORTCUT_SIGMAINPUT_KEY:
                this.SigmaInputKeyTip = toolTip;
                break;

            case ShortCutEnum.SHORTCUT_SCREENPAUSE_KEY:
                this.ScreenPauseKeyTip = toolTip;
                break;

            case ShortCutEnum.SHORTCUT_SCREENSHOT_KEY:
                this.ScreenShotKeyTip = toolTip;
                break;

            case ShortCutEnum.SHORTCUT_SCREENRECORD_KEY:
                this.ScreenRecordKeyTip = toolTip;
                break;

            case ShortCutEnum.SHORTCUT_SCREENFULL_KEY:
                this.ScreenFullKeyTip = toolTip;
                break;

            case ShortCutEnum.SHORTCUT_LOCKHOT_KEY:
                this.LockKeyTip = toolTip;
                break;

            case ShortCutEnum.SHORTCUT_BACK_KEY:
                this.BackKeyTip = toolTip;
                break;

            case ShortCutEnum.SHORTCUT_HOME_KEY:
                this.HomeKeyTip = toolTip;
                break;

            case ShortCutEnum.SHORTCUT_RECNETTASK_KEY:
                this.RecentTaskKeyTip = toolTip;
                break;

            case ShortCutEnum.SHORTCUT_SCREENEXITFULL_KEY:
                this.ScreenExitFullKeyTip = toolTip;
                break;

            case ShortCutEnum.SHORTCUT_MOUSESYNC_KEY:
                this.MouseSyncKeyTip = toolTip;
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Returns true when another action already holds the same text, after trimming both sides and
    /// ignoring case, and then sets this action's tip to the conflict message. For example " ctrl +
    /// alt + b" conflicts with a stored "Ctrl + Alt + B". The action's own entry is skipped, so
    /// pressing its current key again does not count.
    /// </summary>
    private bool CheckKeyForConflicts(String keys, ShortCutEnum shortCutEnum)
    {
        if (this.ShortCutKeyValuePairs != null && this.ShortCutKeyValuePairs.Count > 0)
        {
            foreach (var item in this.ShortCutKeyValuePairs)
            {
                ShortCutEnum key = item.Key;
                String value = item.Value.Trim();
                if (key != shortCutEnum)
                {
                    if (keys.Trim().Equals(value, StringComparison.OrdinalIgnoreCase))
                    {
                        ChangeShortCutKeyTip(shortCutEnum, CommonHelper.GetLanguageStr("tg.setting.item.shortcut.conflict"));
                        return true;
                    }
                }
            }

            // With no conflict, the map entry is written here, before ChangeShortCutKey runs. An
            // empty map skips the loop and this write, and never reports a conflict.
            this.ShortCutKeyValuePairs[shortCutEnum] = keys;
        }

        return false;
    }

    /// <summary>
    /// Binds every stored key, unless shortcuts are banned or the map is empty. It returns true
    /// only when it went through the map. Cleared entries are skipped inside RegisterShortCutKey.
    /// </summary>
    public bool Register()
    {
        if (!this.IsBanShortCut)
        {
            if (this.ShortCutKeyValuePairs != null && this.ShortCutKeyValuePairs.Count > 0)
            {
                foreach (var item in this.ShortCutKeyValuePairs)
                {
                    ShortCutEnum key = item.Key;
                    String keys = item.Value;
                    this.RegisterShortCutKey(key, keys);
                }

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Frees every id in the map whatever the ban flag says; it does not change the tips. It reads
    /// the handle before the loop, so it needs SettingsMainViewModel from InitData whenever the map
    /// has entries.
    /// </summary>
    public void UnRegister()
    {
        if (this.ShortCutKeyValuePairs != null && this.ShortCutKeyValuePairs.Count > 0)
        {
            var handle = SettingsMainViewModel.ConnectPagesManager.ConnectManagerWnd.Handle;
            foreach (var item in this.ShortCutKeyValuePairs)
            {
                ShortCutEnum key = item.Key;
                HotKeysHelper.UnregisterHotKey(handle, (int)key);
            }
        }
    }

    /// <summary>
    /// Frees one action's id and puts its tip back to the normal label; the stored text is left
    /// alone.
    /// </summary>
    public void UnRegister(ShortCutEnum type)
    {
        var handle = SettingsMainViewModel.ConnectPagesManager.ConnectManagerWnd.Handle;
        HotKeysHelper.UnregisterHotKey(handle, (int)type);
        ChangeShortCutKeyTip(type, CommonHelper.GetLanguageStr("tg.setting.item.shortcut.label.1"));
    }

    /// <summary>
    /// Parses the key text into modifiers and a key, then binds it on the connect manager window
    /// under the action's enum value. It does not look at IsBanShortCut; only Register does.
    /// </summary>
    private void RegisterShortCutKey(ShortCutEnum shortCutEnum, String keys)
    {
        if (this.IsEditHotKeyMode)
            return;

        // An empty text returns without touching any existing binding for this id.
        if (!String.IsNullOrEmpty(keys))
        {
            HotKeysHelper.KeyModifiers modifiers = HotKeysHelper.KeyModifiers.None;
            String keyDesc = keys.Trim();
            // Example: "Ctrl + Alt + B" splits on '+' into "Ctrl ", " Alt " and " B", which is
            // three parts, so the modifiers are Control | Alt and the key is "B". A single key
            // such as "F9" has no '+', so it gets no modifier.
            if (keyDesc.Contains("+"))
            {
                var arr = keyDesc.Trim().Split('+');
                if (arr.Length == 2)
                {
                    // Any first part that is neither "Ctrl" nor "Shift" is read as Alt.
                    modifiers = arr[0].Trim().Equals("Ctrl", StringComparison.OrdinalIgnoreCase) ? HotKeysHelper.KeyModifiers.Control : arr[0].Trim().Equals("Shift", StringComparison.OrdinalIgnoreCase) ? HotKeysHelper.KeyModifiers.Shift : HotKeysHelper.KeyModifiers.Alt;
                    keyDesc = arr[1].Trim();
                }
                else if (arr.Length == 3)
                {
                    // The two parts are combined as flags, so "Ctrl + Alt" and "Alt + Ctrl" give
                    // the same value. Text with more than three parts keeps the whole string as
                    // the key description.
                    var firstModifier = arr[0].Trim().Equals("Ctrl", StringComparison.OrdinalIgnoreCase) ? HotKeysHelper.KeyModifiers.Control : arr[0].Trim().Equals("Shift", StringComparison.OrdinalIgnoreCase) ? HotKeysHelper.KeyModifiers.Shift : HotKeysHelper.KeyModifiers.Alt;
                    var secondModifier = arr[1].Trim().Equals("Ctrl", StringComparison.OrdinalIgnoreCase) ? HotKeysHelper.KeyModifiers.Control : arr[1].Trim().Equals("Shift", StringComparison.OrdinalIgnoreCase) ? HotKeysHelper.KeyModifiers.Shift : HotKeysHelper.KeyModifiers.Alt;
                    modifiers = firstModifier | secondModifier;
                    keyDesc = arr[2].Trim();
                }
            }

            // KeyCodeMap gives the numeric key code for the description, and it is cast to the
            // Windows Forms Keys value that HotKeysHelper takes.
            Keys key = (Keys)KeyCodeMap.getKeyCode(keyDesc);

            var handle = SettingsMainViewModel.ConnectPagesManager.ConnectManagerWnd.Handle;
            // Unregistering first lets a changed key replace the action's previous binding under
            // the same id.
            HotKeysHelper.UnregisterHotKey(handle, (int)shortCutEnum);
            var result = HotKeysHelper.RegisterHotKey(handle, (int)shortCutEnum, modifiers, key);
            // The tip shows whether this registration succeeded. If registration fails, for
            // example because the combination is already taken, the conflict message is shown.
            if (result)
            {
                ChangeShortCutKeyTip(shortCutEnum, CommonHelper.GetLanguageStr("tg.setting.item.shortcut.label.1"));
            }
            else
            {
                ChangeShortCutKeyTip(shortCutEnum, CommonHelper.GetLanguageStr("tg.setting.item.shortcut.conflict"));
            }
        }
    }

    /// <summary>
    /// Fills the map from the current property values for the fourteen mapped actions. TryAdd
    /// leaves any existing entry unchanged, which is why the defaults command clears the map first.
    /// </summary>
    private void InitShortCutKeyValuePairs()
    {
        this.ShortCutKeyValuePairs.TryAdd(ShortCutEnum.SHORTCUT_BOSS_KEY, this.BossKey);
        this.ShortCutKeyValuePairs.TryAdd(ShortCutEnum.SHORTCUT_LOCKMOUSE_KEY, this.LockMouseKey);
        this.ShortCutKeyValuePairs.TryAdd(ShortCutEnum.SHORTCUT_RECOVERY_KEY, this.RecoveryKey);
        this.ShortCutKeyValuePairs.TryAdd(ShortCutEnum.SHORTCUT_SIGMAINPUT_KEY, this.SigmaInputKey);
        this.ShortCutKeyValuePairs.TryAdd(ShortCutEnum.SHORTCUT_SCREENPAUSE_KEY, this.ScreenPauseKey);
        this.ShortCutKeyValuePairs.TryAdd(ShortCutEnum.SHORTCUT_SCREENSHOT_KEY, this.ScreenShotKey);
        this.ShortCutKeyValuePairs.TryAdd(ShortCutEnum.SHORTCUT_SCREENRECORD_KEY, this.ScreenRecordKey);
        this.ShortCutKeyValuePairs.TryAdd(ShortCutEnum.SHORTCUT_SCREENFULL_KEY, this.ScreenFullKey);
        this.ShortCutKeyValuePairs.TryAdd(ShortCutEnum.SHORTCUT_LOCKHOT_KEY, this.LockKey);
        this.ShortCutKeyValuePairs.TryAdd(ShortCutEnum.SHORTCUT_BACK_KEY, this.BackKey);
        this.ShortCutKeyValuePairs.TryAdd(ShortCutEnum.SHORTCUT_HOME_KEY, this.HomeKey);
        this.ShortCutKeyValuePairs.TryAdd(ShortCutEnum.SHORTCUT_RECNETTASK_KEY, this.RecentTaskKey);
        this.ShortCutKeyValuePairs.TryAdd(ShortCutEnum.SHORTCUT_SCREENEXITFULL_KEY, this.ScreenExitFullKey);
        this.ShortCutKeyValuePairs.TryAdd(ShortCutEnum.SHORTCUT_MOUSESYNC_KEY, this.MouseSyncKey);
    }

    /// <summary>
    /// Returns true only while shortcuts are in use (not banned, so registered) and the exact
    /// text, compared with case and spacing, is one of the stored values. While shortcuts are
    /// banned none is registered, so nothing conflicts.
    /// </summary>
    public bool ShortCutKeyConflictCheck(string key)
    {
        if (!this.IsBanShortCut)
        {
            // Values.Contains compares exactly, unlike CheckKeyForConflicts, which trims and
            // ignores case.
            return this.ShortCutKeyValuePairs.Values.Contains(key);
        }
        return false;
    }

    /// <summary>
    /// 调用Helper将属性设置保存到全局配置中
    /// </summary>
    /// <param name="parName">属性名</param>
    /// <param name="parVal">属性值</param>
    private void SaveInGlobalFile(String parName, Object parVal)
    {
        // Both ChangeShortCutKey and the ban command save through this helper; the defaults
        // command saves the whole model with Save instead.
        GlobalConfigHelper.Instance.SaveByAttribute(parName, parVal);
    }

    /// <summary>
    /// The order matters: the handle source must be set before Register, and the map must be filled
    /// first, or Register finds it empty and binds nothing.
    /// </summary>
    public void InitData(SettingsMainViewModel settingsMainViewModel)
    {
        this.SettingsMainViewModel = settingsMainViewModel;
        this.InitShortCutKeyValuePairs();
        Register();
    }

    public void RefreshData(MobileSettingsModel mobileSettingsModel, DevViewModel devViewModel = null)
    {

    }

    /// <summary>
    /// Frees every hotkey id in the map from the window handle; no tips or settings are changed.
    /// </summary>
    public void Dispose()
    {
        UnRegister();
    }
}
