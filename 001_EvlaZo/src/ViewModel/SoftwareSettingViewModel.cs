/*
 * Backs a settings dialog for a mirrored-screen client, using the view passed to the constructor
 * for its controls, its castingSettings and its MainWindow. Frame-rate and bitrate lists carry
 * VIP-flagged entries; the selection commands either snap a blocked VIP choice back to the current
 * casting value or push the chosen value into castingSettings. A second list holds toggle rows
 * built from a saved "NAME,bool;" string, and these stay index-aligned with
 * RightBarUserControlList of the main window's DevicesMainWindowViewModel; drag-and-drop, toggling
 * and reset change both lists and write the string back. Live streaming start and stop share one
 * button flag, and up to five recent stream URLs are kept newest first in a text file under
 * _dstPath.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using EvlaZo.Common;
using EvlaZo.Helper;
using EvlaZo.Resources.Style;
using static EvlaZo.Settings.CastingSettings;
using HandyControl.Controls;
using System.ComponentModel;
using System.IO;
using Binding = System.Windows.Data.Binding;

namespace EvlaZo.ViewModel
{
    /// <summary>
    /// A view model constructed with one SoftwareSetting view; most members read or write that
    /// view's named controls directly, so it needs a fully built view before the constructor runs.
    /// </summary>
    public class SoftwareSettingViewModel : ViewModelBase
    {
        /// <summary>
        /// Backing fields default to fluency on and image quality off. The priority commands below
        /// only send a mode number and never update these two flags, so keeping them exclusive is
        /// left to the bound controls.
        /// </summary>
        public bool FluencyPriorityChecked { get => _FluencyPriorityChecked; set { _FluencyPriorityChecked = value; OnPropertyChanged(""); } }
        public bool ImageQualityPriorityChecked { get => _ImageQualityPriorityChecked; set { _ImageQualityPriorityChecked = value; OnPropertyChanged(""); } }

        /// <summary>
        /// Defaults are Collapsed for the old panel and Visible for the new one. Nothing in this
        /// class changes them after construction.
        /// </summary>
        public Visibility ShowOldImageQualityPanel { get => _ShowOldImageQualityPanel; set { _ShowOldImageQualityPanel = value; OnPropertyChanged(""); } }
        public Visibility ShowNewImageQualityPanel { get => _ShowNewImageQualityPanel; set { _ShowNewImageQualityPanel = value; OnPropertyChanged(""); } }



        /// <summary>
        /// The owning view, set once in the constructor. Every command depends on it; most methods
        /// guard against null but several touch its members without a check.
        /// </summary>
        private Setting.SoftwareSetting _softSetting = null;
        /// <summary>
        /// Reused buffer for SaveConfigShow, created with capacity 20 in the constructor and
        /// cleared at the start of every save.
        /// </summary>
        private StringBuilder _savaStrBul = null;

        /// <summary>
        /// Frame-rate choices, where Key is parsed with int.Parse when applied. Indices 0–5 are
        /// 10–60 and free, indices 6–11 are 70–120 and VIP, and index 12 has Key "0" with localized
        /// no-limit text, also VIP. The constructor picks items by index, so inserting or
        /// reordering entries shifts which items become the centre, best and no-limit items.
        /// </summary>
        private ObservableCollection<ComboBoxInfoModel> _FrameRateCombboxList = new ObservableCollection<ComboBoxInfoModel>()
        {
            new ComboBoxInfoModel()
            {
                Key = "10",
                Text = "10",
                VIP=false
            },
            new ComboBoxInfoModel()
            {
                Key = "20",
                Text = "20",
                VIP=false
            },
            new ComboBoxInfoModel()
            {
                Key = "30",
                Text = "30",
                VIP=false
            },
            new ComboBoxInfoModel()
            {
                Key = "40",
                Text = "40",
                VIP=false
            },
            new ComboBoxInfoModel()
            {
                Key = "50",
                Text = "50",
                VIP=false
            },
            new ComboBoxInfoModel()
            {
                Key = "60",
                Text = "60",
                VIP=false
            },
            new ComboBoxInfoModel()
            {
                Key = "70",
                Text = "70[VIP]",
                VIP=true
            },
            new ComboBoxInfoModel()
            {
                Key = "80",
                Text = "80[VIP]",
                VIP=true
            },
            new ComboBoxInfoModel()
            {
                Key = "90",
                Text = "90[VIP]",
                VIP=true
            },
            new ComboBoxInfoModel()
            {
                Key = "100",
                Text = "100[VIP]",
                VIP=true
            },
            new ComboBoxInfoModel()
            {
                Key = "110",
                Text = "110[VIP]",
                VIP=true
            },
            new ComboBoxInfoModel()
            {
                Key = "120",
                Text = "120[VIP]",
                VIP=true
            },
            new ComboBoxInfoModel()
            {
                Key = "0",
                Text = CommonHelper.GetLanguageStr("tg.game.settings.screen.params.set.fps.nolimit"),
                VIP=true
            }
        };
        /// <summary>
        /// Replacing the list notifies the view, but the static items picked in the constructor
        /// still point at entries of the list as it was then.
        /// </summary>
        public ObservableCollection<ComboBoxInfoModel> FrameRateCombboxList
        {
            get => _FrameRateCombboxList;
            set
            {
                _FrameRateCombboxList = value;
                this.OnPropertyChanged("FrameRateCombboxList");
            }
        }

        

        /// <summary>
        /// Bitrate choices, where Key is the integer passed to SetBitRate and Text shows it in
        /// millions, for example "2000000" shown as "2M". The 30 entries step by 2000000; indices
        /// 0–7 (2M–16M) are free and 8–29 (18M–60M) are VIP. The constructor picks items by index,
        /// so the order matters.
        /// </summary>
        private ObservableCollection<ComboBoxInfoModel> _BitRateCombboxList = new ObservableCollection<ComboBoxInfoModel>()
        {
            new ComboBoxInfoModel()
            {
                Key = "2000000",
                Text = "2M",
                VIP=false
            },
            new ComboBoxInfoModel()
            {                  
                 Key = "4000000",
                Text = "4M",
                VIP=false
            },
            new ComboBoxInfoModel()
            {
                Key = "6000000",
                Text = "6M",
                VIP=false
            },
            new ComboBoxInfoModel()
            {
                Key = "8000000",
                Text = "8M",
                VIP=false
            },
            new ComboBoxInfoModel()
            {
                 Key = "10000000",
                Text = "10M",
                VIP=false
            },
            new ComboBoxInfoModel()
            {
                Key = "12000000",
                Text = "12M",
                VIP=false
            },
            new ComboBoxInfoModel()
            {
                 Key = "14000000",
                Text = "14M",
                VIP=false
            },
            new ComboBoxInfoModel()
            {
                Key = "16000000",
                Text = "16M",
                VIP=false
            },
            new ComboBoxInfoModel()
            {
                Key = "18000000",
                Text = "18M[VIP]",
                VIP=true
            },
            new ComboBoxInfoModel()
            {
                Key = "20000000",
                 Text = "20M[VIP]",
                VIP=true
            },
            new ComboBoxInfoModel()
            {
                 Key = "22000000",
                Text = "22M[VIP]",
                VIP=true
            },
            new ComboBoxInfoModel()
            {
                 Key = "24000000",
                Text = "24M[VIP]",
                VIP=true
            },
            new ComboBoxInfoModel()
            {
                Key = "26000000",
                Text = "26M[VIP]",
                VIP=true
            },
            new ComboBoxInfoModel()
            {
                 Key = "28000000",
                Text = "28M[VIP]",
                VIP=true
            },
            new ComboBoxInfoModel()
            {                
                 Key = "30000000",
                Text = "30M[VIP]",
                VIP=true
            },
            new ComboBoxInfoModel()
            {
                 Key = "32000000",
                Text = "32M[VIP]",
                VIP=true
            },
            new ComboBoxInfoModel()
            {
                Key = "34000000",
                Text = "34M[VIP]",
                VIP=true
            },
            new ComboBoxInfoModel()
            {
                Key = "36000000",
                Text = "36M[VIP]",
                VIP=true
            },
            new ComboBoxInfoModel()
            {
                Key = "38000000",
                Text = "38M[VIP]",
                VIP=true
            },
            new ComboBoxInfoModel()
            {
                Key = "40000000",
                Text = "40M[VIP]",
                VIP=true
            },
            new ComboBoxInfoModel()
            {
               Key = "42000000",
                Text = "42M[VIP]",
                VIP=true
            },
            new ComboBoxInfoModel()
            {
                Key = "44000000",
                Text = "44M[VIP]",
                VIP=true
            },
            new ComboBoxInfoModel()
            {
               Key = "46000000",
                Text = "46M[VIP]",
                VIP=true
            },
            new ComboBoxInfoModel()
            {
               Key = "48000000",
                Text = "48M[VIP]",
                VIP=true
            },
            new ComboBoxInfoModel()
            {
               Key = "50000000",
                Text = "50M[VIP]",
                VIP=true
            },
            new ComboBoxInfoModel()
            {
                Key = "52000000",
                Text = "52M[VIP]",
                VIP=true
            },
            new ComboBoxInfoModel()
            {
                Key = "54000000",
                Text = "54M[VIP]",
                VIP=true
            },
            new ComboBoxInfoModel()
            {
                 Key = "56000000",
                Text = "56M[VIP]",
                VIP=true
            },
            new ComboBoxInfoModel()
            {
                 Key = "58000000",
                Text = "58M[VIP]",
                VIP=true
            },
            new ComboBoxInfoModel()
            {
               Key = "60000000",
                Text = "60M[VIP]",
                VIP=true
            }
        };

        /// <summary>
        /// Same pattern as FrameRateCombboxList: the setter only swaps the collection and raises
        /// the change.
        /// </summary>
        public ObservableCollection<ComboBoxInfoModel> BitRateCombboxList
        {
            get => _BitRateCombboxList;
            set
            {
                _BitRateCombboxList = value;
                this.OnPropertyChanged("BitRateCombboxList");
            }
        }

        /// <summary>
        /// Static, so every constructed instance overwrites them with items from its own lists.
        /// With the lists above, the frame centre is 60 and the bitrate centre is 16M.
        /// </summary>
        public static ComboBoxInfoModel FrameRateCombboxCenterItem;
        public static ComboBoxInfoModel BitRateCombboxCenterItem;

        /// <summary>
        /// With the current lists, best-not-VIP is 60 fps and 8M, and best-VIP is the Key "0" frame
        /// entry and 18M.
        /// </summary>
        public static ComboBoxInfoModel FrameRateCombboxBestVIPItem;
        public static ComboBoxInfoModel FrameRateCombboxBestNotVIPItem;
        public static ComboBoxInfoModel BitRateCombboxBestVIPItem;
        public static ComboBoxInfoModel BitRateCombboxBestNotVIPItem;
        /// <summary>
        /// The last frame-rate entry, Key "0"; it is the same object as
        /// FrameRateCombboxBestVIPItem.
        /// </summary>
        public static ComboBoxInfoModel NoLimitItem;
        private ComboBoxInfoModel _FrameRateCombboxItem;
        private ComboBoxInfoModel _BitRateCombboxItem;

        /// <summary>
        /// Values passed to castingSettings.SetBitrateMode: 1 for fluency priority, 2 for
        /// image-quality priority. They are public, static and writable.
        /// </summary>
        static public int PROJECTION_PRIORITY_FLUENCY = 1;
        static public int PROJECTION_PRIORITY_IMAGEQUALITY = 2;

        /// <summary>
        /// Geometry converter from TypeDescriptor, created in the constructor before the right-bar
        /// rows are built, because every row parses its icon path markup through it.
        /// </summary>
        private TypeConverter _converter = null; 
        /// <summary>
        /// The setter only stores and notifies. Nothing reaches castingSettings until
        /// FrameRateSelectedCommand runs, so the constructor's initial selection is display only.
        /// </summary>
        public ComboBoxInfoModel FrameRateCombboxItem
        {
            get => _FrameRateCombboxItem;
            set {
                _FrameRateCombboxItem = value;
                this.OnPropertyChanged("FrameRateCombboxItem");
            }
        }

        /// <summary>
        /// Like FrameRateCombboxItem, setting this does not apply the bitrate;
        /// BitRateSelectedCommand does.
        /// </summary>
        public ComboBoxInfoModel BitRateCombboxItem
        {
            get => _BitRateCombboxItem;
            set
            {
                _BitRateCombboxItem = value;
                this.OnPropertyChanged("BitRateCombboxItem");
            }
        }

        /// <summary>
        /// Returns the selected bitrate Key as an int, for example 16000000 for the "16M" entry. It
        /// throws if the selection is null or its Key is not an integer.
        /// </summary>
        public int GetBitRateSelectSize() {
            return int.Parse(BitRateCombboxItem.Key);
        }
        /// <summary>
        /// The four setting commands are created once in the constructor and bound to the selection
        /// and radio-button events of the view.
        /// </summary>
        public RelayCommand FrameRateSelectedCommand
        {
            get;
            set;
        }
        public RelayCommand BitRateSelectedCommand
        {
            get;
            set;
        }
        public RelayCommand FluencyPrioritySelectedCommand
        {
            get;
            set;
        }
        public RelayCommand ImageQualityPrioritySelectedCommand
        {
            get;
            set;
        }

        /// <summary>
        /// For a VIP entry when checkIsVip returns false, nothing is applied and the selection is
        /// moved back to the entry matching the current casting fps. Example: current fps 30, user
        /// picks "90[VIP]", the loop finds Key "30" and reselects it. If no entry matches the
        /// current fps, the VIP entry stays selected but unapplied. Otherwise the radio buttons are
        /// disabled through the view and SetFps receives the parsed Key. Any exception is logged,
        /// not rethrown.
        /// </summary>
        private void ExFrameRateSelectedCommand(object parm)
        {

            try
            {
                if (FrameRateCombboxItem.VIP && !AppCenterConstant.checkIsVip(_softSetting))
                {

                    foreach (ComboBoxInfoModel itemModel in FrameRateCombboxList)
                    {
                        string key = itemModel.Key;

                        // The casting info is fetched again on each pass. Its fps is turned into a
                        // string for the comparison, so an fps of 0 matches the Key "0" no-limit
                        // entry.
                        CastingSettingInfo info = _softSetting.castingSettings.getCastingSettingInfo();
                        if (key.Equals(info.fps + ""))
                        {
                            FrameRateCombboxItem = itemModel;
                            break;
                        }
                    }
                }
                else
                {
                        // RadioButtonDisEnable is called before each applied change in all four
                        // setting commands, and not on the revert path.
                        _softSetting.RadioButtonDisEnable();
                        _softSetting.castingSettings.SetFps(int.Parse(FrameRateCombboxItem.Key));
                }

            }
            catch (Exception ex)
            {
                Log.SystemErr("", this.GetType().Name, "",
                                                     "Set Dync FrameRate error. " + ex.ToString());
            }

        }

        /// <summary>
        /// Mirrors the frame-rate command using info.bitrate and SetBitRate. Example: current
        /// bitrate 8000000, user picks "20M[VIP]" without VIP, selection returns to the "8M" entry
        /// and nothing is sent.
        /// </summary>
        private void ExBitRateSelectedCommand(object parm)
        {

            try
            {
                if (BitRateCombboxItem.VIP && !AppCenterConstant.checkIsVip(_softSetting))
                {
                    foreach (ComboBoxInfoModel itemModel in BitRateCombboxList)
                    {
                        string key = itemModel.Key;
                        CastingSettingInfo info = _softSetting.castingSettings.getCastingSettingInfo();
                        if (key.Equals(info.bitrate + ""))
                        {
                            BitRateCombboxItem = itemModel;
                            break;
                        }
                    }
                }
                else
                {
                        _softSetting.RadioButtonDisEnable();
                        _softSetting.castingSettings.SetBitRate(int.Parse(BitRateCombboxItem.Key));
                }
                
            }
            catch (Exception ex)
            {
                Log.SystemErr("", this.GetType().Name, "",
                                                     "Set Dync BitRate error. " + ex.ToString());
            }
        }

        /// <summary>
        /// Sends mode 1 unconditionally, with no VIP check, and leaves FluencyPriorityChecked and
        /// ImageQualityPriorityChecked as they are. Failures are logged.
        /// </summary>
        private void ExFluencyPrioritySelectedCommand(object parm)
        {

            try
            {
               
                _softSetting.RadioButtonDisEnable();
                _softSetting.castingSettings.SetBitrateMode(PROJECTION_PRIORITY_FLUENCY);
            }
            catch (Exception ex)
            {
                Log.SystemErr("", this.GetType().Name, "",
                                                     "Set FluencyPriority error. " + ex.ToString());
            }
        }
        /// <summary>
        /// Same as the fluency command but sends mode 2.
        /// </summary>
        private void ExImageQualityPrioritySelectedCommand(object parm)
        {

            try
            {               
                _softSetting.RadioButtonDisEnable();
                _softSetting.castingSettings.SetBitrateMode(PROJECTION_PRIORITY_IMAGEQUALITY);
            }
            catch (Exception ex)
            {
                Log.SystemErr("", this.GetType().Name, "",
                                                     "Set ImageQualityPriority error. " + ex.ToString());
            }
        }

        /// <summary>
        /// Initial values for the priority and panel properties declared at the top of the class.
        /// </summary>
        private bool _FluencyPriorityChecked = true;
        private bool _ImageQualityPriorityChecked = false;

        private Visibility _ShowOldImageQualityPanel = Visibility.Collapsed;
        private Visibility _ShowNewImageQualityPanel = Visibility.Visible;

        /// <summary>
        /// One Binding to the list box's ActualWidth, shared by every right-bar row so each row
        /// stretches to the list width.
        /// </summary>
        private Binding _binding;

        /// <summary>
        /// Top margin of 2 shared by every row.
        /// </summary>
        private Thickness _thickness;
        /// <summary>
        /// Order matters here. _binding, _thickness, _converter and both collections must exist
        /// before InitRightBarDragDropControlList and InitLiveURLBySaved add items to them. The
        /// commands are created before the initial selections are set, and those selections (60
        /// fps, 16M) do not call castingSettings. A malformed saved right-bar string or a failing
        /// history file read can throw out of this constructor.
        /// </summary>
        public SoftwareSettingViewModel(Setting.SoftwareSetting softSetting)
        {
           
            _softSetting = softSetting;
            _binding = new Binding("ActualWidth") { Source = _softSetting._listBox };
            _thickness = new Thickness(0, 2, 0, 0);

            _converter = TypeDescriptor.GetConverter(typeof(Geometry));

            _rightBarDragDropControlList = new ObservableCollection<UserControl>();
            _liveStremingComboxItemCollection = new ObservableCollection<ComboBoxItem>();

            _savaStrBul = new StringBuilder(20);

            FrameRateSelectedCommand = new RelayCommand(ExFrameRateSelectedCommand);
            BitRateSelectedCommand = new RelayCommand(ExBitRateSelectedCommand);
            FluencyPrioritySelectedCommand = new RelayCommand(ExFluencyPrioritySelectedCommand);
            ImageQualityPrioritySelectedCommand = new RelayCommand(ExImageQualityPrioritySelectedCommand);
            // Index 5 is 60 in the frame list and index 7 is 16M in the bitrate list. All six
            // static picks depend on the list order above.
            FrameRateCombboxCenterItem = FrameRateCombboxList[5];
            BitRateCombboxCenterItem = BitRateCombboxList[7];

            FrameRateCombboxBestNotVIPItem = FrameRateCombboxList[5];
            FrameRateCombboxBestVIPItem = FrameRateCombboxList[12];
            BitRateCombboxBestNotVIPItem = BitRateCombboxList[3];
            BitRateCombboxBestVIPItem = BitRateCombboxList[8];


            // The initial selections are the centre items, not values read from castingSettings.
            FrameRateCombboxItem = FrameRateCombboxCenterItem;

            BitRateCombboxItem = BitRateCombboxCenterItem;

            // Count - 1 is 12 with the current list, which is the Key "0" entry.
            NoLimitItem = FrameRateCombboxList[FrameRateCombboxList.Count - 1];

            // Rows are added in saved order, so the dialog list starts in the same order the saved
            // string gives.
            InitRightBarDragDropControlList();

            // Reads _dstPath, which is a field initializer and so is already set when the
            // constructor body runs.
            InitLiveURLBySaved();
        }

        /// <summary>
        /// Rows shown in the dialog. Reordering code moves items in this list and in the main
        /// window's RightBarUserControlList by the same indices, so both must hold the same buttons
        /// in the same order for a move to affect the matching pair. The setter raises a change for
        /// all properties.
        /// </summary>
        private ObservableCollection<UserControl> _rightBarDragDropControlList;
        public ObservableCollection<UserControl> RightBarDragDropControlList
        {
            get => _rightBarDragDropControlList;
            set
            {
                _rightBarDragDropControlList = value;
                OnPropertyChanged("");
            }
        }

        /// <summary>
        /// 初始化右侧列表顺序
        /// </summary>
        private void InitRightBarDragDropControlList()
        {
            // The expected format is what SaveConfigShow writes, for example
            // "KEY_MAPPING,True;MOUSE_SETTING,False;". Splitting on ';' leaves an empty trailing
            // element, which is skipped. Entries without exactly two non-empty parts are skipped.
            // The second part goes to bool.Parse, so anything other than True or False (any case)
            // throws. Names not handled by AddRightBarDragDropControlList add nothing, and a
            // repeated name adds a second row.
            string rightBarSeqStr = GlobalSettingValue.getInstance().GetMainWindowRightBarShowListStr();

            var seqSp = rightBarSeqStr.Split(';');
            List<string> seqSpList = new List<string>(seqSp);

            if (seqSpList != null && seqSpList.Count > 0)
            {
                foreach (string spItem in seqSpList)
                {
                    if (!string.IsNullOrEmpty(spItem))
                    {
                        var itemSp = spItem.Split(',');
                        if (itemSp.Length == 2 && !string.IsNullOrEmpty(itemSp[0]) && !string.IsNullOrEmpty(itemSp[1]))
                        {
                            AddRightBarDragDropControlList(itemSp[0], bool.Parse(itemSp[1]));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds one row per known name in a single pass; the eleven cases differ only in icon
        /// path markup and label resource key. Each row gets Name equal to the key, which later
        /// lookups and saves rely on, an icon parsed through _converter, the toggle's initial check
        /// state, a label bound with SetResourceReference so it follows resource changes, the
        /// shared margin and width binding, and a toggle command that receives the row itself. An
        /// unknown name matches no case and adds nothing.
        /// </summary>
        private void AddRightBarDragDropControlList(string name, bool isShow) {
            switch (name)
            {
                case "KEY_MAPPING":
                    {
                        RightBarDragDropNormol rightBarDragDropNormolKeyMapping = new RightBarDragDropNormol() { Name = "KEY_MAPPING" };
                        string pathStr = "M9.02014 10.7463C9.60624 10.7463 10.0923 10.2388 10.0923 9.62686C10.0923 9.01492 9.60624 8.50746 9.02014 8.50746C8.43405 8.50746 7.94802 9.01492 7.94802 9.62686C7.94802 10.2388 8.43405 10.7463 9.02014 10.7463ZM9.02014 7.01492C9.60624 7.01492 10.0923 6.50746 10.0923 5.89552C10.0923 5.28358 9.60624 4.77612 9.02014 4.77612C8.43405 4.77612 7.94802 5.28358 7.94802 5.89552C7.94802 6.50746 8.43405 7.01492 9.02014 7.01492ZM12.9799 7.01492C13.566 7.01492 14.052 6.50746 14.052 5.89552C14.052 5.28358 13.5802 4.77612 12.9799 4.77612C12.3938 4.77612 11.9077 5.28358 11.9077 5.89552C11.9077 6.50746 12.3938 7.01492 12.9799 7.01492ZM5.06043 8.50746C4.47433 8.50746 3.9883 9.01492 3.9883 9.62686C3.9883 10.2388 4.46004 10.7463 5.06043 10.7463C5.66082 10.7463 6.13255 10.2388 6.13255 9.62686C6.13255 9.01492 5.64652 8.50746 5.06043 8.50746ZM12.9799 10.7463C13.566 10.7463 14.052 10.2388 14.052 9.62686C14.052 9.01492 13.5802 8.50746 12.9799 8.50746C12.3938 8.50746 11.9077 9.01492 11.9077 9.62686C11.9077 10.2388 12.3938 10.7463 12.9799 10.7463ZM17.54 0H4.46004C2.0013 0 0 2.08955 0 4.65672V13.3433C0 15.9104 2.0013 18 4.46004 18H17.54C19.9987 18 22 15.9104 22 13.3433V4.65672C22 2.08955 19.9987 0 17.54 0ZM20.2131 13.3433C20.2131 14.8806 19.0123 16.1343 17.54 16.1343H4.46004C2.98765 16.1343 1.78687 14.8806 1.78687 13.3433V4.65672C1.78687 3.1194 2.98765 1.86567 4.46004 1.86567H17.54C19.0123 1.86567 20.2131 3.1194 20.2131 4.65672V13.3433ZM16.9539 4.77612C16.3678 4.77612 15.8817 5.28358 15.8817 5.89552C15.8817 6.50746 16.3678 7.01492 16.9539 7.01492C17.54 7.01492 18.026 6.50746 18.026 5.89552C18.026 5.28358 17.54 4.77612 16.9539 4.77612ZM15.167 12.597H6.83301C6.43275 12.597 6.11826 12.9254 6.11826 13.3433C6.11826 13.7612 6.43275 14.0896 6.83301 14.0896H15.1527C15.553 14.0896 15.8674 13.7612 15.8674 13.3433C15.8817 12.9403 15.553 12.597 15.167 12.597ZM16.9539 8.50746C16.3678 8.50746 15.8817 9.01492 15.8817 9.62686C15.8817 10.2388 16.3678 10.7463 16.9539 10.7463C17.54 10.7463 18.026 10.2388 18.026 9.62686C18.026 9.01492 17.54 8.50746 16.9539 8.50746ZM5.06043 4.77612C4.47433 4.77612 3.9883 5.28358 3.9883 5.89552C3.9883 6.50746 4.46004 7.01492 5.06043 7.01492C5.66082 7.01492 6.13255 6.50746 6.13255 5.89552C6.13255 5.28358 5.64652 4.77612 5.06043 4.77612Z";
                        rightBarDragDropNormolKeyMapping._path.Data = _converter.ConvertFromString(pathStr) as Geometry;
                        // Setting IsChecked in code does not run the toggle's command, so loading
                        // the rows neither saves nor changes main window button visibility.
                        rightBarDragDropNormolKeyMapping._toggleButton.IsChecked = isShow;
                        rightBarDragDropNormolKeyMapping._textBlock.SetResourceReference(TextBlock.TextProperty, "tg.botton.btn.tips.game.key.setting");
                        rightBarDragDropNormolKeyMapping.Margin = _thickness;
                        rightBarDragDropNormolKeyMapping.SetBinding(FrameworkElement.WidthProperty, _binding);

                        // Passing the row as the parameter lets ChangeRightButtonShowOrHide read
                        // both its Name and its new check state. A ToggleButton flips IsChecked
                        // before running its command on click.
                        rightBarDragDropNormolKeyMapping._toggleButton.CommandParameter = rightBarDragDropNormolKeyMapping;
                        rightBarDragDropNormolKeyMapping._toggleButton.Command = new RelayCommand(ChangeRightButtonShowOrHide);
                        _rightBarDragDropControlList.Add(rightBarDragDropNormolKeyMapping);
                    }
                    break;

                case "MOUSE_SETTING":
                    {
                        RightBarDragDropNormol rightBarDragDropNormolMouse = new RightBarDragDropNormol() { Name = "MOUSE_SETTING" };
                        string pathStr = "M13 25C8.9 25 4 23.075 4 14C4 8.59167 4 3 13 3C22 3 22 8.59167 22 14C22 23.075 17.1 25 13 25ZM19.8487 9.7905C19.48 6.83204 18.2127 5.05212 13.8571 4.8522V10.2952C15.9285 10.2629 17.9782 10.1101 19.8487 9.7905ZM19.9752 11.5594C20 12.3188 20 13.1339 20 14C20 16.2917 20 23.1667 13 23.1667C6 23.1667 6 16.2917 6 14C6 13.1339 6 12.3188 6.02478 11.5594C8.23973 11.8975 10.5415 12.0357 13 12.0357C15.4585 12.0357 17.7603 11.8975 19.9752 11.5594ZM12.1429 10.2952C10.0715 10.2629 8.02176 10.1101 6.15129 9.79051C6.52 6.83204 7.78726 5.05212 12.1429 4.8522V10.2952Z";
                        rightBarDragDropNormolMouse._path.Data = _converter.ConvertFromString(pathStr) as Geometry;
                        rightBarDragDropNormolMouse._toggleButton.IsChecked = isShow;
                        rightBarDragDropNormolMouse._textBlock.SetResourceReference(TextBlock.TextProperty, "tg.location.main.dialog.syns.mouse");
                        rightBarDragDropNormolMouse.Margin = _thickness;
                        rightBarDragDropNormolMouse.SetBinding(FrameworkElement.WidthProperty, _binding);

                        rightBarDragDropNormolMouse._toggleButton.CommandParameter = rightBarDragDropNormolMouse;
                        rightBarDragDropNormolMouse._toggleButton.Command = new RelayCommand(ChangeRightButtonShowOrHide);
                        _rightBarDragDropControlList.Add(rightBarDragDropNormolMouse);
                    }
                    break;

                case "PAUSE_SCREEN":
                    {
                        RightBarDragDropNormol rightBarDragDropNormolPauseScreen = new RightBarDragDropNormol() { Name = "PAUSE_SCREEN" };
                        string pathStr = "M9.5 8C9.5 7.44772 9.05228 7 8.5 7C7.94771 7 7.5 7.44772 7.5 8H9.5ZM7.5 14C7.5 14.5523 7.94771 15 8.5 15C9.05228 15 9.5 14.5523 9.5 14H7.5ZM14.5 8C14.5 7.44772 14.0523 7 13.5 7C12.9477 7 12.5 7.44772 12.5 8H14.5ZM12.5 14C12.5 14.5523 12.9477 15 13.5 15C14.0523 15 14.5 14.5523 14.5 14H12.5ZM11 22C17.0751 22 22 17.0751 22 11H20C20 15.9706 15.9706 20 11 20V22ZM22 11C22 4.92487 17.0751 0 11 0V2C15.9706 2 20 6.02943 20 11H22ZM11 0C4.92487 0 0 4.92487 0 11H2C2 6.02943 6.02944 2 11 2V0ZM0 11C0 17.0751 4.92487 22 11 22V20C6.02944 20 2 15.9706 2 11H0ZM7.5 8V14H9.5V8H7.5ZM12.5 8V14H14.5V8H12.5Z";
                        rightBarDragDropNormolPauseScreen._path.Data = _converter.ConvertFromString(pathStr) as Geometry;
                        rightBarDragDropNormolPauseScreen._toggleButton.IsChecked = isShow;
                        rightBarDragDropNormolPauseScreen._textBlock.SetResourceReference(TextBlock.TextProperty, "tg.button.tip.pause");
                        rightBarDragDropNormolPauseScreen.Margin = _thickness;
                        rightBarDragDropNormolPauseScreen.SetBinding(FrameworkElement.WidthProperty, _binding);

                        rightBarDragDropNormolPauseScreen._toggleButton.CommandParameter = rightBarDragDropNormolPauseScreen;
                        rightBarDragDropNormolPauseScreen._toggleButton.Command = new RelayCommand(ChangeRightButtonShowOrHide);
                        _rightBarDragDropControlList.Add(rightBarDragDropNormolPauseScreen);
                    }
                    break;
                case "FULL_SCREEN":
                    {
                        RightBarDragDropNormol rightBarDragDropNormolFullScreen = new RightBarDragDropNormol() { Name = "FULL_SCREEN" };
                        string pathStr = "M0 7.73537C0 8.18854 0.367283 8.55689 0.819138 8.55689C1.27341 8.55689 1.63827 8.18854 1.63827 7.73537V2.73129L5.91239 7.06343C6.07199 7.22545 6.28237 7.30767 6.49516 7.30767C6.70312 7.30767 6.91109 7.22787 7.0731 7.07069C7.39472 6.75149 7.39955 6.23159 7.08036 5.90997L2.87058 1.64304H7.3964C7.84825 1.64304 8.21554 1.27469 8.21554 0.821519C8.21554 0.368351 7.84825 0 7.3964 0H2.52749C1.13326 0 0 1.13656 0 2.53484V7.73537ZM18.3617 7.73537C18.3617 8.18854 18.729 8.55689 19.1809 8.55689C19.6327 8.55689 20 8.18854 20 7.73537V2.53484C20 1.13656 18.8667 0 17.4725 0H12.8307C12.3789 0 12.0116 0.368351 12.0116 0.821519C12.0116 1.27469 12.3789 1.64304 12.8307 1.64304H17.1533L12.9444 5.85194C12.6252 6.17355 12.6252 6.69345 12.9444 7.01265C13.104 7.17225 13.3144 7.25205 13.5247 7.25205C13.7327 7.25205 13.9431 7.17225 14.1027 7.01265L18.3617 2.75585V7.73537ZM2.52749 20H7.39882C7.85067 20 8.21554 19.6341 8.21554 19.1809C8.21554 18.7277 7.84825 18.3594 7.3964 18.3594H2.76078L7.11905 14.0011C7.43824 13.6795 7.43824 13.1596 7.11905 12.8404C6.79743 12.5212 6.27753 12.5212 5.95833 12.8404L1.63827 17.1605V12.2671C1.63827 11.8115 1.27099 11.4455 0.819138 11.4455C0.367283 11.4455 0 11.8139 0 12.2671V17.4652C0 18.8634 1.13326 20 2.52749 20ZM12.8307 20H17.4725C18.8667 20 20 18.8634 20 17.4676V12.2671C20 11.8139 19.6327 11.4455 19.1809 11.4455C18.729 11.4455 18.3617 11.8139 18.3617 12.2671V17.3098L14.0446 12.9299C13.7254 12.6083 13.2055 12.6034 12.8839 12.9226C12.5623 13.2418 12.5575 13.7617 12.8767 14.0833L17.0869 18.357H12.8307C12.3789 18.357 12.0116 18.7253 12.0116 19.1785C12.0116 19.6316 12.3789 20 12.8307 20Z";
                        rightBarDragDropNormolFullScreen._path.Data = _converter.ConvertFromString(pathStr) as Geometry;
                        rightBarDragDropNormolFullScreen._toggleButton.IsChecked = isShow;
                        rightBarDragDropNormolFullScreen._textBlock.SetResourceReference(TextBlock.TextProperty, "tg.button.tip.fullScreen");
                        rightBarDragDropNormolFullScreen.Margin = _thickness;
                        rightBarDragDropNormolFullScreen.SetBinding(FrameworkElement.WidthProperty, _binding);

                        rightBarDragDropNormolFullScreen._toggleButton.CommandParameter = rightBarDragDropNormolFullScreen;
                        rightBarDragDropNormolFullScreen._toggleButton.Command = new RelayCommand(ChangeRightButtonShowOrHide);
                        _rightBarDragDropControlList.Add(rightBarDragDropNormolFullScreen);
                    }
                    break;

                case "BEST_SCREEN":
                    {
                        RightBarDragDropNormol rightBarDragDropNormolBestScreen = new RightBarDragDropNormol() { Name = "BEST_SCREEN" };
                        string pathStr = "M18.7311 6.64522C18.7311 5.16681 17.5267 3.96274 16.0478 3.96274H7.95219C6.47332 3.96274 5.26889 5.16681 5.26889 6.64522V11.3395C5.26889 12.818 6.47332 14.022 7.95219 14.022H16.0631C17.5419 14.022 18.7464 12.818 18.7464 11.3395V6.64522H18.7311ZM16.7339 11.3548C16.7339 11.7206 16.429 12.0406 16.0478 12.0406H7.95219C7.58628 12.0406 7.26612 11.7206 7.26612 11.3548V6.64522C7.26612 6.26418 7.57104 5.95936 7.95219 5.95936H16.0631C16.4442 5.95936 16.7491 6.26418 16.7491 6.64522V11.3548H16.7339ZM5.49758 16.9941C5.49758 17.5428 5.05544 18 4.49134 18C2.5551 18 0.984756 16.4454 0.984756 14.5402V3.45978C1 1.55461 2.57034 0 4.50659 0C5.05544 0 5.51282 0.441998 5.51282 1.00593C5.51282 1.56986 5.05544 1.99661 4.50659 1.99661C3.6833 1.99661 3.01248 2.65199 3.01248 3.45978V14.5402C3.01248 15.348 3.6833 16.0034 4.50659 16.0034C5.05544 16.0034 5.49758 16.4454 5.49758 16.9941ZM23 3.45978V14.5402C23 16.4454 21.4297 18 19.4934 18C18.9446 18 18.4872 17.558 18.4872 16.9941C18.4872 16.4454 18.9293 15.9881 19.4934 15.9881C20.3167 15.9881 20.9875 15.3328 20.9875 14.525V3.45978C20.9875 2.65199 20.3167 1.99661 19.4934 1.99661C18.9446 1.99661 18.4872 1.55461 18.4872 0.990686C18.4872 0.426757 18.9598 0 19.5087 0C21.4297 0 23 1.55461 23 3.45978Z";
                        rightBarDragDropNormolBestScreen._path.Data = _converter.ConvertFromString(pathStr) as Geometry;
                        rightBarDragDropNormolBestScreen._toggleButton.IsChecked = isShow;
                        rightBarDragDropNormolBestScreen._textBlock.SetResourceReference(TextBlock.TextProperty, "tg.mobileDialog.zoom");
                        rightBarDragDropNormolBestScreen.Margin = _thickness;
                        rightBarDragDropNormolBestScreen.SetBinding(FrameworkElement.WidthProperty, _binding);

                        rightBarDragDropNormolBestScreen._toggleButton.CommandParameter = rightBarDragDropNormolBestScreen;
                        rightBarDragDropNormolBestScreen._toggleButton.Command = new RelayCommand(ChangeRightButtonShowOrHide);
                        _rightBarDragDropControlList.Add(rightBarDragDropNormolBestScreen);
                    }
                    break;
                case "SCREEN_SHOT":
                    {
                        RightBarDragDropNormol rightBarDragDropNormolBestScreen = new RightBarDragDropNormol() { Name = "SCREEN_SHOT" };
                        string pathStr = "M7.09337 10.5313C7.09337 8.83426 8.40361 7.47026 10 7.47026C11.5964 7.47026 12.8916 8.85012 12.9066 10.5472C12.9066 11.3878 12.5753 12.1649 12.0181 12.7359C11.4759 13.2752 10.7681 13.5924 10 13.5924C8.38855 13.5924 7.09337 12.2284 7.09337 10.5313ZM13.6411 7.75314C12.8271 6.56506 11.5015 5.78906 10 5.78906C8.49993 5.78906 7.16999 6.56354 6.35473 7.75314H1.65663V6.39175C1.65663 4.96431 2.75602 3.8065 4.11145 3.8065H6.29518L6.65663 2.77557C6.85241 2.15702 7.40964 1.74465 8.04217 1.74465H11.9578C12.5904 1.74465 13.1476 2.15702 13.3434 2.77557L13.7048 3.8065H15.8886C17.244 3.8065 18.3434 4.96431 18.3434 6.39175V7.75314H13.6411ZM14.3162 9.21754C14.4281 9.63027 14.488 10.0658 14.488 10.5155C14.488 11.8477 13.9608 13.0531 13.1175 13.9255C12.3193 14.7502 11.2048 15.2577 10 15.2577C7.51506 15.2577 5.51205 13.1324 5.51205 10.5313C5.50943 10.0756 5.56846 9.6348 5.68087 9.21754H1.65663V15.686C1.65663 17.1134 2.75602 18.2712 4.11145 18.2712H15.8886C17.244 18.2712 18.3434 17.1134 18.3434 15.686V9.21754H14.3162ZM14.8343 2.10944C14.4127 0.872324 13.3133 0 12.003 0H7.99699C6.68675 0 5.58735 0.872324 5.18072 2.09358H4.00602C1.79217 2.09358 0 3.98097 0 6.31245V15.797C0 18.1126 1.79217 20 4.00602 20.0159H16.009C18.2229 20.0159 20.0151 18.1285 20.0151 15.797V6.32831C20.0151 3.99683 18.2229 2.10944 16.009 2.10944H14.8343ZM14.6687 4.74227H16.0994C16.5964 4.74227 17.003 5.13878 17.003 5.64632C17.003 6.15385 16.5964 6.55036 16.0994 6.55036H14.6687C14.1717 6.55036 13.7651 6.13799 13.7651 5.64632C13.7651 5.13878 14.1717 4.74227 14.6687 4.74227Z";
                        rightBarDragDropNormolBestScreen._path.Data = _converter.ConvertFromString(pathStr) as Geometry;
                        rightBarDragDropNormolBestScreen._toggleButton.IsChecked = isShow;
                        rightBarDragDropNormolBestScreen._textBlock.SetResourceReference(TextBlock.TextProperty, "tg.mainframe.setting.shortcut.page.screenshot");
                        rightBarDragDropNormolBestScreen.Margin = _thickness;
                        rightBarDragDropNormolBestScreen.SetBinding(FrameworkElement.WidthProperty, _binding);

                        rightBarDragDropNormolBestScreen._toggleButton.CommandParameter = rightBarDragDropNormolBestScreen;
                        rightBarDragDropNormolBestScreen._toggleButton.Command = new RelayCommand(ChangeRightButtonShowOrHide);
                        _rightBarDragDropControlList.Add(rightBarDragDropNormolBestScreen);
                    }
                    break;

                case "SCREEN_RECORD":
                    {
                        RightBarDragDropNormol rightBarDragDropNormolBestScreen = new RightBarDragDropNormol() { Name = "SCREEN_RECORD" };
                        string pathStr = "M18.7363 2.73943C18.9684 2.53191 19.2908 2.50423 19.5616 2.64258C19.8324 2.78094 20 3.07149 20 3.38969V15.1222C20 15.4404 19.8324 15.7448 19.5616 15.8832C19.2908 16.0215 18.9684 15.98 18.7363 15.7863L16.3121 13.7802V16.1322C16.3121 17.1699 15.5513 18 14.6099 18H1.70213C0.760803 18 0 17.156 0 16.1322V1.8678C0 0.830124 0.760803 0 1.70213 0H14.6099C15.5513 0 16.325 0.830124 16.3121 1.8678V4.74557L18.7363 2.73943ZM16.0026 11.3866L18.4268 13.3928V5.11914L16.0026 7.12529C15.7705 7.33282 15.4481 7.36049 15.1773 7.22214C14.9065 7.08379 14.7389 6.7794 14.7389 6.46118V1.8678C14.7389 1.77095 14.6873 1.68793 14.6099 1.68793H1.70213C1.63765 1.68793 1.57318 1.77095 1.57318 1.8678V16.1322C1.57318 16.229 1.62476 16.3121 1.70213 16.3121H14.6099C14.6744 16.3121 14.7389 16.229 14.7389 16.1322V12.0507C14.7389 11.7325 14.9065 11.4281 15.1773 11.2898C15.4481 11.1514 15.7576 11.1929 16.0026 11.3866ZM3 6C3 4.89473 3.89729 4 5 4C6.10271 4 7 4.89473 7 6C7 7.10527 6.10271 8 5 8C3.89729 8 3 7.10527 3 6Z";
                        rightBarDragDropNormolBestScreen._path.Data = _converter.ConvertFromString(pathStr) as Geometry;
                        rightBarDragDropNormolBestScreen._toggleButton.IsChecked = isShow;
                        rightBarDragDropNormolBestScreen._textBlock.SetResourceReference(TextBlock.TextProperty, "tg.mainframe.setting.shortcut.page.record");
                        rightBarDragDropNormolBestScreen.Margin = _thickness;
                        rightBarDragDropNormolBestScreen.SetBinding(FrameworkElement.WidthProperty, _binding);

                        rightBarDragDropNormolBestScreen._toggleButton.CommandParameter = rightBarDragDropNormolBestScreen;
                        rightBarDragDropNormolBestScreen._toggleButton.Command = new RelayCommand(ChangeRightButtonShowOrHide);
                        _rightBarDragDropControlList.Add(rightBarDragDropNormolBestScreen);
                    }
                    break;
                case "SOUND_SETTING":
                    {
                        RightBarDragDropNormol rightBarDragDropNormolBestScreen = new RightBarDragDropNormol() { Name = "SOUND_SETTING" };
                        string pathStr = "M15.1744 13.6262C14.9651 13.6262 14.7558 13.5146 14.6163 13.3054C14.3837 12.9428 14.4419 12.4128 14.7442 12.1339C15.3256 11.59 15.6512 10.781 15.6512 9.90237C15.6512 9.12134 15.3721 8.3682 14.8953 7.82427C14.6163 7.51743 14.593 6.98745 14.8488 6.63877C15.1047 6.30404 15.5465 6.27615 15.8372 6.58298C16.6047 7.43375 17.0465 8.63319 17.0465 9.88842C17.0465 11.2831 16.5116 12.5802 15.593 13.4449C15.4767 13.5704 15.3256 13.6262 15.1744 13.6262ZM16.0116 2.76151C15.5698 2.53835 15.0581 2.7894 14.8721 3.31939C14.686 3.84937 14.8953 4.46304 15.3372 4.68619C17.1163 5.59275 18.2674 7.67085 18.2674 9.98605C18.2674 12.3291 17.093 14.4212 15.2907 15.3138C14.8488 15.537 14.6279 16.1367 14.814 16.6806C14.9535 17.0851 15.2791 17.3361 15.6163 17.3361C15.7209 17.3361 15.8372 17.3082 15.9419 17.2524C18.407 16.0391 20.0116 13.1939 20.0116 9.98605C20 6.83403 18.4302 3.98884 16.0116 2.76151ZM12.9535 2.39888V17.6151C12.9535 18.94 12.0698 20.0139 10.9767 20.0139C10.814 20.0139 10.6628 19.9582 10.5233 19.8605L3.0814 14.463H2.24419C1.01163 14.463 0 13.2357 0 11.7434V8.25662C0 6.7643 1.01163 5.53696 2.24419 5.53696H3.0814L10.5233 0.13947C10.6628 0.055788 10.814 0 10.9767 0C12.0698 0 12.9535 1.07392 12.9535 2.39888ZM2.2907 12.371L2.24419 7.64296C1.97674 7.64296 1.74419 7.9219 1.74419 8.25662V11.7434C1.74419 12.0781 1.97674 12.371 2.24419 12.371H2.2907ZM11.2093 2.39888C11.2093 2.30126 11.1744 2.21757 11.1163 2.16179L4.03488 7.29428V12.7057L11.1163 17.8382C11.1744 17.7824 11.2093 17.6987 11.2093 17.6011V2.39888Z";
                        rightBarDragDropNormolBestScreen._path.Data = _converter.ConvertFromString(pathStr) as Geometry;
                        rightBarDragDropNormolBestScreen._toggleButton.IsChecked = isShow;
                        rightBarDragDropNormolBestScreen._textBlock.SetResourceReference(TextBlock.TextProperty, "tg.button.tip.transfer");
                        rightBarDragDropNormolBestScreen.Margin = _thickness;
                        rightBarDragDropNormolBestScreen.SetBinding(FrameworkElement.WidthProperty, _binding);

                        rightBarDragDropNormolBestScreen._toggleButton.CommandParameter = rightBarDragDropNormolBestScreen;
                        rightBarDragDropNormolBestScreen._toggleButton.Command = new RelayCommand(ChangeRightButtonShowOrHide);
                        _rightBarDragDropControlList.Add(rightBarDragDropNormolBestScreen);
                    }
                    break;

                case "BREATH_SCREEN":
                    {
                        RightBarDragDropNormol rightBarDragDropNormolBestScreen = new RightBarDragDropNormol() { Name = "BREATH_SCREEN" };
                        string pathStr = "M14.0537 0H3.94633C1.76702 0 0 1.88356 0 4.20662V17.7934C0 20.1164 1.76702 22 3.94633 22H14.0537C16.233 22 18 20.1164 18 17.7934V4.20662C18 1.88356 16.233 0 14.0537 0ZM16.233 17.7934C16.233 19.0742 15.2552 20.1164 14.0537 20.1164H3.94633C2.74476 20.1164 1.76702 19.0742 1.76702 17.7934V4.20662C1.76702 2.9258 2.74476 1.88356 3.94633 1.88356H14.0537C15.2552 1.88356 16.233 2.9258 16.233 4.20662V17.7934ZM12.8521 7.97374C13.7238 8.7774 14.2657 9.93265 14.3482 11.1632C14.4306 12.3938 14.0419 13.6119 13.2762 14.5411C11.6741 16.4749 8.91754 16.6758 7.07984 14.9806C6.19634 14.1769 5.64267 13.0217 5.57199 11.7785C5.57199 11.5902 5.66623 11.4269 5.83115 11.3516C5.98429 11.2763 6.17277 11.3014 6.30236 11.4395L6.36126 11.5023C7.52749 12.5696 9.28272 12.4566 10.2958 11.226C11.1322 10.2215 11.2147 8.72717 10.5079 7.62215C10.4136 7.47146 10.4136 7.27055 10.5079 7.11986C10.6021 6.96918 10.7788 6.89384 10.9437 6.93151C11.6387 7.10731 12.2984 7.4589 12.8521 7.97374ZM5.58377 8.80251C5.58377 9.05365 5.39529 9.24201 5.17147 9.24201H4.48822V9.88242C4.48822 10.1336 4.29974 10.3219 4.07592 10.3219C3.85209 10.3219 3.66361 10.1336 3.66361 9.89498V9.25457H2.99215C2.75654 9.25457 2.57984 9.05365 2.57984 8.81507C2.57984 8.56393 2.76832 8.37557 2.99215 8.37557H3.66361V7.59703C3.66361 7.43379 3.74607 7.29566 3.87565 7.20776C4.00524 7.13242 4.15838 7.13242 4.28796 7.20776C4.41754 7.2831 4.48822 7.43379 4.48822 7.59703V8.36301H5.15969C5.39529 8.36301 5.58377 8.56393 5.58377 8.80251ZM6.95026 5.12329C6.95026 4.87215 7.13874 4.68379 7.36257 4.68379H8.03403V3.91781C8.03403 3.75457 8.11649 3.61644 8.24607 3.52854C8.37565 3.4532 8.5288 3.4532 8.65838 3.52854C8.78796 3.60388 8.87042 3.75457 8.87042 3.91781V4.68379H9.54189C9.77749 4.68379 9.95419 4.8847 9.95419 5.12329C9.95419 5.37443 9.76571 5.56279 9.54189 5.56279H8.87042V6.2032C8.87042 6.36644 8.78796 6.50457 8.65838 6.59247C8.54058 6.68037 8.37565 6.68037 8.24607 6.59247C8.11649 6.51712 8.03403 6.36644 8.03403 6.21575V5.56279H7.37435C7.13874 5.56279 6.95026 5.37443 6.95026 5.12329Z";
                        rightBarDragDropNormolBestScreen._path.Data = _converter.ConvertFromString(pathStr) as Geometry;
                        rightBarDragDropNormolBestScreen._toggleButton.IsChecked = isShow;
                        rightBarDragDropNormolBestScreen._textBlock.SetResourceReference(TextBlock.TextProperty, "tg.main.window.right.bar.text.show.button.breath.screen");
                        rightBarDragDropNormolBestScreen.Margin = _thickness;
                        rightBarDragDropNormolBestScreen.SetBinding(FrameworkElement.WidthProperty, _binding);

                        rightBarDragDropNormolBestScreen._toggleButton.CommandParameter = rightBarDragDropNormolBestScreen;
                        rightBarDragDropNormolBestScreen._toggleButton.Command = new RelayCommand(ChangeRightButtonShowOrHide);
                        _rightBarDragDropControlList.Add(rightBarDragDropNormolBestScreen);
                    }
                    break;

                case "HIDE_BORDER":
                    {
                        RightBarDragDropNormol rightBarDragDropNormolBestScreen = new RightBarDragDropNormol() { Name = "HIDE_BORDER" };
                        string pathStr = "M17.5 16H2.5C1.12565 16 0 14.8957 0 13.5474V4.08347C0 3.63403 0.379581 3.26164 0.837696 3.26164C1.29581 3.26164 1.67539 3.63403 1.67539 4.08347V13.5474C1.67539 13.9968 2.05497 14.3692 2.51309 14.3692H17.5131C17.9712 14.3692 18.3508 13.9968 18.3508 13.5474V2.45265C18.3508 2.00321 17.9712 1.63082 17.5131 1.63082H9.1623C8.70419 1.63082 8.32461 1.25843 8.32461 0.808989C8.32461 0.359551 8.70419 0 9.1623 0H17.5C18.8743 0 20 1.10433 20 2.45265V13.5474C20 14.8957 18.8743 16 17.5 16ZM0.837696 0C0.379581 0 0 0.372392 0 0.82183C0 1.27127 0.379581 1.64366 0.837696 1.64366C1.29581 1.64366 1.67539 1.27127 1.67539 0.82183C1.67539 0.372392 1.29581 0 0.837696 0ZM3.3377 0C2.86649 0 2.5 0.372392 2.5 0.82183C2.5 1.27127 2.87958 1.64366 3.3377 1.64366C3.79581 1.64366 4.17539 1.27127 4.17539 0.82183C4.17539 0.372392 3.79581 0 3.3377 0ZM5.8377 0C5.36649 0 5 0.372392 5 0.82183C5 1.27127 5.36649 1.63082 5.8377 1.63082C6.29581 1.63082 6.67539 1.25843 6.67539 0.808989C6.6623 0.372392 6.29581 0 5.8377 0Z";
                        rightBarDragDropNormolBestScreen._path.Data = _converter.ConvertFromString(pathStr) as Geometry;
                        rightBarDragDropNormolBestScreen._toggleButton.IsChecked = isShow;
                        rightBarDragDropNormolBestScreen._textBlock.SetResourceReference(TextBlock.TextProperty, "tg.main.window.right.bar.text.show.button.hide.border");
                        rightBarDragDropNormolBestScreen.Margin = _thickness;
                        rightBarDragDropNormolBestScreen.SetBinding(FrameworkElement.WidthProperty, _binding);

                        rightBarDragDropNormolBestScreen._toggleButton.CommandParameter = rightBarDragDropNormolBestScreen;
                        rightBarDragDropNormolBestScreen._toggleButton.Command = new RelayCommand(ChangeRightButtonShowOrHide);
                        _rightBarDragDropControlList.Add(rightBarDragDropNormolBestScreen);
                    }
                    break;
                case "LIVE_STREAMING":
                    {
                        RightBarDragDropNormol rightBarDragDropNormolBestScreen = new RightBarDragDropNormol() { Name = "LIVE_STREAMING" };
                        string pathStr = "M18.5592 3.66891H13.0734L15.0165 1.41085C15.2941 1.07483 15.2941 0.510311 14.9636 0.228053C14.6332 -0.107969 14.1309 -0.0542053 13.8533 0.281816L10.9187 3.66891H9.0813L6.09385 0.281816C5.81626 -0.0542053 5.26107 -0.107969 4.9306 0.228053C4.60013 0.510311 4.60013 1.07483 4.87773 1.41085L6.82089 3.66891H1.38797C0.608063 3.66891 0 4.28719 0 5.06676V18.642C0 19.3678 0.608063 19.9996 1.38797 19.9996H18.612C19.3919 19.9996 20 19.3813 20 18.5883V5.06676C19.9471 4.28719 19.3258 3.66891 18.5592 3.66891ZM18.2816 18.306H1.66557V5.34902H18.2816V18.306Z M10.6543 11.1694C10.6543 10.8065 10.3635 10.5108 10.0066 10.5108H9.34567V11.828H9.99339C10.3635 11.828 10.6543 11.5323 10.6543 11.1694ZM11.117 12.7957L11.5268 13.629C11.6722 13.9247 11.5532 14.2742 11.2624 14.4221C11.1831 14.4624 11.0905 14.4893 10.998 14.4893C10.7733 14.4893 10.575 14.3683 10.4825 14.1667L9.99339 13.1586H9.34567V13.8979C9.34567 14.2204 9.08129 14.4893 8.76404 14.4893H8.61864C8.30139 14.4893 8.03701 14.2204 8.03701 13.8979V9.77151C8.03701 9.44893 8.30139 9.18012 8.61864 9.18012H9.90086C10.9187 9.18012 11.8308 9.9328 11.9365 10.9543C12.0159 11.6801 11.6986 12.379 11.117 12.7957ZM15.8625 13.1586H14.2366C14.0516 13.1586 13.9061 13.0108 13.9061 12.8226V9.83872C13.9061 9.47581 13.6153 9.18012 13.2584 9.18012C12.9015 9.18012 12.6107 9.47581 12.6107 9.83872V13.8172C12.6107 14.1801 12.9015 14.4758 13.2584 14.4758H15.8625C16.2194 14.4758 16.5102 14.1801 16.5102 13.8172C16.5102 13.4543 16.2194 13.1586 15.8625 13.1586ZM7.38929 9.77151V12.4866C7.38929 13.5887 6.51685 14.4758 5.43291 14.4758C5.39326 14.4758 5.36682 14.4758 5.32716 14.4758C4.26966 14.4221 3.47654 13.4543 3.47654 12.379V9.77151C3.47654 9.44893 3.74091 9.18012 4.05816 9.18012H4.20357C4.52082 9.18012 4.78519 9.44893 4.78519 9.77151V12.4866C4.78519 12.8495 5.07601 13.1452 5.43291 13.1452C5.78982 13.1452 6.08063 12.8495 6.08063 12.4866V9.77151C6.08063 9.44893 6.34501 9.18012 6.66226 9.18012H6.80767C7.13814 9.18012 7.38929 9.44893 7.38929 9.77151Z";
                        rightBarDragDropNormolBestScreen._path.Data = _converter.ConvertFromString(pathStr) as Geometry;
                        rightBarDragDropNormolBestScreen._toggleButton.IsChecked = isShow;
                        rightBarDragDropNormolBestScreen._textBlock.SetResourceReference(TextBlock.TextProperty, "tg.main.window.right.bar.text.show.button.live.streaming");
                        rightBarDragDropNormolBestScreen.Margin = _thickness;
                        rightBarDragDropNormolBestScreen.SetBinding(FrameworkElement.WidthProperty, _binding);

                        rightBarDragDropNormolBestScreen._toggleButton.CommandParameter = rightBarDragDropNormolBestScreen;
                        rightBarDragDropNormolBestScreen._toggleButton.Command = new RelayCommand(ChangeRightButtonShowOrHide);
                        _rightBarDragDropControlList.Add(rightBarDragDropNormolBestScreen);
                    }
                    break;
            }
        }

        /// <summary>
        /// Like the other command properties below, each read builds a new RelayCommand around the
        /// same handler.
        /// </summary>
        public RelayCommand ShowMouseOnMobileCommand
        {
            get
            {
                return new RelayCommand(ExecuteShowMouseOnMobileCommand);

            }
        }
        public RelayCommand ListBoxMouseMoveCommand
        {
            get
            {
                return new RelayCommand(ExecuteListBoxMouseMoveCommand);

            }
        }

        public RelayCommand ListBoxDropCommand
        {
            get
            {
                return new RelayCommand(ExecuteListBoxDropCommand);

            }
        }
        public RelayCommand WindowSizeAndLocSaveFunc
        {
            get
            {
                return new RelayCommand(ExecuteWindowSizeAndLocSaveFunc);
            }
        }


        /// <summary>
        /// When checkIsVip returns false, the mobile mouse point is forced off. Otherwise it is set
        /// to the opposite of the stored global flag: stored true gives false, stored false gives
        /// true.
        /// </summary>
        private void ExecuteShowMouseOnMobileCommand(object obj)
        {
            if (_softSetting != null)
            {
                if (!AppCenterConstant.checkIsVip(_softSetting))
                {
                    _softSetting.ChangeShowOrHideMobileMousePoint = false;
                }
                else
                {
                    _softSetting.ChangeShowOrHideMobileMousePoint = !GlobalSettingValue.getInstance().gettgShowDeviceMouse();
                }

            }

        }

        /// <summary>
        /// Bound to the list box mouse-move event. Any parameter that is not MouseEventArgs is
        /// ignored.
        /// </summary>
        private void ExecuteListBoxMouseMoveCommand(object obj)
        {
            if (!(obj is MouseEventArgs)) return;
            MouseEventArgs e = obj as MouseEventArgs;
            ListBox_MouseMove(e);
        }

        /// <summary>
        /// Bound to the list box drop event. Any parameter that is not DragEventArgs is ignored.
        /// </summary>
        private void ExecuteListBoxDropCommand(object obj)
        {
            if (!(obj is DragEventArgs)) return;
            DragEventArgs e = obj as DragEventArgs;
            ListBox_Drop(e);
        }

        /// <summary>
        /// Stores the checkbox state as the string "True" or "False". IsChecked.Value throws if the
        /// checkbox is in its null (indeterminate) state.
        /// </summary>
        private void ExecuteWindowSizeAndLocSaveFunc(object obj)
        {
            if (_softSetting != null)
            {
                GlobalSettingValue.getInstance().SaveWindowSizeAndLoctionFlag(_softSetting._saveWindowsSizeAndLocCb.IsChecked.Value + "");
            }
        }


        /// <summary>
        /// Walks up the visual tree from the element's parent and returns the first ancestor of
        /// type T, or null once the root is passed. The starting element itself is never tested.
        /// </summary>
        private T FindVisualParent<T>(DependencyObject child) where T : DependencyObject
        {
            DependencyObject parentObject = VisualTreeHelper.GetParent(child);

            if (parentObject == null) return null;

            T parent = parentObject as T;
            if (parent != null)
                return parent;
            else
                return FindVisualParent<T>(parentObject);
        }
        /// <summary>
        /// A drag starts only while the left button is down and the pointer hits the list box. The
        /// data passed is the ListBoxItem's DataContext; ListBox_Drop reads it as a
        /// RightBarDragDropNormol and ignores anything else. DragDrop.DoDragDrop does not return
        /// until the drag ends, so a drop onto this list completes inside this call.
        /// </summary>
        private void ListBox_MouseMove(MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                var p = e.GetPosition(_softSetting._listBox);
                var result = VisualTreeHelper.HitTest(_softSetting._listBox, p);
                if (result == null)
                {
                    return;
                }

                ListBoxItem lbi = FindVisualParent<ListBoxItem>((DependencyObject)e.OriginalSource);
                if (lbi != null)
                {
                    DragDrop.DoDragDrop(lbi, lbi.DataContext, DragDropEffects.Move);
                }
            }
        }

        /// <summary>
        /// The drop is ignored if the point misses the list box, the dragged data is not a row, no
        /// ListBoxItem is under the pointer, or the row is dropped on itself. Otherwise both lists
        /// are reordered through ChangeIndex and the new order is saved at once.
        /// </summary>
        private void ListBox_Drop(DragEventArgs e)
        {
            var p = e.GetPosition(_softSetting._listBox);
            var result = VisualTreeHelper.HitTest(_softSetting._listBox, p);
            if (result == null)
            {
                return;
            }

            RightBarDragDropNormol objectData = e.Data.GetData(typeof(RightBarDragDropNormol)) as RightBarDragDropNormol;
            if (objectData == null)
            {
                return;
            }
            ListBoxItem lbi = FindVisualParent<ListBoxItem>((DependencyObject)e.OriginalSource);

            if (lbi == null)
            {
                return;
            }

            RightBarDragDropNormol droppedItm = lbi.Content as RightBarDragDropNormol;

            if (droppedItm == objectData)
            {
                return;
            }

            // Positions are taken from the dialog list; ChangeIndex applies the same indices to
            // the main window list.
            int sourceIndex = RightBarDragDropControlList.IndexOf(objectData);
            int targetIndex = RightBarDragDropControlList.IndexOf(droppedItm);

            ChangeIndex(sourceIndex, targetIndex, objectData);

            SaveConfigShow();
        }

        /// <summary>
        /// Nothing moves unless the main window's DataContext is a DevicesMainWindowViewModel. The
        /// main window control is read at sourceIndex before either list changes. Each list gets an
        /// insert followed by a remove, so the item is briefly present twice.
        /// </summary>
        private void ChangeIndex(int sourceIndex, int targetIndex, UserControl source)
        {
            if (_softSetting != null && _softSetting.MainWindow != null)
            {
                var viewModel = _softSetting.MainWindow.DataContext as DevicesMainWindowViewModel;
                if (viewModel != null)
                {
                    UserControl uc = viewModel.RightBarUserControlList.ElementAt(sourceIndex);
                    // Moving down: inserting at targetIndex + 1 leaves positions before it
                    // unchanged, so sourceIndex still points at the original. Example: A,B,C,D
                    // with A (0) dropped on C (2) gives A,B,C,A,D after the insert, then B,C,A,D
                    // after removing index 0, so the item lands just after the target.
                    if (sourceIndex < targetIndex)
                    {
                        RightBarDragDropControlList.Insert(targetIndex + 1, source);
                        RightBarDragDropControlList.RemoveAt(sourceIndex);

                        viewModel.RightBarUserControlList.Insert(targetIndex + 1, uc);
                        viewModel.RightBarUserControlList.RemoveAt(sourceIndex);
                    }
                    else
                    {
                        // Moving up: inserting at targetIndex pushes the original one place right,
                        // so it is removed at sourceIndex + 1. Example: A,B,C,D with D (3) dropped
                        // on B (1) gives A,D,B,C,D, then A,D,B,C after removing index 4, so the
                        // item lands just before the target.
                        int removeIndex = sourceIndex + 1;
                        // Count + 1 is the length after the insert, so this holds whenever
                        // sourceIndex is a valid index of the dialog list.
                        if (RightBarDragDropControlList.Count + 1 > removeIndex)
                        {
                            RightBarDragDropControlList.Insert(targetIndex, source);
                            RightBarDragDropControlList.RemoveAt(removeIndex);

                            viewModel.RightBarUserControlList.Insert(targetIndex, uc);
                            viewModel.RightBarUserControlList.RemoveAt(removeIndex);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs after the user clicks a row's toggle. It finds the main window button with the same
        /// Name and shows it if the toggle is checked, or collapses it if unchecked or null. When
        /// no button is found, visibility is unchanged and nothing is saved.
        /// </summary>
        private void ChangeRightButtonShowOrHide(object obj)
        {
            if (!(obj is RightBarDragDropNormol)) return;
            RightBarDragDropNormol objectData = obj as RightBarDragDropNormol;
            if (_softSetting != null && _softSetting.MainWindow != null)
            {
                var viewModel = _softSetting.MainWindow.DataContext as DevicesMainWindowViewModel;
                if (viewModel != null)
                {
                    UserControl userControl = viewModel.GetRightBarButtonNormolByName(objectData.Name);
                    if (userControl != null)
                    {
                        userControl.Visibility = objectData._toggleButton.IsChecked.GetValueOrDefault() ? Visibility.Visible : Visibility.Collapsed;
                        SaveConfigShow();
                    }
                }
            }          
        }

        /// <summary>
        /// Writes the rows in their current order as "Name,Checked;" entries. Example: KEY_MAPPING
        /// checked and MOUSE_SETTING unchecked gives "KEY_MAPPING,True;MOUSE_SETTING,False;". A
        /// null IsChecked becomes an empty second part, and InitRightBarDragDropControlList skips
        /// such an entry on the next load. Rows that are not RightBarDragDropNormol are left out.
        /// </summary>
        private void SaveConfigShow()
        {
            if (_savaStrBul != null)
            {
                _savaStrBul.Clear();
                for (int i = 0; i < RightBarDragDropControlList.Count; i++)
                {
                    RightBarDragDropNormol userControl = RightBarDragDropControlList[i] as RightBarDragDropNormol;
                    if (userControl != null)
                    {
                        _savaStrBul.Append(userControl.Name + "," + userControl._toggleButton.IsChecked + ";");
                    }
                }
                GlobalSettingValue.getInstance().SaveMainWindowRightBarShowListStr(_savaStrBul.ToString());
            }
        }

        /// <summary>
        /// Returns null only when the list is null or empty. Otherwise Enumerable.First throws
        /// InvalidOperationException if no row has the name, so callers here get an exception for a
        /// name that was never loaded.
        /// </summary>
        public RightBarDragDropNormol GetRightBarDragControlNormolByName(string name)
        {
            if (_rightBarDragDropControlList != null && _rightBarDragDropControlList.Count > 0)
            {
                UserControl userControl = _rightBarDragDropControlList.First(x => x.Name == name);

                if (userControl != null)
                {
                    if (userControl is RightBarDragDropNormol)
                    {
                        return userControl as RightBarDragDropNormol;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Bound to the reset button; each read wraps RestConfigList in a new command.
        /// </summary>
        public RelayCommand ResetDefualtBtnCommand
        {
            get
            {
                return new RelayCommand(RestConfigList);

            }
        }


        /// <summary>
        /// Rebuilds the default order from a constant in the saved format. For each entry at
        /// position i, the row and its main window button are made visible and the row is moved to
        /// i through ChangeIndex. Rows already placed sit before i, so the row is always found at i
        /// or later and the upward branch puts it exactly at i. The flag part of each default entry
        /// is only checked for count and never read, so every listed button is shown. The result is
        /// saved once at the end.
        /// </summary>
        private void RestConfigList(object obj)
        {
            string rightBarSeqStr = Constants.MAIN_WINDOW_RIGHT_BAR_USERCONTROL_ORDER_SHOW_DEFUALT;

            var seqSp = rightBarSeqStr.Split(';');
            List<string> seqSpList = new List<string>(seqSp);

            if (seqSpList != null && seqSpList.Count > 0)
            {
                if (_softSetting != null && _softSetting.MainWindow != null)
                {
                    var viewModel = _softSetting.MainWindow.DataContext as DevicesMainWindowViewModel;
                    if (viewModel != null)
                    {
                        for (int i = 0; i < seqSpList.Count; i++)
                        {
                            if (!string.IsNullOrEmpty(seqSpList[i]))
                            {
                                var itemSp = seqSpList[i].Split(',');
                                if (itemSp.Length == 2 && !string.IsNullOrEmpty(itemSp[0]))
                                {
                                    RightBarDragDropNormol rightBarDragDropNormol = GetRightBarDragControlNormolByName(itemSp[0]);
                                    UserControl userControl = viewModel.GetRightBarButtonNormolByName(itemSp[0]);

                                    // Setting IsChecked in code does not run the toggle's command,
                                    // so the main window button is made visible directly on the
                                    // next line.
                                    rightBarDragDropNormol._toggleButton.IsChecked = true;
                                    userControl.Visibility = Visibility.Visible;


                                    // If the row is already at position i, no move is made.
                                    int removeIndex = RightBarDragDropControlList.IndexOf(rightBarDragDropNormol);
                                    if (removeIndex == i)
                                    {
                                        continue;
                                    }

                                    ChangeIndex(removeIndex, i, rightBarDragDropNormol);
                                }
                            }
                        }
                        SaveConfigShow();
                    }
                }
            }

        }

        /// <summary>
        /// Affects only the KEY_MAPPING, MOUSE_SETTING, SCREEN_SHOT and BREATH_SCREEN buttons; the
        /// other seven are untouched. For each, an unchecked row always collapses the button. A
        /// checked row collapses it when isVisable is true and shows it when false. Example:
        /// checked KEY_MAPPING with isVisable true is Collapsed. Each lookup through
        /// GetRightBarDragControlNormolByName throws if that row is missing from a non-empty list.
        /// </summary>
        public void ControlEnableRightBarBtn(bool isVisable)
        {
            if (_softSetting != null && _softSetting.MainWindow != null)
            {
                var viewModel = _softSetting.MainWindow.DataContext as DevicesMainWindowViewModel;
                if (viewModel != null)
                {
                    UserControl keyMapUserControl = viewModel.GetRightBarButtonNormolByName("KEY_MAPPING");
                    RightBarDragDropNormol keyMapRightBarDragDropNormol = GetRightBarDragControlNormolByName("KEY_MAPPING");
                    if (keyMapUserControl != null && keyMapRightBarDragDropNormol != null)
                    {
                        bool isShowTog = keyMapRightBarDragDropNormol._toggleButton.IsChecked.GetValueOrDefault();
                        if (isShowTog)
                        {
                            keyMapUserControl.Visibility = isVisable ? Visibility.Collapsed : Visibility.Visible;
                        }
                        else
                        {
                            keyMapUserControl.Visibility = Visibility.Collapsed;
                        }
                    }

                    UserControl mouseUserControl = viewModel.GetRightBarButtonNormolByName("MOUSE_SETTING");
                    RightBarDragDropNormol mouseRightBarDragDropNormol = GetRightBarDragControlNormolByName("MOUSE_SETTING");
                    if (mouseUserControl != null && mouseRightBarDragDropNormol != null)
                    {
                        bool isShowTog = mouseRightBarDragDropNormol._toggleButton.IsChecked.GetValueOrDefault();
                        if (isShowTog)
                        {
                            mouseUserControl.Visibility = isVisable ? Visibility.Collapsed : Visibility.Visible;
                        }
                        else
                        {
                            mouseUserControl.Visibility = Visibility.Collapsed;
                        }
                    }

                    UserControl screenShotUserControl = viewModel.GetRightBarButtonNormolByName("SCREEN_SHOT");
                    RightBarDragDropNormol screenShotRightBarDragDropNormol = GetRightBarDragControlNormolByName("SCREEN_SHOT");
                    if (screenShotUserControl != null && screenShotRightBarDragDropNormol != null)
                    {
                        bool isShowTog = screenShotRightBarDragDropNormol._toggleButton.IsChecked.GetValueOrDefault();
                        if (isShowTog)
                        {
                            screenShotUserControl.Visibility = isVisable ? Visibility.Collapsed : Visibility.Visible;
                        }
                        else
                        {
                            screenShotUserControl.Visibility = Visibility.Collapsed;
                        }
                    }

                    UserControl breathScreenUserControl = viewModel.GetRightBarButtonNormolByName("BREATH_SCREEN");
                    RightBarDragDropNormol breathScreenRightBarDragDropNormol = GetRightBarDragControlNormolByName("BREATH_SCREEN");
                    if (breathScreenUserControl != null && breathScreenRightBarDragDropNormol != null)
                    {
                        bool isShowTog = breathScreenRightBarDragDropNormol._toggleButton.IsChecked.GetValueOrDefault();
                        if (isShowTog)
                        {
                            breathScreenUserControl.Visibility = isVisable ? Visibility.Collapsed : Visibility.Visible;
                        }
                        else
                        {
                            breathScreenUserControl.Visibility = Visibility.Collapsed;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Recent stream URLs as ComboBoxItems, newest first. SaveLiveURLByCb often replaces the
        /// whole collection through the setter, so the view has to bind to the property rather than
        /// keep a reference to one instance.
        /// </summary>
        private ObservableCollection<ComboBoxItem> _liveStremingComboxItemCollection;

        public ObservableCollection<ComboBoxItem> LiveStremingComboxItemCollection { get => _liveStremingComboxItemCollection; set { _liveStremingComboxItemCollection = value; OnPropertyChanged("LiveStremingComboxItemCollection"); } }
        public RelayCommand LiveURLBtnCommand
        {
            get
            {
                return new RelayCommand(ExecuteLiveURLBtnCommand);
            }
        }

        /// <summary>
        /// True means idle, so the next click starts a stream. False means a stream was started.
        /// The flag is also passed to the main window through ChangeLiveSteamingBtnStyle.
        /// </summary>
        private bool _isLivedTempFlag = true;
        /// <summary>
        /// When checkIsVip returns false the click does nothing. With a connection manager present
        /// it starts or stops a stream depending on _isLivedTempFlag. Without one it resets the
        /// button through CheckLiveURLBtnStatus. Failures inside the try are logged and leave
        /// whatever UI changes were already made.
        /// </summary>
        private void ExecuteLiveURLBtnCommand(object obj)
        {
            if (!AppCenterConstant.checkIsVip(_softSetting))
            {
            }
            else
            {
                if (_softSetting != null && _softSetting.MainWindow.ConnectControlManager != null)
                {
                    try
                    {
                        if (_isLivedTempFlag)
                        {
                            if (!string.IsNullOrEmpty(_softSetting._liveURLCb.Text))
                            {
                                // The URL is set before StartStream, and both run before the state
                                // changes, so a start that throws leaves the button idle. The URL
                                // is saved to history only after the start call returns without
                                // throwing.
                                _softSetting.MainWindow.ConnectControlManager.SetStreamUrl(_softSetting._liveURLCb.Text);
                                _softSetting.MainWindow.ConnectControlManager.StartStream();
                                _isLivedTempFlag = !_isLivedTempFlag;
                                _softSetting._liveURLBtn.SetResourceReference(Button.ContentProperty, "tg.setting.dialog.live.streaming.url.btn.stop");
                                _softSetting._liveURLBtn.Background = new SolidColorBrush(Colors.Red);
                                _softSetting._liveURLCb.IsEnabled = false;

                                // Saving puts this URL first in the history, so selecting index 0
                                // shows the URL that was just started.
                                SaveLiveURLByCb(_softSetting._liveURLCb.Text);
                                _softSetting._liveURLCb.SelectedIndex = 0;
                            }
                            else
                            {
                                // With an empty URL, the previous hide timer is disposed first.
                                // This stops an earlier timer from hiding the newly shown tip too
                                // soon.
                                CloseHideTipTimer();

                                _softSetting._liveURLTipTb.Visibility = Visibility.Visible;
                                // The callback first fires after 5000 ms and then every 99999 ms,
                                // until CloseHideTipTimer disposes the timer. It runs on a
                                // thread-pool thread, which is why doHideTipTimerRun goes through
                                // the dispatcher.
                                _hideTipTimer = new System.Threading.Timer((object state) =>
                                {
                                    doHideTipTimerRun(state);
                                }, "hideTipTimer", 5000, 99999);
                            }
                        }
                        else
                        {
                            // The flag, button text, color and combo box are reset before
                            // StopStream is called, so if StopStream throws, the button already
                            // shows the idle state.
                            _isLivedTempFlag = !_isLivedTempFlag;
                            _softSetting._liveURLBtn.SetResourceReference(Button.ContentProperty, "tg.setting.dialog.live.streaming.url.btn.start");
                            _softSetting._liveURLBtn.Background = new SolidColorBrush(Colors.Blue);
                            _softSetting._liveURLCb.IsEnabled = true;

                            _softSetting.MainWindow.ConnectControlManager.StopStream();
                        }

                        // Runs after every branch, including the empty-URL case, so the main
                        // window style always follows the current flag.
                        if (_softSetting != null && _softSetting.MainWindow != null)
                        {
                            var viewModel = _softSetting.MainWindow.DataContext as DevicesMainWindowViewModel;
                            if (viewModel != null)
                            {
                                viewModel.ChangeLiveSteamingBtnStyle(_isLivedTempFlag);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.UserErr("", this.GetType().Name, "", "Open stream err: " + ex?.ToString());
                    }
                }
                else
                {
                    CheckLiveURLBtnStatus();
                }
            }
        }

        public RelayCommand LiveURLBuyTHABtnCommand
        {
            get
            {
                return new RelayCommand(ExecuteLiveURLBuyTHABtnCommand);
            }
        }

        /// <summary>
        /// Opens a fixed web address with Process.Start, which hands it to the system's default
        /// handler. Any failure is swallowed.
        /// </summary>
        private void ExecuteLiveURLBuyTHABtnCommand(object obj)
        {
            if (_softSetting != null)
            {
                try
                {
                    System.Diagnostics.Process.Start("https://shop.example/");
                }
                catch (Exception)
                {

                }
            }
        }

        /// <summary>
        /// When a connection manager exists, nothing changes, so the button of a running stream
        /// keeps its stop state.
        /// </summary>
        public void CheckLiveURLBtnStatus()
        {
            if (_softSetting != null)
            {

                // With no connection manager the flag is set to idle and the button is reset to
                // its start state.
                if (_softSetting.MainWindow.ConnectControlManager == null)
                {
                    _isLivedTempFlag = true;
                    _softSetting._liveURLBtn.SetResourceReference(Button.ContentProperty, "tg.setting.dialog.live.streaming.url.btn.start");
                    _softSetting._liveURLBtn.Background = new SolidColorBrush(Colors.Blue);
                    _softSetting._liveURLCb.IsEnabled = true;
                }
            }
        }

        /// <summary>
        /// txtFile is a directory path that must end with a separator, because the file name is
        /// appended by plain string concatenation. The file is created first because
        /// FileMode.Truncate requires an existing file. The file then holds one line per entry in
        /// list order. Any exception is swallowed, so a failed write leaves the history file
        /// unchanged or partly written with no report.
        /// </summary>
        public void WriteListToTextFile(List<string> list, String txtFile)
        {
            try
            {
                if (!Directory.Exists(txtFile))
                {
                    Directory.CreateDirectory(txtFile);
                }
                String contentStr = txtFile + "live_steaming_url.txt";
                if (!File.Exists(contentStr))
                {
                    File.Create(contentStr).Close();
                }
                FileStream fs = new FileStream(contentStr, FileMode.Truncate, FileAccess.ReadWrite);
                StreamWriter streamWriter = new StreamWriter(fs);
                streamWriter.Flush();
                streamWriter.BaseStream.Seek(0, SeekOrigin.Begin);
                for (int i = 0; i < list.Count; i++)
                    streamWriter.WriteLine(list[i]);
                streamWriter.Flush();
                streamWriter.Close();
                fs.Close();
            }
            catch (Exception) { }

        }

        /// <summary>
        /// Returns null when the directory or the file is missing. Otherwise it returns every line
        /// in file order, which may be an empty list. Unlike the writer, it does not catch
        /// exceptions, so a read failure reaches the caller, here the constructor.
        /// </summary>
        public List<String> ReadTextFileToList(String fileName)
        {
            if (!Directory.Exists(fileName))
            {
                return null;
            }
            String contentStr = fileName + "live_steaming_url.txt";
            if (!File.Exists(contentStr))
            {
                return null;
            }
            FileStream fs = new FileStream(contentStr, FileMode.Open, FileAccess.Read);
            List<String> list = new List<String>() { };
            StreamReader streamReader = new StreamReader(fs);
            streamReader.BaseStream.Seek(0, SeekOrigin.Begin);
            string lineStr = streamReader.ReadLine();
            while (lineStr != null)
            {
                list.Add(lineStr);
                lineStr = streamReader.ReadLine();
            }
            streamReader.Close();
            fs.Close();
            return list;
        }

        /// <summary>
        /// Hides the purchase panel in the international build. It then loads at most the first
        /// five saved lines, which are the most recent ones since saves write newest first, into
        /// the existing collection without replacing it. SelectedIndex is set to 0 whenever the
        /// file exists, even if it is empty. A missing file leaves the combo box empty with no
        /// selection set.
        /// </summary>
        private void InitLiveURLBySaved()
        {
            if (Constants.International)
            {
                _softSetting._liveURLBuyTHASp.Visibility = Visibility.Collapsed;
            }

            List<String> list = ReadTextFileToList(_dstPath);
            if (list != null)
            {
                if (list.Count > 0 && list.Count <= 5)
                {
                    foreach (String liveUrlStr in list)
                    {
                        LiveStremingComboxItemCollection.Add(new ComboBoxItem() { Content = liveUrlStr, Foreground = new SolidColorBrush(Colors.Black), VerticalAlignment = VerticalAlignment.Stretch, VerticalContentAlignment = VerticalAlignment.Center, HorizontalAlignment = HorizontalAlignment.Stretch, HorizontalContentAlignment = HorizontalAlignment.Left });
                    }
                }
                else if (list.Count > 5)
                {
                    List<String> list2 = list.GetRange(0, 5);
                    if (list2 != null && list2.Count > 0)
                    {
                        foreach (String liveUrlStr in list2)
                        {
                            LiveStremingComboxItemCollection.Add(new ComboBoxItem() { Content = liveUrlStr, Foreground = new SolidColorBrush(Colors.Black), VerticalAlignment = VerticalAlignment.Stretch, VerticalContentAlignment = VerticalAlignment.Center, HorizontalAlignment = HorizontalAlignment.Stretch, HorizontalContentAlignment = HorizontalAlignment.Left });
                        }
                    }
                }
                _softSetting._liveURLCb.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Keeps at most five unique URLs, newest first, then rewrites the history file. A URL
        /// matches an existing item only by exact, case-sensitive equality of Content, and at most
        /// one matching item is removed. With one to four items, any match is removed and the URL
        /// is put first: [B,C] saving A gives [A,B,C], while [B,C] saving C gives [C,B]. With none,
        /// the URL is simply added.
        /// </summary>
        private void SaveLiveURLByCb(String url)
        {
            if (!string.IsNullOrEmpty(url))
            {
                if (LiveStremingComboxItemCollection != null)
                {
                    if (LiveStremingComboxItemCollection.Count > 0 && LiveStremingComboxItemCollection.Count < 5)
                    {
                        ComboBoxItem cbItemExist = null;
                        foreach (ComboBoxItem item in LiveStremingComboxItemCollection)
                        {
                            if (item.Content.Equals(url))
                            {
                                cbItemExist = item;
                            }
                        }
                        if (cbItemExist != null)
                        {
                            LiveStremingComboxItemCollection.Remove(cbItemExist);
                        }
                       // Reversing, appending and reversing back puts the new item first while
                       // keeping the others in order. The result goes through the setter, which
                       // replaces the collection and raises a change.
                       List<ComboBoxItem> collection =  LiveStremingComboxItemCollection.ToList<ComboBoxItem>();
                       collection.Reverse();

                       collection.Add(new ComboBoxItem() { Content = url, Foreground = new SolidColorBrush(Colors.Black), VerticalAlignment = VerticalAlignment.Stretch, VerticalContentAlignment = VerticalAlignment.Center, HorizontalAlignment = HorizontalAlignment.Stretch, HorizontalContentAlignment = HorizontalAlignment.Left });
                       collection.Reverse();
                       LiveStremingComboxItemCollection = new ObservableCollection<ComboBoxItem>(collection);
                    }
                    else if (LiveStremingComboxItemCollection.Count >= 5)
                    {
                        ComboBoxItem cbItemExist = null;
                        foreach (ComboBoxItem item in LiveStremingComboxItemCollection)
                        {
                            if (item.Content.Equals(url))
                            {
                                cbItemExist = item;
                            }
                        }
                        if (cbItemExist != null)
                        {
                            LiveStremingComboxItemCollection.Remove(cbItemExist);
                        }

                        // If removing a match brought a full list below five, the same put-first
                        // step as the short-list case is used.
                        if (LiveStremingComboxItemCollection.Count < 5)
                        {
                            List<ComboBoxItem> collection = LiveStremingComboxItemCollection.ToList<ComboBoxItem>();
                            collection.Reverse();

                            collection.Add(new ComboBoxItem() { Content = url, Foreground = new SolidColorBrush(Colors.Black), VerticalAlignment = VerticalAlignment.Stretch, VerticalContentAlignment = VerticalAlignment.Center, HorizontalAlignment = HorizontalAlignment.Stretch, HorizontalContentAlignment = HorizontalAlignment.Left });
                            collection.Reverse();
                            LiveStremingComboxItemCollection = new ObservableCollection<ComboBoxItem>(collection);
                        }
                        else
                        {
                            // Full list with no match: the oldest entry is dropped. Example:
                            // [A,B,C,D,E] saving F reverses to [E,D,C,B,A], GetRange(1,4) keeps
                            // [D,C,B,A], appending F and reversing gives [F,A,B,C,D]. Using Count
                            // - 4 keeps the four newest even if more than five items were present.
                            List<ComboBoxItem> collection = LiveStremingComboxItemCollection.ToList<ComboBoxItem>();
                            collection.Reverse();
                            List<ComboBoxItem> list = collection.GetRange(LiveStremingComboxItemCollection.Count - 4, 4);
                            list.Add(new ComboBoxItem() { Content = url, Foreground = new SolidColorBrush(Colors.Black), VerticalAlignment = VerticalAlignment.Stretch, VerticalContentAlignment = VerticalAlignment.Center, HorizontalAlignment = HorizontalAlignment.Stretch, HorizontalContentAlignment = HorizontalAlignment.Left });
                            list.Reverse();
                            LiveStremingComboxItemCollection = new ObservableCollection<ComboBoxItem>(list);
                        }
                    }
                    else if (LiveStremingComboxItemCollection.Count == 0)
                    {
                        LiveStremingComboxItemCollection.Add(new ComboBoxItem() { Content = url, Foreground = new SolidColorBrush(Colors.Black), VerticalAlignment = VerticalAlignment.Stretch, VerticalContentAlignment = VerticalAlignment.Center, HorizontalAlignment = HorizontalAlignment.Stretch, HorizontalContentAlignment = HorizontalAlignment.Left });
                    }
                }

                // Every save rewrites the whole file from the current items, newest first. The
                // constructor later reads that file back in the same order.
                if (LiveStremingComboxItemCollection.Count > 0)
                {
                    List<String> list = new List<String>() { };
                    foreach (ComboBoxItem item in LiveStremingComboxItemCollection)
                    {
                        list.Add(item.Content.ToString());
                    }
                    if (list != null && list.Count > 0)
                    {
                        WriteListToTextFile(list, _dstPath);
                    }
                }
            }
        }

        /// <summary>
        /// Called from the timer's thread-pool thread. Dispatcher.Invoke runs the change on the
        /// view's UI thread and waits for it. Hidden keeps the tip's layout space, unlike
        /// Collapsed.
        /// </summary>
        private void doHideTipTimerRun(object state)
        {
            if (_softSetting != null)
            {
                _softSetting.Dispatcher.Invoke(new Action(() =>
                {
                    _softSetting._liveURLTipTb.Visibility = Visibility.Hidden;

                }));
            }
        }
        /// <summary>
        /// Example: empty-URL clicks at 0 s and 4 s. Without this disposal the first timer would
        /// hide the tip at 5 s. With it, the tip stays until 9 s.
        /// </summary>
        private void CloseHideTipTimer()
        {
            if ((_hideTipTimer != null))
            {
                _hideTipTimer.Dispose();
                _hideTipTimer = null;
            }
        }
        /// <summary>
        /// Directory of the URL history file, ending with a separator so that appending
        /// "live_steaming_url.txt" gives a valid file path. As a field initializer it is set before
        /// the constructor body reads it.
        /// </summary>
        private String _dstPath = Constants.TG_TEMP_PATH + "\\resource\\";

        /// <summary>
        /// Timer that hides the live URL tip. It is null until the first empty-URL click and is
        /// replaced on each later one.
        /// </summary>
        private System.Threading.Timer _hideTipTimer = null;
    }
}
