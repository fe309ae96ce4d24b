/*
 * Replays recorded touch slides for game hotkeys. A configuration string is parsed into per-key
 * lists of "X Y delay" entries, and each key gets its own background worker that plays its list
 * through the control mode's point receiver, as one Down followed by Moves.
 * StartAndCheckCustomSlide and StopAndCheckCustomSlide track held keys in the control mode's input
 * tag and wake or release the matching worker. Rebuilding the table with
 * CustomSlideAssemblyKeyCodeAndList first shuts down every existing worker through ClearAll. The
 * worker thread, Start, Stop and ClearAll share the break and stop flags, the auto-reset event and
 * c_lock.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;

using EvlaZo.AppCenter;
using EvlaZo.Common;
using EvlaZo.GameHotKey.Enum;

namespace EvlaZo.GameHotKey.Control
{
    public class GameControlCustomSlide
    {
        /// <summary>
        /// Plays one key's slide. The constructor starts its thread at once; the thread waits on
        /// the event until Start wakes it, plays the list in one pass, then waits again.
        /// </summary>
        public class CustomSlideLineThreadEle
        {
            /// <summary>
            /// The worker reads the list through this property for every entry, so a list assigned
            /// here is what the worker plays from then on.
            /// </summary>
            public List<object> GetSetXYDStrList
            {
                get
                {
                    return c_xydStrList;
                }
                set
                {
                    c_xydStrList = value;
                }
            }
            /// <summary>
            /// Entries are strings of the form "X Y delay" as built by CustomSlideCheckXYDPoints;
            /// the worker splits each one on spaces.
            /// </summary>
            private  List<object> c_xydStrList = null;
            /// <summary>
            /// Set by Start, Stop and ClearAll to cut short a pass in progress; the worker checks
            /// it before each entry.
            /// </summary>
            private bool c_isBreakThread = false;
            /// <summary>
            /// Set only by ClearAll; a worker that wakes and sees it leaves its loop and the thread
            /// ends.
            /// </summary>
            private bool c_isStopThread = false;
            private Thread c_sendPointThread = null;
            /// <summary>
            /// Auto-reset, so each Set releases a single wait and the worker plays one pass per
            /// Start.
            /// </summary>
            private AutoResetEvent c_threadWait = null;
            /// <summary>
            /// Held by the worker for a whole pass, so Start, Stop and ClearAll wait here until the
            /// pass has ended or broken off.
            /// </summary>
            private object c_lock = null;
            private string c_keycode = string.Empty;
            private GameControlMode c_controlMode = null;

            public CustomSlideLineThreadEle(GameControlMode controlMode,
                string keycode, List<object> list)
            {
                c_controlMode = controlMode;
                c_keycode = keycode;
                c_xydStrList = list;
                c_threadWait = new AutoResetEvent(false);
                c_lock = new object();
                // The thread starts here, so each instance owns a running background thread until
                // ClearAll ends it.
                CustomSlideStartSendPointThread();
            }

            /// <summary>
            /// Sets the break flag so a running pass stops at its next entry, then signals the
            /// event once the worker has let go of c_lock. The woken worker clears the flag and
            /// replays from the first entry.
            /// </summary>
            public void Start()
            {
                if (c_sendPointThread != null)
                {
                    c_isBreakThread = true;
                    lock (c_lock)
                    {
                        c_threadWait.Set();
                    }
                }
            }

            /// <summary>
            /// Breaks off a running pass, then, holding c_lock so no entry is sent in between,
            /// sends a Release for this key. It clears the break flag so the next Start plays
            /// normally.
            /// </summary>
            public void Stop()
            {
                if (c_sendPointThread != null)
                {
                    c_isBreakThread = true;

                    lock (c_lock)
                    {
                        c_controlMode.GamePointReceiver.StartReceiver(c_keycode, PointStateTypes.Release);
                        c_isBreakThread = false;
                        c_latestPoint.X = 0;
                        c_latestPoint.Y = 0;
                    }
                }
            }

            private Point c_latestPoint;

            /// <summary>
            /// Ends the worker for good. The stop flag must be set before the Set so the woken
            /// thread breaks out instead of replaying, and Join waits for it to exit before the
            /// event is closed. Join is outside c_lock, as a worker woken by Start may be waiting
            /// for c_lock to play its pass before it sees the stop flag.
            /// </summary>
            public void ClearAll()
            {
                if (c_sendPointThread != null)
                {
                    c_isBreakThread = true;
                    c_isStopThread = true;
                    c_threadWait.Set();
                    if (c_sendPointThread.IsAlive)
                    {
                        c_sendPointThread.Join();
                    }
                    lock (c_lock)
                    {
                        try
                        {
                            c_sendPointThread = null;
                            c_threadWait.Close();
                            c_threadWait = null;
                            c_xydStrList.Clear();
                            c_keycode = string.Empty;
                        }
                        catch (Exception e)
                        {
                            Log.SystemErr("", GetType().Name, "",
                                "Custom Slide Line ThreadEle Stop The Thread Error.  "+e.ToString());
                        }
                    }
                    c_lock = null;
                }

            }

            private void CustomSlideStartSendPointThread()
            {
                // Each loop turn is one wait followed by at most one full pass over the list.
                c_sendPointThread = new Thread(() =>
                {
                    try
                    {
                        while (true)
                        {
                            // Blocks until Start or ClearAll sets the event.
                            c_threadWait.WaitOne();
                            if (c_isStopThread)
                                break;
                            // Clears the flag left by Start so the new pass is not cut off at its
                            // first entry.
                            if (c_isBreakThread)
                                c_isBreakThread = false;
                            lock (c_lock)
                            {
                                if(GetSetXYDStrList != null && GetSetXYDStrList.Count > 0) { 
                                for (int i = 0; i < GetSetXYDStrList.Count; i++)
                                    {
                                        if (c_isBreakThread)
                                            break;
                                        if (GetSetXYDStrList[i] == null &&
                                        GetSetXYDStrList[i].ToString()==string.Empty
                                        && GetSetXYDStrList[i].ToString().Trim()=="")
                                            continue;
                                        // For example "100 200 16" gives X 100, Y 200 and a delay
                                        // of 16.
                                        string[] tmp = GetSetXYDStrList[i].ToString().Split(' ');

                                        // Only the first entry presses the point down and every
                                        // later one moves it; the matching Release comes from
                                        // Stop, not from this loop.
                                        if (i == 0)
                                        {
                                            c_controlMode.GamePointReceiver.StartReceiver(
                                                 c_keycode,
                                                    int.Parse(tmp[0]),//X
                                                    int.Parse(tmp[1]),//Y
                                                    PointStateTypes.Down
                                                );
                                        }
                                        else
                                        {
                                                c_controlMode.GamePointReceiver.StartReceiver(
                                                    c_keycode,
                                                    int.Parse(tmp[0]),//X
                                                    int.Parse(tmp[1]),//Y
                                                     PointStateTypes.Move
                                               );
                                        }
                                        // The delay is spent while c_lock is held, so Stop and
                                        // Start block until the pass reaches its next break-flag
                                        // check.
                                        Constants.Sleep(int.Parse(tmp[2]));//Delay

                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any exception, including an int.Parse failure on an entry, ends the
                        // loop, and this key plays no further passes.
                        Log.SystemErr("", GetType().Name, "",
                            "Custom Slide Start Send Point Thread Fail= " + ex.ToString() +
                            "[ Thread Name ] = " + c_sendPointThread.Name);
                    }
                });
                // Background, so the thread does not keep the process alive.
                c_sendPointThread.IsBackground = true;
                c_sendPointThread.Start();
                c_sendPointThread.Name = this.c_keycode;
            }

        }

        /// <summary>
        /// Maps each key string, the key code with GameHotkeyConstant.SEPARATOR appended, to its
        /// CustomSlideLineThreadEle.
        /// </summary>
        public Hashtable GetSetKeyAndThreadEle
        {
            get
            {
                return _keyAndThreadEle;
            }
            set
            {
                _keyAndThreadEle = value;
            }
        }

        public GameControlMode GetSetControlMode
        {
            get
            {
                return _controlMode;
            }
            set
            {
                _controlMode = value;
            }
        }

        private GameControlMode _controlMode = null;
        private Hashtable _keyAndThreadEle = null;

        public GameControlCustomSlide(GameControlMode controlMode)
        {
            _controlMode = controlMode;
            _keyAndThreadEle = new Hashtable();
        }


        /// <summary>
        /// Handles a key press. It returns true only when the key is not yet in the input tag, has
        /// a map entry and passes the isVipOne check; the key is then added to the tag and its
        /// worker started. A repeated press while the key is held returns false without restarting
        /// the slide.
        /// </summary>
        public bool StartAndCheckCustomSlide(string keyCode)
        {
            //如果加入此按键
            if (!Constants.ContainKeyInTag(_controlMode.getOperInput(), keyCode))
            {
                //查看是否存在
                if (this.GetSetKeyAndThreadEle.ContainsKey(keyCode))
                {
                    // 用户未登录 或者 不是一级会员
                    if (!TGWebUserHandler.Instance.isVipOne())
                    {
                        return false;
                    }

                    //然加入正确的Key值
                    _controlMode.setOperInput(keyCode);

                    // True is still returned when the map value is not a worker; only the log
                    // shows it.
                    CustomSlideLineThreadEle ele =
                        this.GetSetKeyAndThreadEle[keyCode] as CustomSlideLineThreadEle;
                    if (ele != null)
                    {
                        ele.Start();
                    }
                    else
                        Log.SystemErr("", GetType().Name, "",
                                "Custom Slide Start And Check Custom Slide Fail.." +
                                "ThreadEle Is Null...");
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Handles a key release, the mirror of StartAndCheckCustomSlide. The key must be in the
        /// tag and in the map; it is removed from the tag and its worker sends the Release. If the
        /// isVipOne check fails, the key stays in the tag.
        /// </summary>
        public bool StopAndCheckCustomSlide(string keyCode)
        {
            //如果存在此按键中
            if (Constants.ContainKeyInTag(_controlMode.getOperInput(), keyCode))
            {
                //查看是否存在
                if (this.GetSetKeyAndThreadEle.ContainsKey(keyCode))
                {

                    // 用户未登录 或者 不是一级会员
                    if (!TGWebUserHandler.Instance.isVipOne())
                    {
                        return false;
                    }

                    //去掉此按键

                    Constants.RemoveKeyFromBag(_controlMode.getOperInput(), keyCode);

                    CustomSlideLineThreadEle ele =
                        this.GetSetKeyAndThreadEle[keyCode] as CustomSlideLineThreadEle;
                    if (ele != null)
                    {
                        ele.Stop();
                    }
                    else
                        Log.SystemErr("", GetType().Name, "",
                                "Custom Slide Stop And Check Custom Slide Fail.." +
                                "ThreadEle Is Null...");
                    return true;
                }
                
            }
            return false;
        }

        /// <summary>
        /// Monitor locks are re-entrant, so this also runs when called from
        /// CustomSlideAssemblyKeyCodeAndList while it holds the same lock. Every map value must be
        /// a CustomSlideLineThreadEle for the foreach cast to succeed.
        /// </summary>
        public void CustomSlideClearThreadEle()
        {
            lock (this)
            {
                if (this.GetSetKeyAndThreadEle !=null && this.GetSetKeyAndThreadEle.Count > 0)
                {
                    foreach(CustomSlideLineThreadEle ele in this.GetSetKeyAndThreadEle.Values)
                    {
                        ele.ClearAll();
                    }
                }
                this.GetSetKeyAndThreadEle.Clear();
            }
        }

        /// <summary>
        /// Builds the key table from a source string. Entries are split on ';' and each entry on
        /// ','; field 0 is the key code and field 8 holds the points, given as "X Y" or "X Y delay"
        /// items joined by GameHotkeyConstant.SEPARATOR_CHAR.
        /// </summary>
        public void CustomSlideAssemblyKeyCodeAndList(object obj)
        {
			lock (this)
			{ 
					//获取集合
					Hashtable map = this.GetSetKeyAndThreadEle;
				if (map == null)
				{
					Log.SystemErr("", GetType().Name, "",
								 "Custom Slide Assembly KeyCode And List Fail.." +
								 "map = "+ map);
					return ;
				}
                //清空原来数据
                CustomSlideClearThreadEle();
				//获取源数据
				if (obj == null || obj.ToString().Trim() == "")
				{
					Log.SystemErr("", GetType().Name, "",
								 "Custom Slide Assembly KeyCode And List Fail.." +
								 "src = " + obj);
					return ;
				}

				//拆分成每一对按键
				String[] keyPoints = obj.ToString().Split(';');
				if (keyPoints.Length == 0)
				{
					Log.SystemErr("", GetType().Name, "",
						 "Custom Slide Assembly KeyCode And List Fail.." +
						 "keyPoints Length = " + keyPoints.Length);
					return;
				}
				//拆分每个按键对应的坐标点
				try
				{
					foreach (string point in keyPoints)
					{
						string[] items = point.Split(',');
						// Entries with eight or fewer fields are skipped.
						if (items.Length <= 7)
							continue;
						//得到按键键值
						string key = items[0] + GameHotkeyConstant.SEPARATOR;
						//得到坐标点
						string points = items[8];
						if (points == string.Empty || points.Trim() == "")
						{
							Log.SystemErr("", GetType().Name, "",
								 "Custom Slide Assembly KeyCode And List Err.." +
								 "points = " + key);
							continue;
						}
						List<object> checkList = CustomSlideCheckXYDPoints(points);
						if (checkList == null)
						{
							Log.SystemErr("", GetType().Name, "",
								 "Custom Slide Assembly KeyCode And List Fail.." +
								 "checkList is null = " + key);
							continue;
						}
						// A later entry for the same key replaces the earlier one in the map.
						if (map.ContainsKey(key))
						{

							map[key] = new CustomSlideLineThreadEle(
											this._controlMode, key, checkList
															);
							continue;
						}

						map.Add(key, new CustomSlideLineThreadEle(
										this._controlMode, key,
										checkList
										));
					} 
				}
				catch (Exception ex)
				{
					// An exception stops parsing of the remaining entries; workers already added
					// stay in the map.
					Log.SystemErr("", GetType().Name, "",
						"Custom Slide Assembly KeyCode And List Fail.."+
						ex.ToString());
				}
			}
        }
        /// <summary>
        /// Normalizes point items: a two-field item gets a delay of 0, a three-field item is kept
        /// as it is, and any other field count is dropped. It returns null only for empty or blank
        /// input; otherwise it returns a list that may be empty. Numbers are not checked here, so a
        /// non-numeric field fails later in the worker's int.Parse.
        /// </summary>
        private List<object> CustomSlideCheckXYDPoints(string pos)
        {
            List<object> list = new List<object>();
            if (pos != string.Empty && pos.Trim()
                != "")
            {
                string[] commands = pos.Split(
                    (char)GameHotkeyConstant.SEPARATOR_CHAR);
                if (commands.Length == 0)
                {
                    Log.SystemErr("", GetType().Name, "",
                        "Custom Slide Check XYDPoints Fail.." +
                         "commands length = " + commands.Length);
                }

                try
                {
                    foreach (string xydStr in commands)
                    {
                        if (xydStr != string.Empty || xydStr.Trim() !=
                            "")
                        {
                            string tmp = xydStr;
                            string[] tmps = xydStr.Split(' ');
                            if (tmps.Length == 2)
                            {
                                // For example "30 40" becomes "30 40 0".
                                tmp = tmps[0] + " " + tmps[1] + " " + 0;
                            }
                            else if (tmps.Length < 2 || tmps.Length >
                                3)
                                continue;
                            list.Add(tmp);
                        }
                    }
                }
                catch (Exception e)
                {
                    Log.SystemErr("", GetType().Name, "",
                      "Custom Slide Check XYDPoints Err.." +
                       "commands length = " + e.ToString());
                }
            }
            else
            {
                Log.SystemErr("", GetType().Name, "",
                     "Custom Slide Check XYDPoints Fail.." +
                      "pos = " + pos);
                return null;
            }
            return list;
        }

    }
}
