using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using EvlaZo.View.PopupView.Contoller;
using EvlaZo.View.PopupView.Enum;
using EvlaZo.View.PopupView.Model;
using EvlaZo.View.PopupView.View;
using EvlaZo.ViewModel;

namespace EvlaZo.View.PopupView
{
    /// <summary>
    /// The list of tips in the remind window: each type shows at most once, in the order the
    /// checks added it. A tip with a link opens the link; one without opens its own panel.
    /// </summary>
    public class RemindMsgListViewModel : ViewModelBase
    {
        public RemindMsgController RemindMsgController { get; set; }

        public ObservableCollection<KeyValuePair<RemindTypes, RemindMsgModel>> RemindMsgList { get; } = new ObservableCollection<KeyValuePair<RemindTypes, RemindMsgModel>>();

        private object _tipContent;
        /// <summary>
        /// The open tip panel, or null when none is open.
        /// </summary>
        public object TipContent
        {
            get => _tipContent;
            set { _tipContent = value; OnPropertyChanged(); }
        }

        public RelayCommand OpenRemindCmd => new RelayCommand(obj =>
        {
            if (obj is RemindTypes types) OpenRemind(types);
        });

        /// <summary>
        /// Adds the tip once; a type the controller has no text for is not shown.
        /// </summary>
        public void AddRmind(RemindTypes remindTypes)
        {
            var model = RemindMsgController?.GetModelByTypes(remindTypes);
            if (model == null) return;
            RunOnUI(() =>
            {
                if (RemindMsgList.Any(x => x.Key == remindTypes)) return;
                RemindMsgList.Add(new KeyValuePair<RemindTypes, RemindMsgModel>(remindTypes, model));
                if (RemindMsgController != null) RemindMsgController.CountNum = RemindMsgList.Count;
            });
        }

        public void DelRmind(RemindTypes remindTypes)
        {
            RunOnUI(() =>
            {
                foreach (var item in RemindMsgList.Where(x => x.Key == remindTypes).ToList())
                {
                    RemindMsgList.Remove(item);
                }
                if (RemindMsgController != null) RemindMsgController.CountNum = RemindMsgList.Count;
            });
        }

        public void OpenRemind(RemindTypes remindTypes)
        {
            var model = RemindMsgController?.GetModelByTypes(remindTypes);
            if (model == null) return;
            if (!string.IsNullOrEmpty(model.RemindUrl))
            {
                try { System.Diagnostics.Process.Start(model.RemindUrl); }
                catch (System.Exception e) { Log.SystemErr("", GetType().Name, "", "open remind url err..." + e.Message); }
                return;
            }
            switch (remindTypes)
            {
                case RemindTypes.HIGH_FPS_INFO: TipContent = new RemindTipForFps(this); break;
                case RemindTypes.HUAWEI_MOBILE_INFO: TipContent = new RemindTipForHWRY(this); break;
                case RemindTypes.WND_DEF_WARNING: TipContent = new RemindTipForWndDef(this); break;
                case RemindTypes.XIAOMI_MOBILE_DEBUG_INFO: TipContent = new RemindTipForXiaoMiDebug(this); break;
                case RemindTypes.MOBILE_FINGER_INFO: TipContent = new RemindTipForFinger(this); break;
                case RemindTypes.CONNECT_MODE_WARNING: TipContent = new RemindTipForConnectMode(this); break;
                case RemindTypes.NVIDIA_PANEL_INFO: TipContent = new RemindTipForNvidiaPanel(this); break;
            }
        }

        public void CloseTip()
        {
            RunOnUI(() => TipContent = null);
        }

        private static void RunOnUI(System.Action action)
        {
            var dispatcher = Application.Current?.Dispatcher;
            if (dispatcher == null || dispatcher.CheckAccess()) action();
            else dispatcher.Invoke(action);
        }
    }
}
