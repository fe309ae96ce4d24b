/*
 * Turns a command button's Tag into a piece of macro text and passes it to setShowMacroValue. For
 * each recognized command, it first decides the editor's mode by scanning the current text of
 * macroAvalonEdit for any of three MacroConstant JS flags, ignoring case. If a flag is found it
 * builds a JavaScript call on the mapi object; otherwise it builds a line in the legacy macro
 * syntax, with a Chinese or English keyword chosen by LanguageUtil.isChinese. Parameter values are
 * read straight from the dialog's input controls and joined as plain text, with no parsing or
 * range checks here. The mode is worked out again on every call, so the same button gives
 * different output once the editor text gains or loses a flag. Apart from what setShowMacroValue
 * does, the only dialog state this method changes is the MultiplePointsFC point list, and Ocr is
 * the only case that can leave early.
 */
using HandyControl.Controls;
using HandyControl.Data;
using HandyControl.Tools;
using HandyControl.Tools.Extension;
using ICSharpCode.AvalonEdit;
using System;
using System.Linq;
using System.Threading.Channels;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using EvlaZo.Common;
using EvlaZo.GameHotKey;
using EvlaZo.GameHotKey.Macro;
using EvlaZo.ViewModel.Public;
using static System.Net.Mime.MediaTypeNames;

namespace EvlaZo
{
    /// <summary>
    /// GameHotKeyDragDlg.xaml 的交互逻辑
    /// </summary>
    public partial class GameHotKeyDragDlg : System.Windows.Window
    {
        /// <summary>
        /// 将宏拖放到textbox
        /// </summary>
        /// <param name="pbtn"></param>
        private void AddMacroToTextBox(PublicButtonsControl pbtn)
        {
            // The Tag is turned into a string and matched case-sensitively against the literal
            // case labels. A Tag that matches no label falls through the switch, so nothing is
            // inserted, and a null Tag throws before any case runs.
            switch (pbtn.Tag.ToString())
            {
                // Click inserts a tap at the coordinates typed into c_click_X and c_click_Y.
                case "Click":
                    {
                        // JS mode is detected from the editor's whole current text each time: a
                        // match on any one of the three flags, ignoring case, is enough. With X
                        // "100" and Y "200", this branch gives "mapi.click(100, 200);", while
                        // legacy mode gives "点击 100 200" or "Click 100 200".
                        if (macroAvalonEdit.Text.Contains(MacroConstant.JS_CODE_FLAG_0,
                            StringComparison.OrdinalIgnoreCase) || macroAvalonEdit.Text.Contains(MacroConstant.JS_CODE_FLAG_1,
                            StringComparison.OrdinalIgnoreCase) || macroAvalonEdit.Text.Contains(MacroConstant.JS_CODE_FLAG_2,
                            StringComparison.OrdinalIgnoreCase))
                            setShowMacroValue("mapi.click(" + c_click_X.Text + ", " + c_click_Y.Text + ");");
                        else
                        {
                            // The language test only chooses the legacy keyword. Argument order
                            // and single-space separators are the same in both languages.
                            if (EvlaZo.Common.LanguageUtil.isChinese())
                                setShowMacroValue("点击 " + c_click_X.Text + " " + c_click_Y.Text);
                            else
                                setShowMacroValue("Click " + c_click_X.Text + " " + c_click_Y.Text);
                        }
                    }
                    // Every case ends in break, so one button press follows exactly one insertion
                    // path. The Ocr early return is the only other way out of the method.
                    break;

                // Delay inserts a wait whose length is the raw text of c_delay_time.
                case "Delay":
                    {
                        // For "500" the JS form is "mapi.delay(500);". The value is not converted,
                        // so whatever text is in the box appears in the call unchanged.
                        if (macroAvalonEdit.Text.Contains(MacroConstant.JS_CODE_FLAG_0,
                            StringComparison.OrdinalIgnoreCase) || macroAvalonEdit.Text.Contains(MacroConstant.JS_CODE_FLAG_1,
                            StringComparison.OrdinalIgnoreCase) || macroAvalonEdit.Text.Contains(MacroConstant.JS_CODE_FLAG_2,
                            StringComparison.OrdinalIgnoreCase))
                            setShowMacroValue("mapi.delay(" + c_delay_time.Text + ");");
                        else
                        {
                            // The legacy forms are "延时 500" or "Delay 500": keyword, one space,
                            // then the value.
                            if (EvlaZo.Common.LanguageUtil.isChinese())
                                setShowMacroValue("延时 " + c_delay_time.Text);
                            else
                                setShowMacroValue("Delay " + c_delay_time.Text);
                        }
                    }
                    break;

                // Loop is the only parameterised case whose JS form is a multi-line template
                // instead of a single call.
                case "Loop":
                    {
                        // In JS mode the template defines start(t). It counts up from 0 while
                        // count < t and, on each pass, shows a tip with the running count and
                        // calls mapi.delay(200). The template then calls start with the loop-count
                        // text, so "3" gives three passes. It also contains a commented-out
                        // variant built on mapi.keyispress.
                        if (macroAvalonEdit.Text.Contains(MacroConstant.JS_CODE_FLAG_0,
                            StringComparison.OrdinalIgnoreCase) || macroAvalonEdit.Text.Contains(MacroConstant.JS_CODE_FLAG_1,
                            StringComparison.OrdinalIgnoreCase) || macroAvalonEdit.Text.Contains(MacroConstant.JS_CODE_FLAG_2,
                            StringComparison.OrdinalIgnoreCase))
                        {
                            // Both language templates have the same code structure; they differ
                            // only in the tip message and in the note above the commented-out
                            // variant.
                            if (EvlaZo.Common.LanguageUtil.isChinese())
                                setShowMacroValue("function start(t){\n\tlet count = 0;\n\t\n\t// 以下注释为，按下循环松开停止\n\t//let isPress = mapi.keyispress();\n\t//while(isPress){\n\t\t//count++;\n\t\t//mapi.tip('已循环' + count + '次！', 3);\n\t\t//mapi.delay(200);\n\t//}\n\t\n\twhile(count < t){\n\t\tcount++;\n\t\tmapi.tip('已循环' + count + '次！', 3);\n\t\tmapi.delay(200);\n\t}\n}\nstart(" + c_loop_time.Text + ");");
                            else
                                setShowMacroValue("function start(t){\n\tlet count = 0;\n\t\n\t// The following notes are, press the cycle and release to stop\n\t//let isPress = mapi.keyispress();\n\t//while(isPress){\n\t\t//count++;\n\t\t//mapi.tip('Cycled' + count + '次！', 3);\n\t\t//mapi.delay(200);\n\t//}\n\t\n\twhile(count < t){\n\t\tcount++;\n\t\tmapi.tip('Cycled' + count + '次！', 3);\n\t\tmapi.delay(200);\n\t}\n}\nstart(" + c_loop_time.Text + ");");
                        }
                        else
                        {
                            // Legacy mode emits only the keyword and the count, such as "Loop 3".
                            // The repeat logic belongs to whatever later runs the macro, not to
                            // this text.
                            if (EvlaZo.Common.LanguageUtil.isChinese())
                                setShowMacroValue("循环 " + c_loop_time.Text);
                            else
                                setShowMacroValue("Loop " + c_loop_time.Text);
                        }
                    }
                    break;

                // LongPress carries three values, always in this order: X, Y and a duration.
                case "LongPress":
                    {
                        // With 10, 20 and 800 in the boxes, JS mode gives "mapi.longpress(10, 20,
                        // 800);". Swapping the fields here would change which value the call reads
                        // as the duration.
                        if (macroAvalonEdit.Text.Contains(MacroConstant.JS_CODE_FLAG_0,
                            StringComparison.OrdinalIgnoreCase) || macroAvalonEdit.Text.Contains(MacroConstant.JS_CODE_FLAG_1,
                            StringComparison.OrdinalIgnoreCase) || macroAvalonEdit.Text.Contains(MacroConstant.JS_CODE_FLAG_2,
                            StringComparison.OrdinalIgnoreCase))
                            setShowMacroValue("mapi.longpress(" + c_longpress_X.Text + ", " + c_longpress_Y.Text + ", " + c_longpress_time.Text + ");");
                        else
                        {
                            // The legacy line separates the same three values with single spaces,
                            // as in "LongPress 10 20 800".
                            if (EvlaZo.Common.LanguageUtil.isChinese())
                                setShowMacroValue("长按 " + c_longpress_X.Text + " " + c_longpress_Y.Text + " " + c_longpress_time.Text);
                            else
                                setShowMacroValue("LongPress " + c_longpress_X.Text + " " + c_longpress_Y.Text + " " + c_longpress_time.Text);
                        }
                    }
                    break;

                // PressKeyboard reads no input fields; its output depends only on the mode and the
                // language.
                case "PressKeyboard":
                    {
                        // In JS mode it inserts a single start() function in which
                        // mapi.pressLock() divides the body. The tip before the call marks where
                        // pressed-state actions go, and the tip after it marks where release
                        // actions go.
                        if (macroAvalonEdit.Text.Contains(MacroConstant.JS_CODE_FLAG_0,
                            StringComparison.OrdinalIgnoreCase) || macroAvalonEdit.Text.Contains(MacroConstant.JS_CODE_FLAG_1,
                            StringComparison.OrdinalIgnoreCase) || macroAvalonEdit.Text.Contains(MacroConstant.JS_CODE_FLAG_2,
                            StringComparison.OrdinalIgnoreCase))
                        {
                            // The Chinese and English templates differ only in the two tip
                            // strings.
                            if (EvlaZo.Common.LanguageUtil.isChinese())
                                setShowMacroValue("function start(){\n\tmapi.tip('在pressLock前，添加按下后的操作！', 3);\n\tmapi.pressLock();\n\tmapi.tip('在pressLock后，添加松开后的操作！', 3);\n}\nstart();");
                            else
                                setShowMacroValue("function start(){\n\tmapi.tip('Before pressLock, add the operation after pressing!', 3);\n\tmapi.pressLock();\n\tmapi.tip('After pressLock, add the release operation!', 3);\n}\nstart();");
                        }
                        else
                        {
                            // Legacy mode inserts the bare keyword with no arguments.
                            if (EvlaZo.Common.LanguageUtil.isChinese())
                                setShowMacroValue("按下键盘按键");
                            else
                                setShowMacroValue("PressKeyboard");
                        }
                    }
                    break;

                // ReleaseKeyboard is the legacy counterpart to PressKeyboard and also reads no
                // input fields.
                case "ReleaseKeyboard":
                    {
                        // In JS mode this case inserts the same pressLock template as
                        // PressKeyboard, so either button produces one function that covers both
                        // the press side and the release side.
                        if (macroAvalonEdit.Text.Contains(MacroConstant.JS_CODE_FLAG_0,
                            StringComparison.OrdinalIgnoreCase) || macroAvalonEdit.Text.Contains(MacroConstant.JS_CODE_FLAG_1,
                            StringComparison.OrdinalIgnoreCase) || macroAvalonEdit.Text.Contains(MacroConstant.JS_CODE_FLAG_2,
                            StringComparison.OrdinalIgnoreCase))
                        {
                            // These strings match the ones in the PressKeyboard case character for
                            // character; editing only one copy makes the two buttons produce
                            // different JS.
                            if (EvlaZo.Common.LanguageUtil.isChinese())
                                setShowMacroValue("function start(){\n\tmapi.tip('在pressLock前，添加按下后的操作！', 3);\n\tmapi.pressLock();\n\tmapi.tip('在pressLock后，添加松开后的操作！', 3);\n}\nstart();");
                            else
                                setShowMacroValue("function start(){\n\tmapi.tip('Before pressLock, add the operation after pressing!', 3);\n\tmapi.pressLock();\n\tmapi.tip('After pressLock, add the release operation!', 3);\n}\nstart();");
                        }
                        else
                        {
                            // In legacy mode, only the keyword distinguishes release from press.
                            if (EvlaZo.Common.LanguageUtil.isChinese())
                                setShowMacroValue("松开键盘按键");
                            else
                                setShowMacroValue("ReleaseKeyboard");
                        }
                    }
                    break;

                // EnterShotMode and ExitShotMode map to the same JS call and differ only in the
                // boolean argument.
                case "EnterShotMode":
                    {
                        // JS mode passes true, so this button is the entering half of the pair.
                        if (macroAvalonEdit.Text.Contains(MacroConstant.JS_CODE_FLAG_0,
                            StringComparison.OrdinalIgnoreCase) || macroAvalonEdit.Text.Contains(MacroConstant.JS_CODE_FLAG_1,
                            StringComparison.OrdinalIgnoreCase) || macroAvalonEdit.Text.Contains(MacroConstant.JS_CODE_FLAG_2,
                            StringComparison.OrdinalIgnoreCase))
                            setShowMacroValue("mapi.shotmode(true);");
                        else
                        {
                            // The legacy form is a bare keyword with no parameters.
                            if (EvlaZo.Common.LanguageUtil.isChinese())
                                setShowMacroValue("进入射击模式");
                            else
                                setShowMacroValue("EnterShotMode");
                        }
                    }
                    break;

                // ExitShotMode mirrors EnterShotMode and reads no input fields.
                case "ExitShotMode":
                    {
                        // JS mode passes false to the same mapi.shotmode call used by
                        // EnterShotMode.
                        if (macroAvalonEdit.Text.Contains(MacroConstant.JS_CODE_FLAG_0,
                            StringComparison.OrdinalIgnoreCase) || macroAvalonEdit.Text.Contains(MacroConstant.JS_CODE_FLAG_1,
                            StringComparison.OrdinalIgnoreCase) || macroAvalonEdit.Text.Contains(MacroConstant.JS_CODE_FLAG_2,
                            StringComparison.OrdinalIgnoreCase))
                            setShowMacroValue("mapi.shotmode(false);");
                        else
                        {
                            if (EvlaZo.Common.LanguageUtil.isChinese())
                                setShowMacroValue("退出射击模式");
                            else
                                setShowMacroValue("ExitShotMode");
                        }
                    }
                    break;

                // Slide reads six boxes: start X and Y, end X and Y, a delay value and a point
                // count.
                case "Slide":
                    {
                        // The argument order is fixed. With 0, 0, 100, 100, 10 and 5, the result
                        // is "mapi.slide(0, 0, 100, 100, 10, 5);", and reordering the
                        // concatenation would shift the meaning of every later argument.
                        if (macroAvalonEdit.Text.Contains(MacroConstant.JS_CODE_FLAG_0,
                            StringComparison.OrdinalIgnoreCase) || macroAvalonEdit.Text.Contains(MacroConstant.JS_CODE_FLAG_1,
                            StringComparison.OrdinalIgnoreCase) || macroAvalonEdit.Text.Contains(MacroConstant.JS_CODE_FLAG_2,
                            StringComparison.OrdinalIgnoreCase))
                            setShowMacroValue("mapi.slide(" + c_slide_start_X.Text + ", " + c_slide_start_Y.Text + ", " + c_slide_end_X.Text + ", " + c_slide_end_Y.Text + ", " + c_slide_delay_delay.Text + ", " + c_slide_point_num.Text + ");");
                        else
                        {
                            // The legacy line uses the same six values in the same order,
                            // separated by single spaces.
                            if (EvlaZo.Common.LanguageUtil.isChinese())
                                setShowMacroValue("滑动 " + c_slide_start_X.Text + " " + c_slide_start_Y.Text + " " + c_slide_end_X.Text + " " + c_slide_end_Y.Text + " " + c_slide_delay_delay.Text + " " + c_slide_point_num.Text);
                            else
                                setShowMacroValue("Slide " + c_slide_start_X.Text + " " + c_slide_start_Y.Text + " " + c_slide_end_X.Text + " " + c_slide_end_Y.Text + " " + c_slide_delay_delay.Text + " " + c_slide_point_num.Text);
                        }
                    }
                    break;

                // PressDown becomes mapi.holdpress in JS, so the JS name differs from the button
                // tag.
                case "PressDown":
                    {
                        // With X "50" and Y "60" the JS form is "mapi.holdpress(50, 60);".
                        if (macroAvalonEdit.Text.Contains(MacroConstant.JS_CODE_FLAG_0,
                            StringComparison.OrdinalIgnoreCase) || macroAvalonEdit.Text.Contains(MacroConstant.JS_CODE_FLAG_1,
                            StringComparison.OrdinalIgnoreCase) || macroAvalonEdit.Text.Contains(MacroConstant.JS_CODE_FLAG_2,
                            StringComparison.OrdinalIgnoreCase))
                            setShowMacroValue("mapi.holdpress(" + c_PressDown_X.Text + ", " + c_PressDown_Y.Text + ");");
                        else
                        {
                            // The legacy form keeps the tag-style keyword followed by the two
                            // coordinates.
                            if (EvlaZo.Common.LanguageUtil.isChinese())
                                setShowMacroValue("按住 " + c_PressDown_X.Text + " " + c_PressDown_Y.Text);
                            else
                                setShowMacroValue("PressDown " + c_PressDown_X.Text + " " + c_PressDown_Y.Text);
                        }
                    }
                    break;

                // Key is the only single-value command whose JS argument is wrapped in quotes.
                case "Key":
                    {
                        // A key name "A" becomes "mapi.key('A');", so it reaches the script as a
                        // string literal, not as an expression.
                        if (macroAvalonEdit.Text.Contains(MacroConstant.JS_CODE_FLAG_0,
                            StringComparison.OrdinalIgnoreCase) || macroAvalonEdit.Text.Contains(MacroConstant.JS_CODE_FLAG_1,
                            StringComparison.OrdinalIgnoreCase) || macroAvalonEdit.Text.Contains(MacroConstant.JS_CODE_FLAG_2,
                            StringComparison.OrdinalIgnoreCase))
                            setShowMacroValue("mapi.key('" + c_PressKey_Name.Text + "');");
                        else
                        {
                            // The legacy form does not quote the name: "Key A" or "按键 A".
                            if (EvlaZo.Common.LanguageUtil.isChinese())
                                setShowMacroValue("按键 " + c_PressKey_Name.Text);
                            else
                                setShowMacroValue("Key " + c_PressKey_Name.Text);
                        }
                    }
                    break;

                // DirectionRun becomes mapi.directionrunfast in JS.
                case "DirectionRun":
                    {
                        // Unlike Key, the value is inserted without quotes, so the script reads
                        // whatever is typed as a JS expression, such as a number or a variable
                        // name.
                        if (macroAvalonEdit.Text.Contains(MacroConstant.JS_CODE_FLAG_0,
                            StringComparison.OrdinalIgnoreCase) || macroAvalonEdit.Text.Contains(MacroConstant.JS_CODE_FLAG_1,
                            StringComparison.OrdinalIgnoreCase) || macroAvalonEdit.Text.Contains(MacroConstant.JS_CODE_FLAG_2,
                            StringComparison.OrdinalIgnoreCase))
                            setShowMacroValue("mapi.directionrunfast(" + c_DirecRun_Name.Text + ");");
                        else
                        {
                            // The legacy form is the keyword followed by the raw text of
                            // c_DirecRun_Name.
                            if (EvlaZo.Common.LanguageUtil.isChinese())
                                setShowMacroValue("键盘行走快跑 " + c_DirecRun_Name.Text);
                            else
                                setShowMacroValue("DirectionRun " + c_DirecRun_Name.Text);
                        }
                    }
                    break;

                // DirectionWalk is the slow counterpart of DirectionRun and maps to
                // mapi.directionrunslowly.
                case "DirectionWalk":
                    {
                        // Like DirectionRun, the value is inserted unquoted into the JS call.
                        if (macroAvalonEdit.Text.Contains(MacroConstant.JS_CODE_FLAG_0,
                            StringComparison.OrdinalIgnoreCase) || macroAvalonEdit.Text.Contains(MacroConstant.JS_CODE_FLAG_1,
                            StringComparison.OrdinalIgnoreCase) || macroAvalonEdit.Text.Contains(MacroConstant.JS_CODE_FLAG_2,
                            StringComparison.OrdinalIgnoreCase))
                            setShowMacroValue("mapi.directionrunslowly(" + c_DirecWalk_Name.Text + ");");
                        else
                        {
                            // The legacy form is the keyword followed by the raw text of
                            // c_DirecWalk_Name.
                            if (EvlaZo.Common.LanguageUtil.isChinese())
                                setShowMacroValue("键盘行走静步 " + c_DirecWalk_Name.Text);
                            else
                                setShowMacroValue("DirectionWalk " + c_DirecWalk_Name.Text);
                        }
                    }
                    break;

                // FindImage combines the image-search controls with the shared grid inputs into
                // one legacy command line.
                case "FindImage":
                    {
                        if (macroAvalonEdit.Text.Contains(MacroConstant.JS_CODE_FLAG_0,
                            StringComparison.OrdinalIgnoreCase) || macroAvalonEdit.Text.Contains(MacroConstant.JS_CODE_FLAG_1,
                            StringComparison.OrdinalIgnoreCase) || macroAvalonEdit.Text.Contains(MacroConstant.JS_CODE_FLAG_2,
                            StringComparison.OrdinalIgnoreCase))
                        {

                        }
                        else
                        {
                            // The field order is: image name, the checkbox state as "True" or
                            // "False", the handle text, four literal zeros, offset X and Y,
                            // similarity, grid size as columns*rows, and the selected cell as
                            // column-row. A 3-by-2 grid with cell 1,1 gives "3*2 1-1".
                            // IsChecked.Value throws when the checkbox state is null, so the box
                            // must be either checked or unchecked here.
                            if (EvlaZo.Common.LanguageUtil.isChinese())
                                setShowMacroValue("找图 " + c_ImageSeek_ImageName_Combobox.Text + " " + c_ImageSeek_Control_Combobox.IsChecked.Value.ToString() + " " + c_ImageSeek_Handle_Combobox.Text + " 0 0 0 0 " + c_ImageSeek_Offset_X.Text + " " + c_ImageSeek_Offset_Y.Text + " " + _imageSeek_Sim.Text + " " + _custom_Grid_Column_Input.Text + "*" + _custom_Grid_Row_Input.Text + " " + _custom_Grid_Column_Selected.Text + "-" + _custom_Grid_Row_Selected.Text);
                            else
                                setShowMacroValue("FindImage " + c_ImageSeek_ImageName_Combobox.Text + " " + c_ImageSeek_Control_Combobox.IsChecked.Value.ToString() + " " + c_ImageSeek_Handle_Combobox.Text + " 0 0 0 0 " + c_ImageSeek_Offset_X.Text + " " + c_ImageSeek_Offset_Y.Text + " " + _imageSeek_Sim.Text + " " + _custom_Grid_Column_Input.Text + "*" + _custom_Grid_Row_Input.Text + " " + _custom_Grid_Column_Selected.Text + "-" + _custom_Grid_Row_Selected.Text);
                        }
                    }
                    break;

                // SimpleFI uses the selected image name twice: once as the result variable's name
                // and once as the image to search for.
                case "SimpleFI":
                    {
                        if (macroAvalonEdit.Text.Contains(MacroConstant.JS_CODE_FLAG_0,
                            StringComparison.OrdinalIgnoreCase) || macroAvalonEdit.Text.Contains(MacroConstant.JS_CODE_FLAG_1,
                            StringComparison.OrdinalIgnoreCase) || macroAvalonEdit.Text.Contains(MacroConstant.JS_CODE_FLAG_2,
                            StringComparison.OrdinalIgnoreCase))
                        {
                            // With name "btn", similarity "0.8", a 3-by-2 grid and cell 1,1, this
                            // gives "var btn = mapi.findimage('btn', 0.8, 3, 2, 1, 1);". The
                            // inserted line only parses if the image name is also a valid JS
                            // identifier.
                            setShowMacroValue("var " + c_SimpleImageSeek_ImageName_Combobox.Text + " = mapi.findimage('" + c_SimpleImageSeek_ImageName_Combobox.Text + "', " + _simpleImageSeek_Sim.Text + ", " + _custom_Grid_Column_Input.Text + ", " + _custom_Grid_Row_Input.Text + ", " + _custom_Grid_Column_Selected.Text + ", " + _custom_Grid_Row_Selected.Text + ");");
                        }
                        else
                        {
                            // Legacy mode inserts a whole block. It starts with an assignment such
                            // as "Var btn=SimpleFI btn 0.8 3*2 1-1", then an if that clicks the
                            // variable, then an else whose nested if on the negated variable shows
                            // a not-found tip with the trailing value 3. Each nesting level is
                            // indented four spaces.
                            if (EvlaZo.Common.LanguageUtil.isChinese())
                                setShowMacroValue("变量 " + c_SimpleImageSeek_ImageName_Combobox.Text + "=简单找图 " + c_SimpleImageSeek_ImageName_Combobox.Text + " " + _simpleImageSeek_Sim.Text + " " + _custom_Grid_Column_Input.Text + "*" + _custom_Grid_Row_Input.Text + " " + _custom_Grid_Column_Selected.Text + "-" + _custom_Grid_Row_Selected.Text + "\n如果 " + c_SimpleImageSeek_ImageName_Combobox.Text + "\n{\n    点击 " + c_SimpleImageSeek_ImageName_Combobox.Text + "\n}\n否则\n{\n    如果 !" + c_SimpleImageSeek_ImageName_Combobox.Text + "\n    {\n        提示 没有找到[" + c_SimpleImageSeek_ImageName_Combobox.Text + "]！ 3\n    }\n}");
                            else
                                setShowMacroValue("Var " + c_SimpleImageSeek_ImageName_Combobox.Text + "=SimpleFI " + c_SimpleImageSeek_ImageName_Combobox.Text + " " + _simpleImageSeek_Sim.Text + " " + _custom_Grid_Column_Input.Text + "*" + _custom_Grid_Row_Input.Text + " " + _custom_Grid_Column_Selected.Text + "-" + _custom_Grid_Row_Selected.Text + "\nif " + c_SimpleImageSeek_ImageName_Combobox.Text + "\n{\n    Click " + c_SimpleImageSeek_ImageName_Combobox.Text + "\n}\nelse\n{\n    if !" + c_SimpleImageSeek_ImageName_Combobox.Text + "\n    {\n        Tip could not find [" + c_SimpleImageSeek_ImageName_Combobox.Text + "]！ 3\n    }\n}");
                        }
                    }
                    break;

                // MultiplePointsFC combines ColorARGB with the point list held in
                // _simpleFindColor_Points.
                case "MultiplePointsFC":
                    {
                        if (macroAvalonEdit.Text.Contains(MacroConstant.JS_CODE_FLAG_0,
                            StringComparison.OrdinalIgnoreCase) || macroAvalonEdit.Text.Contains(MacroConstant.JS_CODE_FLAG_1,
                            StringComparison.OrdinalIgnoreCase) || macroAvalonEdit.Text.Contains(MacroConstant.JS_CODE_FLAG_2,
                            StringComparison.OrdinalIgnoreCase))
                        {
                            // string.Format fills {0} with "mapi", {1} with ColorARGB and {2} with
                            // the point text, so both values end up inside single quotes. The
                            // result variable is always named xxColor.
                            setShowMacroValue(string.Format("var xxColor = {0}.findcolor('{1}', '{2}');", "mapi", ColorARGB, _simpleFindColor_Points.Text));
                        }
                        else
                        {
                            // An empty point list produces no legacy text at all, but the clearing
                            // step after this block still runs.
                            if (!string.IsNullOrEmpty(_simpleFindColor_Points.Text))
                            {
                                // The variable name comes from the last character of the point
                                // text: a list ending in "7" gives "例子7" or "example7".
                                // LastOrDefault returns a char here, and the emptiness check above
                                // ensures it is a real character. The rest mirrors the SimpleFI
                                // block: an assignment, an if that clicks the variable, and an
                                // else that shows a not-found tip.
                                if (EvlaZo.Common.LanguageUtil.isChinese())
                                    setShowMacroValue("变量 例子" + _simpleFindColor_Points.Text.LastOrDefault() + "=多点找色 " + ColorARGB + " " + _simpleFindColor_Points.Text +
                                        "\n如果 例子" + _simpleFindColor_Points.Text.LastOrDefault() +
                                        "\n{\n    点击 例子" + _simpleFindColor_Points.Text.LastOrDefault() + "\n}\n否则\n{\n    如果 !例子" + _simpleFindColor_Points.Text.LastOrDefault() +
                                        "\n    {\n        提示 " + string.Format("没有找到[例子{0}]！ 3", _simpleFindColor_Points.Text.LastOrDefault()) + "\n    }\n}");
                                else
                                    setShowMacroValue("Var example" + _simpleFindColor_Points.Text.LastOrDefault() + "=MultiplePointsFC " + ColorARGB + " " + _simpleFindColor_Points.Text +
                                       "\nif example" + _simpleFindColor_Points.Text.LastOrDefault() +
                                       "\n{\n    Click example" + _simpleFindColor_Points.Text.LastOrDefault() + "\n}\nelse\n{\n    if !example" + _simpleFindColor_Points.Text.LastOrDefault() +
                                       "\n    {\n        Tip " + string.Format("could not find [example{0}]！ 3", _simpleFindColor_Points.Text.LastOrDefault()) + "\n    }\n}");
                            }
                        }

                        // The list is cleared after either branch, so the next insertion starts
                        // with an empty point list. This happens in JS mode too, and even when
                        // nothing was inserted.
                        _simpleFindColor_Points.Text = "";
                    }

                    break;

                // Ocr is the only case that can return before building any text.
                case "Ocr":
                    {
                        // 检查OCR语言包是否存在
                        if (!CheckOcrTraineddata()) return;

                        // If CheckOcrTraineddata returned false, the method has already left, so
                        // nothing reaches setShowMacroValue. Otherwise JS mode builds one
                        // assignment from the four rectangle boxes: X, Y, width and height.
                        if (macroAvalonEdit.Text.Contains(MacroConstant.JS_CODE_FLAG_0,
                            StringComparison.OrdinalIgnoreCase) || macroAvalonEdit.Text.Contains(MacroConstant.JS_CODE_FLAG_1,
                            StringComparison.OrdinalIgnoreCase) || macroAvalonEdit.Text.Contains(MacroConstant.JS_CODE_FLAG_2,
                            StringComparison.OrdinalIgnoreCase))
                        {
                            // With 0, 0, 200 and 50 this gives "var result = mapi.simpleocr(0, 0,
                            // 200, 50);".
                            setShowMacroValue("var result = mapi.simpleocr(" + _ocrRectX.Text + ", " + _ocrRectY.Text + ", " + _ocrRectW.Text + ", " + _ocrRectH.Text + ");");
                        }
                        else
                        {
                            // Legacy mode calls setShowMacroValue twice in turn, first with a
                            // comment line and then with a complete JS function. As a result, the
                            // text inserted in this mode is JavaScript as well.
                            if (EvlaZo.Common.LanguageUtil.isChinese())
                            {
                                setShowMacroValue("//当前命令，暂不支持宏命令，请使用Js编程！请不要和旧版宏混用！");
                                // This function passes a fifth argument, 2, to mapi.simpleocr,
                                // which the JS-mode form omits. It shows the result with mapi.tip
                                // only when the result is neither null nor an empty string;
                                // otherwise it shows a prompt to adjust the area.
                                setShowMacroValue("function test() {\n    var result = mapi.simpleocr(" + _ocrRectX.Text + ", " + _ocrRectY.Text + ", " + _ocrRectW.Text + ", " + _ocrRectH.Text + ", 2);\n    if (result !== null && result !== '') {\n        mapi.tip('识别结果为->' + result.toString());\n    }\n    else {\n        mapi.tip('没有识别到文字，请调整区域！');\n    }\n}\ntest();");
                            }
                            else
                            {
                                setShowMacroValue("//The current command does not support macros, please use JavaScript programming!Please do not mix with legacy macros!");
                                // The English version differs from the Chinese one only in the
                                // comment line and the tip texts.
                                setShowMacroValue("function test() {\n    var result = mapi.simpleocr(" + _ocrRectX.Text + ", " + _ocrRectY.Text + ", " + _ocrRectW.Text + ", " + _ocrRectH.Text + ", 2);\n    if (result !== null && result !== '') {\n        mapi.tip('OCR result is->' + result.toString());\n    }\n    else {\n        mapi.tip('No text recognized, please adjust the area!');\n    }\n}\ntest();");
                            }

                        }
                    }
                    break;

                // Aimreset takes no parameters in either mode.
                case "Aimreset":
                    {
                        // JS mode inserts the fixed call "mapi.aimreset();".
                        if (macroAvalonEdit.Text.Contains(MacroConstant.JS_CODE_FLAG_0,
                            StringComparison.OrdinalIgnoreCase) || macroAvalonEdit.Text.Contains(MacroConstant.JS_CODE_FLAG_1,
                            StringComparison.OrdinalIgnoreCase) || macroAvalonEdit.Text.Contains(MacroConstant.JS_CODE_FLAG_2,
                            StringComparison.OrdinalIgnoreCase))
                            setShowMacroValue("mapi.aimreset();");
                        else
                        {
                            if (EvlaZo.Common.LanguageUtil.isChinese())
                                setShowMacroValue("准心重置");
                            else
                                setShowMacroValue("Aimreset");
                        }
                    }

                    break;

                // DirectionReset is the one case where the JS and legacy forms read different
                // inputs.
                case "DirectionReset":
                    {
                        // The JS call takes no arguments, while the legacy line appends the text
                        // of DirectionResetInput. The input box therefore only affects legacy
                        // output.
                        if (macroAvalonEdit.Text.Contains(MacroConstant.JS_CODE_FLAG_0,
                            StringComparison.OrdinalIgnoreCase) || macroAvalonEdit.Text.Contains(MacroConstant.JS_CODE_FLAG_1,
                            StringComparison.OrdinalIgnoreCase) || macroAvalonEdit.Text.Contains(MacroConstant.JS_CODE_FLAG_2,
                            StringComparison.OrdinalIgnoreCase))
                            setShowMacroValue("mapi.directionreset();");
                        else
                        {
                            if (EvlaZo.Common.LanguageUtil.isChinese())
                                setShowMacroValue("方向键重置 " + DirectionResetInput.Text);
                            else
                                setShowMacroValue("DirectionReset " + DirectionResetInput.Text);
                        }
                    }

                    break;

                // ShotModeSwitch reads no fields and maps to a single fixed call or keyword.
                case "ShotModeSwitch":
                    {
                        if (macroAvalonEdit.Text.Contains(MacroConstant.JS_CODE_FLAG_0,
                            StringComparison.OrdinalIgnoreCase) || macroAvalonEdit.Text.Contains(MacroConstant.JS_CODE_FLAG_1,
                            StringComparison.OrdinalIgnoreCase) || macroAvalonEdit.Text.Contains(MacroConstant.JS_CODE_FLAG_2,
                            StringComparison.OrdinalIgnoreCase))
                            setShowMacroValue("mapi.shotmodeswitch();");
                        else
                        {
                            if (EvlaZo.Common.LanguageUtil.isChinese())
                                setShowMacroValue("射击模式开关");
                            else
                                setShowMacroValue("ShotModeSwitch");
                        }
                    }

                    break;

                // LeftMouseSwitch maps to mapi.mouseleftswitch, whose word order differs from the
                // button tag.
                case "LeftMouseSwitch":
                    {
                        if (macroAvalonEdit.Text.Contains(MacroConstant.JS_CODE_FLAG_0,
                            StringComparison.OrdinalIgnoreCase) || macroAvalonEdit.Text.Contains(MacroConstant.JS_CODE_FLAG_1,
                            StringComparison.OrdinalIgnoreCase) || macroAvalonEdit.Text.Contains(MacroConstant.JS_CODE_FLAG_2,
                            StringComparison.OrdinalIgnoreCase))
                            setShowMacroValue("mapi.mouseleftswitch();");
                        else
                        {
                            if (EvlaZo.Common.LanguageUtil.isChinese())
                                setShowMacroValue("鼠标左键切换开关");
                            else
                                setShowMacroValue("LeftMouseSwitch");
                        }
                    }
                    break;

                // AimAutoAdjust reads three boxes, X, Y and time, and maps to
                // mapi.startsimpleaimpar in JS.
                case "AimAutoAdjust":
                    {
                        // With 5, 3 and 100 this gives "mapi.startsimpleaimpar(5, 3, 100);".
                        if (macroAvalonEdit.Text.Contains(MacroConstant.JS_CODE_FLAG_0,
                            StringComparison.OrdinalIgnoreCase) || macroAvalonEdit.Text.Contains(MacroConstant.JS_CODE_FLAG_1,
                            StringComparison.OrdinalIgnoreCase) || macroAvalonEdit.Text.Contains(MacroConstant.JS_CODE_FLAG_2,
                            StringComparison.OrdinalIgnoreCase))
                            setShowMacroValue("mapi.startsimpleaimpar(" + c_Aim_Adjust_X.Text + ", " + c_Aim_Adjust_Y.Text + ", " + c_Aim_Adjust_time.Text + ");");
                        else
                        {
                            // The legacy line lists the same three values in the same order,
                            // separated by spaces.
                            if (EvlaZo.Common.LanguageUtil.isChinese())
                                setShowMacroValue("准心自动调节 " + c_Aim_Adjust_X.Text + " " + c_Aim_Adjust_Y.Text + " " + c_Aim_Adjust_time.Text);
                            else
                                setShowMacroValue("AimAutoAdjust " + c_Aim_Adjust_X.Text + " " + c_Aim_Adjust_Y.Text + " " + c_Aim_Adjust_time.Text);
                        }
                    }
                    break;

                // EnterLeftMouseControl and ExitLeftMouseControl share mapi.mouseleft and differ
                // only in the boolean argument.
                case "EnterLeftMouseControl":
                    {
                        // JS mode passes true here.
                        if (macroAvalonEdit.Text.Contains(MacroConstant.JS_CODE_FLAG_0,
                            StringComparison.OrdinalIgnoreCase) || macroAvalonEdit.Text.Contains(MacroConstant.JS_CODE_FLAG_1,
                            StringComparison.OrdinalIgnoreCase) || macroAvalonEdit.Text.Contains(MacroConstant.JS_CODE_FLAG_2,
                            StringComparison.OrdinalIgnoreCase))
                            setShowMacroValue("mapi.mouseleft(true);");
                        else
                        {
                            if (EvlaZo.Common.LanguageUtil.isChinese())
                                setShowMacroValue("进入鼠标左键控制");
                            else
                                setShowMacroValue("EnterLeftMouseControl");
                        }
                    }
                    break;

                // The exit half of the pair: the same call as EnterLeftMouseControl with false.
                case "ExitLeftMouseControl":
                    {
                        // JS mode passes false to mapi.mouseleft.
                        if (macroAvalonEdit.Text.Contains(MacroConstant.JS_CODE_FLAG_0,
                            StringComparison.OrdinalIgnoreCase) || macroAvalonEdit.Text.Contains(MacroConstant.JS_CODE_FLAG_1,
                            StringComparison.OrdinalIgnoreCase) || macroAvalonEdit.Text.Contains(MacroConstant.JS_CODE_FLAG_2,
                            StringComparison.OrdinalIgnoreCase))
                            setShowMacroValue("mapi.mouseleft(false);");
                        else
                        {
                            if (EvlaZo.Common.LanguageUtil.isChinese())
                                setShowMacroValue("退出鼠标左键控制");
                            else
                                setShowMacroValue("ExitLeftMouseControl");
                        }
                    }
                    break;

                // HostLeftMouse has no JS call to map to.
                case "HostLeftMouse":
                    {
                        // JS mode inserts only a JS comment line, so the script gains no action
                        // for this button; legacy mode inserts the keyword.
                        if (macroAvalonEdit.Text.Contains(MacroConstant.JS_CODE_FLAG_0,
                            StringComparison.OrdinalIgnoreCase) || macroAvalonEdit.Text.Contains(MacroConstant.JS_CODE_FLAG_1,
                            StringComparison.OrdinalIgnoreCase) || macroAvalonEdit.Text.Contains(MacroConstant.JS_CODE_FLAG_2,
                            StringComparison.OrdinalIgnoreCase))
                            setShowMacroValue("// no support in js.");
                        else
                        {
                            if (EvlaZo.Common.LanguageUtil.isChinese())
                                setShowMacroValue("托管鼠标左键");
                            else
                                setShowMacroValue("HostLeftMouse");
                        }
                    }
                    break;

                // GetAimDynamicAdjustParm reads no fields and maps to mapi.startcustomaimpar() in
                // JS.
                case "GetAimDynamicAdjustParm":
                    {
                        if (macroAvalonEdit.Text.Contains(MacroConstant.JS_CODE_FLAG_0,
                            StringComparison.OrdinalIgnoreCase) || macroAvalonEdit.Text.Contains(MacroConstant.JS_CODE_FLAG_1,
                            StringComparison.OrdinalIgnoreCase) || macroAvalonEdit.Text.Contains(MacroConstant.JS_CODE_FLAG_2,
                            StringComparison.OrdinalIgnoreCase))
                            setShowMacroValue("mapi.startcustomaimpar();");
                        else
                        {
                            if (EvlaZo.Common.LanguageUtil.isChinese())
                                setShowMacroValue("获取准心动态参数");
                            else
                                setShowMacroValue("GetAimDynamicAdjustParm");
                        }
                    }
                    break;

                // SetAimDynamicAdjustParm pairs with the Get case and carries three values from
                // the c_Aim_Dy_Adjust boxes: X, Y and time.
                case "SetAimDynamicAdjustParm":
                    {
                        // With 4, 2 and 60 the JS form is "mapi.changecustomaimpar(4, 2, 60);".
                        if (macroAvalonEdit.Text.Contains(MacroConstant.JS_CODE_FLAG_0,
                            StringComparison.OrdinalIgnoreCase) || macroAvalonEdit.Text.Contains(MacroConstant.JS_CODE_FLAG_1,
                            StringComparison.OrdinalIgnoreCase) || macroAvalonEdit.Text.Contains(MacroConstant.JS_CODE_FLAG_2,
                            StringComparison.OrdinalIgnoreCase))
                            setShowMacroValue("mapi.changecustomaimpar(" + c_Aim_Dy_Adjust_X.Text + ", " + c_Aim_Dy_Adjust_Y.Text + ", " + c_Aim_Dy_Adjust_time.Text + ");");
                        else
                        {
                            if (EvlaZo.Common.LanguageUtil.isChinese())
                                setShowMacroValue("设置准心动态参数 " + c_Aim_Dy_Adjust_X.Text + " " + c_Aim_Dy_Adjust_Y.Text + " " + c_Aim_Dy_Adjust_time.Text);
                            else
                                setShowMacroValue("SetAimDynamicAdjustParm " + c_Aim_Dy_Adjust_X.Text + " " + c_Aim_Dy_Adjust_Y.Text + " " + c_Aim_Dy_Adjust_time.Text);
                        }
                    }
                    break;

                // Tip reads the message text and a countdown value.
                case "Tip":
                    {
                        // The message is wrapped in single quotes and the countdown is not, so
                        // "hi" and "3" give "mapi.tip('hi', 3);".
                        if (macroAvalonEdit.Text.Contains(MacroConstant.JS_CODE_FLAG_0,
                            StringComparison.OrdinalIgnoreCase) || macroAvalonEdit.Text.Contains(MacroConstant.JS_CODE_FLAG_1,
                            StringComparison.OrdinalIgnoreCase) || macroAvalonEdit.Text.Contains(MacroConstant.JS_CODE_FLAG_2,
                            StringComparison.OrdinalIgnoreCase))
                            setShowMacroValue("mapi.tip('" + _inputTipShowContent.Text + "', " + _inputTipShowContentCountdown.Text + ");");
                        else
                        {
                            // The legacy line puts the message and then the countdown after the
                            // keyword, separated by spaces, as in "Tip hi 3".
                            if (EvlaZo.Common.LanguageUtil.isChinese())
                                setShowMacroValue("提示 " + _inputTipShowContent.Text + " " + _inputTipShowContentCountdown.Text);
                            else
                                setShowMacroValue("Tip " + _inputTipShowContent.Text + " " + _inputTipShowContentCountdown.Text);
                        }
                    }
                    break;


            }
        }
    }
}
