/*
 * Turns configured hotkey entries into the touch coordinates of an eight-way direction pad. The
 * constructor reads the pad radius, converts it through the control mode, and derives a larger run
 * radius and a smaller walk radius from it. StartDirectionRockModeDataAssembly groups
 * direction-type keys by orientation, pairing each with the mode's direction centre point.
 * HandleDirectionRockModeData then walks the four axes and four diagonal pairs, calling
 * CalOrientationLocation to fill three DirectionPolygonLocation objects, one per radius. It also
 * records in the bearing table which key name, or pair of key names, maps to which direction
 * label. All results stay in fields read back through the GetSet properties.
 */
using System;
using System.Collections.Concurrent;
using System.Drawing;
using EvlaZo.Common;

namespace EvlaZo.GameHotKey.Control
{
    /// <summary>
    /// State is filled at construction and then overwritten in place by each assembly pass; the
    /// three polygon objects are mutated rather than replaced, so a reference taken earlier sees
    /// later updates.
    /// </summary>
    public class DirectionRockModeDataAssembly
    {

        /// <summary>
        /// 全局变量：游戏操作模式
        /// </summary>
        private GameControlMode _gameControlMode = null;


        /// <summary>
        /// 轨道操作模式是按下方向键的延迟时间
        /// </summary>
        private int _directionDelayTime = 10;
        /// <summary>
        /// 方向按键启用范围
        /// </summary>
        private int _directionRadius = 200;
        //跑步半径
        private int _directionRadiusShiftRun = 0;
        //走路半径
        private int _directionRadiusShiftWalk = 0;
        /// <summary>
        /// 方向按键启用范围多边形对象
        /// </summary>
        private DirectionPolygonLocation _directionPolygonLocation = null;
        //跑步
        private DirectionPolygonLocation _directionPolygonLocationShiftRun = null;
        //走路
        private DirectionPolygonLocation _directionPolygonLocationShiftWalk = null;

        /// <summary>
        /// Maps a key name, or two key names joined in a fixed order, to a direction label such as
        /// DIRECTION_ROCK_UP_LEFT; init clears it and HandleDirectionRockModeData fills it.
        /// </summary>
        private ConcurrentDictionary<string, string> _bearingDictionary = null;

        public GameControlMode GetSetGameControlMode { get { return _gameControlMode; } set { _gameControlMode = value; } }
        public int GetSetDirectionDelayTime { get { return _directionDelayTime; } set { _directionDelayTime = value; } }
        /// <summary>
        /// Setting the radius afterwards does not recompute the run and walk radii; those are
        /// derived only inside InitDirectionRockMode.
        /// </summary>
        public int GetSetDirectionRadius { get { return _directionRadius; } set { _directionRadius = value; } }
        /// <summary>
        /// Run radius: init sets it to twice the converted radius, e.g. 300 gives 600; it stays 0
        /// if init returns early on a null control mode.
        /// </summary>
        public int GetSetDirectionRadiusShiftRun { get { return _directionRadiusShiftRun; } set { _directionRadiusShiftRun = value; } }
        /// <summary>
        /// Walk radius: init sets it to a third of the converted radius by integer division, e.g.
        /// 200 gives 66.
        /// </summary>
        public int GetSetDirectionRadiusShiftWalk { get { return _directionRadiusShiftWalk; } set { _directionRadiusShiftWalk = value; } }
        /// <summary>
        /// These polygon objects must stay non-null, because CalOrientationLocation writes into
        /// them directly without checking.
        /// </summary>
        public DirectionPolygonLocation GetSetDirectionPolygonLocation { get { return _directionPolygonLocation; } set { _directionPolygonLocation = value; } }
        public DirectionPolygonLocation GetSetDirectionPolygonLocationShiftRun { get { return _directionPolygonLocationShiftRun; } set { _directionPolygonLocationShiftRun = value; } }
        public DirectionPolygonLocation GetSetDirectionPolygonLocationShiftWalk { get { return _directionPolygonLocationShiftWalk; } set { _directionPolygonLocationShiftWalk = value; } }
        public ConcurrentDictionary<string, string> GetSetBearingDictionary { get { return _bearingDictionary; } set { _bearingDictionary = value; } }
        /// <summary>The pad's centre the eight orientations are laid around.</summary>
        public Point GetSetCenterPoint { get; set; }

        /// <summary>
        /// Order matters here: the polygon objects and bearing table must exist before init clears
        /// the table and before any assembly writes into them, and the raw radius must be read from
        /// the hotkey values before init converts it.
        /// </summary>
        public DirectionRockModeDataAssembly(GameControlMode controlMode, GameHotkeyValue gameHotkeyValue)
        {
            _gameControlMode = controlMode;
            _directionPolygonLocation = new DirectionPolygonLocation();
            _directionPolygonLocationShiftRun = new DirectionPolygonLocation();
            _directionPolygonLocationShiftWalk = new DirectionPolygonLocation();
            _bearingDictionary = new ConcurrentDictionary<string, string>();
            _directionRadius = gameHotkeyValue.getDirectionCircle();
            InitDirectionRockMode();
        }
        /// <summary>
        /// 转盘操作模式-初始化
        /// </summary>
        private void InitDirectionRockMode()
        {
            // The bearings are cleared before anything else, so they are emptied even when the
            // control mode check below fails.
            GetSetBearingDictionary.Clear();
            // Without a control mode the radius cannot be converted, so it stays raw and the run
            // and walk radii stay 0.
            if (_gameControlMode == null)
            {
                Log.SystemErr("", this.GetType().Name, "", "Init Direction Rock Mode Fail...Control Mode Is Null");
                return;
            }
            // A zero or negative configured radius falls back to 200 before conversion.
            if (_directionRadius <= 0)
            {
                Log.SystemWarning("", this.GetType().Name, "", "Init Direction Rock Mode Warning...Direction Radius Is:" + _directionRadius.ToString());
                _directionRadius = 200;
            }
            // Both derived radii below scale from this converted value, not from the configured
            // one.
            _directionRadius = _gameControlMode.switchCircleToMobileCircle(_directionRadius);
            _directionRadiusShiftRun = _directionRadius * 2;
            _directionRadiusShiftWalk = _directionRadius / 3;
        }
        /// <summary>
        /// 方向用转盘操作模式的绑定中心点和八向数据组装
        /// </summary>
        /// <param name="inputkeys"></param>
        public void StartDirectionRockModeDataAssembly(ConcurrentDictionary<string, ConcurrentDictionary<string, object>> inputkeys)
        {
            // The result maps an orientation name such as UP to a one-entry table that pairs a key
            // name with a centre point.
            ConcurrentDictionary<string, ConcurrentDictionary<string, Point>> map = new ConcurrentDictionary<string, ConcurrentDictionary<string, Point>>();
            // Count is read directly, so inputkeys must be non-null; an empty table is logged and
            // leaves every earlier polygon point and bearing untouched.
            if (inputkeys.Count <= 0)
            {
                //入参不允许为空
                Log.SystemErr("", this.GetType().Name, "", "Start Direction Rock Mode Data Assembly Fail...Input Keys Count:" + inputkeys.Count.ToString());
                return;
            }
            // Each input entry is keyed by key name; only entries carrying the upper-cased
            // DIRECTION toolbox type name as a field take part.
            foreach (string key in inputkeys.Keys)
            {
                //合法的按键数据
                ConcurrentDictionary<string, object> valueMap = inputkeys[key];
                //操作类型查询
                if (valueMap.ContainsKey(GameHotkeyConstant.ToolboxType.DIRECTION.ToString().ToUpper()))
                {
                    // Entries flagged as direction must carry the orientation field, since the
                    // ConcurrentDictionary indexer throws KeyNotFoundException when it is absent;
                    // a present null value simply skips the key.
                    object orientationObj = valueMap[GameHotkeyConstant.ORIENTATION_FIELD];
                    if (orientationObj != null)
                    {
                        //方位数据查询
                        string orientation = orientationObj.ToString();
                        // A fresh inner table per key pairs the key name with the control mode's
                        // direction centre point as read at this moment.
                        ConcurrentDictionary<string, Point> map2 = new ConcurrentDictionary<string, Point>();
                        Constants.addDataToTable(map2, key, _gameControlMode.GetBoundConversion.DirectionCenterPoint);
                        // The orientation string, not the key name, becomes the outer key, so the
                        // handler can look up UP, DOWN, LEFT and RIGHT.
                        Constants.addDataToTable(map, orientation, map2);
                    }
                }
            }
            if (map != null && map.Count > 0)
            {
                // Only a non-empty map reaches the handler, so its own null check acts as a second
                // guard.
                HandleDirectionRockModeData(map);
            }
        }
        /// <summary>
        /// 方向用转盘操作模式的绑定中心点和八向数据组装--程序封装此方法的入参
        /// </summary>
        /// <param name="map"></param>
        private void HandleDirectionRockModeData(ConcurrentDictionary<string, ConcurrentDictionary<string, Point>> map)
        {
            // Axis keys are handled first, each on its own; each diagonal is handled only when
            // both of its axis keys are present. A missing axis key is therefore logged once here
            // and also silently suppresses its two diagonals.
            if (map == null)
            {
                Log.SystemErr("", this.GetType().Name, "", "Handle Direction Rock Mode Data Fail...");
                return;
            }
            //固定八向：设置上下左右四方向中心点和八方位的数据
            if (map.ContainsKey(GameHotkeyConstant.KEY.UP.ToString()))
            {
                ConcurrentDictionary<string, Point> upValue = map[GameHotkeyConstant.KEY.UP.ToString()];
                string key = "";
                // The loop takes the first enumerated key name from the inner table and stops;
                // that name becomes the bearing key and selects the centre point passed on.
                foreach (string keyU in upValue.Keys)
                {
                    key = keyU.ToString();
                    break;
                }
                // Writes p_Up on all three polygon objects around this centre.
                this.CalOrientationLocation(upValue[key], GameHotkeyConstant.KEY.UP.ToString());
                // The single key name maps to the plain label, e.g. a key named W gives W →
                // DIRECTION_ROCK_UP.
                Constants.addDataToTable(GetSetBearingDictionary, key, "DIRECTION_ROCK_UP");
            }
            else
            {
                Log.UserWarning("", this.GetType().Name, "", "Handle Direction Rock Mode Data Waring...Not Config Up Key");
            }
            // Down, left and right repeat the same pattern, each writing its own axis point and
            // plain label.
            if (map.ContainsKey(GameHotkeyConstant.KEY.DOWN.ToString()))
            {
                ConcurrentDictionary<string, Point> downValue = map[GameHotkeyConstant.KEY.DOWN.ToString()];
                string key = "";
                foreach (string keyD in downValue.Keys)
                {
                    key = keyD.ToString();
                    break;
                }
                this.CalOrientationLocation(downValue[key], GameHotkeyConstant.KEY.DOWN.ToString());
                Constants.addDataToTable(GetSetBearingDictionary, key, "DIRECTION_ROCK_DOWN");
            }
            else
            {
                Log.UserWarning("", this.GetType().Name, "", "Handle Direction Rock Mode Data Waring...Not Config Down Key");
            }
            if (map.ContainsKey(GameHotkeyConstant.KEY.LEFT.ToString()))
            {
                ConcurrentDictionary<string, Point> leftValue = map[GameHotkeyConstant.KEY.LEFT.ToString()];
                string key = "";
                foreach (string keyL in leftValue.Keys)
                {
                    key = keyL.ToString();
                    break;
                }
                this.CalOrientationLocation(leftValue[key], GameHotkeyConstant.KEY.LEFT.ToString());
                Constants.addDataToTable(GetSetBearingDictionary, key, "DIRECTION_ROCK_LEFT");
            }
            else
            {
                Log.UserWarning("", this.GetType().Name, "", "Handle Direction Rock Mode Data Waring...Not Config Left Key");
            }
            if (map.ContainsKey(GameHotkeyConstant.KEY.RIGHT.ToString()))
            {
                ConcurrentDictionary<string, Point> rightValue = map[GameHotkeyConstant.KEY.RIGHT.ToString()];
                string key = "";
                foreach (string keyL in rightValue.Keys)
                {
                    key = keyL.ToString();
                    break;
                }
                this.CalOrientationLocation(rightValue[key], GameHotkeyConstant.KEY.RIGHT.ToString());
                Constants.addDataToTable(GetSetBearingDictionary, key, "DIRECTION_ROCK_RIGHT");
            }
            else
            {
                Log.UserWarning("", this.GetType().Name, "", "Handle Direction Rock Mode Data Waring...Not Config Right Key");
            }
            //上左
            if (map.ContainsKey(GameHotkeyConstant.KEY.UP.ToString()) && map.ContainsKey(GameHotkeyConstant.KEY.LEFT.ToString()))
            {
                // Up plus left yields two diagonal points and two bearings from the same pair of
                // key names.
                ConcurrentDictionary<string, Point> upValue = map[GameHotkeyConstant.KEY.UP.ToString()];
                ConcurrentDictionary<string, Point> leftValue = map[GameHotkeyConstant.KEY.LEFT.ToString()];
                string key = "";
                string key2 = "";
                foreach (string keyU in upValue.Keys)
                {
                    key = keyU.ToString();
                    break;
                }
                foreach (string keyL in leftValue.Keys)
                {
                    key2 = keyL.ToString();
                    break;
                }
                // The up key's centre fills p_Up_Left and the LU_EX_POS corner on all three
                // polygons.
                this.CalOrientationLocation(upValue[key], GameHotkeyConstant.KEY.LEFT_UP_CENTER_UP.ToString());
                // Name order picks the label: with up key W and left key A, WA maps to
                // DIRECTION_ROCK_UP_LEFT and AW to DIRECTION_ROCK_LEFT_UP.
                Constants.addDataToTable(GetSetBearingDictionary, key + key2, "DIRECTION_ROCK_UP_LEFT");
                // The left key's centre fills p_Left_Up, with no corner point.
                this.CalOrientationLocation(leftValue[key2], GameHotkeyConstant.KEY.LEFT_UP_CENTER_DOWN.ToString());
                Constants.addDataToTable(GetSetBearingDictionary, key2 + key, "DIRECTION_ROCK_LEFT_UP");
            }
            // 上右
            if (map.ContainsKey(GameHotkeyConstant.KEY.UP.ToString()) && map.ContainsKey(GameHotkeyConstant.KEY.RIGHT.ToString()))
            {
                // Up plus right: the up key's centre fills p_Right_Up and RU_EX_POS, and the right
                // key's centre fills p_Up_Right. Up-then-right names give the UP_RIGHT label and
                // right-then-up names give RIGHT_UP.
                ConcurrentDictionary<string, Point> upValue = map[GameHotkeyConstant.KEY.UP.ToString()];
                ConcurrentDictionary<string, Point> rightValue = map[GameHotkeyConstant.KEY.RIGHT.ToString()];
                string key = "";
                string key2 = "";
                foreach (string keyU in upValue.Keys)
                {
                    key = keyU.ToString();
                    break;
                }
                foreach (string keyR in rightValue.Keys)
                {
                    key2 = keyR.ToString();
                    break;
                }
                this.CalOrientationLocation(upValue[key], GameHotkeyConstant.KEY.RIGHT_UP_CENTER_UP.ToString());
                Constants.addDataToTable(GetSetBearingDictionary, key + key2, "DIRECTION_ROCK_UP_RIGHT");
                this.CalOrientationLocation(rightValue[key2], GameHotkeyConstant.KEY.RIGHT_UP_CENTER_DOWN.ToString());
                Constants.addDataToTable(GetSetBearingDictionary, key2 + key, "DIRECTION_ROCK_RIGHT_UP");
            }
            //下左
            if (map.ContainsKey(GameHotkeyConstant.KEY.DOWN.ToString()) && map.ContainsKey(GameHotkeyConstant.KEY.LEFT.ToString()))
            {
                // Down plus left: the down key's centre fills p_Left_Down and LD_EX_POS, and the
                // left key's centre fills p_Down_Left. Left-then-down names give LEFT_DOWN and
                // down-then-left names give DOWN_LEFT.
                ConcurrentDictionary<string, Point> downValue = map[GameHotkeyConstant.KEY.DOWN.ToString()];
                ConcurrentDictionary<string, Point> leftValue = map[GameHotkeyConstant.KEY.LEFT.ToString()];
                string key = "";
                string key2 = "";
                foreach (string keyD in downValue.Keys)
                {
                    key = keyD.ToString();
                    break;
                }
                foreach (string keyL in leftValue.Keys)
                {
                    key2 = keyL.ToString();
                    break;
                }
                this.CalOrientationLocation(downValue[key], GameHotkeyConstant.KEY.LEFT_DOWN_CENTER_UP.ToString());
                Constants.addDataToTable(GetSetBearingDictionary, key2 + key, "DIRECTION_ROCK_LEFT_DOWN");
                this.CalOrientationLocation(leftValue[key2], GameHotkeyConstant.KEY.LEFT_DOWN_CENTER_DOWN.ToString());
                Constants.addDataToTable(GetSetBearingDictionary, key + key2, "DIRECTION_ROCK_DOWN_LEFT");
            }
            //下右
            if (map.ContainsKey(GameHotkeyConstant.KEY.DOWN.ToString()) && map.ContainsKey(GameHotkeyConstant.KEY.RIGHT.ToString()))
            {
                // Down plus right: the down key's centre fills p_Right_Down and RD_EX_POS, and the
                // right key's centre fills p_Down_Right. Right-then-down names give RIGHT_DOWN and
                // down-then-right names give DOWN_RIGHT.
                ConcurrentDictionary<string, Point> downValue = map[GameHotkeyConstant.KEY.DOWN.ToString()];
                ConcurrentDictionary<string, Point> rightValue = map[GameHotkeyConstant.KEY.RIGHT.ToString()];
                string key = "";
                string key2 = "";
                foreach (string keyD in downValue.Keys)
                {
                    key = keyD.ToString();
                    break;
                }
                foreach (string keyR in rightValue.Keys)
                {
                    key2 = keyR.ToString();
                    break;
                }
                this.CalOrientationLocation(downValue[key], GameHotkeyConstant.KEY.RIGHT_DOWN_CENTER_UP.ToString());
                Constants.addDataToTable(GetSetBearingDictionary, key2 + key, "DIRECTION_ROCK_RIGHT_DOWN");
                this.CalOrientationLocation(rightValue[key2], GameHotkeyConstant.KEY.RIGHT_DOWN_CENTER_DOWN.ToString());
                Constants.addDataToTable(GetSetBearingDictionary, key + key2, "DIRECTION_ROCK_DOWN_RIGHT");
            }
        }
        /// <summary>
        /// 基于中心点位置和设配上的半径确定支持操作方向点的坐标
        /// ① 上 
        /// ② 左
        /// ③ 右
        /// ④ 下
        /// ⑤ 上右
        /// ⑥ 上左
        /// ⑦ 下右
        /// ⑧ 下左
        ///斜向坐标采用三角函数求边线坐标，取45度夹角的sin、cos值。
        ///a=半径*cos
        ///b=半径*sin
        /// </summary>
        /// <param name="point"></param>
        /// <param name="orientation"></param>
        private void CalOrientationLocation(Point point, string orientation)
        {
            // Each call overwrites the shared centre property, so after a full pass it holds the
            // centre of the last orientation processed. Every branch writes the same named field
            // on the base, run and walk polygons, each using its own radius.
            GetSetCenterPoint = point;
            int x = 0;
            int y = 0;
            // Axis points shift only one coordinate by the radius, and up subtracts from Y.
            // Example: centre (500, 400) with radius 200, run 400 and walk 66 gives up points
            // (500, 200), (500, 0) and (500, 334).
            if (GameHotkeyConstant.KEY.UP.ToString().Equals(orientation))
            {
                y = -this.GetSetDirectionRadius;
                this.GetSetDirectionPolygonLocation.p_Up = new Point(point.X + x, point.Y + y);

                y = -this.GetSetDirectionRadiusShiftRun;
                this.GetSetDirectionPolygonLocationShiftRun.p_Up = new Point(point.X + x, point.Y + y);

                y = -this.GetSetDirectionRadiusShiftWalk;
                this.GetSetDirectionPolygonLocationShiftWalk.p_Up = new Point(point.X + x, point.Y + y);
            }
            else if (GameHotkeyConstant.KEY.LEFT.ToString().Equals(orientation))
            {
                // Left subtracts the radius from X; since x and y both start at 0, the untouched
                // axis keeps the centre value.
                x = -this.GetSetDirectionRadius;
                this.GetSetDirectionPolygonLocation.p_Left = new Point(point.X + x, point.Y + y);

                x = -this.GetSetDirectionRadiusShiftRun;
                this.GetSetDirectionPolygonLocationShiftRun.p_Left = new Point(point.X + x, point.Y + y);

                x = -this.GetSetDirectionRadiusShiftWalk;
                this.GetSetDirectionPolygonLocationShiftWalk.p_Left = new Point(point.X + x, point.Y + y);
            }
            else if (GameHotkeyConstant.KEY.RIGHT.ToString().Equals(orientation))
            {
                // Right and down mirror left and up, using a positive offset.
                x = this.GetSetDirectionRadius;
                this.GetSetDirectionPolygonLocation.p_Right = new Point(point.X + x, point.Y + y);

                x = this.GetSetDirectionRadiusShiftRun;
                this.GetSetDirectionPolygonLocationShiftRun.p_Right = new Point(point.X + x, point.Y + y);

                x = this.GetSetDirectionRadiusShiftWalk;
                this.GetSetDirectionPolygonLocationShiftWalk.p_Right = new Point(point.X + x, point.Y + y);
            }
            else if (GameHotkeyConstant.KEY.DOWN.ToString().Equals(orientation))
            {
                y = this.GetSetDirectionRadius;
                this.GetSetDirectionPolygonLocation.p_Down = new Point(point.X + x, point.Y + y);

                y = this.GetSetDirectionRadiusShiftRun;
                this.GetSetDirectionPolygonLocationShiftRun.p_Down = new Point(point.X + x, point.Y + y);

                y = this.GetSetDirectionRadiusShiftWalk;
                this.GetSetDirectionPolygonLocationShiftWalk.p_Down = new Point(point.X + x, point.Y + y);
            }
            else if (GameHotkeyConstant.KEY.RIGHT_UP_CENTER_UP.ToString().Equals(orientation))
            {
                // 0.7853981633974483 is π/4, where sine and cosine are equal up to rounding (about
                // 0.7071), so the sin/cos order in the diagonal branches barely matters. Example:
                // radius 200 and centre (500, 400) give an offset of 141.42, so x = (int)641.42 =
                // 641 and y = (int)258.58 = 258; the cast truncates toward zero.
                x = (int)(point.X + this.GetSetDirectionRadius * Math.Sin(0.7853981633974483));
                y = (int)(point.Y - this.GetSetDirectionRadius * Math.Cos(0.7853981633974483));
                this.GetSetDirectionPolygonLocation.p_Right_Up = new Point(x, y);
                // The corner point puts a full radius on both axes, outside the circle: (700, 200)
                // for the example above, against the diagonal point (641, 258).
                this.GetSetDirectionPolygonLocation.RU_EX_POS = new Point(point.X + this.GetSetDirectionRadius, point.Y - this.GetSetDirectionRadius);

                x = (int)(point.X + this.GetSetDirectionRadiusShiftRun * Math.Sin(0.7853981633974483));
                y = (int)(point.Y - this.GetSetDirectionRadiusShiftRun * Math.Cos(0.7853981633974483));
                this.GetSetDirectionPolygonLocationShiftRun.p_Right_Up = new Point(x, y);
                this.GetSetDirectionPolygonLocationShiftRun.RU_EX_POS = new Point(point.X + this.GetSetDirectionRadiusShiftRun, point.Y - this.GetSetDirectionRadiusShiftRun);

                x = (int)(point.X + this.GetSetDirectionRadiusShiftWalk * Math.Sin(0.7853981633974483));
                y = (int)(point.Y - this.GetSetDirectionRadiusShiftWalk * Math.Cos(0.7853981633974483));
                this.GetSetDirectionPolygonLocationShiftWalk.p_Right_Up = new Point(x, y);
                this.GetSetDirectionPolygonLocationShiftWalk.RU_EX_POS = new Point(point.X + this.GetSetDirectionRadiusShiftWalk, point.Y - this.GetSetDirectionRadiusShiftWalk);
            }
            else if (GameHotkeyConstant.KEY.RIGHT_UP_CENTER_DOWN.ToString().Equals(orientation))
            {
                // This branch uses the same offsets as the one above but stores them in
                // p_Up_Right, with no corner point.
                x = (int)(point.X + this.GetSetDirectionRadius * Math.Sin(0.7853981633974483));
                y = (int)(point.Y - this.GetSetDirectionRadius * Math.Cos(0.7853981633974483));
                this.GetSetDirectionPolygonLocation.p_Up_Right = new Point(x, y);

                x = (int)(point.X + this.GetSetDirectionRadiusShiftRun * Math.Sin(0.7853981633974483));
                y = (int)(point.Y - this.GetSetDirectionRadiusShiftRun * Math.Cos(0.7853981633974483));
                this.GetSetDirectionPolygonLocationShiftRun.p_Up_Right = new Point(x, y);

                x = (int)(point.X + this.GetSetDirectionRadiusShiftWalk * Math.Sin(0.7853981633974483));
                y = (int)(point.Y - this.GetSetDirectionRadiusShiftWalk * Math.Cos(0.7853981633974483));
                this.GetSetDirectionPolygonLocationShiftWalk.p_Up_Right = new Point(x, y);
            }
            else if (GameHotkeyConstant.KEY.RIGHT_DOWN_CENTER_UP.ToString().Equals(orientation))
            {
                // Right-down adds to both X and Y; the same example yields (641, 541) with corner
                // (700, 600).
                x = (int)(point.X + this.GetSetDirectionRadius * Math.Cos(0.7853981633974483));
                y = (int)(point.Y + this.GetSetDirectionRadius * Math.Sin(0.7853981633974483));
                this.GetSetDirectionPolygonLocation.p_Right_Down = new Point(x, y);
                this.GetSetDirectionPolygonLocation.RD_EX_POS = new Point(point.X + this.GetSetDirectionRadius, point.Y + this.GetSetDirectionRadius);

                x = (int)(point.X + this.GetSetDirectionRadiusShiftRun * Math.Cos(0.7853981633974483));
                y = (int)(point.Y + this.GetSetDirectionRadiusShiftRun * Math.Sin(0.7853981633974483));
                this.GetSetDirectionPolygonLocationShiftRun.p_Right_Down = new Point(x, y);
                this.GetSetDirectionPolygonLocationShiftRun.RD_EX_POS = new Point(point.X + this.GetSetDirectionRadiusShiftRun, point.Y + this.GetSetDirectionRadiusShiftRun);

                x = (int)(point.X + this.GetSetDirectionRadiusShiftWalk * Math.Cos(0.7853981633974483));
                y = (int)(point.Y + this.GetSetDirectionRadiusShiftWalk * Math.Sin(0.7853981633974483));
                this.GetSetDirectionPolygonLocationShiftWalk.p_Right_Down = new Point(x, y);
                this.GetSetDirectionPolygonLocationShiftWalk.RD_EX_POS = new Point(point.X + this.GetSetDirectionRadiusShiftWalk, point.Y + this.GetSetDirectionRadiusShiftWalk);
            }
            else if (GameHotkeyConstant.KEY.RIGHT_DOWN_CENTER_DOWN.ToString().Equals(orientation))
            {
                // Same offsets as right-down, stored in p_Down_Right only.
                x = (int)(point.X + this.GetSetDirectionRadius * Math.Cos(0.7853981633974483));
                y = (int)(point.Y + this.GetSetDirectionRadius * Math.Sin(0.7853981633974483));
                this.GetSetDirectionPolygonLocation.p_Down_Right = new Point(x, y);

                x = (int)(point.X + this.GetSetDirectionRadiusShiftRun * Math.Cos(0.7853981633974483));
                y = (int)(point.Y + this.GetSetDirectionRadiusShiftRun * Math.Sin(0.7853981633974483));
                this.GetSetDirectionPolygonLocationShiftRun.p_Down_Right = new Point(x, y);

                x = (int)(point.X + this.GetSetDirectionRadiusShiftWalk * Math.Cos(0.7853981633974483));
                y = (int)(point.Y + this.GetSetDirectionRadiusShiftWalk * Math.Sin(0.7853981633974483));
                this.GetSetDirectionPolygonLocationShiftWalk.p_Down_Right = new Point(x, y);
            }
            else if (GameHotkeyConstant.KEY.LEFT_UP_CENTER_UP.ToString().Equals(orientation))
            {
                // Left-up subtracts from both coordinates: centre (500, 400) with radius 200 gives
                // (int)358.58 = 358 and (int)258.58 = 258, with corner (300, 200).
                x = (int)(point.X - this.GetSetDirectionRadius * Math.Cos(0.7853981633974483));
                y = (int)(point.Y - this.GetSetDirectionRadius * Math.Sin(0.7853981633974483));
                this.GetSetDirectionPolygonLocation.p_Up_Left = new Point(x, y);
                this.GetSetDirectionPolygonLocation.LU_EX_POS = new Point(point.X - this.GetSetDirectionRadius, point.Y - this.GetSetDirectionRadius);

                x = (int)(point.X - this.GetSetDirectionRadiusShiftRun * Math.Cos(0.7853981633974483));
                y = (int)(point.Y - this.GetSetDirectionRadiusShiftRun * Math.Sin(0.7853981633974483));
                this.GetSetDirectionPolygonLocationShiftRun.p_Up_Left = new Point(x, y);
                this.GetSetDirectionPolygonLocationShiftRun.LU_EX_POS = new Point(point.X - this.GetSetDirectionRadiusShiftRun, point.Y - this.GetSetDirectionRadiusShiftRun);

                x = (int)(point.X - this.GetSetDirectionRadiusShiftWalk * Math.Cos(0.7853981633974483));
                y = (int)(point.Y - this.GetSetDirectionRadiusShiftWalk * Math.Sin(0.7853981633974483));
                this.GetSetDirectionPolygonLocationShiftWalk.p_Up_Left = new Point(x, y);
                this.GetSetDirectionPolygonLocationShiftWalk.LU_EX_POS = new Point(point.X - this.GetSetDirectionRadiusShiftWalk, point.Y - this.GetSetDirectionRadiusShiftWalk);
            }
            else if (GameHotkeyConstant.KEY.LEFT_UP_CENTER_DOWN.ToString().Equals(orientation))
            {
                // Same offsets, stored in p_Left_Up only.
                x = (int)(point.X - this.GetSetDirectionRadius * Math.Cos(0.7853981633974483));
                y = (int)(point.Y - this.GetSetDirectionRadius * Math.Sin(0.7853981633974483));
                this.GetSetDirectionPolygonLocation.p_Left_Up = new Point(x, y);

                x = (int)(point.X - this.GetSetDirectionRadiusShiftRun * Math.Cos(0.7853981633974483));
                y = (int)(point.Y - this.GetSetDirectionRadiusShiftRun * Math.Sin(0.7853981633974483));
                this.GetSetDirectionPolygonLocationShiftRun.p_Left_Up = new Point(x, y);

                x = (int)(point.X - this.GetSetDirectionRadiusShiftWalk * Math.Cos(0.7853981633974483));
                y = (int)(point.Y - this.GetSetDirectionRadiusShiftWalk * Math.Sin(0.7853981633974483));
                this.GetSetDirectionPolygonLocationShiftWalk.p_Left_Up = new Point(x, y);
            }
            else if (GameHotkeyConstant.KEY.LEFT_DOWN_CENTER_UP.ToString().Equals(orientation))
            {
                // Left-down shrinks X and grows Y, giving (358, 541) with corner (300, 600) in the
                // running example.
                x = (int)(point.X - this.GetSetDirectionRadius * Math.Sin(0.7853981633974483));
                y = (int)(point.Y + this.GetSetDirectionRadius * Math.Cos(0.7853981633974483));
                this.GetSetDirectionPolygonLocation.p_Left_Down = new Point(x, y);
                this.GetSetDirectionPolygonLocation.LD_EX_POS = new Point(point.X - this.GetSetDirectionRadius, point.Y + this.GetSetDirectionRadius);

                x = (int)(point.X - this.GetSetDirectionRadiusShiftRun * Math.Sin(0.7853981633974483));
                y = (int)(point.Y + this.GetSetDirectionRadiusShiftRun * Math.Cos(0.7853981633974483));
                this.GetSetDirectionPolygonLocationShiftRun.p_Left_Down = new Point(x, y);
                this.GetSetDirectionPolygonLocationShiftRun.LD_EX_POS = new Point(point.X - this.GetSetDirectionRadiusShiftRun, point.Y + this.GetSetDirectionRadiusShiftRun);

                x = (int)(point.X - this.GetSetDirectionRadiusShiftWalk * Math.Sin(0.7853981633974483));
                y = (int)(point.Y + this.GetSetDirectionRadiusShiftWalk * Math.Cos(0.7853981633974483));
                this.GetSetDirectionPolygonLocationShiftWalk.p_Left_Down = new Point(x, y);
                this.GetSetDirectionPolygonLocationShiftWalk.LD_EX_POS = new Point(point.X - this.GetSetDirectionRadiusShiftWalk, point.Y + this.GetSetDirectionRadiusShiftWalk);
            }
            else if (GameHotkeyConstant.KEY.LEFT_DOWN_CENTER_DOWN.ToString().Equals(orientation))
            {
                // Same offsets, stored in p_Down_Left only.
                x = (int)(point.X - this.GetSetDirectionRadius * Math.Sin(0.7853981633974483));
                y = (int)(point.Y + this.GetSetDirectionRadius * Math.Cos(0.7853981633974483));
                this.GetSetDirectionPolygonLocation.p_Down_Left = new Point(x, y);

                x = (int)(point.X - this.GetSetDirectionRadiusShiftRun * Math.Sin(0.7853981633974483));
                y = (int)(point.Y + this.GetSetDirectionRadiusShiftRun * Math.Cos(0.7853981633974483));
                this.GetSetDirectionPolygonLocationShiftRun.p_Down_Left = new Point(x, y);

                x = (int)(point.X - this.GetSetDirectionRadiusShiftWalk * Math.Sin(0.7853981633974483));
                y = (int)(point.Y + this.GetSetDirectionRadiusShiftWalk * Math.Cos(0.7853981633974483));
                this.GetSetDirectionPolygonLocationShiftWalk.p_Down_Left = new Point(x, y);
            }
        }
    }
}
