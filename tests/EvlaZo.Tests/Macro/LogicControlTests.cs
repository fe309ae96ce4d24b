/*
 * Replays macro text through LogicControl and checks which plain commands run, and how
 * checkValidCmd splits a line into command and arguments. Run hands each logic and brace line to
 * StatrControlLogic with one shared previous-type variable passed by ref, draws conditions in
 * order from the given bools, and records the argument text of every ordinary line met while
 * GloBalResult is true. A condition is read only when the control is still true after a logic
 * line, so each test passes just the values the replay will ask for; one read too many would throw
 * IndexOutOfRangeException.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using EvlaZo.GameHotKey.Macro;
using Xunit;
using LT = EvlaZo.GameHotKey.Macro.MacroConstant.LogicType;

namespace EvlaZo.Tests.Macro
{
    /// <summary>
    /// Macro lines are split by MacroConstant.checkValidCmd and their if / else-if / else blocks
    /// decided by LogicControl, stepped as the macro thread steps it: if and else-if lines first
    /// pass the control, then their own condition replaces the result; other lines run only while
    /// the result is true.
    /// </summary>
    public class LogicControlTests
    {
        /// <summary>
        /// Conditions are consumed left to right, one per if or else-if line that gets evaluated.
        /// </summary>
        private static List<string> Run(string macro, params bool[] conditions)
        {
            var ran = new List<string>();
            var control = new LogicControl();
            // Shared with LogicControl by ref, so each brace or logic line sees the type of the
            // line before it.
            LT pre = LT.None;
            int cond = 0;
            foreach (string line in Regex.Split(macro, MacroConstant.MACRO_COMMAND_LINE_BREAK))
            {
                Match m = MacroConstant.checkValidCmd(line);
                // Blank and comment lines give no match and are skipped without touching the
                // control or the previous type.
                if (m == null)
                {
                    continue;
                }
                // Lower-casing lets "If", "ElseIf" and "ELSE" reach the same cases.
                string command = m.Groups[1].Value.ToLower();
                switch (command)
                {
                    case "if":
                    case "elseif":
                    case "else":
                        control.StatrControlLogic(command == "if" ? LT.IfType : command == "elseif" ? LT.ElseIfType : LT.ElseType, ref pre);
                        // When StatrControlLogic leaves the result false, the condition is not
                        // read at all. For Run(Chain, true), "if a" takes true, then "elseif b" is
                        // closed by the control and reads nothing, so one bool is enough.
                        if (command != "else" && control.GloBalResult == true)
                        {
                            control.GloBalResult = conditions[cond++];
                        }
                        break;
                    case "{":
                        control.StatrControlLogic(LT.LeftCurlyBrace, ref pre);
                        break;
                    case "}":
                        control.StatrControlLogic(LT.RightCurlyBrace, ref pre);
                        break;
                    default:
                        // An ordinary command clears the previous type, so the next logic line
                        // does not see a brace or if directly before it.
                        pre = LT.None;
                        if (control.GloBalResult == true)
                        {
                            // Group 2 is the argument text, so "Click 1" records "1".
                            ran.Add(m.Groups[2].Value);
                        }
                        break;
                }
            }
            return ran;
        }

        /// <summary>
        /// A three-branch chain followed by one line outside it, which must run whichever branch is
        /// taken.
        /// </summary>
        private const string Chain = "if a\n{\nClick 1\n}\nelseif b\n{\nClick 2\n}\nelse\n{\nClick 3\n}\nClick 4";

        [Fact]
        public void OnlyTheFirstTrueBranchOfAChainRuns()
        {
            Assert.Equal(new[] { "1", "4" }, Run(Chain, true));
            // a is false and b true: only the else-if body runs, and the else is closed without
            // reading a third value.
            Assert.Equal(new[] { "2", "4" }, Run(Chain, false, true));
            Assert.Equal(new[] { "3", "4" }, Run(Chain, false, false));
        }

        [Fact]
        public void NestedBlockFollowsItsParentAndLinesAfterItRun()
        {
            const string nested = "if a\n{\nif b\n{\nClick 1\n}\nClick 2\n}\nClick 3";
            // The outer block runs, the inner if is false, and Click 2 still runs because it sits
            // after the inner block's closing brace.
            Assert.Equal(new[] { "2", "3" }, Run(nested, true, false));
            Assert.Equal(new[] { "1", "2", "3" }, Run(nested, true, true));
            // The inner condition is never asked when the outer block does not run.
            Assert.Equal(new[] { "3" }, Run(nested, false));
        }

        [Fact]
        public void ANewIfAfterAClosedChainStartsAgain()
        {
            Assert.Equal(new[] { "2" }, Run("if a\n{\nClick 1\n}\nif b\n{\nClick 2\n}", false, true));
        }

        [Fact]
        public void ASecondIfInsideABlockFollowsTheBlockNotTheFirstIf()
        {
            // a true, b false, c true: Click 1 is skipped, and the second inner if is decided on
            // its own value, not on b's, so Click 2 and Click 3 run.
            Assert.Equal(new[] { "2", "3" }, Run("if a\n{\nif b\n{\nClick 1\n}\nif c\n{\nClick 2\n}\n}\nClick 3", true, false, true));
        }

        [Fact]
        public void LineIsSplitIntoCommandAndArguments()
        {
            Match m = MacroConstant.checkValidCmd("  LongPress 100 200 500");
            Assert.Equal("LongPress", m.Groups[1].Value);
            Assert.Equal(new[] { "100", "200", "500" }, Regex.Split(m.Groups[2].Value.Trim(), MacroConstant.MACRO_COMMAND_SEPARATOR));
            Match loop = MacroConstant.checkValidCmd("Loop,3");
            // A comma also separates the command from its arguments.
            Assert.Equal(("Loop", "3"), (loop.Groups[1].Value, loop.Groups[2].Value));
            Assert.Equal("}", MacroConstant.checkValidCmd("}").Groups[1].Value);
            Assert.Null(MacroConstant.checkValidCmd("// note"));
            Assert.Null(MacroConstant.checkValidCmd("   "));
        }
    }
}
