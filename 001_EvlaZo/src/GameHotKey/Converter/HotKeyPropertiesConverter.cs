/*
 * Converts hotkey-profile settings in both directions between their flat stored text and typed
 * values for WPF bindings: sizes, rectangles, flags, numbers, single key models and dictionaries
 * of key models. Both directions pick a setting by the name in value.ToString(), while the data
 * itself travels in parameter: Convert parses the text held in parameter, and ConvertBack turns
 * the typed object held in parameter back into text. List settings are ';'-separated items of
 * ','-separated fields read by fixed index, both levels split through CheckParameterSplit. A
 * "$Sync" marker found in an item, or in the whole text for some settings, sets the model's
 * KeySync flag. Every method that builds text reuses the single _stringBuilder field and clears it
 * first.
 */
using System;
using System.Collections.Concurrent;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Windows.Data;
using EvlaZo.Common;
using EvlaZo.GameHotKey.Model.HotKeyVal;
using EvlaZo.Helper;

namespace EvlaZo.GameHotKey.Converter
{
    /// <summary>
    /// Keeps no per-setting state between calls. Apart from the reused _stringBuilder buffer, each
    /// conversion works only from its arguments, so a result doesn't depend on earlier conversions.
    /// </summary>
    public class HotKeyPropertiesConverter : IValueConverter
    {
        /// <summary>
        /// Scratch buffer for the ConvertBack helpers. Each helper calls Clear() before appending,
        /// and ToString() returns a new string, so reusing the buffer later doesn't change text
        /// that was already returned.
        /// </summary>
        private readonly StringBuilder _stringBuilder = new StringBuilder();
        // ---------------------------------------------------------------------
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The setting name comes from the bound value, not from parameter, and
            // value.ToString() needs a non-null value. For example, value "RESOLUTION" with
            // parameter "1920,1080" selects CovertHotKeyResolution and yields Size(1920, 1080).
            var sw = value.ToString();
            // CheckParameter gives string.Empty for a null parameter or one whose text is empty,
            // and otherwise the parameter's text.
            var nullStr = CheckParameter(sw, parameter);
            // A missing or empty parameter gives an empty string for every setting name rather
            // than a typed default such as Size.Empty or false, so the binding target must accept
            // a string in that case.
            if (string.IsNullOrEmpty(nullStr))
            {
                // nullStr can only be string.Empty at this point, because that is the one value
                // CheckParameter returns that passes the IsNullOrEmpty test.
                return nullStr;
            }
            // Names are matched exactly and case-sensitively. Each case hands the checked text to
            // one parser, and any name not listed falls to default.
            switch (sw)
            {
                case "RESOLUTION":
                    // Reads "width,height" and returns a System.Drawing.Size.
                    return CovertHotKeyResolution(sw, nullStr);

                case "HOTKEY_PANEL_SIZE":
                    // Uses the same "width,height" layout as the resolution but its own setting
                    // name.
                    return CovertHotKeyPanleSize(sw, nullStr);
                case "SIDE_PERSPECTIVEL_SENSITIVITY":
                    return CovertHotKeySideSensitivity(sw, nullStr);
                case "MOUSEAIM_CUT_IN_OUT_M":
                    // MOUSEAIM_CUT_IN_OUT_M and MOUSEAIM_CUT_IN_OUT further down share this
                    // parser, so both produce a bool from the same text.
                    return CovertHotKeyMIsShowMouse(sw, nullStr);
                case "MOUSEAIM_CUT_IN_OUT_TAB":
                    return CovertHotKeyTABIsShowMouse(sw, nullStr);
                case "MOUSEAIM_KEYBOARD_RESET":
                    return CovertHotKeyReleaseResetAim(sw, nullStr);
                case "SPECIAL_DEVICE_STUCK_POINT":
                    return CovertHotKeySpecialStuckPoint(sw, nullStr);

                case "AIM_STATIC_RESETAIM":
                    return CovertHotKeyStaticRelease(sw, nullStr);

                case "MOUSEAIM_DPAD_RESET":
                    return CovertHotKeyWASDResetAim(sw, nullStr);

                case "SINGLE_POINT_FIREAIM":
                    return CovertHotKeyAim2Fire(sw, nullStr);

                case "DIRECTION_MODE":
                    return CovertHotKeyWASDMode(sw, nullStr);

                case "DIRECTION_ROCK_MODE_BIND_SHIFT":
                    return CovertHotKeyWASDBindShift(sw, nullStr);

                case "DIRECTION_ROCK_MODE_VAL":
                    // This case and the integer cases after it return int? from
                    // StringHelper.ParseInt with no range check here.
                    return CovertHotKeyWASDSpeed(sw, nullStr);

                case "GAME_CONTROL_RANDOM_THRESHOLD":
                    return CovertHotKeyRandomVal(sw, nullStr);

                case "GAME_CONTROL_MOBA_CENTER_POINT_PARAMETERS":
                    return CovertHotKeyMobaCtlOffsetUD(sw, nullStr);

                case "GAME_CONTROL_MOBA_CENTER_POINT_PARAMETERS_LR":
                    return CovertHotKeyMobaCtlOffsetLR(sw, nullStr);

                case "GAME_CONTROL_MOBA_MOUSE_CORRECT_PARAMETERS":
                    return CovertHotKeyMobaCorrect(sw, nullStr);

                case "DIRECTION_ROCK_MODE_WLAK_RUN_SELECTED":
                    return CovertHotKeyMobaCustomMode(sw, nullStr);

                case "AIM_X":
                    return CovertHotKeyAimSpeedX(sw, nullStr);

                case "AIM_Y":
                    return CovertHotKeyAimSpeedY(sw, nullStr);

                case "ROTATETYPE":
                    return CovertHotKeyRotatetype(sw, nullStr);
                case "BOUNDARYPOINTERBACK":
                    // Despite the pointer-like name, this setting is parsed as a flag, not a
                    // number.
                    return CovertHotKeyFullOrAreaMode(sw, nullStr);

                case "MOUSEAIM_BACK_MODE":
                    return CovertHotKeyAimBackMode(sw, nullStr);

                case "AREARANGE":
                    // The only setting that yields a Rectangle. It needs four fields.
                    return CovertHotKeyAreaRange(sw, nullStr);

                case "HOT_KEY_SYNC_VAL":
                    return CovertHotKeyLocationSync(sw, nullStr);

                case "MACRO_SHOW_OR_HIDE_COMMAND_TEXT":
                    return CovertHotKeyMacroTip(sw, nullStr);
                // The ID is read as a plain integer like the other numeric settings.
                case "ID":
                    return CovertHotKeyID(sw, nullStr);

                case "appKeyScriptVersion":
                    return CovertHotKeyVersion(sw, nullStr);

                case "SCRIPT_V":
                    return CovertHotKeyIsVip(sw, nullStr);

                case "MOUSEAIM_CUT_IN_OUT":
                    return CovertHotKeyMIsShowMouse(sw, nullStr);

                case "SCRIPT_DESCRIPTION":
                case "DIRECTION_ROCK_MODE_WLAK_RUN_MODE":
                case "SCRIPT_EXPLAIN":
                case "SCRIPT_IMAGE":
                case "MOUSE_WHEEL_DOWN_POINTS":
                case "MOUSE_WHEEL_UP_POINTS":
                    // These settings are returned unparsed. The result is the original parameter
                    // object, not the text from CheckParameter, so its type is whatever the
                    // binding supplied.
                    return parameter;
                case "MACRO":
                    // From here on, most cases parse ';'-separated lists into dictionaries keyed
                    // by each item's key code.
                    return CovertHotKeyMacro(sw, nullStr);

                case "CONTINUOUS_CLICK":
                    return CovertHotKeyConnector(sw, nullStr);

                case "CUSTOM_SLIDE":
                    return CovertHotKeyMouseSlide(sw, nullStr);

                case "SMART_CASTING":
                    return CovertHotKeySmartCast(sw, nullStr);

                case "DIRECTION":
                case "SLIDE":
                case "SLIDE_PERSPECTIVEL":
                    // These three names share one parser that fills a single model with up, down,
                    // left and right slots rather than building a dictionary.
                    return CovertHotKeyDriection(sw, nullStr);

                case "CANCEL_SMART_CASTING":
                case "DEFAULT":
                case "AIM":
                    // These three names share the plain eight-field key layout.
                    return CovertHotKeyBase(sw, nullStr);

                case "VIEWING_ANGLE":
                    return CovertHotKeyEyeView(sw, nullStr);

                case "RIGHT_MOUSE_CLICK_MOVE":
                    return CovertHotKeyRightMouseMove(sw, nullStr);

                case "MOUSE_INCREMENTAL":
                    return CovertHotKeyMouseExtension(sw, nullStr);

                case "FIRE":
                    // Fire and VIRAIM below return a single model, and their fields start with
                    // positions because they carry no key code.
                    return CovertHotKeyFire(sw, nullStr);

                case "VIRAIM":
                    return CovertHotKeyVirAim(sw, nullStr);

                default:
                    // An unrecognised setting name gives an empty string rather than an exception.
                    return string.Empty;
            }
        }

        /// <summary>
        /// The reverse direction also takes the setting name from value and the typed data from
        /// parameter. For example, value "AREARANGE" with parameter Rectangle(10,20,300,400) gives
        /// "10,20,300,400". No CheckParameter step runs here, so each helper deals with a null or
        /// wrongly typed parameter itself, mostly by logging and returning string.Empty.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var sw = value.ToString();
            switch (sw)
            {
                case "RESOLUTION":
                    // Each case passes the raw parameter object, and the helper checks its runtime
                    // type before serialising it.
                    return CovertHotKeyResolutionBack(sw, parameter);
                case "HOTKEY_PANEL_SIZE":
                    return CovertHotKeyPanleSizeBack(sw, parameter);
                case "SIDE_PERSPECTIVEL_SENSITIVITY":
                    return CovertHotKeySideSensitivityBack(sw, parameter);
                case "MOUSEAIM_CUT_IN_OUT_M":
                    // Both mouse-visibility names share one serialiser, matching their shared
                    // parser in Convert.
                    return CovertHotKeyMIsShowMouseBack(sw, parameter);
                case "MOUSEAIM_CUT_IN_OUT_TAB":
                    return CovertHotKeyTABIsShowMouseBack(sw, parameter);
                case "MOUSEAIM_KEYBOARD_RESET":
                    return CovertHotKeyReleaseResetAimBack(sw, parameter);
                case "SPECIAL_DEVICE_STUCK_POINT":
                    return CovertHotKeySpecialStuckPointBack(sw, parameter);

                case "AIM_STATIC_RESETAIM":
                    return CovertHotKeyStaticReleaseBack(sw, parameter);

                case "MOUSEAIM_DPAD_RESET":
                    return CovertHotKeyWASDResetAimBack(sw, parameter);

                case "SINGLE_POINT_FIREAIM":
                    return CovertHotKeyAim2FireBack(sw, parameter);

                case "DIRECTION_MODE":
                    return CovertHotKeyWASDModeBack(sw, parameter);

                case "DIRECTION_ROCK_MODE_BIND_SHIFT":
                    return CovertHotKeyWASDBindShiftBack(sw, parameter);

                case "DIRECTION_ROCK_MODE_VAL":
                    return CovertHotKeyWASDSpeedBack(sw, parameter);

                case "GAME_CONTROL_RANDOM_THRESHOLD":
                    return CovertHotKeyRandomValBack(sw, parameter);

                case "GAME_CONTROL_MOBA_CENTER_POINT_PARAMETERS":
                    return CovertHotKeyMobaCtlOffsetUDBack(sw, parameter);

                case "GAME_CONTROL_MOBA_CENTER_POINT_PARAMETERS_LR":
                    return CovertHotKeyMobaCtlOffsetLRBack(sw, parameter);

                case "GAME_CONTROL_MOBA_MOUSE_CORRECT_PARAMETERS":
                    return CovertHotKeyMobaCorrectBack(sw, parameter);

                case "DIRECTION_ROCK_MODE_WLAK_RUN_SELECTED":
                    return CovertHotKeyMobaCustomModeBack(sw, parameter);

                case "AIM_X":
                    return CovertHotKeyAimSpeedXBack(sw, parameter);

                case "AIM_Y":
                    return CovertHotKeyAimSpeedYBack(sw, parameter);

                case "ROTATETYPE":
                    return CovertHotKeyRotatetypeBack(sw, parameter);

                case "BOUNDARYPOINTERBACK":
                    return CovertHotKeyFullOrAreaModeBack(sw, parameter);

                case "MOUSEAIM_BACK_MODE":
                    return CovertHotKeyAimBackModeBack(sw, parameter);

                case "AREARANGE":
                    return CovertHotKeyAreaRangeBack(sw, parameter);

                case "HOT_KEY_SYNC_VAL":
                    return CovertHotKeyLocationSyncBack(sw, parameter);

                case "MACRO_SHOW_OR_HIDE_COMMAND_TEXT":
                    return CovertHotKeyMacroTipBack(sw, parameter);

                case "ID":
                    return CovertHotKeyIDBack(sw, parameter);

                case "appKeyScriptVersion":
                    return CovertHotKeyVersionBack(sw, parameter);

                case "SCRIPT_V":
                    return CovertHotKeyIsVipBack(sw, parameter);

                case "MOUSEAIM_CUT_IN_OUT":
                    return CovertHotKeyMIsShowMouseBack(sw, parameter);

                case "SCRIPT_DESCRIPTION":
                case "DIRECTION_ROCK_MODE_WLAK_RUN_MODE":
                case "SCRIPT_EXPLAIN":
                case "SCRIPT_IMAGE":
                case "MOUSE_WHEEL_DOWN_POINTS":
                case "MOUSE_WHEEL_UP_POINTS":
                    // Passthrough settings keep the bound object as it is, and only null is
                    // replaced, by an empty string, so the stored value is never null.
                    if (parameter == null)
                    {
                        return string.Empty;
                    }
                    // The object goes back unchanged and unconverted, so a non-string object stays
                    // non-string.
                    return parameter;
                case "MACRO":
                    return CovertHotKeyMacroBack(sw, parameter);

                case "CONTINUOUS_CLICK":
                    return CovertHotKeyConnectorBack(sw, parameter);

                case "CUSTOM_SLIDE":
                    return CovertHotKeyMouseSlideBack(sw, parameter);

                case "SMART_CASTING":
                    return CovertHotKeySmartCastBack(sw, parameter);

                case "DIRECTION":
                case "SLIDE":
                case "SLIDE_PERSPECTIVEL":
                    // The three direction-style names share one serialiser that writes up to four
                    // items plus an optional "$Sync" item.
                    return CovertHotKeyDriectionBack(sw, parameter);

                case "CANCEL_SMART_CASTING":
                case "DEFAULT":
                case "AIM":
                    return CovertHotKeyBaseBack(sw, parameter);

                case "VIEWING_ANGLE":
                    return CovertHotKeyEyeViewBack(sw, parameter);

                case "RIGHT_MOUSE_CLICK_MOVE":
                    return CovertHotKeyRightMouseMoveBack(sw, parameter);

                case "MOUSE_INCREMENTAL":
                    return CovertHotKeyMouseExtensionBack(sw, parameter);

                case "FIRE":
                    return CovertHotKeyFireBack(sw, parameter);

                case "VIRAIM":
                    return CovertHotKeyVirAimBack(sw, parameter);

                default:
                    // An unknown setting name is stored as an empty string.
                    return string.Empty;
            }
        }

        // ---------------------------------------------------------------------
        private string CheckParameter(string sw, object parameter)
        {
            // Null and empty text are both logged through Log.SystemDebug rather than SystemErr,
            // and both come back as string.Empty.
            if (parameter == null)
            {
                Log.SystemDebug("", GetType().Name, ".CheckParameterAndBack", $"{sw} parameter is empty...result is [ {parameter} ]");
                return string.Empty;
            }

            // ToString() lets non-string parameters through. For example, a boxed int 5 becomes
            // "5" and is parsed like stored text.
            var parameterStr = parameter.ToString();
            if (string.IsNullOrEmpty(parameterStr))
            {
                Log.SystemDebug("", GetType().Name, ".CheckParameterAndBack", $"{sw} parameterstr is empty...result is [ {parameter} ]");
                return string.Empty;
            }

            return parameterStr;
        }

        /// <summary>
        /// Returns either a non-empty array or null, never an empty array. Callers treat null as
        /// "skip this item" at item level and "give up on the whole setting" at list level.
        /// </summary>
        private string[] CheckParameterSplit(string sw, string str, string separator)
        {
            // Text without the separator is rejected outright. A list with a single item and no
            // ';', such as "F,UP,1,2,3,4,5,6", is refused as a whole, and an item with no ',',
            // such as "$Sync", is skipped by the callers after being logged.
            if (!str.Contains(separator))
            {
                Log.SystemErr("", GetType().Name, "", $"{sw} parmStr format is illegal...result is [ {str} ]");
                return null;
            }
            // Empty list items between ';' are dropped, but blank fields between ',' keep their
            // place. For example, "a,,b" gives ["a","","b"], so every value stays at its index.
            var split = str.Split(new[] { separator }, separator == ";" ? StringSplitOptions.RemoveEmptyEntries : StringSplitOptions.None);
            // Only ';' splits reach this case. With RemoveEmptyEntries, text made only of
            // separators, such as ";;", leaves no items. A ',' split of text that contains ','
            // always yields at least two fields.
            if (split.Length == 0)
            {
                Log.SystemErr("", GetType().Name, "", $"{sw} parameterstr is empty...result is [ {str} ]");
                return null;
            }

            return split;
        }

        /// <summary>
        /// Returns a shared dictionary registered in GlobalMemoryCache under the setting name,
        /// creating and registering an empty one on first use. If the entry under that name is a
        /// dictionary of a different element type, the 'as' cast yields null and null is returned.
        /// </summary>
        private ConcurrentDictionary<string, T> CreatCache<T>(string sw)
        {
            ConcurrentDictionary<string, T> cache;
            if (GlobalMemoryCache.Exists(sw))
            {
                // The 'as' cast leaves an entry of the wrong type in the cache and hands null to
                // the caller rather than replacing the entry.
                cache = GlobalMemoryCache.Get(sw) as ConcurrentDictionary<string, T>;
            }
            else
            {
                // The new dictionary is registered before it is returned, so a later call with the
                // same name finds this same instance.
                cache = new ConcurrentDictionary<string, T>();
                GlobalMemoryCache.Add(sw, cache);
            }

            return cache;
        }
        // ---------------------------------------------------------------------

        /// <summary>
        /// 分辨率
        /// </summary>
        /// <param name="sw"></param>
        /// <param name="parmStr">宽,长</param>
        private Size CovertHotKeyResolution(string sw, string parmStr)
        {
            // Expects at least two ','-separated fields. For "1280,720" the result is Size(1280,
            // 720), and any fields after the second are ignored.
            var split = CheckParameterSplit(sw, parmStr, ",");
            if (split == null)
            {
                // Text without ',' comes back as Size.Empty, which the reverse conversion turns
                // into an empty string.
                Log.SystemErr("", GetType().Name, ".CovertHotKeyResolution", $"{sw} parameterstr is empty...");
                return Size.Empty;
            }

            // Each field is parsed separately, so a blank field such as the first one in ",720"
            // reaches ParseInt as an empty string.
            return new Size(StringHelper.ParseInt(split[0]), StringHelper.ParseInt(split[1]));
        }

        /// <summary>
        /// Size is a struct, so the 'is Size' test also rules out a null parameter.
        /// </summary>
        private object CovertHotKeyResolutionBack(string sw, object parameter)
        {
            if (!(parameter is Size))
            {
                Log.SystemErr("", GetType().Name, ".CovertHotKeyResolutionBack", $"{sw} parameter format is illegal...");
                return string.Empty;
            }

            var size = (Size)parameter;
            // Size.Empty is 0 by 0, so a stored "0,0" doesn't survive a round trip: it is written
            // back as an empty string.
            if (size == Size.Empty)
            {
                Log.SystemErr("", GetType().Name, ".CovertHotKeyResolutionBack", $"{sw} parameter is empty...");
                return string.Empty;
            }
            _stringBuilder.Clear();
            // Writes "width,height" with no trailing separator, the same layout
            // CovertHotKeyResolution reads.
            return _stringBuilder.Append(size.Width).Append(",").Append(size.Height).ToString();
        }

        /// <summary>
        /// 热键面板运动范围
        /// </summary>
        /// <param name="sw"></param>
        /// <param name="parmStr">宽,长</param>
        private Size CovertHotKeyPanleSize(string sw, string parmStr)
        {
            var split = CheckParameterSplit(sw, parmStr, ",");
            if (split == null)
            {
                Log.SystemErr("", GetType().Name, ".CovertHotKeyPanleSize", $"{sw} parameterstr is empty...");
                return Size.Empty;
            }

            // Only the first two fields are used, as with the resolution.
            return new Size(StringHelper.ParseInt(split[0]), StringHelper.ParseInt(split[1]));
        }

        private object CovertHotKeyPanleSizeBack(string sw, object parameter)
        {
            if (!(parameter is Size))
            {
                Log.SystemErr("", GetType().Name, ".CovertHotKeyPanleSizeBack", $"{sw} parameter format is illegal...");
                return string.Empty;
            }

            // The unboxing cast is safe here because the type test above has passed.
            var size = (Size)parameter;
            if (size == Size.Empty)
            {
                Log.SystemErr("", GetType().Name, ".CovertHotKeyPanleSizeBack", $"{sw} parameter is empty...");
                return string.Empty;
            }
            _stringBuilder.Clear();
            // Produces the same two-field text the panel-size parser expects, e.g. Size(800, 600)
            // becomes "800,600".
            return _stringBuilder.Append(size.Width).Append(",").Append(size.Height).ToString();
        }

        /// <summary>
        /// 侧视灵敏度
        /// </summary>
        /// <param name="sw"></param>
        /// <param name="parmStr">1-450</param>
        private int? CovertHotKeySideSensitivity(string sw, string parmStr)
        {
            // The 1-450 range in the doc comment isn't enforced here; whatever
            // StringHelper.ParseInt returns is passed on.
            return StringHelper.ParseInt(parmStr);
        }

        private object CovertHotKeySideSensitivityBack(string sw, object parameter)
        {
            // A boxed int passes 'is int?' and null fails it, so only a null or non-int binding
            // value is refused here.
            if (!(parameter is int?))
            {
                Log.SystemErr("", GetType().Name, ".CovertHotKeySideSensitivity", $"{sw} parameter format is illegal...");
                return string.Empty;
            }

            // Unboxing to int? after the type test yields a value that has HasValue set.
            var val = (int?)parameter;
            if (!val.HasValue)
            {
                Log.SystemErr("", GetType().Name, ".CovertHotKeySideSensitivity", $"{sw} parameter is empty...");
                return string.Empty;
            }
            _stringBuilder.Clear();
            // Appending the boxed value writes its digits, so 300 becomes "300", the form the
            // parser reads back.
            return _stringBuilder.Append(val).ToString();
        }

        /// <summary>
        /// 是否显示鼠标
        /// </summary>
        /// <param name="sw"></param>
        /// <param name="v">bool</param>
        private bool CovertHotKeyMIsShowMouse(string sw, string v)
        {
            // Parsing is left to StringHelper.ParseBool. The reverse step writes the text
            // bool.ToString produces, "True" or "False".
            return StringHelper.ParseBool(v);
        }

        private object CovertHotKeyMIsShowMouseBack(string sw, object parameter)
        {
            // Only a boxed bool is accepted. A null or string parameter is logged and stored as
            // empty text.
            if (!(parameter is bool))
            {
                Log.SystemErr("", GetType().Name, "", $"{sw} parameter format is illegal...");
                return string.Empty;
            }

            _stringBuilder.Clear();
            // Append(object) uses the value's ToString, so true is stored as "True".
            return _stringBuilder.Append(parameter).ToString();
        }

        /// <summary>
        /// 是否显示鼠标
        /// </summary>
        /// <param name="sw"></param>
        /// <param name="v">bool</param>
        private bool CovertHotKeyTABIsShowMouse(string sw, string v)
        {
            // The same flag conversion as the M variant, kept under its own setting name.
            return StringHelper.ParseBool(v);
        }

        private object CovertHotKeyTABIsShowMouseBack(string sw, object parameter)
        {
            // The same type rule as the other flag serialisers: only a boxed bool produces text.
            if (!(parameter is bool))
            {
                Log.SystemErr("", GetType().Name, ".CovertHotKeyTABIsShowMouseBack", $"{sw} parameter format is illegal...");
                return string.Empty;
            }

            _stringBuilder.Clear();
            return _stringBuilder.Append(parameter).ToString();
        }

        /// <summary>
        /// 释放重置鼠标
        /// </summary>
        /// <param name="sw"></param>
        /// <param name="v">bool</param>
        private bool CovertHotKeyReleaseResetAim(string sw, string v)
        {
            // A flag read through ParseBool. The reverse step writes "True" or "False".
            return StringHelper.ParseBool(v);
        }

        private object CovertHotKeyReleaseResetAimBack(string sw, object parameter)
        {
            if (!(parameter is bool))
            {
                Log.SystemErr("", GetType().Name, ".CovertHotKeyReleaseResetAimBack", $"{sw} parameter format is illegal...");
                return string.Empty;
            }

            _stringBuilder.Clear();
            // The builder holds only this flag's text after Clear(), so the result is exactly
            // "True" or "False".
            return _stringBuilder.Append(parameter).ToString();
        }

        /// <summary>
        /// 卡白技巧
        /// </summary>
        /// <param name="sw"></param>
        /// <param name="parmStr">bool</param>
        private bool CovertHotKeySpecialStuckPoint(string sw, string parmStr)
        {
            // Flag parser. An unusable parameter has already been filtered out by Convert before
            // this runs.
            return StringHelper.ParseBool(parmStr);
        }

        private object CovertHotKeySpecialStuckPointBack(string sw, object parameter)
        {
            if (!(parameter is bool))
            {
                Log.SystemErr("", GetType().Name, ".CovertHotKeySpecialStuckPointBack", $"{sw} parameter format is illegal...");
                return string.Empty;
            }

            _stringBuilder.Clear();
            return _stringBuilder.Append(parameter).ToString();
        }

        /// <summary>
        /// 静态瞄准脚本
        /// </summary>
        /// <param name="sw"></param>
        /// <param name="parmStr">bool</param>
        private bool CovertHotKeyStaticRelease(string sw, string parmStr)
        {
            // Flag parser shared in form with the other bool settings: one value, no separators.
            return StringHelper.ParseBool(parmStr);
        }

        private object CovertHotKeyStaticReleaseBack(string sw, object parameter)
        {
            if (!(parameter is bool))
            {
                Log.SystemErr("", GetType().Name, ".CovertHotKeyStaticReleaseBack", $"{sw} parameter format is illegal...");
                return string.Empty;
            }

            _stringBuilder.Clear();
            return _stringBuilder.Append(parameter).ToString();
        }

        /// <summary>
        /// wasd释放重置
        /// </summary>
        /// <param name="sw"></param>
        /// <param name="parmStr">bool</param>
        private bool CovertHotKeyWASDResetAim(string sw, string parmStr)
        {
            // Flag parser. The stored text is a single "True" or "False" value.
            return StringHelper.ParseBool(parmStr);
        }

        private object CovertHotKeyWASDResetAimBack(string sw, object parameter)
        {
            if (!(parameter is bool))
            {
                Log.SystemErr("", GetType().Name, ".CovertHotKeyWASDResetAimBack", $"{sw} parameter format is illegal...");
                return string.Empty;
            }

            _stringBuilder.Clear();
            return _stringBuilder.Append(parameter).ToString();
        }

        /// <summary>
        /// 点枪开火
        /// </summary>
        /// <param name="sw"></param>
        /// <param name="parmStr">bool</param>
        private bool CovertHotKeyAim2Fire(string sw, string parmStr)
        {
            // Flag parser. Its reverse writes one bool value with no separators.
            return StringHelper.ParseBool(parmStr);
        }

        private object CovertHotKeyAim2FireBack(string sw, object parameter)
        {
            if (!(parameter is bool))
            {
                Log.SystemErr("", GetType().Name, ".CovertHotKeyAim2FireBack", $"{sw} parameter format is illegal...");
                return string.Empty;
            }

            _stringBuilder.Clear();
            return _stringBuilder.Append(parameter).ToString();
        }

        /// <summary>
        /// wasd模式
        /// </summary>
        /// <param name="sw"></param>
        /// <param name="parmStr"></param>
        private bool CovertHotKeyWASDMode(string sw, string parmStr)
        {
            // Although the name mentions a mode, the value is read as a bool, not an integer.
            return StringHelper.ParseBool(parmStr);
        }

        private object CovertHotKeyWASDModeBack(string sw, object parameter)
        {
            if (!(parameter is bool))
            {
                Log.SystemErr("", GetType().Name, ".CovertHotKeyWASDModeBack", $"{sw} parameter format is illegal...");
                return string.Empty;
            }

            _stringBuilder.Clear();
            return _stringBuilder.Append(parameter).ToString();
        }

        /// <summary>
        /// wasd 模式下是否绑定shift
        /// </summary>
        /// <param name="sw"></param>
        /// <param name="parmStr"></param>
        private bool CovertHotKeyWASDBindShift(string sw, string parmStr)
        {
            // Flag parser for the shift binding, in the same one-value form as the other flags.
            return StringHelper.ParseBool(parmStr);
        }

        private object CovertHotKeyWASDBindShiftBack(string sw, object parameter)
        {
            if (!(parameter is bool))
            {
                Log.SystemErr("", GetType().Name, ".CovertHotKeyWASDBindShiftBack", $"{sw} parameter format is illegal...");
                return string.Empty;
            }

            _stringBuilder.Clear();
            return _stringBuilder.Append(parameter).ToString();
        }

        /// <summary>
        /// wasd 速度
        /// </summary>
        /// <param name="sw"></param>
        /// <param name="parmStr">int</param>
        private int? CovertHotKeyWASDSpeed(string sw, string parmStr)
        {
            // Integer parser with no range check. Its reverse writes the number's digits.
            return StringHelper.ParseInt(parmStr);
        }

        private object CovertHotKeyWASDSpeedBack(string sw, object parameter)
        {
            // Unlike the sensitivity serialiser, there is no separate HasValue check; the 'is
            // int?' test already turns null away.
            if (!(parameter is int?))
            {
                Log.SystemErr("", GetType().Name, ".CovertHotKeyWASDSpeedBack", $"{sw} parameter format is illegal...");
                return string.Empty;
            }

            _stringBuilder.Clear();
            return _stringBuilder.Append(parameter).ToString();
        }

        /// <summary>
        /// 随机阈值
        /// </summary>
        /// <param name="sw"></param>
        /// <param name="parmStr">int</param>
        private int? CovertHotKeyRandomVal(string sw, string parmStr)
        {
            // Integer parser; the threshold is passed on as ParseInt returns it.
            return StringHelper.ParseInt(parmStr);
        }

        private object CovertHotKeyRandomValBack(string sw, object parameter)
        {
            if (!(parameter is int?))
            {
                Log.SystemErr("", GetType().Name, ".CovertHotKeyRandomValBack", $"{sw} parameter format is illegal...");
                return string.Empty;
            }

            _stringBuilder.Clear();
            return _stringBuilder.Append(parameter).ToString();
        }

        /// <summary>
        /// 中心点微调上下
        /// </summary>
        /// <param name="sw"></param>
        /// <param name="parmStr">int</param>
        private int? CovertHotKeyMobaCtlOffsetUD(string sw, string parmStr)
        {
            // Integer parser for the vertical offset. Its sign is whatever ParseInt yields.
            return StringHelper.ParseInt(parmStr);
        }

        private object CovertHotKeyMobaCtlOffsetUDBack(string sw, object parameter)
        {
            if (!(parameter is int?))
            {
                Log.SystemErr("", GetType().Name, ".CovertHotKeyMobaCtlOffsetUDBack", $"{sw} parameter format is illegal...");
                return string.Empty;
            }

            _stringBuilder.Clear();
            return _stringBuilder.Append(parameter).ToString();
        }

        /// <summary>
        /// 中心点微调左右
        /// </summary>
        /// <param name="sw"></param>
        /// <param name="parmStr">int</param>
        private int? CovertHotKeyMobaCtlOffsetLR(string sw, string parmStr)
        {
            // Integer parser for the horizontal offset, the counterpart of the vertical one above.
            return StringHelper.ParseInt(parmStr);
        }

        private object CovertHotKeyMobaCtlOffsetLRBack(string sw, object parameter)
        {
            if (!(parameter is int?))
            {
                Log.SystemErr("", GetType().Name, ".CovertHotKeyMobaCtlOffsetLRBack", $"{sw} parameter format is illegal...");
                return string.Empty;
            }

            _stringBuilder.Clear();
            return _stringBuilder.Append(parameter).ToString();
        }

        /// <summary>
        /// 鼠标补偿
        /// </summary>
        /// <param name="sw"></param>
        /// <param name="parmStr">int</param>
        private int? CovertHotKeyMobaCorrect(string sw, string parmStr)
        {
            // Integer parser with no range check.
            return StringHelper.ParseInt(parmStr);
        }

        private object CovertHotKeyMobaCorrectBack(string sw, object parameter)
        {
            if (!(parameter is int?))
            {
                Log.SystemErr("", GetType().Name, ".CovertHotKeyMobaCorrectBack", $"{sw} parameter format is illegal...");
                return string.Empty;
            }

            _stringBuilder.Clear();
            return _stringBuilder.Append(parameter).ToString();
        }

        /// <summary>
        /// 模式
        /// </summary>
        /// <param name="sw"></param>
        /// <param name="parmStr">int</param>
        private int? CovertHotKeyMobaCustomMode(string sw, string parmStr)
        {
            // The mode is kept as a number here, not mapped to named values.
            return StringHelper.ParseInt(parmStr);
        }

        private object CovertHotKeyMobaCustomModeBack(string sw, object parameter)
        {
            if (!(parameter is int?))
            {
                Log.SystemErr("", GetType().Name, ".CovertHotKeyMobaCustomModeBack", $"{sw} parameter format is illegal...");
                return string.Empty;
            }

            _stringBuilder.Clear();
            return _stringBuilder.Append(parameter).ToString();
        }

        /// <summary>
        /// X视角移动速度
        /// </summary>
        /// <param name="sw"></param>
        /// <param name="parmStr">int</param>
        private int? CovertHotKeyAimSpeedX(string sw, string parmStr)
        {
            // X and Y speeds are stored as two separate settings, each a single integer.
            return StringHelper.ParseInt(parmStr);
        }

        private object CovertHotKeyAimSpeedXBack(string sw, object parameter)
        {
            if (!(parameter is int?))
            {
                Log.SystemErr("", GetType().Name, ".CovertHotKeyAimSpeedXBack", $"{sw} parameter format is illegal...");
                return string.Empty;
            }

            _stringBuilder.Clear();
            return _stringBuilder.Append(parameter).ToString();
        }

        /// <summary>
        /// Y视角移动速度
        /// </summary>
        /// <param name="sw"></param>
        /// <param name="parmStr">int</param>
        private int? CovertHotKeyAimSpeedY(string sw, string parmStr)
        {
            // Y-speed counterpart of the X parser, with the same single-integer form.
            return StringHelper.ParseInt(parmStr);
        }

        private object CovertHotKeyAimSpeedYBack(string sw, object parameter)
        {
            if (!(parameter is int?))
            {
                Log.SystemErr("", GetType().Name, ".CovertHotKeyAimSpeedYBack", $"{sw} parameter format is illegal...");
                return string.Empty;
            }

            _stringBuilder.Clear();
            return _stringBuilder.Append(parameter).ToString();
        }

        /// <summary>
        /// 界外带值方式
        /// </summary>
        /// <param name="sw"></param>
        /// <param name="parmStr">int</param>
        private int? CovertHotKeyRotatetype(string sw, string parmStr)
        {
            // Empty text gives null here instead of going through ParseInt.
            if (string.IsNullOrEmpty(parmStr))
            {
                return default;
            }

            // Non-empty text is parsed like the other integer settings.
            return StringHelper.ParseInt(parmStr);
        }

        private object CovertHotKeyRotatetypeBack(string sw, object parameter)
        {
            if (!(parameter is int?))
            {
                Log.SystemErr("", GetType().Name, ".CovertHotKeyRotatetypeBack", $"{sw} parameter format is illegal...");
                return string.Empty;
            }

            _stringBuilder.Clear();
            return _stringBuilder.Append(parameter).ToString();
        }

        /// <summary>
        /// 区域范围兼容带值开关
        /// </summary>
        /// <param name="sw"></param>
        /// <param name="parmStr">bool</param>
        private bool CovertHotKeyFullOrAreaMode(string sw, string parmStr)
        {
            // Flag parser. Its reverse writes "True" or "False".
            return StringHelper.ParseBool(parmStr);
        }

        private object CovertHotKeyFullOrAreaModeBack(string sw, object parameter)
        {
            if (!(parameter is bool))
            {
                Log.SystemErr("", GetType().Name, ".CovertHotKeyFullOrAreaModeBack", $"{sw} parameter format is illegal...");
                return string.Empty;
            }

            _stringBuilder.Clear();
            return _stringBuilder.Append(parameter).ToString();
        }

        /// <summary>
        /// 视角回退模式
        /// </summary>
        /// <param name="sw"></param>
        /// <param name="parmStr">int</param>
        /// <returns></returns>
        private int? CovertHotKeyAimBackMode(string sw, string parmStr)
        {
            // Integer parser for the back mode, with no mapping to named values.
            return StringHelper.ParseInt(parmStr);
        }

        private object CovertHotKeyAimBackModeBack(string sw, object parameter)
        {
            if (!(parameter is int?))
            {
                Log.SystemErr("", GetType().Name, ".CovertHotKeyAimBackModeBack", $"{sw} parameter format is illegal...");
                return string.Empty;
            }

            _stringBuilder.Clear();
            return _stringBuilder.Append(parameter).ToString();
        }

        /// <summary>
        /// 区域范围
        /// </summary>
        /// <param name="sw"></param>
        /// <param name="parmStr"></param>
        private Rectangle CovertHotKeyAreaRange(string sw, string parmStr)
        {
            // Expects four fields in the order x, y, width, height. For "0,0,1280,720" the result
            // is a rectangle at the origin, 1280 wide and 720 high.
            var split = CheckParameterSplit(sw, parmStr, ",");
            if (split == null)
            {
                // Text without ',' gives Rectangle.Empty, which the reverse writes as "0,0,0,0".
                Log.SystemErr("", GetType().Name, ".CovertHotKeyAreaRange", $"{sw} parameterstr is empty...");
                return Rectangle.Empty;
            }

            // Fields 0 to 3 are read without a length check, so the text needs at least four
            // fields; extras are ignored.
            return new Rectangle
            {
                X = StringHelper.ParseInt(split[0]),
                Y = StringHelper.ParseInt(split[1]),
                Width = StringHelper.ParseInt(split[2]),
                Height = StringHelper.ParseInt(split[3])
            };
        }

        private object CovertHotKeyAreaRangeBack(string sw, object parameter)
        {
            // Rectangle is a struct, so null fails this test.
            if (!(parameter is Rectangle))
            {
                Log.SystemErr("", GetType().Name, ".CovertHotKeyAreaRangeBack", $"{sw} parameter format is illegal...");
                return string.Empty;
            }

            var rectangle = (Rectangle)parameter;
            _stringBuilder.Clear();
            // Unlike the size serialisers, an empty rectangle isn't refused: it is written as
            // "0,0,0,0" with no trailing separator.
            return _stringBuilder.Append(rectangle.X).Append(",").Append(rectangle.Y).Append(",").Append(rectangle.Width).Append(",").Append(rectangle.Height).ToString();
        }

        /// <summary>
        /// 同步按键设置
        /// </summary>
        /// <param name="sw"></param>
        /// <param name="parmStr"></param>
        /// <returns></returns>
        private int? CovertHotKeyLocationSync(string sw, string parmStr)
        {
            // Integer parser. The number is passed on unchanged.
            return StringHelper.ParseInt(parmStr);
        }

        private object CovertHotKeyLocationSyncBack(string sw, object parameter)
        {
            // The same int? rule as the other numeric settings.
            if (!(parameter is int?))
            {
                Log.SystemErr("", GetType().Name, ".CovertHotKeyLocationSyncBack", $"{sw} parameter format is illegal...");
                return string.Empty;
            }

            _stringBuilder.Clear();
            return _stringBuilder.Append(parameter).ToString();
        }

        /// <summary>
        /// 宏提示
        /// </summary>
        /// <param name="sw"></param>
        /// <param name="parmStr"></param>
        /// <returns></returns>
        private bool CovertHotKeyMacroTip(string sw, string parmStr)
        {
            // Flag parser for whether the macro tip text is shown.
            return StringHelper.ParseBool(parmStr);
        }

        private object CovertHotKeyMacroTipBack(string sw, object parameter)
        {
            if (!(parameter is bool))
            {
                Log.SystemErr("", GetType().Name, ".CovertHotKeyMacroTipBack", $"{sw} parameter format is illegal...");
                return string.Empty;
            }

            _stringBuilder.Clear();
            return _stringBuilder.Append(parameter).ToString();
        }

        /// <summary>
        /// ID
        /// </summary>
        /// <param name="sw"></param>
        /// <param name="parmStr"></param>
        /// <returns></returns>
        private int? CovertHotKeyID(string sw, string parmStr)
        {
            // The ID is parsed like any other integer setting.
            return StringHelper.ParseInt(parmStr);
        }

        private object CovertHotKeyIDBack(string sw, object parameter)
        {
            if (!(parameter is int?))
            {
                Log.SystemErr("", GetType().Name, ".CovertHotKeyIDBack", $"{sw} parameter format is illegal...");
                return string.Empty;
            }

            _stringBuilder.Clear();
            return _stringBuilder.Append(parameter).ToString();
        }

        /// <summary>
        /// 版本
        /// </summary>
        /// <param name="sw"></param>
        /// <param name="parmStr"></param>
        /// <returns></returns>
        private int? CovertHotKeyVersion(string sw, string parmStr)
        {
            // The version is a single integer, not a dotted version string.
            return StringHelper.ParseInt(parmStr);
        }

        private object CovertHotKeyVersionBack(string sw, object parameter)
        {
            if (!(parameter is int?))
            {
                Log.SystemErr("", GetType().Name, ".CovertHotKeyVersionBack", $"{sw} parameter format is illegal...");
                return string.Empty;
            }

            _stringBuilder.Clear();
            return _stringBuilder.Append(parameter).ToString();
        }

        /// <summary>
        /// 是否会员
        /// </summary>
        /// <param name="sw"></param>
        /// <param name="parmStr"></param>
        /// <returns></returns>
        private bool CovertHotKeyIsVip(string sw, string parmStr)
        {
            // Flag parser. The reverse writes "True" or "False".
            return StringHelper.ParseBool(parmStr);
        }

        private object CovertHotKeyIsVipBack(string sw, object parameter)
        {
            if (!(parameter is bool))
            {
                Log.SystemErr("", GetType().Name, ".CovertHotKeyIsVipBack", $"{sw} parameter format is illegal...");
                return string.Empty;
            }

            _stringBuilder.Clear();
            return _stringBuilder.Append(parameter).ToString();
        }

        /// <summary>
        /// 宏脚本设置
        /// </summary>
        /// <param name="sw"></param>
        /// <param name="parmStr">W,CENTER,x,y,w,h,content;A,UP(Sync),x,y,w,h,content;S,DOWN,x,y,w,h,content;D,RIGHT,x,y,w,h,content;</param>
        private ConcurrentDictionary<string, GameHotKeyDataMacroModel> CovertHotKeyMacro(string sw, string parmStr)
        {
            // Items are split on ';' with empty items dropped, so the trailing ';' written by
            // CovertHotKeyMacroBack adds no item.
            var split = CheckParameterSplit(sw, parmStr, ";");
            if (split != null)
            {
                // A new dictionary is built on each call and keyed by KeyCode. CreatCache isn't
                // used here.
                var cache = new ConcurrentDictionary<string, GameHotKeyDataMacroModel>();
                foreach (var itemStr in split)
                {
                    // Each item needs at least eight fields, because indices 0 to 7 are read
                    // without a length check.
                    var itemSplit = CheckParameterSplit(sw, itemStr, ",");
                    if (itemSplit != null)
                    {

                        // The field count decides whether content is read: the ninth field is
                        // taken only when there are exactly nine fields. Content containing ','
                        // splits into more fields, so for "W,CENTER,1,2,3,4,5,6,a,b" the count is
                        // 10 and MacroContent ends up empty.
                        var itemSplitLength = itemSplit.Length;
                        var model = new GameHotKeyDataMacroModel
                        {
                            KeyCode = itemSplit[0],
                            KeyLocType = itemSplit[1],
                            KeyMobileX = StringHelper.ParseInt(itemSplit[2]),
                            KeyMobileY = StringHelper.ParseInt(itemSplit[3]),
                            KeyUIX = StringHelper.ParseInt(itemSplit[4]),
                            KeyUIY = StringHelper.ParseInt(itemSplit[5]),
                            KeyUIW = StringHelper.ParseInt(itemSplit[6]),
                            KeyUIH = StringHelper.ParseInt(itemSplit[7]),
                            MacroContent = itemSplitLength == 9 ? string.IsNullOrEmpty(itemSplit[8]) ? string.Empty : itemSplit[8] : string.Empty
                        };
                        // The whole item text is searched, so "$Sync" in any field, including the
                        // content, sets KeySync. The marker text itself stays wherever it was,
                        // e.g. a location type "UP$Sync" is kept as it is.
                        if (itemStr.Contains("$Sync"))
                        {
                            model.KeySync = true;
                        }

                        // TryAdd keeps the first item for a repeated key code, and later
                        // duplicates are dropped without logging.
                        cache.TryAdd(model.KeyCode, model);
                    }

                }
                // Even when every item was skipped, the result is an empty dictionary, not null.
                return cache;
            }
            else
            {
                // Null only when the list had no ';' at all or held nothing but separators.
                return null;
            }
        }

        /// <summary>
        /// Each model becomes one item ending in ';', in the nine-field layout CovertHotKeyMacro
        /// reads.
        /// </summary>
        private object CovertHotKeyMacroBack(string sw, object parameter)
        {
            // The exact generic type is required. Another dictionary type or null is logged and
            // stored as an empty string.
            if (!(parameter is ConcurrentDictionary<string, GameHotKeyDataMacroModel>))
            {
                Log.SystemErr("", GetType().Name, ".CovertHotKeyMacroBack", $"{sw} parameter format is illegal...");
                return string.Empty;
            }

            var dic = parameter as ConcurrentDictionary<string, GameHotKeyDataMacroModel>;
            _stringBuilder.Clear();
            if (dic != null)
            {
                // Items come out in the dictionary's enumeration order, which needn't match the
                // order they were read in. Reading doesn't depend on that order, because items are
                // keyed by KeyCode.
                foreach (var itemModel in dic.Values)
                {
                    // The location type, with any "$Sync" marker, is written as it was read.
                    _stringBuilder
                        .Append(itemModel.KeyCode).Append(",")
                        .Append(itemModel.KeyLocType).Append(",")
                        .Append(itemModel.KeyMobileX).Append(",")
                        .Append(itemModel.KeyMobileY).Append(",")
                        .Append(itemModel.KeyUIX).Append(",")
                        .Append(itemModel.KeyUIY).Append(",")
                        .Append(itemModel.KeyUIW).Append(",")
                        .Append(itemModel.KeyUIH).Append(",")
                        .Append(itemModel.MacroContent).Append(";");
                }

                // An empty dictionary produces an empty string.
                return _stringBuilder.ToString();
            }

            return string.Empty;
        }

        /// <summary>
        /// 连点器
        /// </summary>
        /// <param name="sw"></param>
        /// <param name="parmStr">LButton,NONE,x,y,w,h;RButton,Lcontrol$Sync,x,y,w,h;</param>
        private ConcurrentDictionary<string, GameHotKeyDataConnectorModel> CovertHotKeyConnector(string sw, string parmStr)
        {
            // Uses the same list layout as the macro converter, but every item carries nine
            // fields, with the delay last.
            var split = CheckParameterSplit(sw, parmStr, ";");
            if (split != null)
            {
                var cache = new ConcurrentDictionary<string, GameHotKeyDataConnectorModel>();
                foreach (var itemStr in split)
                {
                    var itemSplit = CheckParameterSplit(sw, itemStr, ",");
                    if (itemSplit != null)
                    {
                        // Fields 0 to 8 are read by position without a length check. For example,
                        // "LButton,NONE,1,2,3,4,5,6,50" gives Delay 50.
                        var model = new GameHotKeyDataConnectorModel
                        {
                            KeyCode = itemSplit[0],
                            KeyLocType = itemSplit[1],
                            KeyMobileX = StringHelper.ParseInt(itemSplit[2]),
                            KeyMobileY = StringHelper.ParseInt(itemSplit[3]),
                            KeyUIX = StringHelper.ParseInt(itemSplit[4]),
                            KeyUIY = StringHelper.ParseInt(itemSplit[5]),
                            KeyUIW = StringHelper.ParseInt(itemSplit[6]),
                            KeyUIH = StringHelper.ParseInt(itemSplit[7]),
                            Delay = StringHelper.ParseInt(itemSplit[8])
                        };
                        // As with macros, any "$Sync" in the item text sets KeySync.
                        if (itemStr.Contains("$Sync"))
                        {
                            model.KeySync = true;
                        }
                        // A repeated key code keeps its first item only.
                        cache.TryAdd(model.KeyCode, model);
                    }

                }
                // Returns the dictionary even when it is empty. Null means only that the list
                // itself couldn't be split.
                return cache;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Writes the nine fields in the order CovertHotKeyConnector reads them, each item ending
        /// in ';'.
        /// </summary>
        private object CovertHotKeyConnectorBack(string sw, object parameter)
        {
            if (!(parameter is ConcurrentDictionary<string, GameHotKeyDataConnectorModel>))
            {
                Log.SystemErr("", GetType().Name, ".CovertHotKeyConnectorBack", $"{sw} parameter format is illegal...");
                return string.Empty;
            }

            var dic = parameter as ConcurrentDictionary<string, GameHotKeyDataConnectorModel>;
            _stringBuilder.Clear();
            if (dic != null)
            {
                // KeySync isn't written as a field of its own. It comes back on reading only if
                // KeyLocType still holds the "$Sync" text.
                foreach (var itemModel in dic.Values)
                {
                    _stringBuilder
                        .Append(itemModel.KeyCode).Append(",")
                        .Append(itemModel.KeyLocType).Append(",")
                        .Append(itemModel.KeyMobileX).Append(",")
                        .Append(itemModel.KeyMobileY).Append(",")
                        .Append(itemModel.KeyUIX).Append(",")
                        .Append(itemModel.KeyUIY).Append(",")
                        .Append(itemModel.KeyUIW).Append(",")
                        .Append(itemModel.KeyUIH).Append(",")
                        .Append(itemModel.Delay).Append(";");
                }

                // An empty dictionary gives an empty string, which reads back as an empty setting.
                return _stringBuilder.ToString();
            }

            return string.Empty;
        }

        /// <summary>
        /// 鼠标滑动
        /// </summary>
        /// <param name="sw"></param>
        /// <param name="parmStr">LButton,Lcontrol$Sync,x,y,w,h,x,y,flag;RButton,Lcontrol$Sync,x,y,w,h;</param>
        private ConcurrentDictionary<string, GameHotKeyDataMouseSlideModel> CovertHotKeyMouseSlide(string sw, string parmStr)
        {
            // Same item layout as the connector, but field 8 holds the slide content as text
            // instead of a number.
            var split = CheckParameterSplit(sw, parmStr, ";");
            if (split != null)
            {
                var cache = new ConcurrentDictionary<string, GameHotKeyDataMouseSlideModel>();
                foreach (var itemStr in split)
                {
                    var itemSplit = CheckParameterSplit(sw, itemStr, ",");
                    if (itemSplit != null)
                    {
                        // Only fields 0 to 8 are read. The content in field 8 stops at the next
                        // ',', and anything after it is ignored.
                        var model = new GameHotKeyDataMouseSlideModel
                        {
                            KeyCode = itemSplit[0],
                            KeyLocType = itemSplit[1],
                            KeyMobileX = StringHelper.ParseInt(itemSplit[2]),
                            KeyMobileY = StringHelper.ParseInt(itemSplit[3]),
                            KeyUIX = StringHelper.ParseInt(itemSplit[4]),
                            KeyUIY = StringHelper.ParseInt(itemSplit[5]),
                            KeyUIW = StringHelper.ParseInt(itemSplit[6]),
                            KeyUIH = StringHelper.ParseInt(itemSplit[7]),
                            MouseSlideContent = string.IsNullOrEmpty(itemSplit[8]) ? string.Empty : itemSplit[8]
                        };
                        // Any "$Sync" in the item, including the content, sets KeySync.
                        if (itemStr.Contains("$Sync"))
                        {
                            model.KeySync = true;
                        }
                        // Duplicate key codes keep the first item.
                        cache.TryAdd(model.KeyCode, model);
                    }

                }
                // A dictionary is returned whenever the list splits, even with no usable items.
                return cache;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Writes nine fields per item, with the slide content last and the item closed by ';'.
        /// </summary>
        private object CovertHotKeyMouseSlideBack(string sw, object parameter)
        {
            if (!(parameter is ConcurrentDictionary<string, GameHotKeyDataMouseSlideModel>))
            {
                Log.SystemErr("", GetType().Name, ".CovertHotKeyMacroBack", $"{sw} parameter format is illegal...");
                return string.Empty;
            }

            var dic = parameter as ConcurrentDictionary<string, GameHotKeyDataMouseSlideModel>;
            _stringBuilder.Clear();
            if (dic != null)
            {
                // Enumeration order of the dictionary decides the item order in the stored text.
                foreach (var itemModel in dic.Values)
                {
                    _stringBuilder
                        .Append(itemModel.KeyCode).Append(",")
                        .Append(itemModel.KeyLocType).Append(",")
                        .Append(itemModel.KeyMobileX).Append(",")
                        .Append(itemModel.KeyMobileY).Append(",")
                        .Append(itemModel.KeyUIX).Append(",")
                        .Append(itemModel.KeyUIY).Append(",")
                        .Append(itemModel.KeyUIW).Append(",")
                        .Append(itemModel.KeyUIH).Append(",")
                        .Append(itemModel.MouseSlideContent).Append(";");
                }

                // Returns the joined items, or an empty string for an empty dictionary.
                return _stringBuilder.ToString();
            }

            return string.Empty;
        }

        /// <summary>
        /// 智能施法
        /// </summary>
        /// <param name="sw"></param>
        /// <param name="parmStr">F,Lcontrol$Sync,x,y,w,h,bool,25,bool,bool,bool,bool,bool,250;G,RCONTROL$Sync,x,y,w,h,bool,bool,bool,bool,bool,bool,200;</param>
        private ConcurrentDictionary<string, GameHotKeyDataSmartCastModel> CovertHotKeySmartCast(string sw, string parmStr)
        {
            // Fields 8–32 are read by fixed position, so every item needs all 33 fields. A blank
            // field keeps its place and reads as empty.
            var split = CheckParameterSplit(sw, parmStr, ";");
            // Null from the list split means the whole setting is unusable, and null is returned
            // below.
            if (split != null)
            {
                // Keyed by KeyCode, like the other keyed key layouts.
                var cache = new ConcurrentDictionary<string, GameHotKeyDataSmartCastModel>();
                foreach (var itemStr in split)
                {
                    // An item without ',' is logged and skipped; other items still convert.
                    var itemSplit = CheckParameterSplit(sw, itemStr, ",");
                    if (itemSplit != null)
                    {
                        // Booleans and integers alternate irregularly. Field 22, CastMode, stays
                        // text, and the four WASD offsets take fields 28 to 31.
                        var model = new GameHotKeyDataSmartCastModel
                        {
                            KeyCode = itemSplit[0],
                            KeyLocType = itemSplit[1],
                            KeyMobileX = StringHelper.ParseInt(itemSplit[2]),
                            KeyMobileY = StringHelper.ParseInt(itemSplit[3]),
                            KeyUIX = StringHelper.ParseInt(itemSplit[4]),
                            KeyUIY = StringHelper.ParseInt(itemSplit[5]),
                            KeyUIW = StringHelper.ParseInt(itemSplit[6]),
                            KeyUIH = StringHelper.ParseInt(itemSplit[7]),
                            CastRangeOfPanel = StringHelper.ParseInt(itemSplit[8]),
                            CastFastMode = StringHelper.ParseBool(itemSplit[9]),
                            CastRangeScale = StringHelper.ParseInt(itemSplit[10]),
                            CastStopMove = StringHelper.ParseBool(itemSplit[11]),
                            CastReverse = StringHelper.ParseBool(itemSplit[12]),
                            CastMoveControlDirection = StringHelper.ParseBool(itemSplit[13]),
                            CastAttackControlDirection = StringHelper.ParseBool(itemSplit[14]),
                            CastSpeed = StringHelper.ParseInt(itemSplit[15]),
                            CastFixMouseOffset = StringHelper.ParseInt(itemSplit[16]),
                            CastPressDownMode = StringHelper.ParseBool(itemSplit[17]),
                            CastFixMouseOffsetFlag = StringHelper.ParseBool(itemSplit[18]),
                            CastRrohibitRangeSize = StringHelper.ParseInt(itemSplit[19]),
                            CastRrohibitRangeFlag = StringHelper.ParseBool(itemSplit[20]),
                            CastSmartKeyFlag = StringHelper.ParseBool(itemSplit[21]),
                            CastMode = itemSplit[22],
                            CastCenterRangeSize = StringHelper.ParseInt(itemSplit[23]),
                            CastToMousePosFlag = StringHelper.ParseBool(itemSplit[24]),
                            CastToMouseFastFlag = StringHelper.ParseBool(itemSplit[25]),
                            CastSlidePosNum = StringHelper.ParseInt(itemSplit[26]),
                            CastByDirectionFlag = StringHelper.ParseBool(itemSplit[27]),
                            WasdLoffX = StringHelper.ParseInt(itemSplit[28]),
                            WasdLoffY = StringHelper.ParseInt(itemSplit[29]),
                            WasdRoffX = StringHelper.ParseInt(itemSplit[30]),
                            WasdRoffY = StringHelper.ParseInt(itemSplit[31]),
                            CastMaxRangeFlag = StringHelper.ParseBool(itemSplit[32])
                        };

                        // The whole item text is searched, so the marker may sit in the location
                        // type or any other field.
                        if (itemStr.Contains("$Sync"))
                        {
                            model.KeySync = true;
                        }

                        // The first item wins for a repeated key code.
                        cache.TryAdd(model.KeyCode, model);
                    }

                }
                // Holds every item that split on ',' and had a new key code.
                return cache;
            }
            else
            {
                return null;
            }

        }

        /// <summary>
        /// Writes 33 fields per item in the same order CovertHotKeySmartCast reads them.
        /// </summary>
        private object CovertHotKeySmartCastBack(string sw, object parameter)
        {
            if (!(parameter is ConcurrentDictionary<string, GameHotKeyDataSmartCastModel>))
            {
                Log.SystemErr("", GetType().Name, ".CovertHotKeySmartCastBack", $"{sw} parameter format is illegal...");
                return string.Empty;
            }

            var dic = parameter as ConcurrentDictionary<string, GameHotKeyDataSmartCastModel>;
            _stringBuilder.Clear();
            if (dic != null)
            {
                // Bools appear as "True"/"False", and a null CastMode leaves its field empty while
                // keeping its place between the commas.
                foreach (var itemModel in dic.Values)
                {
                    _stringBuilder
                        .Append(itemModel.KeyCode).Append(",")
                        .Append(itemModel.KeyLocType).Append(",")
                        .Append(itemModel.KeyMobileX).Append(",")
                        .Append(itemModel.KeyMobileY).Append(",")
                        .Append(itemModel.KeyUIX).Append(",")
                        .Append(itemModel.KeyUIY).Append(",")
                        .Append(itemModel.KeyUIW).Append(",")
                        .Append(itemModel.KeyUIH).Append(",")
                        .Append(itemModel.CastRangeOfPanel).Append(",")
                        .Append(itemModel.CastFastMode).Append(",")
                        .Append(itemModel.CastRangeScale).Append(",")
                        .Append(itemModel.CastStopMove).Append(",")
                        .Append(itemModel.CastReverse).Append(",")
                        .Append(itemModel.CastMoveControlDirection).Append(",")
                        .Append(itemModel.CastAttackControlDirection).Append(",")
                        .Append(itemModel.CastSpeed).Append(",")
                        .Append(itemModel.CastFixMouseOffset).Append(",")
                        .Append(itemModel.CastPressDownMode).Append(",")
                        .Append(itemModel.CastFixMouseOffsetFlag).Append(",")
                        .Append(itemModel.CastRrohibitRangeSize).Append(",")
                        .Append(itemModel.CastRrohibitRangeFlag).Append(",")
                        .Append(itemModel.CastSmartKeyFlag).Append(",")
                        .Append(itemModel.CastMode).Append(",")
                        .Append(itemModel.CastCenterRangeSize).Append(",")
                        .Append(itemModel.CastToMousePosFlag).Append(",")
                        .Append(itemModel.CastToMouseFastFlag).Append(",")
                        .Append(itemModel.CastSlidePosNum).Append(",")
                        .Append(itemModel.CastByDirectionFlag).Append(",")
                        .Append(itemModel.WasdLoffX).Append(",")
                        .Append(itemModel.WasdLoffY).Append(",")
                        .Append(itemModel.WasdRoffX).Append(",")
                        .Append(itemModel.WasdRoffY).Append(",")
                        .Append(itemModel.CastMaxRangeFlag).Append(";");
                }

                // Returns the joined items, each closed by ';'.
                return _stringBuilder.ToString();
            }

            return string.Empty;
        }

        /// <summary>
        /// 简易设置
        /// </summary>
        /// <param name="sw"></param>
        /// <param name="parmStr">F,Lcontrol$Sync,x,y,w,h;G,RCONTROL$Sync,x,y,w,h;</param>
        private ConcurrentDictionary<string, GameHotKeyDataBaseModel> CovertHotKeyBase(string sw, string parmStr)
        {
            // The simplest keyed layout: key code, location type and six positions per item.
            var split = CheckParameterSplit(sw, parmStr, ";");
            if (split != null)
            {
                var cache = new ConcurrentDictionary<string, GameHotKeyDataBaseModel>();
                foreach (var itemStr in split)
                {
                    var itemSplit = CheckParameterSplit(sw, itemStr, ",");
                    if (itemSplit != null)
                    {
                        // Only fields 0 to 7 are read and extra fields are ignored, so items
                        // written in a longer layout still convert here.
                        var model = new GameHotKeyDataBaseModel
                        {
                            KeyCode = itemSplit[0],
                            KeyLocType = itemSplit[1],
                            KeyMobileX = StringHelper.ParseInt(itemSplit[2]),
                            KeyMobileY = StringHelper.ParseInt(itemSplit[3]),
                            KeyUIX = StringHelper.ParseInt(itemSplit[4]),
                            KeyUIY = StringHelper.ParseInt(itemSplit[5]),
                            KeyUIW = StringHelper.ParseInt(itemSplit[6]),
                            KeyUIH = StringHelper.ParseInt(itemSplit[7])
                        };
                        // The "$Sync" marker anywhere in the item sets KeySync.
                        if (itemStr.Contains("$Sync"))
                        {
                            model.KeySync = true;
                        }

                        // Repeated key codes keep their first item.
                        cache.TryAdd(model.KeyCode, model);
                    }

                }
                return cache;
            }
            else
            {
                return null;
            }

        }

        /// <summary>
        /// Writes exactly eight fields per item, so any extra fields read from a longer item are
        /// lost on the way back.
        /// </summary>
        private object CovertHotKeyBaseBack(string sw, object parameter)
        {
            if (!(parameter is ConcurrentDictionary<string, GameHotKeyDataBaseModel>))
            {
                Log.SystemErr("", GetType().Name, ".CovertHotKeyBaseBack", $"{sw} parameter format is illegal...");
                return string.Empty;
            }

            var dic = parameter as ConcurrentDictionary<string, GameHotKeyDataBaseModel>;
            _stringBuilder.Clear();
            if (dic != null)
            {
                foreach (var itemModel in dic.Values)
                {
                    // The location type is written as stored, which carries any "$Sync" marker
                    // back into the text.
                    _stringBuilder
                        .Append(itemModel.KeyCode).Append(",")
                        .Append(itemModel.KeyLocType).Append(",")
                        .Append(itemModel.KeyMobileX).Append(",")
                        .Append(itemModel.KeyMobileY).Append(",")
                        .Append(itemModel.KeyUIX).Append(",")
                        .Append(itemModel.KeyUIY).Append(",")
                        .Append(itemModel.KeyUIW).Append(",")
                        .Append(itemModel.KeyUIH).Append(";");
                }

                return _stringBuilder.ToString();
            }

            return string.Empty;
        }

        /// <summary>
        /// 视野角度
        /// </summary>
        /// <param name="sw"></param>
        /// <param name="parmStr"></param>
        private ConcurrentDictionary<string, GameHotKeyDataEyeViewModel> CovertHotKeyEyeView(string sw, string parmStr)
        {
            // Ten fields per item: the eight base fields, a move speed and a delay.
            var split = CheckParameterSplit(sw, parmStr, ";");
            if (split != null)
            {
                var cache = new ConcurrentDictionary<string, GameHotKeyDataEyeViewModel>();
                foreach (var itemStr in split)
                {
                    var itemSplit = CheckParameterSplit(sw, itemStr, ",");
                    if (itemSplit != null)
                    {
                        // Field 9 is kept as text in RePressEyeDelay, not parsed as a number.
                        var model = new GameHotKeyDataEyeViewModel
                        {
                            KeyCode = itemSplit[0],
                            KeyLocType = itemSplit[1],
                            KeyMobileX = StringHelper.ParseInt(itemSplit[2]),
                            KeyMobileY = StringHelper.ParseInt(itemSplit[3]),
                            KeyUIX = StringHelper.ParseInt(itemSplit[4]),
                            KeyUIY = StringHelper.ParseInt(itemSplit[5]),
                            KeyUIW = StringHelper.ParseInt(itemSplit[6]),
                            KeyUIH = StringHelper.ParseInt(itemSplit[7]),
                            MoveSpeed = StringHelper.ParseInt(itemSplit[8]),
                            RePressEyeDelay = itemSplit[9]
                        };
                        // Sync is detected from the item text, as in the other keyed layouts.
                        if (itemStr.Contains("$Sync"))
                        {
                            model.KeySync = true;
                        }
                        // The first item for a key code is kept.
                        cache.TryAdd(model.KeyCode, model);
                    }

                }
                return cache;
            }
            else
            {
                return null;
            }

        }

        /// <summary>
        /// Writes the ten fields back in read order, with the delay text last.
        /// </summary>
        private object CovertHotKeyEyeViewBack(string sw, object parameter)
        {
            if (!(parameter is ConcurrentDictionary<string, GameHotKeyDataEyeViewModel>))
            {
                Log.SystemErr("", GetType().Name, ".CovertHotKeyEyeViewBack", $"{sw} parameter format is illegal...");
                return string.Empty;
            }

            var dic = parameter as ConcurrentDictionary<string, GameHotKeyDataEyeViewModel>;
            _stringBuilder.Clear();
            if (dic != null)
            {
                foreach (var itemModel in dic.Values)
                {
                    _stringBuilder
                        .Append(itemModel.KeyCode).Append(",")
                        .Append(itemModel.KeyLocType).Append(",")
                        .Append(itemModel.KeyMobileX).Append(",")
                        .Append(itemModel.KeyMobileY).Append(",")
                        .Append(itemModel.KeyUIX).Append(",")
                        .Append(itemModel.KeyUIY).Append(",")
                        .Append(itemModel.KeyUIW).Append(",")
                        .Append(itemModel.KeyUIH).Append(",")
                        .Append(itemModel.MoveSpeed).Append(",")
                        .Append(itemModel.RePressEyeDelay).Append(";");
                }

                return _stringBuilder.ToString();
            }

            return string.Empty;
        }

        /// <summary>
        /// 右键持续转向
        /// </summary>
        /// <param name="sw"></param>
        /// <param name="parmStr"></param>
        private ConcurrentDictionary<string, GameHotKeyDataRightMouseMoveModel> CovertHotKeyRightMouseMove(string sw, string parmStr)
        {
            // Thirteen fields per item, read by position.
            var split = CheckParameterSplit(sw, parmStr, ";");
            if (split != null)
            {
                var cache = new ConcurrentDictionary<string, GameHotKeyDataRightMouseMoveModel>();
                foreach (var itemStr in split)
                {
                    var itemSplit = CheckParameterSplit(sw, itemStr, ",");
                    if (itemSplit != null)
                    {
                        // Fields 8 and 9 are parsed as integers, field 10 is kept as text, and
                        // fields 11 and 12 are flags.
                        var model = new GameHotKeyDataRightMouseMoveModel
                        {
                            KeyCode = itemSplit[0],
                            KeyLocType = itemSplit[1],
                            KeyMobileX = StringHelper.ParseInt(itemSplit[2]),
                            KeyMobileY = StringHelper.ParseInt(itemSplit[3]),
                            KeyUIX = StringHelper.ParseInt(itemSplit[4]),
                            KeyUIY = StringHelper.ParseInt(itemSplit[5]),
                            KeyUIW = StringHelper.ParseInt(itemSplit[6]),
                            KeyUIH = StringHelper.ParseInt(itemSplit[7]),
                            RightMoveInertia = StringHelper.ParseInt(itemSplit[8]),
                            RightMoveSpeed = StringHelper.ParseInt(itemSplit[9]),
                            RightMoveToKeepKey = itemSplit[10],
                            RightMoveResume = StringHelper.ParseBool(itemSplit[11]),
                            RightMoveComFlag = StringHelper.ParseBool(itemSplit[12])
                        };
                        // Any "$Sync" in the item sets KeySync.
                        if (itemStr.Contains("$Sync"))
                        {
                            model.KeySync = true;
                        }
                        cache.TryAdd(model.KeyCode, model);
                    }

                }
                return cache;
            }
            else
            {
                return null;
            }

        }

        /// <summary>
        /// Writes the thirteen fields in the order CovertHotKeyRightMouseMove reads them.
        /// </summary>
        private object CovertHotKeyRightMouseMoveBack(string sw, object parameter)
        {
            if (!(parameter is ConcurrentDictionary<string, GameHotKeyDataRightMouseMoveModel>))
            {
                Log.SystemErr("", GetType().Name, ".CovertHotKeyRightMouseMoveBack", $"{sw} parameter format is illegal...");
                return string.Empty;
            }

            var dic = parameter as ConcurrentDictionary<string, GameHotKeyDataRightMouseMoveModel>;
            _stringBuilder.Clear();
            if (dic != null)
            {
                foreach (var itemModel in dic.Values)
                {
                    _stringBuilder
                        .Append(itemModel.KeyCode).Append(",")
                        .Append(itemModel.KeyLocType).Append(",")
                        .Append(itemModel.KeyMobileX).Append(",")
                        .Append(itemModel.KeyMobileY).Append(",")
                        .Append(itemModel.KeyUIX).Append(",")
                        .Append(itemModel.KeyUIY).Append(",")
                        .Append(itemModel.KeyUIW).Append(",")
                        .Append(itemModel.KeyUIH).Append(",")
                        .Append(itemModel.RightMoveInertia).Append(",")
                        .Append(itemModel.RightMoveSpeed).Append(",")
                        .Append(itemModel.RightMoveToKeepKey).Append(",")
                        .Append(itemModel.RightMoveResume).Append(",")
                        .Append(itemModel.RightMoveComFlag).Append(";");
                }

                return _stringBuilder.ToString();
            }

            return string.Empty;
        }

        /// <summary>
        /// 鼠标扩展
        /// </summary>
        /// <param name="sw"></param>
        /// <param name="parmStr"></param>
        private ConcurrentDictionary<string, GameHotKeyDataMouseExtensionModel> CovertHotKeyMouseExtension(string sw, string parmStr)
        {
            // Seventeen fields per item, read by position.
            var split = CheckParameterSplit(sw, parmStr, ";");
            if (split != null)
            {
                var cache = new ConcurrentDictionary<string, GameHotKeyDataMouseExtensionModel>();
                foreach (var itemStr in split)
                {
                    var itemSplit = CheckParameterSplit(sw, itemStr, ",");
                    if (itemSplit != null)
                    {
                        // Fields 8 to 11 form an extension rectangle, followed by an area-mode
                        // flag, a move speed, two flags and a reset mode.
                        var model = new GameHotKeyDataMouseExtensionModel
                        {
                            KeyCode = itemSplit[0],
                            KeyLocType = itemSplit[1],
                            KeyMobileX = StringHelper.ParseInt(itemSplit[2]),
                            KeyMobileY = StringHelper.ParseInt(itemSplit[3]),
                            KeyUIX = StringHelper.ParseInt(itemSplit[4]),
                            KeyUIY = StringHelper.ParseInt(itemSplit[5]),
                            KeyUIW = StringHelper.ParseInt(itemSplit[6]),
                            KeyUIH = StringHelper.ParseInt(itemSplit[7]),
                            MouseExRectX = StringHelper.ParseInt(itemSplit[8]),
                            MouseExRectY = StringHelper.ParseInt(itemSplit[9]),
                            MouseExRectW = StringHelper.ParseInt(itemSplit[10]),
                            MouseExRectH = StringHelper.ParseInt(itemSplit[11]),
                            MouseExAreaMode = StringHelper.ParseBool(itemSplit[12]),
                            MouseExMoveSpeed = StringHelper.ParseInt(itemSplit[13]),
                            MouseExLookBackFlag = StringHelper.ParseBool(itemSplit[14]),
                            MouseExResetFlag = StringHelper.ParseBool(itemSplit[15]),
                            MouseExResetMode = StringHelper.ParseInt(itemSplit[16])
                        };
                        // The sync flag comes from the item text.
                        if (itemStr.Contains("$Sync"))
                        {
                            model.KeySync = true;
                        }
                        cache.TryAdd(model.KeyCode, model);
                    }

                }
                return cache;
            }
            else
            {
                return null;
            }

        }

        /// <summary>
        /// Writes all seventeen fields back in read order, each item closed by ';'.
        /// </summary>
        private object CovertHotKeyMouseExtensionBack(string sw, object parameter)
        {
            if (!(parameter is ConcurrentDictionary<string, GameHotKeyDataMouseExtensionModel>))
            {
                Log.SystemErr("", GetType().Name, ".CovertHotKeyMouseExtensionBack", $"{sw} parameter format is illegal...");
                return string.Empty;
            }

            var dic = parameter as ConcurrentDictionary<string, GameHotKeyDataMouseExtensionModel>;
            _stringBuilder.Clear();
            if (dic != null)
            {
                foreach (var itemModel in dic.Values)
                {
                    _stringBuilder
                        .Append(itemModel.KeyCode).Append(",")
                        .Append(itemModel.KeyLocType).Append(",")
                        .Append(itemModel.KeyMobileX).Append(",")
                        .Append(itemModel.KeyMobileY).Append(",")
                        .Append(itemModel.KeyUIX).Append(",")
                        .Append(itemModel.KeyUIY).Append(",")
                        .Append(itemModel.KeyUIW).Append(",")
                        .Append(itemModel.KeyUIH).Append(",")
                        .Append(itemModel.MouseExRectX).Append(",")
                        .Append(itemModel.MouseExRectY).Append(",")
                        .Append(itemModel.MouseExRectW).Append(",")
                        .Append(itemModel.MouseExRectH).Append(",")
                        .Append(itemModel.MouseExAreaMode).Append(",")
                        .Append(itemModel.MouseExMoveSpeed).Append(",")
                        .Append(itemModel.MouseExLookBackFlag).Append(",")
                        .Append(itemModel.MouseExResetFlag).Append(",")
                        .Append(itemModel.MouseExResetMode).Append(";");
                }

                return _stringBuilder.ToString();
            }

            return string.Empty;
        }

        /// <summary>
        /// 方向
        /// </summary>
        /// <param name="sw"></param>
        /// <param name="parmStr"></param>
        private GameHotKeyDataDriectionModel CovertHotKeyDriection(string sw, string parmStr)
        {
            // Unlike the keyed lists, the result is one model with four direction slots.
            var split = CheckParameterSplit(sw, parmStr, ";");
            if (split != null)
            {
                var model = new GameHotKeyDataDriectionModel();
                foreach (var itemStr in split)
                {
                    var itemSplit = CheckParameterSplit(sw, itemStr, ",");
                    if (itemSplit != null)
                    {
                        // The slot is chosen by a case-sensitive substring test on the location
                        // type, in the order UP, DOWN, LEFT, RIGHT, so "LEFT$Sync" fills
                        // DirectionLeft. An item naming none of them is dropped, and a later item
                        // for the same direction replaces the earlier one.
                        if (itemSplit[1].Contains("UP"))
                        {
                            model.DirectionUp = new GameHotKeyDataBaseModel
                            {
                                KeyCode = itemSplit[0],
                                KeyLocType = itemSplit[1],
                                KeyMobileX = StringHelper.ParseInt(itemSplit[2]),
                                KeyMobileY = StringHelper.ParseInt(itemSplit[3]),
                                KeyUIX = StringHelper.ParseInt(itemSplit[4]),
                                KeyUIY = StringHelper.ParseInt(itemSplit[5]),
                                KeyUIW = StringHelper.ParseInt(itemSplit[6]),
                                KeyUIH = StringHelper.ParseInt(itemSplit[7])
                            };
                        }
                        else if (itemSplit[1].Contains("DOWN"))
                        {
                            model.DirectionDown = new GameHotKeyDataBaseModel
                            {
                                KeyCode = itemSplit[0],
                                KeyLocType = itemSplit[1],
                                KeyMobileX = StringHelper.ParseInt(itemSplit[2]),
                                KeyMobileY = StringHelper.ParseInt(itemSplit[3]),
                                KeyUIX = StringHelper.ParseInt(itemSplit[4]),
                                KeyUIY = StringHelper.ParseInt(itemSplit[5]),
                                KeyUIW = StringHelper.ParseInt(itemSplit[6]),
                                KeyUIH = StringHelper.ParseInt(itemSplit[7])
                            };
                        }
                        else if (itemSplit[1].Contains("LEFT"))
                        {
                            model.DirectionLeft = new GameHotKeyDataBaseModel
                            {
                                KeyCode = itemSplit[0],
                                KeyLocType = itemSplit[1],
                                KeyMobileX = StringHelper.ParseInt(itemSplit[2]),
                                KeyMobileY = StringHelper.ParseInt(itemSplit[3]),
                                KeyUIX = StringHelper.ParseInt(itemSplit[4]),
                                KeyUIY = StringHelper.ParseInt(itemSplit[5]),
                                KeyUIW = StringHelper.ParseInt(itemSplit[6]),
                                KeyUIH = StringHelper.ParseInt(itemSplit[7])
                            };
                        }
                        else if (itemSplit[1].Contains("RIGHT"))
                        {
                            model.DirectionRight = new GameHotKeyDataBaseModel
                            {
                                KeyCode = itemSplit[0],
                                KeyLocType = itemSplit[1],
                                KeyMobileX = StringHelper.ParseInt(itemSplit[2]),
                                KeyMobileY = StringHelper.ParseInt(itemSplit[3]),
                                KeyUIX = StringHelper.ParseInt(itemSplit[4]),
                                KeyUIY = StringHelper.ParseInt(itemSplit[5]),
                                KeyUIW = StringHelper.ParseInt(itemSplit[6]),
                                KeyUIH = StringHelper.ParseInt(itemSplit[7])
                            };
                        }

                        // The whole setting text is searched, not the item, so one "$Sync"
                        // anywhere sets KeySync for the model. The test repeats for each item but
                        // always gives the same answer.
                        if (parmStr.Contains("$Sync"))
                        {
                            model.KeySync = true;
                        }
                    }

                }
                // Directions absent from the text keep the model's defaults.
                return model;
            }
            else
            {
                return null;
            }

        }

        /// <summary>
        /// Writes one eight-field item per direction that is set, in the order up, down, left,
        /// right.
        /// </summary>
        private object CovertHotKeyDriectionBack(string sw, object parameter)
        {
            if (!(parameter is GameHotKeyDataDriectionModel))
            {
                Log.SystemErr("", GetType().Name, ".CovertHotKeyDriectionBack", $"{sw} parameter format is illegal...");
                return string.Empty;
            }

            var model = parameter as GameHotKeyDataDriectionModel;
            _stringBuilder.Clear();
            if (model != null)
            {
                // A missing direction is left out, and reading leaves it unset.
                // As in the other key layouts, the location type is written as stored.
                foreach (var direction in new[] { model.DirectionUp, model.DirectionDown, model.DirectionLeft, model.DirectionRight })
                {
                    if (direction == null)
                    {
                        continue;
                    }
                    _stringBuilder
                        .Append(direction.KeyCode).Append(",")
                        .Append(direction.KeyLocType).Append(",")
                        .Append(direction.KeyMobileX).Append(",")
                        .Append(direction.KeyMobileY).Append(",")
                        .Append(direction.KeyUIX).Append(",")
                        .Append(direction.KeyUIY).Append(",")
                        .Append(direction.KeyUIW).Append(",")
                        .Append(direction.KeyUIH).Append(";");
                }
                // The flag is written as a separate final item, "$Sync;". On reading, that item
                // has no ',' and is skipped by CheckParameterSplit with an error log, while the
                // whole-text search still restores KeySync.
                if (model.KeySync)
                {
                    _stringBuilder.Append("$Sync").Append(";");
                }

                // A model with no directions set and no sync flag gives an empty string.
                return _stringBuilder.ToString();
            }

            return string.Empty;
        }

        /// <summary>
        /// 开火
        /// </summary>
        /// <param name="sw"></param>
        /// <param name="parmStr"></param>
        /// <returns></returns>
        private GameHotKeyDataFireModel CovertHotKeyFire(string sw, string parmStr)
        {
            // All items write into one model, so the last item containing ',' wins for the six
            // position fields. For example, "1,2,3,4,5,6;7,8,9,10,11,12;" keeps 7 to 12.
            var split = CheckParameterSplit(sw, parmStr, ";");
            if (split != null)
            {
                var model = new GameHotKeyDataFireModel();
                foreach (var itemStr in split)
                {
                    var itemSplit = CheckParameterSplit(sw, itemStr, ",");
                    if (itemSplit != null)
                    {
                        // Fire has no key code or location type, so positions start at field 0.
                        model.KeyMobileX = StringHelper.ParseInt(itemSplit[0]);
                        model.KeyMobileY = StringHelper.ParseInt(itemSplit[1]);
                        model.KeyUIX = StringHelper.ParseInt(itemSplit[2]);
                        model.KeyUIY = StringHelper.ParseInt(itemSplit[3]);
                        model.KeyUIW = StringHelper.ParseInt(itemSplit[4]);
                        model.KeyUIH = StringHelper.ParseInt(itemSplit[5]);

                        // KeySync is only ever set, never cleared, so "$Sync" in any item sets it
                        // even if a later item replaces the positions.
                        if (itemStr.Contains("$Sync"))
                        {
                            model.KeySync = true;
                        }
                    }
                }
                // Without any usable item, the model keeps its default positions.
                return model;
            }
            else
            {
                return null;
            }

        }

        /// <summary>
        /// Writes a single item: six positions, an optional marker and a closing ';'.
        /// </summary>
        private object CovertHotKeyFireBack(string sw, object parameter)
        {
            if (!(parameter is GameHotKeyDataFireModel))
            {
                Log.SystemErr("", GetType().Name, ".CovertHotKeyFireBack", $"{sw} parameter format is illegal...");
                return string.Empty;
            }

            var model = parameter as GameHotKeyDataFireModel;
            _stringBuilder.Clear();
            if (model != null)
            {
                _stringBuilder
                    .Append(model.KeyMobileX).Append(",")
                    .Append(model.KeyMobileY).Append(",")
                    .Append(model.KeyUIX).Append(",")
                    .Append(model.KeyUIY).Append(",")
                    .Append(model.KeyUIW).Append(",")
                    .Append(model.KeyUIH);
                // The marker goes in as a seventh field, e.g. "1,2,3,4,5,6,$Sync;". Reading
                // ignores field 6 for positions but finds the marker in the item text.
                if (model.KeySync)
                {
                    _stringBuilder.Append(",").Append("$Sync").Append(";");
                }
                else
                {
                    _stringBuilder.Append(";");
                }

                return _stringBuilder.ToString();
            }

            return string.Empty;
        }

        /// <summary>
        /// 辅助定位
        /// </summary>
        /// <param name="sw"></param>
        /// <param name="parmStr"></param>
        /// <returns></returns>
        private GameHotKeyDataVirAimModel CovertHotKeyVirAim(string sw, string parmStr)
        {
            // Nine fields per item in one model, like the fire layout plus style, thickness and
            // color.
            var split = CheckParameterSplit(sw, parmStr, ";");
            if (split != null)
            {
                var model = new GameHotKeyDataVirAimModel();
                foreach (var itemStr in split)
                {
                    var itemSplit = CheckParameterSplit(sw, itemStr, ",");
                    if (itemSplit != null)
                    {
                        // Fields are read by position without a length check: six positions, style
                        // text, thickness as an integer and color text. Each further item
                        // overwrites them all.
                        model.KeyMobileX = StringHelper.ParseInt(itemSplit[0]);
                        model.KeyMobileY = StringHelper.ParseInt(itemSplit[1]);
                        model.KeyUIX = StringHelper.ParseInt(itemSplit[2]);
                        model.KeyUIY = StringHelper.ParseInt(itemSplit[3]);
                        model.KeyUIW = StringHelper.ParseInt(itemSplit[4]);
                        model.KeyUIH = StringHelper.ParseInt(itemSplit[5]);
                        model.VirAimStyle = itemSplit[6];
                        model.VirAimThickness = StringHelper.ParseInt(itemSplit[7]);
                        model.VirAimColor = itemSplit[8];
                    }
                }

                // The marker is searched across the whole setting after the loop, so its place in
                // the text doesn't matter, and an item without ',' can still carry it.
                if (parmStr.Contains("$Sync"))
                {
                    model.KeySync = true;
                }
                return model;
            }
            else
            {
                return null;
            }

        }

        private object CovertHotKeyVirAimBack(string sw, object parameter)
        {
            if (!(parameter is GameHotKeyDataVirAimModel))
            {
                Log.SystemErr("", GetType().Name, ".CovertHotKeyVirAimBack", $"{sw} parameter format is illegal...");
                return string.Empty;
            }

            // The 'as' cast follows the type test, so the model is non-null here whenever the test
            // passed.
            var model = parameter as GameHotKeyDataVirAimModel;
            _stringBuilder.Clear();
            if (model != null)
            {
                // Style and color are written as the stored text, with no conversion.
                _stringBuilder
                    .Append(model.KeyMobileX).Append(",")
                    .Append(model.KeyMobileY).Append(",")
                    .Append(model.KeyUIX).Append(",")
                    .Append(model.KeyUIY).Append(",")
                    .Append(model.KeyUIW).Append(",")
                    .Append(model.KeyUIH).Append(",")
                    .Append(model.VirAimStyle).Append(",")
                    .Append(model.VirAimThickness).Append(",")
                    .Append(model.VirAimColor);
                // Written as a tenth field after the color. Reading ignores it by position and
                // picks it up through the whole-text search.
                if (model.KeySync)
                {
                    _stringBuilder.Append(",").Append("$Sync").Append(";");
                }
                else
                {
                    _stringBuilder.Append(";");
                }

                // Returns one item closed by ';', the layout CovertHotKeyVirAim splits.
                return _stringBuilder.ToString();
            }

            return string.Empty;
        }

    }
}
