/*
 * Routes connection-stage messages to handlers through a single shared queue, and only the
 * during-connection stage does any work. That stage chooses an action by its numeric Message.
 * Value 1 clears the device's error status, closes its window and reconnects. Value 3 switches to
 * connect and encode mode 1, saves both settings, closes the window and reconnects. Value 2 only
 * closes the window. Window work is posted to the WPF dispatcher, and each reconnect runs on a
 * pool thread after a one-second delay.
 */
using System;
using System.Threading.Tasks;
using EvlaZo.Connect.Enum;
using EvlaZo.Connect.Model;
using EvlaZo.Helper;

namespace EvlaZo.Connect
{
    public class ConnectMsgQueue : DynamicMessageReceiveQueue<ConnectMsgQueueModel>, IDisposable
    {
        /// <summary>
        /// 防止锁死
        /// </summary>
        private static readonly object LockHelper = new object();
        /// <summary>
        /// Lazily created shared instance. The outer null check skips the lock once the instance
        /// exists, and the ?? inside the lock stops two threads that both passed that check from
        /// each creating one.
        /// </summary>
        private static ConnectMsgQueue _instance;
        public static ConnectMsgQueue Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (LockHelper)
                    {
                        _instance = _instance ?? new ConnectMsgQueue();
                    }
                }

                return _instance;
            }
        }

        /// <summary>
        /// 暂停开关
        /// </summary>
        public bool IsNotPause { get; set; } = true;


        /// <summary>
        /// The constructor is public, so instances other than Instance can be made, and each one
        /// calls Register; Dispose pairs this with UnRegister.
        /// </summary>
        public ConnectMsgQueue()
        {
            Register();
        }

        /// <summary>
        /// 检测是否成功接受耗时任务
        /// </summary>
        /// <returns>是否 运行耗时任务</returns>
        public override bool CheckStatus()
        {
            // Returns the pause switch, which is false while paused.
            return IsNotPause;
        }

        public override void DistributeTasks(ConnectMsgQueueModel task)
        {
            // Message types other than these three fall through and are ignored.
            switch (task.MessageType)
            {
                case ConnectMsgQueueTypes.BEFORE_CONNECTING:
                    BeforeConnecting(task);
                    break;
                case ConnectMsgQueueTypes.WHEN_CONNECTING:
                    WhenConnecting(task);
                    break;
                case ConnectMsgQueueTypes.AFTER_CONNECTING:
                    AfterConnecting(task);
                    break;
            }
        }

        private void BeforeConnecting(ConnectMsgQueueModel task)
        {
        }

        private void WhenConnecting(ConnectMsgQueueModel task)
        {
            // Values other than 1, 2 and 3 do nothing, and so does any Parm that is not a
            // DevicesMainWindow.
            switch (task.Message)
            {
                case 1://断开此设备并重连
                    if (task.Parm is DevicesMainWindow devWnd)
                    {
                        var devModel = devWnd.DevViewModel;
                        if (devModel != null)
                        {
                            devModel.ChangeConnectIssueStatus(ConnectErrTypeEnum.None,string.Empty);
                            // InvokeAsync queues the close on the UI thread without waiting for
                            // it, so this handler carries on at once.
                            _ = System.Windows.Application.Current.Dispatcher.InvokeAsync(new Action(() =>
                            {
                                devWnd.DevViewModel.Loading();
                                devWnd.IsCloseWnd = true;
                                devWnd.Close();
                            }));

                            // devModel was captured before the window closed, so the reconnect can
                            // still reach it. The reconnect waits a fixed 1000 ms rather than
                            // waiting for the queued close to finish.
                            _ = Task.Run(async () =>
                             {
                                 await Task.Delay(1000);
                                 
                                 devModel?.StartConnect();
                             });
                        }
                    }
                    break;

                case 3://切换兼容模式后重连
                    if (task.Parm is DevicesMainWindow devWnd1)
                    {
                        var devModel = devWnd1.DevViewModel;
                        if (devModel != null)
                        {
                            _ = System.Windows.Application.Current.Dispatcher.InvokeAsync(new Action(() =>
                            {
                                devWnd1.DevViewModel.Loading();
                                devWnd1.IsCloseWnd = true;
                                devWnd1.Close();
                            }));

                            // This changes the settings object held by the device model, so later
                            // reads see mode 1 even before it is saved.
                            var model = devModel.MobileSettingsExModel.MobileSettingsModel;
                            model.SelectedConnectMode = 1;
                            model.SelectedEncodeMode = 1;

                            //更新配置
                            DevicesConfigHelper.Instance.SaveByAttribute(devModel.MobileSettingsExModel?.DevConfigName, "SelectedConnectMode", model.SelectedConnectMode);
                            DevicesConfigHelper.Instance.SaveByAttribute(devModel.MobileSettingsExModel?.DevConfigName, "SelectedEncodeMode", model.SelectedEncodeMode);

                            // StartNew with an async lambda returns a nested task whose outer part
                            // completes at the first await. Since both are discarded, this acts
                            // like the Task.Run in case 1.
                            _ = Task.Factory.StartNew(async () =>
                            {
                                 await Task.Delay(1000);
                                 
                                 devModel?.StartConnect();
                            });
                        }
                    }
                    break;

                case 2://关闭窗口
                    // Unlike cases 1 and 3, this case reads DevViewModel without a null check and
                    // starts no reconnect.
                    if (task.Parm is DevicesMainWindow devWnd2)
                    {
                        _ = System.Windows.Application.Current.Dispatcher.InvokeAsync(new Action(() =>
                        {
                            devWnd2.DevViewModel.Loading();
                            devWnd2.IsCloseWnd = true;
                            devWnd2.Close();
                        }));
                    }
                    break;
            }
        }

        private void AfterConnecting(ConnectMsgQueueModel task)
        {
        }

        public void Dispose()
        {
            UnRegister();
        }

    }
}
