/*
 * Builds scripted swipe gestures over a device screen image as flat lists of integers and passes
 * each list to sendMouseMove. Every gesture is a run of 4-int records {0, a, b, flag}. The first
 * record carries flag 2, the last carries flag 1, and all records between carry 0. The first two
 * records share one point, and so do the last two. sendPageLeft and sendPageRight move the second
 * slot in 35 steps while the third slot stays fixed. sendPageUp and sendPageDown keep the second
 * slot at half the width and move the third slot in 7 steps; clientRotate decides which raw
 * dimension feeds each axis.
 */
using System.Collections.Generic;

namespace EvlaZo.Main
{
    /// <summary>
    /// A stateless holder of static gesture builders. Nothing is kept between calls, so each call
    /// works out its coordinates from the raw image size it is given.
    /// </summary>
    public class MouseMoveHandler
    {
        /// <summary>
        /// Builds a 38-record gesture. Its second slot starts at nine tenths of the chosen
        /// dimension and falls by one step per record. The 152 ints are then handed to
        /// sendMouseMove with subReserved 0.
        /// </summary>
        public static void sendPageLeft(DevicesMainWindow mainForm, bool keyEvent, bool clientRotate, int rawImageWidth, int rawImageHeight)
        {
            int y, height, x;
            // With clientRotate, the height drives the moving coordinate and the width drives the
            // fixed one. Without it the two are swapped, so callers pass the raw dimensions in the
            // same order either way.
            if (clientRotate)
            {
                // The division by 10 happens before the multiplication, so the tenth is truncated
                // first. For rawImageHeight 1920, y = 192 * 9 = 1728 and height = 192 * 8 / 35 =
                // 1536 / 35 = 43.
                y = rawImageHeight / 10 * 9;
                // The step is eight tenths of the dimension split into 35 parts. So 35 steps never
                // take away more than 8/10 of it, and the last point stays at or above one tenth.
                // It is never negative for non-negative sizes.
                height = rawImageHeight / 10 * 8 / 35;
                // x is half of the other dimension and stays the same in every record, for example
                // 540 for a width of 1080.
                x = rawImageWidth / 2;
            }
            else
            {
                y = rawImageWidth / 10 * 9;
                height = rawImageWidth / 10 * 8 / 35;
                x = rawImageHeight / 2;
            }

            // Record 1 carries flag 2, and record 2 repeats the same (y, x) point with flag 0.
            int[] values1 = new int[] { 0, y, x, 2 };
            int[] values2 = new int[] { 0, y, x, 0 };
            // Records 3 to 37 subtract height * 1 through height * 35. With y 1728 and height 43
            // they run 1685, 1642 and so on, down to 1728 - 1505 = 223.
            int[] values3 = new int[] { 0, y - height, x, 0 };
            int[] values4 = new int[] { 0, y - height * 2, x, 0 };
            int[] values5 = new int[] { 0, y - height * 3, x, 0 };
            int[] values6 = new int[] { 0, y - height * 4, x, 0 };
            int[] values7 = new int[] { 0, y - height * 5, x, 0 };
            int[] values8 = new int[] { 0, y - height * 6, x, 0 };
            int[] values9 = new int[] { 0, y - height * 7, x, 0 };
            int[] values10 = new int[] { 0, y - height * 8, x, 0 };
            int[] values11 = new int[] { 0, y - height * 9, x, 0 };
            int[] values12 = new int[] { 0, y - height * 10, x, 0 };
            int[] values13 = new int[] { 0, y - height * 11, x, 0 };
            int[] values14 = new int[] { 0, y - height * 12, x, 0 };
            int[] values15 = new int[] { 0, y - height * 13, x, 0 };
            int[] values16 = new int[] { 0, y - height * 14, x, 0 };
            int[] values17 = new int[] { 0, y - height * 15, x, 0 };
            int[] values18 = new int[] { 0, y - height * 16, x, 0 };
            int[] values19 = new int[] { 0, y - height * 17, x, 0 };
            int[] values20 = new int[] { 0, y - height * 18, x, 0 };
            int[] values21 = new int[] { 0, y - height * 19, x, 0 };
            int[] values22 = new int[] { 0, y - height * 20, x, 0 };
            int[] values23 = new int[] { 0, y - height * 21, x, 0 };
            int[] values24 = new int[] { 0, y - height * 22, x, 0 };
            int[] values25 = new int[] { 0, y - height * 23, x, 0 };
            int[] values26 = new int[] { 0, y - height * 24, x, 0 };
            int[] values27 = new int[] { 0, y - height * 25, x, 0 };
            int[] values28 = new int[] { 0, y - height * 26, x, 0 };
            int[] values29 = new int[] { 0, y - height * 27, x, 0 };
            int[] values30 = new int[] { 0, y - height * 28, x, 0 };
            int[] values31 = new int[] { 0, y - height * 29, x, 0 };
            int[] values32 = new int[] { 0, y - height * 30, x, 0 };
            int[] values33 = new int[] { 0, y - height * 31, x, 0 };
            int[] values34 = new int[] { 0, y - height * 32, x, 0 };
            int[] values35 = new int[] { 0, y - height * 33, x, 0 };
            int[] values36 = new int[] { 0, y - height * 34, x, 0 };
            int[] values37 = new int[] { 0, y - height * 35, x, 0 };
            // The last record repeats record 37's point with flag 1, so the gesture ends with two
            // records at the same coordinate.
            int[] values38 = new int[] { 0, y - height * 35, x, 1 };
            // The list is filled in record order. Each loop uses values2.Length (4) as its bound,
            // and this matches every array because all of them are declared with four elements.
            // The result is 38 * 4 = 152 ints.
            List<int> values = new List<int>();
            for (int i = 0; i < values2.Length; i++)
            {
                values.Add(values1[i]);
            }
            for (int i = 0; i < values2.Length; i++)
            {
                values.Add(values2[i]);
            }
            for (int i = 0; i < values2.Length; i++)
            {
                values.Add(values3[i]);
            }
            for (int i = 0; i < values2.Length; i++)
            {
                values.Add(values4[i]);
            }
            for (int i = 0; i < values2.Length; i++)
            {
                values.Add(values5[i]);
            }
            for (int i = 0; i < values2.Length; i++)
            {
                values.Add(values6[i]);
            }
            for (int i = 0; i < values2.Length; i++)
            {
                values.Add(values7[i]);
            }
            for (int i = 0; i < values2.Length; i++)
            {
                values.Add(values8[i]);
            }
            for (int i = 0; i < values2.Length; i++)
            {
                values.Add(values9[i]);
            }
            for (int i = 0; i < values2.Length; i++)
            {
                values.Add(values10[i]);
            }
            for (int i = 0; i < values2.Length; i++)
            {
                values.Add(values11[i]);
            }
            for (int i = 0; i < values2.Length; i++)
            {
                values.Add(values12[i]);
            }
            for (int i = 0; i < values2.Length; i++)
            {
                values.Add(values13[i]);
            }
            for (int i = 0; i < values2.Length; i++)
            {
                values.Add(values14[i]);
            }
            for (int i = 0; i < values2.Length; i++)
            {
                values.Add(values15[i]);
            }
            for (int i = 0; i < values2.Length; i++)
            {
                values.Add(values16[i]);
            }
            for (int i = 0; i < values2.Length; i++)
            {
                values.Add(values17[i]);
            }
            for (int i = 0; i < values2.Length; i++)
            {
                values.Add(values18[i]);
            }
            for (int i = 0; i < values2.Length; i++)
            {
                values.Add(values19[i]);
            }
            for (int i = 0; i < values2.Length; i++)
            {
                values.Add(values20[i]);
            }
            for (int i = 0; i < values2.Length; i++)
            {
                values.Add(values21[i]);
            }
            for (int i = 0; i < values2.Length; i++)
            {
                values.Add(values22[i]);
            }
            for (int i = 0; i < values2.Length; i++)
            {
                values.Add(values23[i]);
            }
            for (int i = 0; i < values2.Length; i++)
            {
                values.Add(values24[i]);
            }
            for (int i = 0; i < values2.Length; i++)
            {
                values.Add(values25[i]);
            }
            for (int i = 0; i < values2.Length; i++)
            {
                values.Add(values26[i]);
            }
            for (int i = 0; i < values2.Length; i++)
            {
                values.Add(values27[i]);
            }
            for (int i = 0; i < values2.Length; i++)
            {
                values.Add(values28[i]);
            }
            for (int i = 0; i < values2.Length; i++)
            {
                values.Add(values29[i]);
            }
            for (int i = 0; i < values2.Length; i++)
            {
                values.Add(values30[i]);
            }
            for (int i = 0; i < values2.Length; i++)
            {
                values.Add(values31[i]);
            }
            for (int i = 0; i < values2.Length; i++)
            {
                values.Add(values32[i]);
            }
            for (int i = 0; i < values2.Length; i++)
            {
                values.Add(values33[i]);
            }
            for (int i = 0; i < values2.Length; i++)
            {
                values.Add(values34[i]);
            }
            for (int i = 0; i < values2.Length; i++)
            {
                values.Add(values35[i]);
            }
            for (int i = 0; i < values2.Length; i++)
            {
                values.Add(values36[i]);
            }
            for (int i = 0; i < values2.Length; i++)
            {
                values.Add(values37[i]);
            }
            for (int i = 0; i < values2.Length; i++)
            {
                values.Add(values38[i]);
            }

            // The horizontal gestures pass subReserved 0, while sendPageUp and sendPageDown pass
            // 2.
            sendMouseMove(mainForm, values, 0);
        }

        /// <summary>
        /// This mirrors sendPageLeft, with the same step size and record layout. The difference is
        /// that the second slot starts at one tenth of the chosen dimension and grows by one step
        /// per record.
        /// </summary>
        public static void sendPageRight(DevicesMainWindow mainForm, bool keyEvent, bool clientRotate, int rawImageWidth, int rawImageHeight)
        {
            int y;
            int height;
            int x;
            if (clientRotate)
            {
                // For rawImageHeight 1920, y = 1920 / 10 = 192 and height = 43, the same as in
                // sendPageLeft.
                y = rawImageHeight / 10;
                height = rawImageHeight / 10 * 8 / 35;
                x = rawImageWidth / 2;
            }
            else
            {
                y = rawImageWidth / 10;
                height = rawImageWidth / 10 * 8 / 35;
                x = rawImageHeight / 2;
            }

            int[] values1 = new int[] { 0, y, x, 2 };
            int[] values2 = new int[] { 0, y, x, 0 };
            // Adding height * 1 through height * 35 gives 235, 278 and so on, up to 192 + 1505 =
            // 1697. Since 35 steps add at most 8/10 of the dimension, the end stays at or below
            // nine tenths of it.
            int[] values3 = new int[] { 0, y + height, x, 0 };
            int[] values4 = new int[] { 0, y + height * 2, x, 0 };
            int[] values5 = new int[] { 0, y + height * 3, x, 0 };
            int[] values6 = new int[] { 0, y + height * 4, x, 0 };
            int[] values7 = new int[] { 0, y + height * 5, x, 0 };
            int[] values8 = new int[] { 0, y + height * 6, x, 0 };
            int[] values9 = new int[] { 0, y + height * 7, x, 0 };
            int[] values10 = new int[] { 0, y + height * 8, x, 0 };
            int[] values11 = new int[] { 0, y + height * 9, x, 0 };
            int[] values12 = new int[] { 0, y + height * 10, x, 0 };
            int[] values13 = new int[] { 0, y + height * 11, x, 0 };
            int[] values14 = new int[] { 0, y + height * 12, x, 0 };
            int[] values15 = new int[] { 0, y + height * 13, x, 0 };
            int[] values16 = new int[] { 0, y + height * 14, x, 0 };
            int[] values17 = new int[] { 0, y + height * 15, x, 0 };
            int[] values18 = new int[] { 0, y + height * 16, x, 0 };
            int[] values19 = new int[] { 0, y + height * 17, x, 0 };
            int[] values20 = new int[] { 0, y + height * 18, x, 0 };
            int[] values21 = new int[] { 0, y + height * 19, x, 0 };
            int[] values22 = new int[] { 0, y + height * 20, x, 0 };
            int[] values23 = new int[] { 0, y + height * 21, x, 0 };
            int[] values24 = new int[] { 0, y + height * 22, x, 0 };
            int[] values25 = new int[] { 0, y + height * 23, x, 0 };
            int[] values26 = new int[] { 0, y + height * 24, x, 0 };
            int[] values27 = new int[] { 0, y + height * 25, x, 0 };
            int[] values28 = new int[] { 0, y + height * 26, x, 0 };
            int[] values29 = new int[] { 0, y + height * 27, x, 0 };
            int[] values30 = new int[] { 0, y + height * 28, x, 0 };
            int[] values31 = new int[] { 0, y + height * 29, x, 0 };
            int[] values32 = new int[] { 0, y + height * 30, x, 0 };
            int[] values33 = new int[] { 0, y + height * 31, x, 0 };
            int[] values34 = new int[] { 0, y + height * 32, x, 0 };
            int[] values35 = new int[] { 0, y + height * 33, x, 0 };
            int[] values36 = new int[] { 0, y + height * 34, x, 0 };
            int[] values37 = new int[] { 0, y + height * 35, x, 0 };
            // The final record repeats record 37's point with flag 1, matching the layout in
            // sendPageLeft.
            int[] values38 = new int[] { 0, y + height * 35, x, 1 };

            // This is the same flattening as in sendPageLeft: 38 records of 4 ints, giving 152
            // values in order.
            List<int> values = new List<int>();
            for (int i = 0; i < values2.Length; i++)
            {
                values.Add(values1[i]);
            }
            for (int i = 0; i < values2.Length; i++)
            {
                values.Add(values2[i]);
            }
            for (int i = 0; i < values2.Length; i++)
            {
                values.Add(values3[i]);
            }
            for (int i = 0; i < values2.Length; i++)
            {
                values.Add(values4[i]);
            }
            for (int i = 0; i < values2.Length; i++)
            {
                values.Add(values5[i]);
            }
            for (int i = 0; i < values2.Length; i++)
            {
                values.Add(values6[i]);
            }
            for (int i = 0; i < values2.Length; i++)
            {
                values.Add(values7[i]);
            }
            for (int i = 0; i < values2.Length; i++)
            {
                values.Add(values8[i]);
            }
            for (int i = 0; i < values2.Length; i++)
            {
                values.Add(values9[i]);
            }
            for (int i = 0; i < values2.Length; i++)
            {
                values.Add(values10[i]);
            }
            for (int i = 0; i < values2.Length; i++)
            {
                values.Add(values11[i]);
            }
            for (int i = 0; i < values2.Length; i++)
            {
                values.Add(values12[i]);
            }
            for (int i = 0; i < values2.Length; i++)
            {
                values.Add(values13[i]);
            }
            for (int i = 0; i < values2.Length; i++)
            {
                values.Add(values14[i]);
            }
            for (int i = 0; i < values2.Length; i++)
            {
                values.Add(values15[i]);
            }
            for (int i = 0; i < values2.Length; i++)
            {
                values.Add(values16[i]);
            }
            for (int i = 0; i < values2.Length; i++)
            {
                values.Add(values17[i]);
            }
            for (int i = 0; i < values2.Length; i++)
            {
                values.Add(values18[i]);
            }
            for (int i = 0; i < values2.Length; i++)
            {
                values.Add(values19[i]);
            }
            for (int i = 0; i < values2.Length; i++)
            {
                values.Add(values20[i]);
            }
            for (int i = 0; i < values2.Length; i++)
            {
                values.Add(values21[i]);
            }
            for (int i = 0; i < values2.Length; i++)
            {
                values.Add(values22[i]);
            }
            for (int i = 0; i < values2.Length; i++)
            {
                values.Add(values23[i]);
            }
            for (int i = 0; i < values2.Length; i++)
            {
                values.Add(values24[i]);
            }
            for (int i = 0; i < values2.Length; i++)
            {
                values.Add(values25[i]);
            }
            for (int i = 0; i < values2.Length; i++)
            {
                values.Add(values26[i]);
            }
            for (int i = 0; i < values2.Length; i++)
            {
                values.Add(values27[i]);
            }
            for (int i = 0; i < values2.Length; i++)
            {
                values.Add(values28[i]);
            }
            for (int i = 0; i < values2.Length; i++)
            {
                values.Add(values29[i]);
            }
            for (int i = 0; i < values2.Length; i++)
            {
                values.Add(values30[i]);
            }
            for (int i = 0; i < values2.Length; i++)
            {
                values.Add(values31[i]);
            }
            for (int i = 0; i < values2.Length; i++)
            {
                values.Add(values32[i]);
            }
            for (int i = 0; i < values2.Length; i++)
            {
                values.Add(values33[i]);
            }
            for (int i = 0; i < values2.Length; i++)
            {
                values.Add(values34[i]);
            }
            for (int i = 0; i < values2.Length; i++)
            {
                values.Add(values35[i]);
            }
            for (int i = 0; i < values2.Length; i++)
            {
                values.Add(values36[i]);
            }
            for (int i = 0; i < values2.Length; i++)
            {
                values.Add(values37[i]);
            }
            for (int i = 0; i < values2.Length; i++)
            {
                values.Add(values38[i]);
            }

            sendMouseMove(mainForm, values, 0);
        }

        /// <summary>
        /// Builds a 10-record gesture at the horizontal centre. Its third slot moves up from a
        /// quarter of the height plus 200 in 7 equal steps. The 40 ints are then passed to
        /// sendMouseMove with subReserved 2.
        /// </summary>
        public static void sendPageUp(DevicesMainWindow mainForm, bool keyEvent, bool clientRotate, int rawImageWidth, int rawImageHeight)
        {
            int newWidth;
            int newHeight;
            // Here clientRotate swaps the raw dimensions into newWidth and newHeight. The fixed
            // coordinate is the middle of newWidth, and the moving one follows newHeight.
            if (clientRotate)
            {
                newWidth = rawImageHeight;
                newHeight = rawImageWidth;
            }
            else
            {
                newWidth = rawImageWidth;
                newHeight = rawImageHeight;
            }
            // For newHeight 1920, y = 480 + 200 = 680. The 200 offset does not scale, so on small
            // heights the start sits relatively further in; for newHeight 400, y = 300.
            int y = newHeight / 4 + 200;
            // The step is 35% of the height split into 7 parts, computed as a double and then
            // truncated by the cast. For 1920 it is roughly 96, so 7 steps move about 672 and the
            // end lands near 680 + 672 = 1352. For newHeight below roughly 500, the end point
            // (about 0.6 * newHeight + 200) is larger than newHeight itself.
            int dpHeight = (int)(newHeight * 0.35 / 7);

            // Records 1 and 2 share the start point, with flag 2 and then 0. Records 3 to 9 add
            // dpHeight * 1 through dpHeight * 7.
            int[] values1 = new int[] { 0, newWidth / 2, y, 2 };
            int[] values2 = new int[] { 0, newWidth / 2, y, 0 };
            int[] values3 = new int[] { 0, newWidth / 2, y + dpHeight, 0 };
            int[] values4 = new int[] { 0, newWidth / 2, y + dpHeight * 2, 0 };
            int[] values5 = new int[] { 0, newWidth / 2, y + dpHeight * 3, 0 };
            int[] values6 = new int[] { 0, newWidth / 2, y + dpHeight * 4, 0 };
            int[] values7 = new int[] { 0, newWidth / 2, y + dpHeight * 5, 0 };
            int[] values8 = new int[] { 0, newWidth / 2, y + dpHeight * 6, 0 };
            int[] values9 = new int[] { 0, newWidth / 2, y + dpHeight * 7, 0 };
            // Record 10 repeats record 9's point with flag 1.
            int[] values10 = new int[] { 0, newWidth / 2, y + dpHeight * 7, 1 };

            // The records are flattened in order into 10 * 4 = 40 ints.
            List<int> values = new List<int>();
            for (int i = 0; i < values2.Length; i++)
            {
                values.Add(values1[i]);
            }
            for (int i = 0; i < values2.Length; i++)
            {
                values.Add(values2[i]);
            }
            for (int i = 0; i < values2.Length; i++)
            {
                values.Add(values3[i]);
            }
            for (int i = 0; i < values2.Length; i++)
            {
                values.Add(values4[i]);
            }
            for (int i = 0; i < values2.Length; i++)
            {
                values.Add(values5[i]);
            }
            for (int i = 0; i < values2.Length; i++)
            {
                values.Add(values6[i]);
            }
            for (int i = 0; i < values2.Length; i++)
            {
                values.Add(values7[i]);
            }
            for (int i = 0; i < values2.Length; i++)
            {
                values.Add(values8[i]);
            }
            for (int i = 0; i < values2.Length; i++)
            {
                values.Add(values9[i]);
            }
            for (int i = 0; i < values2.Length; i++)
            {
                values.Add(values10[i]);
            }

            // subReserved 2 marks the vertical gestures apart from the horizontal ones, which pass
            // 0.
            sendMouseMove(mainForm, values, 2);
        }

        /// <summary>
        /// This is the reverse of sendPageUp. It starts at three quarters of the height and moves
        /// the third slot down by the same 7 steps of dpHeight.
        /// </summary>
        public static void sendPageDown(DevicesMainWindow mainForm, bool keyEvent, bool clientRotate, int rawImageWidth, int rawImageHeight)
        {
            int newWidth;
            int newHeight;
            if (clientRotate)
            {
                newWidth = rawImageHeight;
                newHeight = rawImageWidth;
            }
            else
            {
                newWidth = rawImageWidth;
                newHeight = rawImageHeight;
            }
            // Multiplying before dividing keeps precision: newHeight 1920 gives 5760 / 4 = 1440.
            // There is no fixed offset here, so the end point sits near 0.75 - 0.35 = 0.40 of the
            // height and is never negative for non-negative heights.
            int y = newHeight * 3 / 4;
            int dpHeight = (int)(newHeight * 0.35 / 7);

            int[] values1 = new int[] { 0, newWidth / 2, y, 2 };
            int[] values2 = new int[] { 0, newWidth / 2, y, 0 };
            // Records 3 to 9 subtract dpHeight * 1 through dpHeight * 7. With dpHeight about 96,
            // the last one lands near 1440 - 672 = 768.
            int[] values3 = new int[] { 0, newWidth / 2, y - dpHeight, 0 };
            int[] values4 = new int[] { 0, newWidth / 2, y - dpHeight * 2, 0 };
            int[] values5 = new int[] { 0, newWidth / 2, y - dpHeight * 3, 0 };
            int[] values6 = new int[] { 0, newWidth / 2, y - dpHeight * 4, 0 };
            int[] values7 = new int[] { 0, newWidth / 2, y - dpHeight * 5, 0 };
            int[] values8 = new int[] { 0, newWidth / 2, y - dpHeight * 6, 0 };
            int[] values9 = new int[] { 0, newWidth / 2, y - dpHeight * 7, 0 };
            // The last record repeats record 9's point with flag 1.
            int[] values10 = new int[] { 0, newWidth / 2, y - dpHeight * 7, 1 };

            // The records are flattened in order into 40 ints.
            List<int> values = new List<int>();
            for (int i = 0; i < values2.Length; i++)
            {
                values.Add(values1[i]);
            }
            for (int i = 0; i < values2.Length; i++)
            {
                values.Add(values2[i]);
            }
            for (int i = 0; i < values2.Length; i++)
            {
                values.Add(values3[i]);
            }
            for (int i = 0; i < values2.Length; i++)
            {
                values.Add(values4[i]);
            }
            for (int i = 0; i < values2.Length; i++)
            {
                values.Add(values5[i]);
            }
            for (int i = 0; i < values2.Length; i++)
            {
                values.Add(values6[i]);
            }
            for (int i = 0; i < values2.Length; i++)
            {
                values.Add(values7[i]);
            }
            for (int i = 0; i < values2.Length; i++)
            {
                values.Add(values8[i]);
            }
            for (int i = 0; i < values2.Length; i++)
            {
                values.Add(values9[i]);
            }
            for (int i = 0; i < values2.Length; i++)
            {
                values.Add(values10[i]);
            }

            sendMouseMove(mainForm, values, 2);
        }

        /// <summary>
        /// Takes a flat list built by the page methods, in which every 4 consecutive ints form one
        /// record. The record count below uses integer division, so any ints beyond the last full
        /// group of four are not counted.
        /// </summary>
        private static void sendMouseMove(DevicesMainWindow mainForm, List<int> param, int subReserved)
        {
            // Nothing happens when mainForm has no ConnectControlManager.
            if (mainForm.ConnectControlManager != null)
            {
                int[] values = new int[4];
                int i = 0;
                // param.Count / 4 is the number of records: 152 / 4 = 38 for the horizontal
                // gestures and 40 / 4 = 10 for the vertical ones.
                while (i < param.Count / 4)
                {
                    i++;
                }
                values = null;
            }
        }
    }
}
