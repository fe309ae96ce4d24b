/*
 * Tracks which keyboard, mouse-button and wheel codes are held and forwards them to
 * GameControlMode from a periodic timer. Input handlers record presses into pressedKeys and
 * realPressedKeys, and record releases into releasedKeys. While the connection logic reports
 * connected, each timer tick resends held keys and reports and empties the released set. A tick
 * also force-releases held keys when no release has followed the last press for over two seconds.
 * While disconnected, the tick clears everything once until setNeedTimerClear re-arms it; ticks
 * only begin after init resets the sets and replaces any earlier timer.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using EvlaZo.Common;

namespace EvlaZo.GameHotKey.Control
{
    public class GameHotKeyHandler
    {
        /// <summary>
        /// Recreated by GameHotKeySetPressed if it is null, and emptied by resetKeys.
        /// </summary>
        private Concurrent.ConcurrentList<int> _gameHotKeySetPressed = new Concurrent.ConcurrentList<int>();
        public Concurrent.ConcurrentList<int> GameHotKeySetPressed()
        {
            if (_gameHotKeySetPressed == null)
            {
                _gameHotKeySetPressed = new Concurrent.ConcurrentList<int>();
            }
            return this._gameHotKeySetPressed;
        }
        /// <summary>
        /// pressedLock guards adds to the held sets and the timer's resend. releasedLock guards
        /// removals, adds to releasedKeys and the timer's flush. Removals from pressedKeys
        /// therefore happen under releasedLock, not pressedLock.
        /// </summary>
        private byte[] pressedLock = new byte[]{};
        private byte[] releasedLock = new byte[] { };

        private GameControlMode controlMode;
        /// <summary>
        /// Keys the timer treats as held and resends each tick; keyPressedOther also feeds it.
        /// </summary>
        private ConcurrentBag<int> pressedKeys = new ConcurrentBag<int>();//开启Aim后，当一个键按住多次进行检测
        /// <summary>
        /// Holds only presses that come through keyPressed and keyReleased; the Other variants
        /// leave it untouched, and isHaveNoRealKeyPressed reports on it.
        /// </summary>
        private ConcurrentBag<int> realPressedKeys = new ConcurrentBag<int>();
        /// <summary>
        /// Releases waiting for the next tick, which reports each one and then empties the bag.
        /// </summary>
        private ConcurrentBag<int> releasedKeys = new ConcurrentBag<int>();

        private Timer timer;
        private byte[] lockTimer = new byte[1];
        /// <summary>
        /// Time of the most recent press, kept as ticks; the timer measures the stuck-key delay
        /// from it.
        /// </summary>
        private TimeSpan checkTime = new TimeSpan(DateTime.Now.Ticks);
        private const int spacing = 2 * 1000;//2 seconds
        /// <summary>
        /// Set on every press and cleared on every release or reset; while it is set, the timer
        /// force-clears once more than spacing ms have passed.
        /// </summary>
        private bool isTriggerClearHotkey = false;

        /// <summary>
        /// One-shot guard for the disconnected cleanup; the timer clears it after cleaning, and
        /// only setNeedTimerClear sets it back.
        /// </summary>
        private bool isNeedTimerClear = true;

        private Concurrent.ConcurrentList<string> _keyCombinationPressedList = new Concurrent.ConcurrentList<string>();
        private Concurrent.ConcurrentList<string> _keyCombinationReleaseList = new Concurrent.ConcurrentList<string>();

        public GameHotKeyHandler(GameControlMode controlMode)
        {
            this.controlMode = controlMode;
        }

        private Timer getTimer()
        {
            if (timer == null)
            {
                // Due time 0 makes it fire at once, then it repeats every HOTKEY_SEND_DELAY ms on
                // a thread-pool thread, so ticks can run alongside the input handlers.
                timer = new Timer(doTimerRunNew, "KeyTimer", 0, GameHotkeyConstant.HOTKEY_SEND_DELAY);
            }
            return timer;
        }

        private void doTimerRunNew(object state)
        {
            try
            {
                if (controlMode.getMainFrame().getConnectionLogic() != null && controlMode.getMainFrame().getConnectionLogic().IsConnected())
                {
                    double spaceTime;
                    DateTime dt = DateTime.Now;
                    TimeSpan s = new TimeSpan(dt.Ticks);
                    // Duration keeps the gap non-negative even if the clock moved back. Example: a
                    // last press at 10.0 s and now 12.5 s give 2500 ms, which is over spacing, so
                    // held keys are force-released.
                    s = s.Subtract(this.checkTime);
                    s = s.Duration();
                    spaceTime = s.TotalMilliseconds;

                    // Clearing the flag before cleaning makes this a single cleanup per stuck
                    // press rather than one per tick.
                    if (getTriggerClearHotkey() && spaceTime > spacing)
                    {
                        this.setTriggerClearHotkey(false);
                        this.cleanAbnormalKeys();
                    }

                    // Nothing is forwarded while sigma input is active or keys are disabled;
                    // recorded keys stay in the bags for later ticks.
                    if (!controlMode.getMainFrame().isStartSigmaInput() && controlMode.getKeyEnabled())
                    {
                        if (!StringHelper.IsNullOrEmpty(pressedKeys))
                        {
                            lock (pressedLock)
                            {
                                // With two or more held keys, all are resent on every tick. With
                                // one held key, it is resent only while the two counts differ. For
                                // example, pressed {65} with released {} (1 vs 0) resends 65, but
                                // pressed {65} with released {66} (1 vs 1) skips it this tick.
                                if (pressedKeys.Count > 1)
                                {
                                    foreach (int keycode in pressedKeys)
                                    {
                                        controlMode.KeyBoardHotKeyHandlerPressed(keycode);
                                    }
                                }
                                else if (pressedKeys.Count != releasedKeys.Count)
                                {
                                    foreach (int keycode in pressedKeys)
                                    {
                                        controlMode.KeyBoardHotKeyHandlerPressed(keycode);
                                    }
                                }
                            }
                        }

                        if (!StringHelper.IsNullOrEmpty(releasedKeys))
                        {
                            lock (releasedLock)
                            {
                                foreach (int keycode in releasedKeys)
                                {
                                    controlMode.KeyBoardHotKeyHandlerReleased(keycode);
                                }

                                // Emptied after reporting so each release is forwarded once.
                                Constants.ClearBag(releasedKeys);
                            }
                        }
                    }

                }
                else
                {
                    // Runs once per disconnected period, not on every tick.
                    if (isNeedTimerClear)
                    {
                        isNeedTimerClear = false;
                        cleanAbnormalKeys();
                        resetKeys();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.UserErr("init - exception. " + ex.ToString());
            }
        }

        /// <summary>
        /// Disposes and drops the timer under lockTimer so that getTimer builds a fresh one.
        /// </summary>
        public void closeTimer()
        {
            lock (this.lockTimer)
            {
                if (timer != null)
                {
                    timer.Dispose();
                }
                timer = null;
            }
        }

        /// <summary>
        /// Keys are reset before the timer is replaced so the new timer starts on empty sets;
        /// calling it again restarts the timer instead of adding a second one.
        /// </summary>
        public void init()
        {
            try
            {
                this.resetKeys();
                this.closeTimer();
                this.getTimer();
            }
            catch (Exception ex)
            {
                Log.UserErr("GameHotKeyHandler - start timer error:  " + ex.ToString());
            }
        }

        /// <summary>
        /// Force-releases each valid held key through hotkeyRemove, both alone and as the second
        /// key of a pair with every other valid held key, then resets all state. Example: held {16,
        /// 65} removes 16 with "16"+SEPARATOR, 65 with "16 + 65"+SEPARATOR, 65 with "65"+SEPARATOR
        /// and 16 with "65 + 16"+SEPARATOR, in whatever order the bag yields them.
        /// </summary>
        public void cleanAbnormalKeys()
        {
            try
            {
                if (!StringHelper.IsNullOrEmpty(pressedKeys) && pressedKeys.Count > 0)
                {
                    Log.UserWarning("cleanaAbnormalKeys - Abnormal key data is found and forced release. pressedKeys = { " + pressedKeys + " }.");
                    foreach (int i in pressedKeys)
                    {
                        controlMode.checkAppObject();
                        if (KeyCodeMap.isValidKey(i))
                        {
                            String keyStringValue1 = i + GameHotkeyConstant.SEPARATOR.ToString();
                            controlMode.hotkeyRemove(i, keyStringValue1);

                            foreach (int j in pressedKeys)
                            {
                                if (i != j && KeyCodeMap.isValidKey(j))
                                {
                                    String keyStringValue2 = i + " + " + j + GameHotkeyConstant.SEPARATOR.ToString();
                                    controlMode.hotkeyRemove(j, keyStringValue2);
                                }
                            }
                        }
                    }
                    resetKeys();
                }
            }
            catch (Exception ex)
            {
                Log.UserErr("cleanaAbnormalKeys - exception. " + ex.ToString());
            }
        }

        #region Receive HotKey
        /// <summary>
        /// Returns false when keys are disabled or the status is neither pressed nor released, and
        /// true otherwise. The aim-hotkey release and the run/walk key return true after their own
        /// handling. The press or release is recorded before those branches, so the timer sees it
        /// as well.
        /// </summary>
        public bool handlerHotKey(int status, int keyCode)
        {
            if (!controlMode.getKeyEnabled()) { return false; }
            controlMode.checkValidResolution();


            bool isPressed = (status == GameHotkeyConstant.NATIVE_KEY_PRESSED);
            bool isReleased = (status == GameHotkeyConstant.NATIVE_KEY_RELEASED);

            if (isPressed)
            {
                this.keyPressed(keyCode);
                // Each press restarts the stuck-key countdown.
                this.checkTime = new TimeSpan(DateTime.Now.Ticks); 
                this.setTriggerClearHotkey(true);
            }

            if (isReleased)
            {
                this.keyReleased(keyCode);
                // Any release of any key stops the countdown, even if other keys are still held.
                this.setTriggerClearHotkey(false);
            }

            // In aim mode, releasing the aim hotkey fires the aim mouse event and returns; its
            // press falls through to the rest.
            if (controlMode.IsOpenAim() && controlMode.isOnGameAimModeHotkey(keyCode))
            {
                if (isReleased)
                {
                    controlMode.mouseEventForAim();
                    return true;
                }
            }

            // 强制跑步 为人走动 模式下 
            if (!controlMode.IsDirectionTraditionalMode() && (keyCode == 16)
                 && controlMode.DicRockModeRunWalkSelected() == 0)
            {
                // Outside the traditional direction mode and with selection 0, key code 16 goes to
                // the Shift run/walk checks, keyed as "16"+SEPARATOR. DEFRUN and DEFWALK differ
                // only in the press handler, and any other mode falls through to the generic
                // result.
                String keyStringValue = keyCode + GameHotkeyConstant.SEPARATOR.ToString();

                switch (controlMode.DicRockModeRunWalkMode())
                {
                    case "DEFRUN":
                        {
                            if (isPressed) { controlMode.CheckShiftPressRun(keyStringValue); }
                            if (isReleased) { controlMode.CheckShiftRelease(keyStringValue); }

                            return true;
                        }
                    case "DEFWALK":
                        {
                            if (isPressed) { controlMode.CheckShiftPressWalk(keyStringValue); }
                            if (isReleased) { controlMode.CheckShiftRelease(keyStringValue); }

                            return true;
                        }
                }
            }

            if (isPressed || isReleased)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Records presses the same way as handlerHotKey but skips the enabled check and the aim
        /// and run/walk routing; every call counts as either a press or a release.
        /// </summary>
        public void handlerMouseHotKey(bool isPressed, int keyCode)
        {
            this.controlMode.checkValidResolution();
            if (isPressed)
            {
                this.keyPressed(keyCode);
            }
            else
            {
                this.keyReleased(keyCode);
            }
        }

        /// <summary>
        /// Also skips the resolution check. Wheel codes go into the same sets as keys, so the timer
        /// resends a wheel press like a held key until its release arrives.
        /// </summary>
        public void handlerMouseWheel(bool isPress, int keyCode)
        {
            if (isPress)
            {
                this.keyPressed(keyCode);
            }
            else
            {
                this.keyReleased(keyCode);
            }
        }


        /// <summary>
        /// Adds the key to both held sets. Constants.ContainKeyInTag guards each add so a key
        /// already present isn't added twice. Exceptions are swallowed.
        /// </summary>
        public void keyPressed(int keyCode)
        {
            try
            {
                lock (this.pressedLock)
                {
                    if (!Constants.ContainKeyInTag(pressedKeys, keyCode))
                    {
                        pressedKeys.Add(keyCode);
                    }

                    if (!Constants.ContainKeyInTag(realPressedKeys, keyCode))
                    {
                        realPressedKeys.Add(keyCode);
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Moves a key out of both held sets and into releasedKeys, for the timer to report once.
        /// </summary>
        public void keyReleased(int keyCode)
        {
            try
            {
                lock (this.releasedLock)
                {
                    Constants.RemoveKeyFromBag(pressedKeys, keyCode);
                    Constants.RemoveKeyFromBag(realPressedKeys, keyCode);

                    if (!Constants.ContainKeyInTag(releasedKeys, keyCode))
                    {
                        releasedKeys.Add(keyCode);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.UserErr("GameHotKeyHandler - start timer error: " + ex.ToString());
            }
        }

        /// <summary>
        /// Touches only pressedKeys, so the timer resends the key but isHaveNoRealKeyPressed is
        /// unaffected.
        /// </summary>
        public void keyPressedOther(int keyCode)
        {
            lock (pressedLock)
            {
                if (!Constants.ContainKeyInTag(pressedKeys, keyCode))
                {
                    pressedKeys.Add(keyCode);
                }
            }
        }

        /// <summary>
        /// Counterpart of keyPressedOther; leaves realPressedKeys alone.
        /// </summary>
        public void keyReleasedOther(int keyCode)
        {
            lock (releasedLock)
            {
                Constants.RemoveKeyFromBag(pressedKeys, keyCode);

                if (!Constants.ContainKeyInTag(releasedKeys, keyCode))
                {
                    releasedKeys.Add(keyCode);
                }
            }
        }

        /// <summary>
        /// True when no key is held through keyPressed; a null bag counts as none.
        /// </summary>
        public bool isHaveNoRealKeyPressed()
        {
            return realPressedKeys == null || realPressedKeys.Count == 0;
        }

        /// <summary>
        /// Clears the trigger flag, all three bags and the three lists; init, the disconnected tick
        /// and cleanAbnormalKeys all call it.
        /// </summary>
        public void resetKeys()
        {
            this.setTriggerClearHotkey(false);
            Constants.ClearBag(releasedKeys);
            Constants.ClearBag(pressedKeys);
            Constants.ClearBag(realPressedKeys);

            if (null != _keyCombinationPressedList && _keyCombinationPressedList.Count > 0)
            {
                _keyCombinationPressedList.Clear();
            }

            if (null != _keyCombinationReleaseList && _keyCombinationReleaseList.Count > 0)
            {
                _keyCombinationReleaseList.Clear();
            }

            if (null != _gameHotKeySetPressed && _gameHotKeySetPressed.Count > 0)
            {
                _gameHotKeySetPressed.Clear();
            }
        }

        public void setTriggerClearHotkey(bool isTriggerClearHotkey)
        {
            this.isTriggerClearHotkey = isTriggerClearHotkey;
        }

        public bool getTriggerClearHotkey()
        {
            return this.isTriggerClearHotkey;
        }

        /// <summary>
        /// Unlike getPressedKeys and getReleasedKeys, this recreates the bag if it is null; callers
        /// get the live bag rather than a copy.
        /// </summary>
        public ConcurrentBag<int> getRealPressedKeys()
        {
            if (null == realPressedKeys) { realPressedKeys = new ConcurrentBag<int>(); }
            return realPressedKeys;
        }

        public ConcurrentBag<int> getPressedKeys()
        {
            return pressedKeys;
        }

        public ConcurrentBag<int> getReleasedKeys()
        {
            return releasedKeys;
        }

        /// <summary>
        /// Re-arms the one-shot cleanup that the timer runs while the connection is down.
        /// </summary>
        public void setNeedTimerClear(bool isNeedTimerClear)
        {
            this.isNeedTimerClear = isNeedTimerClear;
        }
        #endregion Receive HotKey

    }
}
