using System.Windows; 
using EvlaZo.Common; 
using EvlaZo.GameHotKey.Control; 
using EvlaZo.GameHotKey.Receiver; 
using Point = System.Drawing.Point;

namespace EvlaZo.GameHotKey.Sender;

/// <summary> 
/// 游戏摇杆移动缓存数据
/// </summary>
public class GameMobaMoveData
{ 

    /// <summary>
    /// 角色中心点
    /// </summary>
    public Point MobileCharacterPos { get; set; } 

    /// <summary>
    /// 手机屏幕半径
    /// </summary>
    public int MobileScreenRadius { get; set; } 

    /// <summary>
    /// 手机移动半径
    /// </summary>
    public int MobileMobaMoveRadius { get; set; } 

    /// <summary>
    /// 摇杆半径的圆心位置
    /// </summary>
    public Point ConfigMobaMoveCenterPos { get; set; }

    /// <summary>
    /// 配置摇杆按键
    /// </summary>
    public string ConfigMobaMoveKeyCode { get; set; } 

	/// <summary>
	/// 配置摇杆停止移动按键
	/// </summary>
	public string ConfigStopMoveKeyCode { get; set; }

	/// <summary>
	/// 配置摇杆锁定移动按键
	/// </summary>
	public string ConfigLockMoveKeyCode { get; set; }

    /// <summary>
    /// 半径的对应关系
    /// </summary>
    public float ConverRadiusModulus { get; set; } = 0;

    /// <summary>
    /// 配置鼠标校准值
    /// </summary>
    public int ConfigMouseCalibration { get; set; } = 17;

    /// <summary>
    /// 配置摇杆移动速度
    /// </summary>
    public int ConfigMobaMoveSpeed { get; set; } = 5;

	/// <summary>
	/// 配置摇杆惯性
	/// </summary>
	public float ConfigMoveInertiaModulus { get; set; } = GameHotkeyConstant.MOUSER_RIGHT_MOVE_INERTIA_DEFAULT;

	/// <summary>
	/// 配置是否可暂停
	/// </summary>
	public bool ConfigPauseMoveFlag { get; set; } = true;

    /// <summary>
    /// 配置是否兼容模式(启用后摇杆最小40)
    /// </summary>
    public bool ConfigCompatibleFlag { get; set; } = false;

    #region 清除数据 
    /// <summary>
    /// 清除数据
    /// </summary>
    public void Clear()
    {
		MobileCharacterPos = Point.Empty;
		// -1 marks the radii as not yet set. A move before init scales by a ConverRadiusModulus of
		// 0, which sends every drag to the center.
		MobileScreenRadius = -1;
		MobileMobaMoveRadius = -1;
		ConfigMobaMoveCenterPos = Point.Empty;
		ConfigMouseCalibration = 17;
		ConfigStopMoveKeyCode = string.Empty;
		ConfigLockMoveKeyCode = string.Empty;
		ConfigMobaMoveKeyCode = string.Empty;
		ConfigMobaMoveSpeed = 5;
		ConfigMoveInertiaModulus = GameHotkeyConstant.MOUSER_RIGHT_MOVE_INERTIA_DEFAULT;
		ConfigPauseMoveFlag = true;
        ConfigCompatibleFlag = false;

		ConverRadiusModulus = 0;

        // BackWaitVal is reset with the rest so that a macro missing field 15 gets the default 15
        // ms release wait.
        BackWaitVal = 15;
	}
    #endregion


    /// <summary>
    /// 后置等待
    /// </summary>
    public int BackWaitVal { get; set; } = 15;
}
