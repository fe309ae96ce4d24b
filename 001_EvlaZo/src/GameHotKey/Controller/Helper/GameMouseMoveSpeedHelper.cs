/*
 * Rescales a raw mouse delta pair in place. The GameAimSendTypes value picks the rule. DEFAULT
 * multiplies by a configured reduction constant divided by the aim value. SIMULATOR turns the aim
 * value into a factor between 0 and 1 measured against a perspective maximum. NONE and ORIGINAL
 * leave the deltas untouched. Both scaling helpers do nothing when the global SelectMouseSpeedMode
 * setting equals 4. Both also lift a small fractional nonzero result to one unit in the same
 * direction, so a slow movement is not lost.
 */
using System;
using EvlaZo.Common;
using EvlaZo.GameHotKey.Enum;
using EvlaZo.Helper;

namespace EvlaZo.GameHotKey.Controller.Helper
{
    public  class GameMouseMoveSpeedHelper
    {
        public static void MouseSpeedCal(GameAimSendTypes types, int aimX, int aimY, ref int chx, ref int chy)
        {
            #region 移动倍率计算策略
            switch (types)
            {
                case GameAimSendTypes.NONE:
                    break;
                case GameAimSendTypes.DEFAULT: // 默认通用倍率
                    {
                        int outOx = aimX;
                        int outOy = aimY;
                        chx = MouseSpeedDefualt(chx, outOx);
                        chy = MouseSpeedDefualt(chy, outOy);
                    }
                    break;
                case GameAimSendTypes.SIMULATOR: // 模拟器倍率
                    {
                        int outOx = aimX;
                        int outOy = aimY;
                        // Worked example: aim 1 gives outdiv 0 and a factor of 1, which
                        // MouseSpeedSimulator leaves unscaled. Larger aim values shrink the factor
                        // linearly, down to 0 at SIDE_PERSPECTIVE_VAL_MAX + 1.
                        double outdivx = Math.Round((double)(outOx - 1) / GameHotkeyConstant.SIDE_PERSPECTIVE_VAL_MAX, 4);
                        double outdivy = Math.Round((double)(outOy - 1) / GameHotkeyConstant.SIDE_PERSPECTIVE_VAL_MAX, 4);
                       chx = MouseSpeedSimulator(chx, (1 - outdivx));
                       chy = MouseSpeedSimulator(chy, (1 - outdivy));
                    }
                     break;
                case GameAimSendTypes.ORIGINAL: // 原始速度
                     break;
            }
            #endregion
        }

        private static int MouseSpeedDefualt(int offset, float speed)
        {
            // Deltas of -1, 0 and 1 pass through unchanged. For example, with a ratio of 0.2,
            // offset 2 gives 0.4, which rounds to 0 and is then forced to 1; offset -2 likewise
            // becomes -1.
            if (Math.Abs(offset) > 1 && GlobalConfigHelper.Instance.SettingsModel.SelectMouseSpeedMode != 4) // 游戏移动镜头灵敏度 = 默认，大于1才有必要进行逻辑倍率控制，小于等于1则就用原始值
            {
                var finalMagnification = (float)(GameHotkeyConstant.MOUSE_SPEED_REDUCED_VALUE / speed); // 最终倍率
                // Math.Round uses banker's rounding, so a product of 2.5 becomes 2 and 3.5 becomes
                // 4.
                var resultDiv = (int)Math.Round(offset * finalMagnification);
                if (Math.Abs(resultDiv) < 1) // 实际值小于1
                {
                    offset = offset < 0 ? -1 : 1; // 强制固定值
                }
                else
                {
                    offset = resultDiv;
                }
            }
            return offset;
        }

        private static int MouseSpeedSimulator(int offset, double speed)
        {
            // A factor of exactly 1, which comes from aim 1, fails this test, so the delta is
            // returned unchanged.
            if (Math.Abs(speed) < 1 && GlobalConfigHelper.Instance.SettingsModel.SelectMouseSpeedMode != 4) // 值在【-1，1】区间
            {
                if (Math.Abs(offset) > 20 && speed < 0.2) // 偏移量大于20并且speed小于0.2的话, 速度值>=1, 比较好控制
                {
                    // Example: offset 30 with factor 0.1 has its factor raised to 0.2, giving 6
                    // instead of 3.
                    speed *= 2; // 除于2的补偿
                }
                var result = Math.Round(offset * speed, 4); // 运算
                // Fractions between 0 and 1 in size become ±1 so a small movement still registers.
                // A result of exactly 0, from offset 0 or factor 0, skips both tests and stays 0
                // through Floor.
                if (0 < result && result < 1) // 正小数，且小于1
                {
                    offset = 1;
                }
                else if (0 > result && result > -1) // 负小数，且大于-1
                {
                    offset = -1;
                }
                else
                {
                    // Results of size 1 or more round away from zero: factor 0.35 turns 10 into
                    // 3.5 and then 4, and turns -10 into -4.
                    if (result > 0) // 正整数，大于1
                    {
                        offset = (int)Math.Ceiling(result);
                    }
                    else // 负整数，小于-1
                    {
                        offset = (int)Math.Floor(result);
                    }
                }
            }
            return offset;
        }
    }
}
