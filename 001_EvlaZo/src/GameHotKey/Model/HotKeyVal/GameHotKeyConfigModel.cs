/*
 * Holds every setting of one key mapping. Scalar switches and numbers sit beside dictionaries of
 * keys per category and single objects for the direction, slide, fire and VIRAIM groups. Each
 * dictionary value is GameHotKeyDataBaseModel or a class derived from it, so code that needs only
 * a key's position and box can treat every category alike. Dispose empties the dictionaries and
 * leaves every other member as it was.
 */
using System;
using System.Collections.Concurrent;
using System.Drawing;

namespace EvlaZo.GameHotKey.Model.HotKeyVal
{
    /// <summary>
    /// One key file as read by PropertiesTools: each property is one setting line, named as the
    /// key in the file, typed as HotKeyPropertiesConverter gives it.
    /// </summary>
    public class GameHotKeyConfigModel : IDisposable
    {
        /// <summary>
        /// Size is a struct, so until it is set it reads 0 by 0 rather than null; check for zero
        /// before scaling by it.
        /// </summary>
        public Size RESOLUTION { get; set; }

        public Size HOTKEY_PANEL_SIZE { get; set; }

        /// <summary>
        /// The int? settings read null when no value was assigned, while the bool switches beside
        /// them read false, so an unset switch cannot be told from one set to false.
        /// </summary>
        public int? SIDE_PERSPECTIVEL_SENSITIVITY { get; set; }

        public bool MOUSEAIM_CUT_IN_OUT_M { get; set; }

        public bool MOUSEAIM_CUT_IN_OUT_TAB { get; set; }

        public bool MOUSEAIM_CUT_IN_OUT { get; set; }

        public bool MOUSEAIM_KEYBOARD_RESET { get; set; }

        public bool SPECIAL_DEVICE_STUCK_POINT { get; set; }

        public bool AIM_STATIC_RESETAIM { get; set; }

        public bool MOUSEAIM_DPAD_RESET { get; set; }

        public bool SINGLE_POINT_FIREAIM { get; set; }

        public bool DIRECTION_MODE { get; set; }

        public bool DIRECTION_ROCK_MODE_BIND_SHIFT { get; set; }

        public int? DIRECTION_ROCK_MODE_VAL { get; set; }

        public int? GAME_CONTROL_RANDOM_THRESHOLD { get; set; }

        public int? GAME_CONTROL_MOBA_CENTER_POINT_PARAMETERS { get; set; }

        public int? GAME_CONTROL_MOBA_CENTER_POINT_PARAMETERS_LR { get; set; }

        public int? GAME_CONTROL_MOBA_MOUSE_CORRECT_PARAMETERS { get; set; }

        public int? DIRECTION_ROCK_MODE_WLAK_RUN_SELECTED { get; set; }

        public string DIRECTION_ROCK_MODE_WLAK_RUN_MODE { get; set; }

        public int? AIM_X { get; set; }

        public int? AIM_Y { get; set; }

        public int? ROTATETYPE { get; set; }

        public bool BOUNDARYPOINTERBACK { get; set; }

        public int? MOUSEAIM_BACK_MODE { get; set; }

        /// <summary>
        /// Also a struct: Rectangle.Empty until set, never null.
        /// </summary>
        public Rectangle AREARANGE { get; set; }

        public int? HOT_KEY_SYNC_VAL { get; set; }

        public bool MACRO_SHOW_OR_HIDE_COMMAND_TEXT { get; set; }

        public int? ID { get; set; }

        public int? appKeyScriptVersion { get; set; }

        public bool SCRIPT_V { get; set; }

        public string SCRIPT_DESCRIPTION { get; set; }

        public string SCRIPT_EXPLAIN { get; set; }

        public string SCRIPT_IMAGE { get; set; }

        public string MOUSE_WHEEL_DOWN_POINTS { get; set; }

        public string MOUSE_WHEEL_UP_POINTS { get; set; }

        /// <summary>
        /// Every dictionary here is null until assigned, so readers must check for null as Dispose
        /// does.
        /// </summary>
        public ConcurrentDictionary<string, GameHotKeyDataMacroModel> MACRO { get; set; }

        public ConcurrentDictionary<string, GameHotKeyDataConnectorModel> CONTINUOUS_CLICK { get; set; }

        public ConcurrentDictionary<string, GameHotKeyDataMouseSlideModel> CUSTOM_SLIDE { get; set; }

        public ConcurrentDictionary<string, GameHotKeyDataSmartCastModel> SMART_CASTING { get; set; }

        /// <summary>
        /// DIRECTION, SLIDE and SLIDE_PERSPECTIVEL share the four-key type; these single objects,
        /// FIRE and VIRAIM are not touched by Dispose.
        /// </summary>
        public GameHotKeyDataDriectionModel DIRECTION { get; set; }

        public GameHotKeyDataDriectionModel SLIDE { get; set; }

        public GameHotKeyDataDriectionModel SLIDE_PERSPECTIVEL { get; set; }

        public ConcurrentDictionary<string, GameHotKeyDataBaseModel> CANCEL_SMART_CASTING { get; set; }

        public ConcurrentDictionary<string, GameHotKeyDataBaseModel> DEFAULT { get; set; }

        public ConcurrentDictionary<string, GameHotKeyDataBaseModel> AIM { get; set; }

        public ConcurrentDictionary<string, GameHotKeyDataEyeViewModel> VIEWING_ANGLE { get; set; }

        public ConcurrentDictionary<string, GameHotKeyDataRightMouseMoveModel> RIGHT_MOUSE_CLICK_MOVE { get; set; }

        public ConcurrentDictionary<string, GameHotKeyDataMouseExtensionModel> MOUSE_INCREMENTAL { get; set; }

        public GameHotKeyDataFireModel FIRE { get; set; }

        public GameHotKeyDataVirAimModel VIRAIM { get; set; }

        /// <summary>
        /// Clear keeps each dictionary object, so after Dispose the model still reads as empty
        /// collections, not nulls, and the scalar settings still hold their values.
        /// </summary>
        public void Dispose()
        {
            MACRO?.Clear();
            CONTINUOUS_CLICK?.Clear();
            CUSTOM_SLIDE?.Clear();
            SMART_CASTING?.Clear();
            CANCEL_SMART_CASTING?.Clear();
            DEFAULT?.Clear();
            AIM?.Clear();
            VIEWING_ANGLE?.Clear();
            RIGHT_MOUSE_CLICK_MOVE?.Clear();
            MOUSE_INCREMENTAL?.Clear();
        }
    }
}
