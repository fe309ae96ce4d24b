/*
 * Runs one background thread per key that repeatedly sends a tap at a fixed point with random
 * jitter while the key is held. Start and End only change a pressed flag and signal an auto-reset
 * event. The thread then wakes, taps in a loop until the flag clears, removes its send entry and
 * key-number mapping, and marks itself ready for the next hold. The _handlingOnece flag decides
 * whether a call must wake the thread; it is true while the thread waits with no tap loop pending.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using EvlaZo.GameHotKey.Model;
using EvlaZo.Common;

namespace EvlaZo.GameHotKey.Control
{
  public class GameControlContinuousClickThreadEle
  {
    private GameControlMode _control = (GameControlMode) null;
    private bool _isStopThread = false;
    private string _keyCode;
    private EventWaitHandle _eventWaitLock;
    private Thread _continuousClickThread;
    private int _keyCodeHandNum;
    private object _lockObj;
    private XYPoint _xyPoint;
    private XYPoint _sendXYPoint;
    private bool _isPressedFlag;
    private bool _handlingOnece = true;
    private ConcurrentBag<XYPoint> _sendPosConcurrentBag;

    public GameControlContinuousClickThreadEle(GameControlMode control, string keyCode, int x, int y, int delay)
    {
      if (control == null)
        return;
      this._control = control;
      this._keyCode = keyCode;
      // Event type 2 with a pause of 1000 - delay*100 ms between taps; a delay of 3 gives 700 ms.
      this._xyPoint = new XYPoint(2, x, y, 1000 - delay * 100);
      this.Init();
    }

    public void Init()
    {
      // Auto-reset, so each Set releases a single WaitOne of the worker's outer loop.
      this._eventWaitLock = (EventWaitHandle) new AutoResetEvent(false);
      this._lockObj = new object();
      this._sendXYPoint = new XYPoint(0, 0, 0, 0);
      this._sendPosConcurrentBag = new ConcurrentBag<XYPoint>();
      // The bag holds only _sendXYPoint, which the loop rewrites in place before every send.
      this._sendPosConcurrentBag.Add(this._sendXYPoint);
      this._handlingOnece = true;
      this.InitThread();
    }

    public void InitThread()
    {
      this._continuousClickThread = new Thread(new ThreadStart(this.ThreadRun));
      this._continuousClickThread.IsBackground = true;
      this._continuousClickThread.Start();
    }

    public void Start()
    {
      if (this._control == null)
        return;
      this._isPressedFlag = true;
      // If a tap loop is already running or pending, setting the flag is enough to keep it going.
      if (!this._handlingOnece)
        return;
      this._handlingOnece = false;
      // A fresh key number is taken for every hold, and its send entry is removed when the hold ends.
      this._keyCodeHandNum = this._control.getNewKeyNumber(this._keyCode);
      this._eventWaitLock.Set();
    }

    public void End()
    {
      if (this._control == null)
        return;
      this._isPressedFlag = false;
      // When the worker is idle, End still wakes it once: with the flag clear it skips the tap
      // loop, runs its cleanup and sets _handlingOnece back to true. When a loop is running,
      // clearing the flag alone ends it.
      if (!this._handlingOnece)
        return;
      this._handlingOnece = false;
      this._eventWaitLock.Set();
      Constants.RemoveKeyFromConcurrentDictionary(this._control.getSendPoints(), this._keyCodeHandNum);
      this._control.removeKeyNumMapsByCode(this._keyCode);
    }

    public void StopAndClear()
    {
      if (this._control == null || this._continuousClickThread == null)
        return;
      this._isPressedFlag = false;
      this._isStopThread = true;
      this._eventWaitLock.Set();
      try
      {
        // Join waits for the current tap loop to exit; it ends since the pressed flag was cleared
        // and the stop flag set. Join is outside _lockObj, as a worker woken by Start may be
        // waiting for that lock before it sees the stop flag.
        if (this._continuousClickThread.IsAlive)
          this._continuousClickThread.Join();
        lock (this._lockObj)
        {
          this._continuousClickThread = (Thread) null;
          this._eventWaitLock.Close();
          this._eventWaitLock = (EventWaitHandle) null;
          this._xyPoint = (XYPoint) null;
          this._sendXYPoint = (XYPoint) null;
          this._sendPosConcurrentBag = (ConcurrentBag<XYPoint>) null;
          this._handlingOnece = true;
          Constants.RemoveKeyFromConcurrentDictionary(this._control.getSendPoints(), this._keyCodeHandNum);
          this._control.removeKeyNumMapsByCode(this._keyCode);
        }
        this._lockObj = (object) null;
      }
      catch (Exception ex)
      {
        Log.UserErr("[" + this._keyCode + "] : Stop And Clear Game Control Continuous Click Thread Err. " + ex.ToString());
      }
    }

    public void ThreadRun()
    {
      try
      {
        while (true)
        {
          this._eventWaitLock.WaitOne();
          if (this._isStopThread)
            break;
          lock (this._lockObj)
          {
            while (this._isPressedFlag)
            {
              // While smart casting reports a press, an iteration sends nothing and the condition
              // is checked again at once.
              if (!this._control.getSmartCasting().IsPress)
              {
                this._sendXYPoint.EventType = this._xyPoint.EventType;
                // X and Y are the stored point plus jitter from CalRandom, which is given the
                // configured offset and its negative.
                this._sendXYPoint.X = this._xyPoint.X + this._control.CalRandom(this._control.GetSetOffSetRandom, -this._control.GetSetOffSetRandom);
                this._sendXYPoint.Y = this._xyPoint.Y + this._control.CalRandom(this._control.GetSetOffSetRandom, -this._control.GetSetOffSetRandom);
                this._sendXYPoint.Delay = this._xyPoint.Delay;
                // The entry is written before each send, so it is present under this hold's key
                // number even if it was removed in between.
                if (this._control.getSendPoints().ContainsKey(this._keyCodeHandNum))
                  this._control.getSendPoints()[this._keyCodeHandNum] = this._sendPosConcurrentBag;
                else
                  Constants.addDataToTable(this._control.getSendPoints(), this._keyCodeHandNum, this._sendPosConcurrentBag);
                this._control.sendToMobile(-1, this._keyCodeHandNum, null);
                Thread.Sleep(20);
                // The same point is sent again with event type 1 after 20 ms, and the thread then
                // waits the configured pause before the next tap.
                this._sendXYPoint.EventType = 1;
                this._control.sendToMobile(-1, this._keyCodeHandNum, null);
                Thread.Sleep(this._sendXYPoint.Delay);
              }
            }
            // Reached once the pressed flag clears. _handlingOnece is reset only after this
            // cleanup, so a Start during the loop just sets the flag again, and the next one after
            // the reset wakes the thread.
            Constants.RemoveKeyFromConcurrentDictionary(this._control.getSendPoints(), this._keyCodeHandNum);
            this._control.removeKeyNumMapsByCode(this._keyCode);
            this._handlingOnece = true;
          }
        }
      }
      catch (Exception ex)
      {
        Log.SystemErr("[" + this._keyCode + "] : Game Control Continuous Click Run Err. " + ex.ToString());
      }
    }
  }
}
