/*
 * Turns mouse movement into a virtual touch joystick on the phone. StartHandleQueues takes
 * commands from the receiver and dispatches init, clear, reset, press, release, move, lock, pause
 * and stop. MobaMoveInit parses the semicolon-separated config into CacheData, scaling the stick
 * centre and radius to the phone resolution. Each press or move maps the current mouse point,
 * measured from the character centre, onto a point around the stick centre and sends it as Down or
 * Move through GamePointReceiver; releases go out later through a one-shot timer, or at once
 * through Reset. IsPressed, IsLocked, IsPaused and IsStoped decide which commands take effect, and
 * init must run before presses so CacheData holds the stick position.
 */
using System; 
using System.Diagnostics; 
using System.Drawing; 
using System.Timers; 
using System.Windows; 
using EvlaZo.Common; 
using EvlaZo.GameHotKey.Control; 
using EvlaZo.GameHotKey.Enum; 
using EvlaZo.GameHotKey.Model; 
using EvlaZo.GameHotKey.Receiver; 
using Point = System.Drawing.Point;

namespace EvlaZo.GameHotKey.Sender;

/// <summary>
/// Game moba move sender. 
/// </summary>
public class GameMobaMoveSender
{ 

	/// <summary>
	/// 接收
	/// </summary>
	private GameMobaMoveReceiver _mobaMoveReceiver = null;

    #region 计算指针UI位置 
    /// <summary>
    /// 计算的鼠标位置(已经根据UI映射过了)
    /// </summary>
    public Point MouseMovePoint 
    { 
        // Read on every access, so each press or move uses the host control's latest mapped mouse
        // point rather than a cached copy.
        get
        {
            return ControlMode.getMainFrame().WindowHostControl.WPFMoveSendPoint;
        } 
    } 
    #endregion

    #region 摇杆缓存数据

    /// <summary>
    /// 游戏摇杆移动缓存信息
    /// </summary>
    public GameMobaMoveData CacheData { get; private set; } = null; 

    /// <summary>
    /// 游戏控制模式
    /// </summary>
    public GameControlMode ControlMode 
    { 
        // Taken from the receiver passed to the constructor; every send in this class goes through
        // ControlMode.GamePointReceiver.
        get { return _mobaMoveReceiver.ControlMode; } 
    } 

	/// <summary>
	/// 延迟回位（鼠标按下多划一下不是松开是没有任务效果的，发送一个带停滞的释放）
	/// </summary>
    private System.Timers.Timer _releaseTimer = null; 

	/// <summary>
	/// 松开延迟回位时间
	/// </summary>
    private long _releaseTime = 2;

    /// <summary>
    /// 是否已经按下开始摇杆
    /// </summary>
    public bool IsPressed { get; private set; } = false;

    /// <summary>
    /// 是否摇杆锁定
    /// </summary>
    public bool IsLocked { get; private set; } = false;

	/// <summary>
	/// 暂停摇杆状态
	/// </summary>
    public bool IsPaused { get; private set; } = false; 

    /// <summary>
    /// 停止摇杆状态
    /// </summary>
	public bool IsStoped { get; private set; } = false;

	/// <summary>
	/// 等待计时
	/// </summary>
	private Stopwatch _stopWatch = null;

	/// <summary>
	/// 计算的摇杆划动位置
	/// </summary>
	private Point _mobaHandlePos;

    #endregion

    #region 构造函数 
    /// <summary>
    /// 游戏坐标接收构造
    /// </summary>
    public GameMobaMoveSender(GameMobaMoveReceiver mobaMoveReceiver) 
    {
        _mobaMoveReceiver = mobaMoveReceiver;

        CacheData = new GameMobaMoveData();

        // The timer is one-shot because AutoReset is false, so a release fires once per start;
        // MobaMoveRelease sets its Interval before each start.
        _releaseTimer = new System.Timers.Timer();
		_stopWatch = new Stopwatch();

        _releaseTimer.AutoReset = false;
		// With no synchronizing object, Elapsed is raised on a thread-pool thread, so
		// ReleaseHandle runs apart from the thread calling StartHandleQueues.
		_releaseTimer.Elapsed += ReleaseHandle;
    } 

    /// <summary>
    /// 释放移动摇杆
    /// </summary>
    private void ReleaseHandle(object sender, ElapsedEventArgs e)
    {
		// Sends the touch-up with no coordinates, then waits BackWaitVal milliseconds before
		// clearing the flags, so the next press starts fresh with a Down.
		ControlMode.GamePointReceiver.StartReceiver(GameHotkeyConstant.VIRTUAL_CODE_MOUSE_CLICK_MOVE, PointStateTypes.Release);
		SleepUS(CacheData.BackWaitVal);

		IsPressed = false;
		IsPaused = false;
		IsStoped = false;
	} 

    #endregion 

    /// <summary>
    /// 开始划动摇杆
    /// </summary> 
    public void StartHandleQueues(GameMobaMoveModel t)
    {
		// Each command type maps to one handler, and unmatched types are ignored. Pause and stop
		// receive the whole model because they read a bool from TempData.
		switch (t.GameMobaMoveType)
		{
			case GameMobaMoveTypes.MOBA_MOVE_INIT:
				MobaMoveInit(t.TempData)
            ;
				break;
			case GameMobaMoveTypes.MOBA_MOVE_CLEAR:
				Clear();
				break;
			case GameMobaMoveTypes.MOBA_MOVE_RESET:
				Reset();
				break;
			case GameMobaMoveTypes.MOBA_MOVE_PRESS:
				MobaMovePress();
				break;
			case GameMobaMoveTypes.MOBA_MOVE_RELEASE:
				MobaMoveRelease();
				break;
			case GameMobaMoveTypes.MOBA_MOVE_MOVE:
				MobaMoving();
				break;
            case GameMobaMoveTypes.MOBA_MOVE_LOCK:
                MobaMoveLock();
                break;
            case GameMobaMoveTypes.MOBA_MOVE_PAUSE:
                MobaMovePause(t);
                break;
            case GameMobaMoveTypes.MOBA_MOVE_STOP:
                MobaMoveStop(t);
                break;
		}
	}

    private void MobaMoveInit(object macros)
    {
		// Each early return leaves CacheData untouched, so the previous configuration stays in
		// force.
		if (macros == null)
		{
			Log.UserWarning("", GetType().Name, "", "Init game moba move macros is empty...");
            return;
		} 
		string setmacrosstr = macros.ToString();

		if (string.IsNullOrEmpty(setmacrosstr))
		{
			Log.UserWarning("", GetType().Name, "", "Init game moba move stop macros str is empty...");
			return;
		} 
		string[] setmacroskeys = setmacrosstr.Split(new char[] { ';' });

		if (setmacroskeys == null)
		{
			Log.UserWarning("", GetType().Name, "", "Init game moba move stop keys is empty...");
			return;
		} 

		// Clear runs only once the string is known to be non-empty; it restores the defaults, so
		// fields absent from this config do not keep values from an earlier init.
		CacheData.Clear();
		// The character centre is the screen centre shifted by the global offsets: a 2400x1080
		// phone with zero offsets gives (1200, 540).
		CacheData.MobileCharacterPos = new Point(ControlMode.MobileWidth / 2 + ControlMode.GlobalCharterCenterHorOffset, ControlMode.MobileHeight / 2 + ControlMode.GlobalCharterCenterVerOffset);

		// Screen radius is half the shorter side, so 2400x1080 gives 540.
		if(ControlMode.MobileWidth > ControlMode.MobileHeight)
        {
            CacheData.MobileScreenRadius = ControlMode.MobileHeight / 2;
        }
		else
        {
            CacheData.MobileScreenRadius = ControlMode.MobileWidth / 2;
        } 
		CacheData.ConfigMouseCalibration = ControlMode.GlobalMouseCorrectVal;
		// The movement key is fixed to the right mouse button here and is not read from the
		// config.
		CacheData.ConfigMobaMoveKeyCode = GameHotkeyConstant.CUSTOM_MOUSE_CODE_RIGHT.ToString() + GameHotkeyConstant.SEPARATOR; 

		foreach (var item in setmacroskeys)
		{
			// Only entries with at least 8 comma fields are used. Field 0 is the stop key, 2 and 3
			// the stick centre, 7 the stick size, and the optional fields 9 to 14 are read through
			// CheckListLength's one-based index. A later qualifying entry overwrites values set by
			// an earlier one.
			string[] csmacrosvals = item.Split(','); if (csmacrosvals.Length > 7)
			{
				if (string.IsNullOrEmpty(csmacrosvals[0]))
				{
					Log.UserWarning("", GetType().Name, "", "Init game moba move stop key code is empty...");
				}
				else
				{
					CacheData.ConfigStopMoveKeyCode = StringHelper.ParseInt(csmacrosvals[0], 0).ToString() + GameHotkeyConstant.SEPARATOR;
					if (string.IsNullOrEmpty(csmacrosvals[2]) || string.IsNullOrEmpty(csmacrosvals[3]))
					{
						Log.UserWarning("", GetType().Name, "", "Init game moba move center point is empty...");
					}
					else
					{
						// The stick's centre is saved at the saved resolution: on this phone it is scaled.
						CacheData.ConfigMobaMoveCenterPos = new Point(ControlMode.switchMobilePointX(StringHelper.ParseInt(csmacrosvals[2], 0)), ControlMode.switchMobilePointY(StringHelper.ParseInt(csmacrosvals[3], 0)));

						if (string.IsNullOrEmpty(csmacrosvals[7]))
						{
							Log.UserWarning("", GetType().Name, "", "Init game moba move radius is empty...");
						}
						else
						{
							// Field 7 is halved before mapping to the phone scale. The modulus
							// relates stick radius to screen radius, e.g. 150 / 540 ≈ 0.278, so a
							// len1 of 200 later gives a handle radius of about 56.
							CacheData.MobileMobaMoveRadius = ControlMode.switchCircleToMobileCircle(StringHelper.ParseInt(csmacrosvals[7], 0) / 2);
							CacheData.ConverRadiusModulus = (float)CacheData.MobileMobaMoveRadius / CacheData.MobileScreenRadius;

							var otherval = CheckListLength(csmacrosvals, 9); //惯性系数
							if (!string.IsNullOrEmpty(otherval))
							{ 
								// Values outside 1..100, including a failed parse to 0, fall back
								// to the default constant.
								CacheData.ConfigMoveInertiaModulus = StringHelper.ParseInt(otherval, 0);
								if(CacheData.ConfigMoveInertiaModulus > 100 || CacheData.ConfigMoveInertiaModulus < 1)
                                {
                                    CacheData.ConfigMoveInertiaModulus = GameHotkeyConstant.MOUSER_RIGHT_MOVE_INERTIA_DEFAULT;
                                }
							}
							// The division runs whether or not field 9 was present, so the stored
							// value is a tenth of the configured one: 1..100 becomes 0.1..10, and
							// the default constant is divided too.
							CacheData.ConfigMoveInertiaModulus /= 10f; //0.1~10


							otherval = CheckListLength(csmacrosvals, 10); //移动速度
							if (!string.IsNullOrEmpty(otherval))
                            {
                                // Field 10 is inverted into a per-step wait in milliseconds: 90
                                // gives 10, 100 gives 0 and so falls back to 5, and -5 gives 105,
                                // capped at 100. An unparsable value reads as 0 and yields 100.
                                CacheData.ConfigMobaMoveSpeed = 100 - StringHelper.ParseInt(otherval, 0);
                                if(CacheData.ConfigMobaMoveSpeed > 100)
                                {
                                    CacheData.ConfigMobaMoveSpeed = 100;
                                }
                                else
                                if(CacheData.ConfigMobaMoveSpeed < 1)
                                {
                                    CacheData.ConfigMobaMoveSpeed = 5;
                                }
                            }

                            otherval = CheckListLength(csmacrosvals, 11); 
							if (!string.IsNullOrEmpty(otherval))
							{
								CacheData.ConfigLockMoveKeyCode = StringHelper.ParseInt(otherval, 0).ToString() + GameHotkeyConstant.SEPARATOR;
							}

							otherval = CheckListLength(csmacrosvals, 12);
							if (!string.IsNullOrEmpty(otherval))
							{
								CacheData.ConfigPauseMoveFlag = StringHelper.ParseBool(otherval, false);
							}

							otherval = CheckListLength(csmacrosvals, 13);
                            if (!string.IsNullOrEmpty(otherval))
                            {
                                CacheData.ConfigCompatibleFlag = StringHelper.ParseBool(otherval, false);
                            }

							otherval = CheckListLength(csmacrosvals, 14); 
							if (!string.IsNullOrEmpty(otherval))
                            {
								// Replaces the default wait of 15 milliseconds that follows each
								// release.
								CacheData.BackWaitVal = StringHelper.ConvertToInt(otherval);
                            }
						}
					}
				}
			}
		}
	}

    /// <summary>
    /// 开始
    /// </summary> 
    private void MobaMovePress()
    {
		//临时停止
		_releaseTimer?.Stop();

		//按下键
		if (!IsPressed)
		{
			// On the first press the touch goes down at the stick centre and then slides to the
			// mouse-derived point.
			_mobaHandlePos = CacheData.ConfigMobaMoveCenterPos;
			ControlMode.GamePointReceiver.StartReceiver(GameHotkeyConstant.VIRTUAL_CODE_MOUSE_CLICK_MOVE, _mobaHandlePos.X, _mobaHandlePos.Y, PointStateTypes.Down);
			HandleMobaMove(); //其他的再按时移动

			IsPressed = true;
		}
		else
		{
			// Later presses while still held send a single Move straight to the new point.
			HandleMobaMove(false);
		}
	}

    /// <summary>
    /// 释放按键
    /// </summary>
    private void MobaMoveRelease()
    {
		// While locked, key release is ignored, so the stick keeps its last position until
		// MobaMoveLock unlocks it.
		if (IsLocked) return;

		// _releaseTime comes from the last HandleMobaMove. A value of 5 or less, or a paused or
		// stopped stick, releases at once; otherwise the release is deferred by that many
		// milliseconds, e.g. inertia 2.0 and len1 30 give 60 ms. A new press within that window
		// stops the timer and keeps the touch down.
		if (IsPressed)
		{
			//如果按下再松开时间间隔很小,不滑动
			if (IsStoped || IsPaused || _releaseTime <= 5) //小于5ms释放，即释放指针直接回去
			{
				Reset();
			}
			else if (_releaseTime > 5)
			{
                //临时停止
                _releaseTimer?.Stop();
                _releaseTimer.Interval = (double)_releaseTime;
				_releaseTimer.Start();
			}
		}
	}

    /// <summary>
    /// 移动
    /// </summary>
    private void MobaMoving()
    {
		// A paused or stopped stick ignores mouse moves until it is resumed.
		if (IsPaused) return;
		if (IsStoped) return;

		if (IsPressed)
		{
			HandleMobaMove(false);
		}
	}

    /// <summary>
    /// 开始锁定解锁摇杆
    /// </summary>
    private void MobaMoveLock()
    {
		// Each lock command toggles the state; unlocking releases the touch and clears the press
		// flags.
		IsLocked = !IsLocked;
		if (!IsLocked)
		{
			Reset();
		}
	}

    /// <summary>
    /// 动画暂停
    /// </summary>
    private void MobaMovePause(GameMobaMoveModel t)
    {
		// Pause and stop exclude each other: each is ignored while the other is active. When
		// pausing is turned off in the config, either command simply releases the stick.
		if (IsStoped) return;

		if (CacheData.ConfigPauseMoveFlag)
		{
			// TempData must be a boxed bool for this cast.
			IsPaused = (bool)t.TempData;
			MobaMoveStateCtl(IsPaused);
		}
		else
		{
			Reset();
		}
	}

    /// <summary>
    /// 强制停止动画
    /// </summary> 
    private void MobaMoveStop(GameMobaMoveModel t)
    {
		if (IsPaused) return;

		if (CacheData.ConfigPauseMoveFlag)
		{
			IsStoped = (bool)t.TempData;
			MobaMoveStateCtl(IsStoped);
		}
		else
		{
			Reset();
		}
	}

    private void MobaMoveStateCtl(bool flag)
    {
		if (flag)
		{
			// Reset(false) sends the release but keeps IsPressed and the pause or stop flag, so
			// resuming knows the stick was held.
			Reset(false); //但按下,依然可以显示
		}
		else if (_mobaMoveReceiver.IsHoldPressed)
		{
			// On resume, if the receiver still reports the key held, the touch goes down again at
			// the stick centre and slides to the current mouse point; otherwise everything resets.
			_mobaHandlePos = CacheData.ConfigMobaMoveCenterPos;
			ControlMode.GamePointReceiver.StartReceiver(GameHotkeyConstant.VIRTUAL_CODE_MOUSE_CLICK_MOVE, _mobaHandlePos.X, _mobaHandlePos.Y, PointStateTypes.Down);
			HandleMobaMove(); //其他的再按时移动
		}
		else
		{
			Reset();
		}
	}

    /// <summary>
    /// len is one-based: CheckListLength(list, 9) returns list[8] when the array has at least 9
    /// entries and that entry is non-empty, otherwise an empty string.
    /// </summary>
    protected string CheckListLength(string[] list, int len)
    {
		if (list.Length >= len && !string.IsNullOrEmpty(list[len - 1]))
		{
			return list[len - 1];
		}
		return string.Empty;
	}

    /// <summary>
    /// 处理摇杆(P0圆心,p1现在鼠标位置,r1摇杆范围,r2游戏映射范围)
    /// </summary> 
    protected void HandleMobaMove(bool isSlide = true)
    { 
        // len1 starts at 1 and is filled by reference by the ConnectAPI calls; its final value
        // sets both the handle radius and the release delay.
        float len1 = 1f; 
        //鼠标计算值
        var p1 = MouseMovePoint; 
        //计算出鼠标是否在映射范围内


        var circlePoint = ConnectAPI.max_circle_algorithm_f(CacheData.MobileCharacterPos.X, CacheData.MobileCharacterPos.Y, p1.X, p1.Y, CacheData.MobileScreenRadius, ref len1);
        // The clamped point replaces the mouse point only when both of its coordinates are
        // non-zero.
        if (circlePoint.X != 0 && circlePoint.Y != 0)
        {
            p1.X = (int)circlePoint.X;
            p1.Y = (int)circlePoint.Y;
        }

        //计算弧度(可以选择修正值)
        float rad = ConnectAPI.fix_rad_algorithm_f(CacheData.MobileCharacterPos.X, CacheData.MobileCharacterPos.Y, p1.X, p1.Y, CacheData.ConfigMouseCalibration, ref len1);
        // A zero angle sends nothing, but _releaseTime is still updated below.
        if(0 != rad)
        { 
            float handleRadius = len1 * CacheData.ConverRadiusModulus; 

            if (CacheData.ConfigCompatibleFlag)
            {
                // Compatible mode keeps the stick at least 40 from its centre, so small mouse
                // offsets still register.
                if (handleRadius < 40) 
                {  
                    handleRadius = 40;
                }
            }

            //计算半径点指定圆心
            circlePoint = ConnectAPI.circumferential_algorithm_f(CacheData.ConfigMobaMoveCenterPos.X, CacheData.ConfigMobaMoveCenterPos.Y, handleRadius, rad);

            // Sliding is used for the first touch from the centre; later moves send a single Move
            // to the new point.
            if (isSlide)
            {
                CalSlideHandle(_mobaHandlePos, (int)circlePoint.X, (int)circlePoint.Y);
            }
            else
            {
                _mobaHandlePos.X = (int)circlePoint.X;
                _mobaHandlePos.Y = (int)circlePoint.Y;
                ControlMode.GamePointReceiver.StartReceiver(GameHotkeyConstant.VIRTUAL_CODE_MOUSE_CLICK_MOVE, _mobaHandlePos.X, _mobaHandlePos.Y, PointStateTypes.Move);
            }
        }

        _releaseTime = (long)(CacheData.ConfigMoveInertiaModulus * len1);
    } 

    /// <summary>
    /// Splits the path from start to the end point into steps, waiting ConfigMobaMoveSpeed ms
    /// before each Move. For len 5 or more it sends four points at multiples of floor(len/5): len
    /// 23 gives steps of 4, at 4, 8, 12 and 16, then the exact end. Shorter distances step one unit
    /// at a time.
    /// </summary>
    protected void CalSlideHandle(Point start, int endx, int endy)
    { 
        float len = 1; 
        float rad = ConnectAPI.radian_algorithm_f(start.X, start.Y, endx, endy, ref len); 

        if (len >= 5)
        {
            int pc = (int)Math.Floor(len / 5f);
            for (int i = 1; i < 5; i++)
            {
                _mobaHandlePos.X = (int)(Math.Cos(rad) * pc * i) + start.X;
                _mobaHandlePos.Y = (int)(Math.Sin(rad) * pc * i) + start.Y;
                SleepUS(CacheData.ConfigMobaMoveSpeed);
                ControlMode.GamePointReceiver.StartReceiver(GameHotkeyConstant.VIRTUAL_CODE_MOUSE_CLICK_MOVE, _mobaHandlePos.X, _mobaHandlePos.Y, PointStateTypes.Move);
            }
        }
        else
        {
            for (int i = 1; i < len; i++)
            {
                _mobaHandlePos.X = (int)(Math.Cos(rad) * i) + start.X;
                _mobaHandlePos.Y = (int)(Math.Sin(rad) * i) + start.Y;
                SleepUS(CacheData.ConfigMobaMoveSpeed);
                ControlMode.GamePointReceiver.StartReceiver(GameHotkeyConstant.VIRTUAL_CODE_MOUSE_CLICK_MOVE, _mobaHandlePos.X, _mobaHandlePos.Y, PointStateTypes.Move);
            }
        }

        SleepUS(CacheData.ConfigMobaMoveSpeed);
        ControlMode.GamePointReceiver.StartReceiver(GameHotkeyConstant.VIRTUAL_CODE_MOUSE_CLICK_MOVE, endx, endy, PointStateTypes.Move);
    }

    /// <summary>
    /// Busy-waits for the given number of milliseconds on the stopwatch, yielding with Sleep(0) on
    /// each pass. Zero returns at once, and once Dispose has nulled the stopwatch no wait happens.
    /// </summary>
    protected void SleepUS(double microsecond)
    {
		if (microsecond == 0)
			return;
		if (_stopWatch != null)
		{
			_stopWatch.Restart();
			while (_stopWatch.Elapsed.TotalMilliseconds < microsecond)
			{
				System.Threading.Thread.Sleep(0);
			}
			_stopWatch.Stop();
		}
	}

    /// <summary>
    /// 解除设置
    /// </summary>
    public void Reset(bool resetAll = true)
    {
		// Stopping the timer first keeps a pending delayed release from firing after this one.
		_releaseTimer?.Stop();

		ControlMode.GamePointReceiver.StartReceiver(GameHotkeyConstant.VIRTUAL_CODE_MOUSE_CLICK_MOVE, PointStateTypes.Release);
		SleepUS(CacheData.BackWaitVal);

		// With resetAll false only the touch is lifted, and the flags stay as they were.
		if (resetAll)
		{
			IsPressed = false;
			IsPaused = false;
			IsStoped = false;
		}
	}

    /// <summary>
    /// 清理
    /// </summary>
    public void Clear()
    {
		// Reset sends the release before CacheData is cleared.
		Reset();
		CacheData.Clear();
	}

    /// <summary>
    /// 释放
    /// </summary>
    public void Dispose()
    {
		// Clear still sends a release through GamePointReceiver, so Dispose needs the receiver to
		// be alive.
		Clear();

		if (_releaseTimer != null)
		{
			_releaseTimer.Stop();
			_releaseTimer.Elapsed -= ReleaseHandle;
			_releaseTimer.Dispose();
			// Nulling the field makes the null-conditional calls in Reset and MobaMovePress skip
			// the timer afterwards.
			_releaseTimer = null;
		}

		if (_stopWatch != null)
        {
			_stopWatch.Stop();
			_stopWatch = null;
		}
	}


}
