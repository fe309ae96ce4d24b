/*
 * Backs a popup where the user binds a smart-key label's macro to the game hotkey drag dialog,
 * picks a smart-key speed mode, lists and deletes AI model entries, and moves between a selection
 * panel and a download panel. The owner sets DevMainWnd and ParentWnd and then calls OnInit, which
 * fills DataList from the game smart-key controller and appends entries to ComboxCollect. Panels
 * are switched only by assigning the Visibility properties, each of which notifies the bound view.
 * The speed mode is read and written directly on the global settings model, and its change command
 * saves it and restarts the smart-key controller.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media.Effects;
using EvlaZo.AppCenter;
using EvlaZo.Common;
using EvlaZo.GameHotKey.Controller;
using EvlaZo.Helper;
using EvlaZo.View.PopupView.Model;
using EvlaZo.View.PopupView.View;
using EvlaZo.View.SettingView.Model;
using EvlaZo.ViewModel;
using static EvlaZo.Common.Log;

namespace EvlaZo.View.PopupView
{
    public class AIModSetViewModel : ViewModelBase
    {
        /// <summary>
        /// Holds no state of its own: both accessors go to
        /// GlobalConfigHelper.Instance.SettingsModel, so other readers of that model see a change
        /// at once, but it is written to the configuration file only when
        /// SmartKeySpeedModeChangeCmd runs.
        /// </summary>
        public int SmartKeySpeedMode {
            get
            {
                return GlobalConfigHelper.Instance.SettingsModel.SmartKeySpeedMode;
            }
            set
            {
                GlobalConfigHelper.Instance.SettingsModel.SmartKeySpeedMode = value;
                OnPropertyChanged();
            }
        }
        private List<string> _dataList;
        private string checkModelResult = string.Empty;
        /// <summary>
        /// The popup opens with the selection panel and progress shown, and the outer panel,
        /// download panel, loading indicator and tip collapsed.
        /// </summary>
        private Visibility panelVis = Visibility.Collapsed;
        private Visibility downLoadPanelVis = Visibility.Collapsed;
        private Visibility selectePanelVis = Visibility.Visible;
        private Visibility progressVis = Visibility.Visible;
        private Visibility loadingVis = Visibility.Collapsed;
        private Visibility tipVis = Visibility.Collapsed;
        private AIModModel localSelectedAIMod;
        private AIModModel selectedAIMod;
        /// <summary>
        /// There are two lists, each with its own selection: LoadAIModelList fills ComboxCollect,
        /// which pairs with SelectedAIMod, while DelCurModelCmd takes its LocalPath from
        /// LocalSelectedAIMod.
        /// </summary>
        private ObservableCollection<AIModModel> localComboxCollect = new ObservableCollection<AIModModel>();
        private ObservableCollection<AIModModel> comboxCollect = new ObservableCollection<AIModModel>();
        private string _selectLabel;

        /// <summary>
        /// BindMacroKeyCmd passes this value to GetSmartKeyModel. Every setter in this class raises
        /// PropertyChanged on each assignment, even when the value is the same.
        /// </summary>
        public string SelectLabel
        {
            get => _selectLabel;
            set
            {
                _selectLabel = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// OnInit fills this with the controller's English label list or its other label list,
        /// depending on Constants.International.
        /// </summary>
        public List<string> DataList
        {
            set
            {
                _dataList = value;
                OnPropertyChanged();
            }
            get => _dataList;
        }
        public string CheckModelResult
        {
            set
            {
                checkModelResult = value;
                OnPropertyChanged();
            }
            get => checkModelResult;
        }
        public Visibility PanelVis
        {
            set
            {
                panelVis = value;
                OnPropertyChanged();
            }
            get => panelVis;
        }
        public Visibility DownLoadPanelVis
        {
            set
            {
                downLoadPanelVis = value;
                OnPropertyChanged();
            }
            get => downLoadPanelVis;
        }
        public Visibility SelectePanelVis
        {
            set
            {
                selectePanelVis = value;
                OnPropertyChanged();
            }
            get => selectePanelVis;
        }
        public Visibility ProgressVis
        {
            set
            {
                progressVis = value;
                OnPropertyChanged();
            }
            get => progressVis;
        }
        public Visibility LoadingVis
        {
            set
            {
                loadingVis = value;
                OnPropertyChanged();
            }
            get => loadingVis;
        }
        public Visibility TipVis
        {
            set
            {
                tipVis = value;
                OnPropertyChanged();
            }
            get => tipVis;
        }
        public ObservableCollection<AIModModel> ComboxCollect
        {
            set
            {
                comboxCollect = value;
                OnPropertyChanged();
            }
            get => comboxCollect;
        }
        public ObservableCollection<AIModModel> LocalComboxCollect
        {
            set
            {
                localComboxCollect = value;
                OnPropertyChanged();
            }
            get => localComboxCollect;
        }

        public AIModModel SelectedAIMod
        {
            set
            {
                selectedAIMod = value;
                OnPropertyChanged();
            }
            get => selectedAIMod;
        }

        public AIModModel LocalSelectedAIMod
        {
            set
            {
                localSelectedAIMod = value;
                OnPropertyChanged();
            }
            get => localSelectedAIMod;
        }

        /// <summary>
        /// DevMainWnd supplies the game control mode and the hotkey drag dialog. ParentWnd is the
        /// hosting popup: it owns the VIP tip and is closed after a macro is bound or a background
        /// download is chosen.
        /// </summary>
        public DevicesMainWindow DevMainWnd { set; get; }
        public EvlaZo.Windows.PopupWindowBase ParentWnd { set; get; }

        public AIModSetViewModel()
        {
        }

        /// <summary>
        /// Each command property builds a new RelayCommand every time it is read.
        /// </summary>
        public RelayCommand ImpModelCmd =>
            new RelayCommand((obj) =>
            {

            });

        public RelayCommand DelCurModelCmd =>
            new RelayCommand((obj) =>
            {
                if (LocalSelectedAIMod != null && !string.IsNullOrEmpty(LocalSelectedAIMod.LocalPath))
                {
                    // When the directory is missing, the command only writes a console message. In
                    // either case LocalSelectedAIMod and LocalComboxCollect stay as they are.
                    if (System.IO.Directory.Exists(LocalSelectedAIMod.LocalPath)) { 

                        // Top-level files are deleted first, then the folder with any subfolders.
                        // A file that cannot be deleted stops the delete, and the error is reported.
                        try
                        {
                            string[] files = System.IO.Directory.GetFiles(LocalSelectedAIMod.LocalPath);
                            foreach( var f in files)
                            {
                                System.IO.File.Delete(f);
                            }
                            // The recursive overload also removes any subfolders that are left.
                            System.IO.Directory.Delete(LocalSelectedAIMod.LocalPath, true);
                        }
                        catch (Exception e) when (e is System.IO.IOException || e is UnauthorizedAccessException)
                        {
                            // Only IOException and UnauthorizedAccessException are caught, and any
                            // other exception leaves the command. Files removed before the failure
                            // stay deleted.
                            Console.WriteLine(e.Message);
                        }
                       
                    }
                    else
                    {
                        Console.WriteLine("Directory does not exist.");
                    }
                    
                }
            });
        public RelayCommand DelAllModelCmd =>
            new RelayCommand((obj) =>
            {

            });

        public RelayCommand BindMacroKeyCmd =>
            new RelayCommand((obj) =>
            {
                // A user who is not VIP gets the buy tip, owned by ParentWnd, and nothing is
                // bound.
                if (!TGWebUserHandler.Instance.isVipOne())
                {
                    PopupWndManager.Instance.ShowBuyVipTip(ParentWnd);
                    return;
                }
                // Binding needs the drag dialog to be visible, a label to be selected and a
                // controller to exist. If any is missing, the command does nothing and the popup
                // stays open.
                if (DevMainWnd != null && DevMainWnd.getGameHotKeyDragDlg().IsVisible == true)
                {
                    if (SelectLabel != null && !string.IsNullOrEmpty(SelectLabel))
                    {
                        GameSmartKeyController controller = DevMainWnd.getGameControlMode().GameSmartKeyController;
                        if (controller != null)
                        {
                            var d = controller.GetSmartKeyModel(SelectLabel);
                            // The popup closes only after a non-empty macro has been added. A
                            // label whose model has an empty Macro changes nothing.
                            if (!string.IsNullOrEmpty(d.Macro))
                            {
                                DevMainWnd.getGameHotKeyDragDlg().AddSmartKeyBindMacroKey(d.Macro);
                                ParentWnd?.Close();
                            }
                        }
                    }
                }
            });

        /// <summary>
        /// CancelDownLoadCmd and ExitDownLoadCmd set the same state: the outer and download panels
        /// collapsed and the selection panel visible.
        /// </summary>
        public RelayCommand CancelDownLoadCmd =>
            new RelayCommand((obj) =>
            {
                PanelVis = Visibility.Collapsed;
                DownLoadPanelVis = Visibility.Collapsed;
                SelectePanelVis = Visibility.Visible;
            });
        public RelayCommand BackgroundDownLoadCmd =>
            new RelayCommand((obj) =>
            {
                ParentWnd?.Close();
            });
        public RelayCommand SelectedCmd =>
            new RelayCommand((obj) =>
            {

            });
        public RelayCommand LocalSelectedCmd =>
            new RelayCommand((obj) =>
            {

            });
        /// <summary>
        /// Opens the outer panel on its selection view. StartDownLoadCmd then replaces the
        /// selection panel with the download panel and leaves PanelVis visible.
        /// </summary>
        public RelayCommand DownLoadCmd =>
            new RelayCommand((obj) =>
            {
                PanelVis = Visibility.Visible;
                DownLoadPanelVis = Visibility.Collapsed;
                SelectePanelVis = Visibility.Visible;
            });
        public RelayCommand ExitDownLoadCmd =>
            new RelayCommand((obj) =>
            {
                PanelVis = Visibility.Collapsed;
                DownLoadPanelVis = Visibility.Collapsed;
                SelectePanelVis = Visibility.Visible;
            });
        public RelayCommand StartDownLoadCmd =>
            new RelayCommand((obj) =>
            {
                SelectePanelVis = Visibility.Collapsed;
                DownLoadPanelVis = Visibility.Visible;
            });

        public RelayCommand SmartKeySpeedModeChangeCmd =>
            new RelayCommand((obj) =>
            {
                // Save records in the configuration file
                SaveInGlobalFile(nameof(GlobalSettingsModel.SmartKeySpeedMode), SmartKeySpeedMode);
                // The save happens before the restart, so the new mode is already in the file when
                // the controller restarts. A null window or control mode skips the restart.
                DevMainWnd?.getGameControlMode()?.StartGameSmartKeyController();
            });
        private void SaveInGlobalFile(string parName, object parVal)
        {
            // The caller passes nameof(GlobalSettingsModel.SmartKeySpeedMode), so the saved name
            // follows the property if it is renamed.
            GlobalConfigHelper.Instance.SaveByAttribute(parName, parVal);
        }
        /// <summary>
        /// Call this after DevMainWnd is set. If it is null, looking up the controller throws, and
        /// like any other exception here that only makes TipVis visible. For example, when
        /// Constants.International is true, DataList gets GetLabelEnList.
        /// </summary>
        public void OnInit()
        {
            try
            {
                TipVis = Visibility.Collapsed;
                if (!CheckComputerCfg())
                    return;
                GameSmartKeyController controller = DevMainWnd.getGameControlMode().GameSmartKeyController;
                if (Common.Constants.International)
                {
                    DataList = controller.GetLabelEnList();
                }
                else
                {
                    DataList = controller.GetLableCnList();
                }

                ReqSupportAIModel();
                LoadAIModelList();
            }
            catch (Exception e)
            {
                TipVis = Visibility.Visible;
            }
        }
        private bool CheckComputerCfg()
        {
            return true;
        }
        private void ReqSupportAIModel()
        {
        }
        private void LoadAIModelList()
        {
            // If the temporary AI model folder does not exist, ComboxCollect is not touched.
            string allModeldir = Constants.TG_TEMP_AIMOD_PATH;
            if (!System.IO.Directory.Exists(allModeldir))
            {
                return; ;
            }
            // Adds six entries: the first four have IsOnlineDataFlag true and the last two false.
            // The collection is not cleared first, so a second OnInit appends another six.
            ComboxCollect.Add(new AIModModel() { Name = "Model 1", DownloadUrl = "baidu", IsOnlineDataFlag = true });
            ComboxCollect.Add(new AIModModel() { Name = "Model 2", DownloadUrl = "tieba", IsOnlineDataFlag = true });
            ComboxCollect.Add(new AIModModel() { Name = "Model 3", DownloadUrl = "qita", IsOnlineDataFlag = true });
            ComboxCollect.Add(new AIModModel() { Name = "Model 4", DownloadUrl = "Model 4", IsOnlineDataFlag = true });
            ComboxCollect.Add(new AIModModel() { Name = "Model 5", DownloadUrl = "Model 5", IsOnlineDataFlag = false });
            ComboxCollect.Add(new AIModModel() { Name = "Model 6", DownloadUrl = "Model 6", IsOnlineDataFlag = false });
        }
    }
}
