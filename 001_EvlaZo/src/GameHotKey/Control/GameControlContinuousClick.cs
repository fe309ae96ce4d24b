/*
 * Keeps one repeating-tap worker per configured key and routes key presses and releases to those
 * workers. parseContinuousClick rebuilds the key-to-worker table from a macro string.
 * PressContinuousClick and ReleaseContinuousClick then start or end a key's worker, and record the
 * key in the control mode's operation input so that a repeated press or release of the same key is
 * ignored. Pausing ends every worker but keeps the table, while StopAndClearContinuousClick shuts
 * the workers down and empties it.
 */
using System;
using System.Collections.Concurrent;
using EvlaZo.GameHotKey.Model;
using EvlaZo.Common;

namespace EvlaZo.GameHotKey.Control
{
  public class GameControlContinuousClick
  {
    private GameControlMode _controlMode;
    private object _lock = new object();
    /// <summary>
    /// Appended to each parsed key code, so the table holds keys like "W&amp;" and callers must
    /// pass keys in that suffixed form.
    /// </summary>
    public static string SEPARATOR = "&";
    private ConcurrentDictionary<string, GameControlContinuousClickThreadEle> _keycodeThreads;
    public bool isNeedStopThreads;

    public GameControlContinuousClick(GameControlMode controlMode)
    {
      this._controlMode = controlMode;
      this._keycodeThreads = new ConcurrentDictionary<string, GameControlContinuousClickThreadEle>();
    }

    /// <summary>
    /// End only clears each worker's pressed flag, so the threads stay alive and a later press can
    /// start them again.
    /// </summary>
    public void PauseToSendContinuousClick()
    {
      lock (this)
      {
        if (this._keycodeThreads == null || this._keycodeThreads.Count <= 0)
          return;
        foreach (GameControlContinuousClickThreadEle continuousClickThreadEle in this._keycodeThreads.Values)
        {
          if (continuousClickThreadEle != null)
            continuousClickThreadEle.End();
        }
      }
    }

    public void StopAndClearContinuousClick()
    {
      lock (this)
      {
        if (this._keycodeThreads != null && this._keycodeThreads.Count > 0)
        {
          foreach (GameControlContinuousClickThreadEle continuousClickThreadEle in this._keycodeThreads.Values)
          {
            if (continuousClickThreadEle != null)
              continuousClickThreadEle.StopAndClear();
          }
        }
        this._keycodeThreads.Clear();
      }
    }

    public bool PressContinuousClick(string keyCode)
    {
      lock (this._lock)
      {
        // Acts only when a registered key goes from not held to held; a key already in the
        // operation input, or one not in the table, returns false.
        if (!Constants.ContainKeyInTag(this._controlMode.getOperInput(), keyCode) && this._keycodeThreads.ContainsKey(keyCode))
        {
          // When isVipOne fails, false is returned before the key is recorded or any worker is
          // touched.
          if (!this._controlMode.getMainFrame().getWebUserHandler().isVipOne())
            return false;
          this._controlMode.setOperInput(keyCode);
          GameControlContinuousClickThreadEle continuousClickThreadEle = this._keycodeThreads[keyCode];
          if (continuousClickThreadEle != null)
          {
            continuousClickThreadEle.Start();
            return true;
          }
        }
      }
      return false;
    }

    public bool ReleaseContinuousClick(string keyCode)
    {
      lock (this._lock)
      {
        // Mirror of the press check: only a key recorded as held is released, and it leaves the
        // operation input before its worker is ended.
        if (Constants.ContainKeyInTag(this._controlMode.getOperInput(), keyCode) && this._keycodeThreads.ContainsKey(keyCode))
        {
          if (!this._controlMode.getMainFrame().getWebUserHandler().isVipOne())
            return false;
          Constants.RemoveKeyFromBag(this._controlMode.getOperInput(), keyCode);
          GameControlContinuousClickThreadEle continuousClickThreadEle = this._keycodeThreads[keyCode];
          if (continuousClickThreadEle != null)
          {
            continuousClickThreadEle.End();
            return true;
          }
        }
        return false;
      }
    }

    public void parseContinuousClick(object macros)
    {
      lock (this)
      {
        this._keycodeThreads.Clear();
        if (macros == null || macros.ToString().Trim() == string.Empty)
          return;
        // Entries are split on ';' and fields on ','; only entries with at least nine fields are
        // used, taking field 0 as the key, 2 and 3 as x and y, and 8 as the delay.
        // "W,a,100,200,b,c,d,e,5" yields key "W&" at (100, 200) with delay 5, while an eight-field
        // entry passes the first length check but adds nothing.
        string[] strArray = macros.ToString().Split(';');
        try
        {
          foreach (string str1 in strArray)
          {
            string[] strArray1 = str1.Split(',');
            if (strArray1.Length > 7)
            {
              string keyCode = strArray1[0] + GameControlContinuousClick.SEPARATOR;
              int x = StringHelper.ParseInt(strArray1[2], 0);
              int y = StringHelper.ParseInt(strArray1[3], 0);
              if (strArray1.Length > 8)
              {
                int delay = StringHelper.ParseInt(strArray1[8], 0);
                Constants.addDataToTable(this._keycodeThreads, keyCode, new GameControlContinuousClickThreadEle(this._controlMode, keyCode, x, y, delay));
              }
            }
          }
        }
        catch (Exception ex)
        {
          // An exception ends the loop, so later entries are skipped and those added before it
          // stay in the table.
          Log.SystemErr("parse continuous click - parse occur exception. e=" + ex.ToString());
        }
      }
    }
  }
}
