/*
 * Pins the app-detail view of a device to one package while the hotkey lock is on, and otherwise
 * lets it follow the device's current app. initGamehotkeyLockStateAndApp loads the lock flag and
 * the locked package and app name from the main window's MobileSettingValue. setGameHotkeyLocked
 * and UnLock change these values and write them back, keeping the fields and the saved settings in
 * step. getLockedAppObject tells callers which app to show, and doHandlerForGameHotkeyLockState
 * keeps the side-menu lock icon matched to the flag. Each change made through setGameHotkeyLocked
 * shows a short GameKeysLockSuccess popup, and gamekeyLockedSuccess holds at most one such popup
 * at a time.
 */
namespace EvlaZo.GameHotKey.Lock
{
    //app详情中键的相关大部分操作处理类()

    using EvlaZo.Common;
    using EvlaZo.GameHotKey.Model;
    using EvlaZo.GameHotKey.Update;
    using EvlaZo.Helper;
    using EvlaZo.Setting;
    using EvlaZo.ViewModel;
    using System;
    using System.IO;
    using System.Windows;

    /// <summary>
    /// Every operation reads the current app, the settings and the icon state through the
    /// DevicesMainWindow given to the constructor, so that window must be set before any method
    /// other than the null-conditional logging runs.
    /// </summary>
    public class GameKeysLock
    {
        //是否锁了app详情里的key
        public bool IsGameHotkeyLocked
        {
            get
            {
                return isGameHotkeyLocked;
            }
            set
            {
                isGameHotkeyLocked = value;
            }
        }

        //已经锁定的app的包名
        private String gameHotkeyLockedPackName;

        //已经锁定的app的应用名称
        private String gameHotkeyLockedAppName;

        //锁定成功后的提示窗口
        private GameKeysLockSuccess gamekeyLockedSuccess;

        //控制窗口
        private DevicesMainWindow mainForm = null;

        /// <summary>
        /// Backing field for IsGameHotkeyLocked; it starts unlocked until
        /// initGamehotkeyLockStateAndApp loads the saved state.
        /// </summary>
        private bool isGameHotkeyLocked = false;

        //构造函数初始化
        public GameKeysLock(DevicesMainWindow mainForm)
        {
            this.mainForm = mainForm;
        }

        //窗口打开初始化锁键状态，锁定的应用名称和锁定的包名
        public void initGamehotkeyLockStateAndApp()
        {
            //初始化锁键状态
            IsGameHotkeyLocked = mainForm.MobileSettingValue.getGameHotkeyLockState();
            // Restores the package and name saved by the last lock, so a reopened window pins the
            // same app; after an unlock both were saved as empty strings.
            gameHotkeyLockedPackName = mainForm.MobileSettingValue.getSettingValue(SettingConstant.HOTKEY_LOCK_CURRENT_APP_PACK);
            gameHotkeyLockedAppName = mainForm.MobileSettingValue.getSettingValue(SettingConstant.HOTKEY_LOCK_CURRENT_APP_NAME);
            Log.UserInfo(mainForm?.DevViewModel?.DevModel?.DevSerial, GetType().Name, Constants.EMPTY_STRING,
                "KeyLock - state={"+ IsGameHotkeyLocked.ToString() + "}, name={"+ gameHotkeyLockedAppName + "}, pack={" + gameHotkeyLockedPackName + "}.");
        }

        //设置锁定状态
        public void setGameHotkeyLocked(bool isLocked)
        {
            // The steps run in a fixed order: hide the old popup, refuse when there is no current
            // app or, when locking, no usable hotkeys, then set the flag, update the icon, save or
            // clear the locked app, and finally save the flag. Either refusal returns before any
            // state or setting changes.
            Log.UserInfo(mainForm?.DevViewModel?.DevModel?.DevSerial, GetType().Name, Constants.EMPTY_STRING,
                "setkeylock - newstate={" + isLocked.ToString() + "}, state={" + IsGameHotkeyLocked.ToString() + "}, name={" + gameHotkeyLockedAppName + "}, pack={" + gameHotkeyLockedPackName + "}.");
            //先关掉掉之前锁定成功窗口
            hideGamekeyLockedSuccess();

            //如果app详情为空
            if (mainForm.getGameControlMode().getCurrentAppObject() == null)
            {
                // With no current app a warning popup is shown instead: the warn image replaces
                // the success image, and the text comes from the no-app language key.
                gamekeyLockedSuccess = new GameKeysLockSuccess(mainForm, null);
                gamekeyLockedSuccess.flagImage.Visibility = Visibility.Hidden;
                gamekeyLockedSuccess.flagImageWarn.Visibility = Visibility.Visible;
                gamekeyLockedSuccess.ShowWnd(CommonHelper.GetLanguageStr("tg.setting.item.shortcut.shotkey.lock.noapp.tip"));
                return;
            }

            //应用详情有内容,执行更新锁定的应用操作
            if (isLocked)
            {
                //先判断当前app是否有快捷键文件或快捷键模式是否专属匹配，如果没有快捷键或未匹配快捷键则终止锁定
                using (GameHotkeyValue gamehotkey = new GameHotkeyValue(mainForm, mainForm.getGameControlMode().getCurrentAppObject().getPackName(), false))
                {
                    //如果当前app(锁定的)没有快捷键文件，或是is专属模式(且没有获取到对应的快捷键文件时)，则不允许开启锁键
                    if (!HaveLocalHotkeyFilesExists()
                        || (mainForm.MobileSettingValue.isOnKeyAutoMode() && (gamehotkey == null || !gamehotkey.isValid())))
                    {
                        // Reached when no file in the official keys folder names the current
                        // package, or when isOnKeyAutoMode is on and the package's GameHotkeyValue
                        // is not valid; the GameHotkeyValue is disposed when the using block ends.
                        gamekeyLockedSuccess = new GameKeysLockSuccess(mainForm, null);
                        gamekeyLockedSuccess.flagImage.Visibility = Visibility.Hidden;
                        gamekeyLockedSuccess.flagImageWarn.Visibility = Visibility.Visible;
                        gamekeyLockedSuccess.ShowWarningNoKeysWnd(CommonHelper.GetLanguageStr("tg.setting.item.shortcut.shotkey.lock.nokeys.tip"));
                        return;
                    }
                }
            }

            //存到当前的状态
            IsGameHotkeyLocked = isLocked;

            //-- 1 、如果锁键 -- 更新内存保存的状态，
            //-- 1.1 ,右侧菜单栏修改锁键样式状态需要判断当前右菜单栏是否显示，一般是看有没有链接设备，这个是修改右菜单的锁键图标
            doHandlerForGameHotkeyLockState();

            // The flag was already set above, so doHandlerForGameHotkeyLockState has already shown
            // the new icon by the time this branch runs.
            if (isLocked)
            {
                //锁定时保存锁定应用的包名和app名称
                if (mainForm.getGameControlMode() != null)
                {
                    // Pins the package that is current at the moment of locking;
                    // getLockedAppObject keeps returning it until an unlock clears it.
                    String packName = mainForm.getGameControlMode().getCurrentAppObject().getPackName();
                    // getAppName as shown returns an empty string, so the saved name is empty and
                    // GameKeysLockSuccess.ShowWnd(true) picks the lock tip that has no app name.
                    String appName = getAppName(packName);
                    gameHotkeyLockedAppName = appName;
                    gameHotkeyLockedPackName = packName;

                    // Both values are saved so that initGamehotkeyLockStateAndApp can restore the
                    // pinned app the next time the window opens.
                    mainForm.MobileSettingValue.saveSettingValue(SettingConstant.HOTKEY_LOCK_CURRENT_APP_NAME, gameHotkeyLockedAppName);
                    mainForm.MobileSettingValue.saveSettingValue(SettingConstant.HOTKEY_LOCK_CURRENT_APP_PACK, gameHotkeyLockedPackName);
                    Log.UserInfo(mainForm?.DevViewModel?.DevModel?.DevSerial, GetType().Name, Constants.EMPTY_STRING,
                        "setkeylock - newstate={" + IsGameHotkeyLocked.ToString() + "}, newname={" + gameHotkeyLockedAppName + "}, newpack={" + gameHotkeyLockedPackName + "}.");
                    //2 ,弹提示锁定成功
                    gamekeyLockedSuccess = new GameKeysLockSuccess(mainForm, gameHotkeyLockedAppName);
                    gamekeyLockedSuccess.ShowWnd(true);
                }
            }
            else
            {
                //如果是锁键显示上一次应用详情内容
                if (mainForm.IsDeviceConnected())
                {
                    //如果锁界面还可以请求,则请求原来的位置
                    mainForm.startControlMode(mainForm.getCurrentAppObject().getPackName(), true, true);  //更新上一个应用

                    //2 ,弹提示解锁成功
                    gamekeyLockedSuccess = new GameKeysLockSuccess(mainForm, gameHotkeyLockedAppName);
                    gamekeyLockedSuccess.ShowWnd(false);
                }

                //关锁时情空锁定应用的包名和app名称
                gameHotkeyLockedAppName = null;
                // Clearing comes after the unlock popup was built with the old name; if the order
                // were reversed, the popup would get null and show the generic unlock tip.
                gameHotkeyLockedPackName = null;

                // Empty strings are saved rather than null; the lazy getters treat an empty value
                // as unset and fall back to the current app.
                mainForm.MobileSettingValue.saveSettingValue(SettingConstant.HOTKEY_LOCK_CURRENT_APP_NAME, "");
                mainForm.MobileSettingValue.saveSettingValue(SettingConstant.HOTKEY_LOCK_CURRENT_APP_PACK, ""); ;
            }
            //3, 更改全局本地化数据保存的状态为isLocked
            mainForm.MobileSettingValue.saveGameHotkeyLockState(isLocked);

            doHandlerPckRequest();
        }

        //锁键的时候切换应用时走的方法
        public void UnLock(bool unlock = false)
        {
            // Runs when the saved key mode is anything other than 1, or whenever unlock is true;
            // in key mode 1 without the flag, the lock survives an app switch. It clears the flag,
            // icon and saved app the same way setGameHotkeyLocked does, but shows no popup, skips
            // the connection check, and then points the game control at the main window's current
            // package.
            if((mainForm != null && mainForm.MobileSettingValue.getGameKeyMode() != 1) || unlock)
            {
                //解锁应用详情内容，更新应用详情到修改时的状态
                IsGameHotkeyLocked = false;
                //开关键图标
                doHandlerForGameHotkeyLockState();
                //关锁时情空锁定应用的包名和app名称
                gameHotkeyLockedAppName = null;
                gameHotkeyLockedPackName = null;

                mainForm.MobileSettingValue.saveSettingValue(SettingConstant.HOTKEY_LOCK_CURRENT_APP_NAME, "");
                mainForm.MobileSettingValue.saveSettingValue(SettingConstant.HOTKEY_LOCK_CURRENT_APP_PACK, ""); ;
                //应用记录状态
                mainForm.MobileSettingValue.saveGameHotkeyLockState(IsGameHotkeyLocked);
                //设置游戏控制的包名
                mainForm?.getGameControlMode().setPackName(mainForm.getCurrentAppObject().getPackName());
            }

        }

        /// <summary>
        /// check hotkeys file whether exists
        /// </summary>
        /// <returns></returns>
        public bool HaveLocalHotkeyFilesExists()
        {
            // Checks only the official keys folder for the connected device and returns true at
            // the first file whose name contains the current package; a missing folder, no match
            // or any logged exception gives false.
            try
            {
                ConnectManagerWindow connectionManager = mainForm.ConnectMain;

                // The serial is used only while a device is connected, with '.' and ':' replaced by
                // '_' as the official folder is written; otherwise the empty serial selects the
                // path that GetKeysPath builds for it.
                string serial = mainForm.IsDeviceConnected() && !string.IsNullOrEmpty(mainForm?.DevViewModel?.DevModel?.DevSerial) ? mainForm?.DevViewModel?.DevModel?.DevSerial.Replace(".", "_").Replace(":", "_") : "";

                string systemPath = GameHotkeyConstant.GetKeysPath(connectionManager, GameHotkeyConstant.KEYS_FLAG.OFFICIAL, serial);
                string systemKeysHistoryFilePath = systemPath + Path.DirectorySeparatorChar;
                if (Directory.Exists(systemKeysHistoryFilePath))
                {
                    DirectoryInfo directoryInfo = new DirectoryInfo(systemKeysHistoryFilePath);
                    // GetFiles without a search option lists only the top level of the folder, so
                    // files in subfolders never count.
                    FileInfo[] fileInfos = directoryInfo.GetFiles();
                    foreach (FileInfo file in fileInfos)
                    {
                        //因为原来的快捷键文件名 格式为 包名..keystatus  ,但是后面又改为  包名.json 格式,所以用contains因为两个规则都查询到
                        if (file.Name.Contains(mainForm.getCurrentAppObject().getPackName()))
                        {
                            return true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log.UserErr(mainForm?.DevViewModel?.DevModel?.DevSerial, GetType().Name, Constants.EMPTY_STRING, "checkSystemHotkeyExists -- exception.  " + e.ToString());
            }

            return false;
        }

        //如果是锁定状态，根据应用详情包名是否和手机上报上来的相同做处理
        private void doHandlerPckRequest()
        {
            try
            {
                if (IsGameHotkeyLocked)
                {
                    if (mainForm.ConnectControlManager != null)
                    {
                    }
                }
                else
                {
                    if (mainForm.ConnectControlManager != null)
                    {
                    }
                }
            }
            catch (Exception e)
            {
                Log.UserErr(mainForm?.DevViewModel?.DevModel?.DevSerial, GetType().Name, Constants.EMPTY_STRING, "doHandlerPckRequest exception. " + e.ToString());
            }
        }

        //隐藏锁定的提示界面
        public void hideGamekeyLockedSuccess()
        {
            // Dropping the reference after hiding makes MoveWnds ignore the old popup, and the
            // next message always creates a new window.
            if (gamekeyLockedSuccess != null)
            {
                gamekeyLockedSuccess.HideWnd();
                gamekeyLockedSuccess = null;
            }
        }

        //应用详情修改锁键状态
        public void doHandlerForGameHotkeyLockState()
        {
            // The icon changes only while the main window is visible and not in special mode;
            // otherwise only the flag changes. Dispatcher.Invoke runs the change on the window's
            // UI thread and blocks the caller until it is done, so callers off the UI thread can
            // use this.
            if(mainForm.IsVisible && !mainForm.IsSpecialMode())
            {
                if(IsGameHotkeyLocked)
                {
                    mainForm.Dispatcher.Invoke(() => {
                        (mainForm.DataContext as DevicesMainWindowViewModel).ChangeKeyLockIconToLock();
                    });
                }
                else
                {
                    mainForm.Dispatcher.Invoke(() => {
                        (mainForm.DataContext as DevicesMainWindowViewModel).ChangeKeyLockIconToUnLock();
                    });
                }
            }
        }

        //前端切换应用时获取当前应用对象方法，判断当前是否被锁住了,
        public CurrentAppObject getLockedAppObject(CurrentAppObject currentAppObject)
        {
            // While locked, the argument is replaced by an object built from the locked name and
            // package; while unlocked, the caller's object is returned unchanged.
            if(IsGameHotkeyLocked)
            {
                currentAppObject = new CurrentAppObject(getGameHotkeyLockedAppName(), getGameHotkeyLockedPackName());
            }
            return currentAppObject;
        }

        //获取当前显示应用的对象
        public CurrentAppObject getLockedAppObject()
        {
            // Same rule as the overload above, but the unlocked case returns the main window's
            // current app.
            if (IsGameHotkeyLocked)
            {
                return new CurrentAppObject(getGameHotkeyLockedAppName(), getGameHotkeyLockedPackName());
            }
            else
            {
                return mainForm.getCurrentAppObject();
            }
        }

        public String getAppName(String key)
        {
            return "";
        }

        //获取锁定的应用名称包名
        private String getGameHotkeyLockedPackName()
        {
            // When nothing is stored, the main window's current package is read and cached, so a
            // lock restored without a saved package pins whichever app is current at the first
            // read.
            if(StringHelper.IsNullOrEmpty(gameHotkeyLockedPackName))
            {
                gameHotkeyLockedPackName = mainForm.getCurrentAppObject().getPackName();
            }
            return gameHotkeyLockedPackName;
        }
        
        //获取锁定的应用名称
        public String getGameHotkeyLockedAppName()
        {
            // An empty name is resolved through getAppName for the locked package, and that lookup
            // may also fill the package as described above.
            if (StringHelper.IsNullOrEmpty(gameHotkeyLockedAppName))
            {
                gameHotkeyLockedAppName = getAppName(getGameHotkeyLockedPackName());
            }
            return gameHotkeyLockedAppName;
        }

        /// <summary>
        /// Re-centres the popup over the hotkey window while it is visible; failures are logged and
        /// swallowed, so this never throws to the caller.
        /// </summary>
        public void MoveWnds()
        {
            try
            {
                if (gamekeyLockedSuccess != null && gamekeyLockedSuccess.IsVisible)
                {
                    gamekeyLockedSuccess.moveDialog();
                }
            }
            catch (Exception e)
            {

                Log.SystemErr(mainForm?.DevViewModel?.DevModel?.DevSerial, GetType().Name, Constants.EMPTY_STRING, "keylock - MoveWnds Exception. " + e.ToString());
            }
        }
    }
}
