using System.Windows; 
using EvlaZo.Common; 
using EvlaZo.GameHotKey.Control; 
using EvlaZo.GameHotKey.Receiver; 

namespace EvlaZo.GameHotKey.Sender;

/// <summary> 
/// 英雄联盟施法 
/// </summary>
public class GameMobaCastData
{ 

    /// <summary>
    /// 基础施法点
    /// </summary>
    public System.Drawing.Point KeyPoint { get; set; } 

    /// <summary>
    /// 中心点
    /// </summary>
    public System.Drawing.Point CenterPoint { get; set; }

    /// <summary>
    /// DNC点 --点选指示器
    /// </summary>
    public System.Drawing.Point DncPoint { get; set; }

    /// <summary>
    /// 左偏置点
    /// </summary>
    public System.Drawing.Point DCCLOffsetPoint { get; set; }

    /// <summary>
    /// 右偏置点
    /// </summary>
    public System.Drawing.Point DCCROffsetPoint { get; set; }

    /// <summary>
    /// 圆心点
    /// </summary>
    public System.Drawing.Point MouseOvalCenterPoint { get; set; }

    /// <summary>
    /// X轴半径
    /// </summary>
    public int MouseOvalXRadius { get; set; }

    /// <summary>
    /// Y轴半径
    /// </summary>
    public int MouseOvalYRadius { get; set; }

    /// <summary>
    /// 检查最大半径模式
    /// </summary>
    public bool IsMaxRadiusMode { get; set; } = false;

    /// <summary>
    /// 快速施法模式
    /// </summary>
    public bool IsFastMode { get; set; } = false;

    /// <summary>
    /// 停止移动
    /// </summary>
    public bool IsStopMobaMove { get; set; } = false;

    /// <summary>
    /// 反向施法
    /// </summary>
    public bool IsReverseCast { get; set; } = false;

    /// <summary>
    /// 取消最小半径
    /// </summary>
    public bool IsCancelMinimumRadius { get; set; } = false;

    /// <summary>
    /// 移动速度
    /// </summary>
    public int MobaCastSpeedVal { get; set; } = 100;

    /// <summary>
    /// 间隔点
    /// </summary>
    public int MobaCastSpeedPointVal { get; set; } = 4;

    /// <summary>
    /// 校准值
    /// </summary>
    public double MobaMouseCorrectionVal { get; set; } = 17d;

    /// <summary>
    /// 中心预设半径
    /// </summary>
    public int CenterMinimumRadius { get; set; } = 0;

    /// <summary>
    /// 技能轮最大施法距离
    /// </summary>
    public int KeyMaximumRadius { get; set; } = 75;

    /// <summary>
    /// 道具轮施法距离
    /// </summary>
    public int DncMaximumRadius { get; set; } = GameHotkeyConstant.SMART_CASTING_RANGE_VAL_DEFAULT;

    /// <summary>
    /// 施法模式
    /// </summary>
    public string MobaCastMode { get; set; } = "SMART_CASTING_HAND_MODE";

    /// <summary>
    /// WASD控制模式
    /// </summary>
    public string WasdContrtlMode { get; set; } = "SMART_CASTING_DEFUALT_MODE";

    /// <summary>
    /// 施法按键
    /// </summary>
    public string KeyCode { get; set; } = GameHotkeyConstant.SEPARATOR;

    /// <summary>
    /// 后置等待
    /// </summary>
    public int BackWaitVal { get; set; } = 15;
} 

/// <summary>
/// Holds the cancel-cast key code and the screen point it maps to. KeyCode starts as the separator
/// constant, so an unset key is the separator alone and never an empty string.
/// </summary>
public class GameMobaCancelCastData
{
    /// <summary>
    /// 取消施法按键位置
    /// </summary>
    public System.Drawing.Point KeyPoint { get; set; }

    /// <summary>
    /// 取消施法按键
    /// </summary>
    public string KeyCode { get; set; } = GameHotkeyConstant.SEPARATOR;
}

/// <summary> 
/// 施法器件
/// </summary>
public class GameDncData 
{ 

    /// <summary>
    /// 绑定施法键
    /// </summary>
    public System.Drawing.Point DncHndPoint { get; set; }

    /// <summary>
    /// 点击UI按键
    /// </summary>
    public System.Drawing.Point NewKeyPoint { get; set; }

    /// <summary>
    /// 施法键类型
    /// </summary>
    public GameDLRTypes DLRType { get; set; } = GameDLRTypes.NONE;

    /// <summary>
    /// 再执行一次
    /// </summary>
    public bool IsHandleOne { get; set; } = false;
}

/// <summary> 
/// 线性滑动
/// </summary> 
public class GameLineSlideData
{

    /// <summary>
    /// 施法点
    /// </summary>
    public System.Drawing.Point End { get; set; }

    /// <summary>
    /// 控制标志
    /// </summary>
    public bool IsCtlFlag { get; set; } = false;

    /// <summary>
    /// 坐标等份
    /// </summary>
    public int HandlePosNum { get; set; } = 4;

    /// <summary>
    /// 延时
    /// </summary>
    public int HandleDelay { get; set; } = 0;
}
