/*
 * Backs the live-streaming popup. It builds a stream address from the selected URL and an optional
 * code, then starts or stops the stream through the main window's ConnectControlManager. It also
 * flips the button text, colour and address lock to match. _isLivedTempFlag is the single piece of
 * state that decides whether the next button press starts or stops. Each successful start moves
 * the address to the front of a history of at most five entries and rewrites it to
 * live_steaming_url.txt under _dstPath. InitLiveURLBySaved has to run first, because it supplies
 * DevMainWnd and reloads that history.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using EvlaZo.Common;
using EvlaZo.Helper;
using EvlaZo.View.PopupView.Contoller;
using EvlaZo.ViewModel;

namespace EvlaZo.View.PopupView
{
    public class LiveStremViewModel : ViewModelBase
    {
        #region Header

        /// <summary>
        /// True while idle, so the next press of the stream button starts a stream; false while
        /// streaming. This same value is passed to ChangeLiveSteamingBtnStyle after each press.
        /// </summary>
        private bool _isLivedTempFlag = true;

        /// <summary>
        /// Starts at 1, but is set to 0 whenever InitLiveURLBySaved finds a history file and after
        /// every successful start.
        /// </summary>
        private int _urlSelectIndex = 1;

        private string _urlCodeTxt;

        /// <summary>
        /// Bound edit state of the address input: false while a stream runs, and true again after a
        /// stop or a reset by CheckLiveURLBtnStatus.
        /// </summary>
        private bool _urlIsEnable = true;

        private string _urlSelectTxt = string.Empty;

        /// <summary>
        /// Live URL的历史记录
        /// </summary>
        private ObservableCollection<ComboBoxItem> _liveStremingComboxItemCollection = new ObservableCollection<ComboBoxItem>();

        private Timer _hideTipTimer = null;

        /// <summary>
        /// Directory that holds the history file. It ends in a backslash because
        /// WriteListToTextFile and ReadTextFileToList append the file name straight onto it with no
        /// separator.
        /// </summary>
        private string _dstPath = Constants.TG_TEMP_PATH + "\\resource\\";

        /// <summary>
        /// The initial text and brush are the idle start values, the same ones restored by the stop
        /// branch and by CheckLiveURLBtnStatus.
        /// </summary>
        private string _btnTipTxt = CommonHelper.GetLanguageStr("tg.setting.dialog.live.streaming.url.btn.start");

        private Brush _btnBackground = (Brush)Application.Current.FindResource("Global_Bule");

        /// <summary>
        /// InitLiveURLBySaved collapses this when Constants.International is set; otherwise it
        /// stays visible.
        /// </summary>
        private Visibility _tipTxtBuyThaVisible = Visibility.Visible;

        #endregion

        #region Properties

        public string UrlCodeTxt
        {
            get => _urlCodeTxt;
            set
            {
                _urlCodeTxt = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// SaveLiveURLByCb replaces the whole collection in most of its branches instead of editing
        /// it, so this setter's notification is what lets a bound list show the reordered history.
        /// </summary>
        public ObservableCollection<ComboBoxItem> LiveStremingComboxItemCollection
        {
            get => _liveStremingComboxItemCollection;
            set
            {
                _liveStremingComboxItemCollection = value;
                OnPropertyChanged(nameof(LiveStremingComboxItemCollection));
            }
        }

        public int UrlSelectIndex
        {
            get => _urlSelectIndex;
            set
            {
                _urlSelectIndex = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 获取或设置推流地址
        /// </summary>
        public string UrlSelectTxt
        {
            get => _urlSelectTxt;

            set
            {
                _urlSelectTxt = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 获取或设置推流地址编辑状态
        /// </summary>
        public bool UrlIsEnable
        {
            get => _urlIsEnable;
            set
            {
                _urlIsEnable = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 获取或设置推流按钮文案
        /// </summary>
        public string BtnTipTxt
        {
            get => _btnTipTxt;
            set
            {
                _btnTipTxt = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 获取或设置推流按钮背景
        /// </summary>
        public Brush BtnBackground
        {
            get => _btnBackground;
            set
            {
                _btnBackground = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 获取或设置购买THA是否可见
        /// </summary>
        public Visibility TipTxtBuyThaVisible
        {
            get => _tipTxtBuyThaVisible;
            set
            {
                _tipTxtBuyThaVisible = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Set only by InitLiveURLBySaved, and only when the window passed in is a
        /// DevicesMainWindow. While it is null, the stream button changes nothing.
        /// </summary>
        private DevicesMainWindow DevMainWnd { get; set; }

        #endregion

        #region Command

        #region 发起推流

        /// <summary>
        /// Both commands are expression-bodied, so every read of the property builds a new
        /// RelayCommand around the same handler.
        /// </summary>
        public RelayCommand LiveURLBuyTHABtnCommand => new RelayCommand(ExecuteLiveURLBuyTHABtnCommand);

        public RelayCommand LiveURLBtnCommand => new RelayCommand(ExecuteLiveURLBtnCommand);

        /// <summary>
        /// Toggles between start and stop based on _isLivedTempFlag and needs both DevMainWnd and
        /// its ConnectControlManager. Any exception from the manager or the UI updates is logged,
        /// and the flag keeps whatever value it had reached at that point.
        /// </summary>
        private void ExecuteLiveURLBtnCommand(object obj)
        {
            if (DevMainWnd != null && DevMainWnd.ConnectControlManager != null)
            {
                try
                {
                    if (_isLivedTempFlag)
                    {
                        // An empty address leaves the stream and the popup untouched, but the main
                        // window is still told the idle state further down.
                        if (!string.IsNullOrEmpty(UrlSelectTxt))
                        {
                            // The code is joined with a single slash: address "server/app" with
                            // code "key1" gives "server/app/key1", and "server/app/" gives the
                            // same result. Without a code the address is used as it is.
                            string url = UrlSelectTxt;
                            if (!string.IsNullOrEmpty(UrlCodeTxt))
                            {
                                if (!url.EndsWith("/"))
                                    url += "/";
                                url += UrlCodeTxt;
                            }

                            // StartStream runs before the state changes, so a start that throws
                            // leaves the popup and the flag idle.
                            DevMainWnd.ConnectControlManager.SetStreamUrl(url);
                            DevMainWnd.ConnectControlManager.StartStream();
                            // From here on the popup is in the streaming state: stop text, red
                            // brush and a locked address field.
                            _isLivedTempFlag = !_isLivedTempFlag;
                            BtnTipTxt = CommonHelper.GetLanguageStr("tg.setting.dialog.live.streaming.url.btn.stop");
                            BtnBackground = (Brush)Application.Current.FindResource("Global_Red");
                            UrlIsEnable = false;
                            // The history stores the full address with the code appended, so the
                            // saved entry differs from UrlSelectTxt whenever a code was given.
                            SaveLiveURLByCb(url);
                            // SaveLiveURLByCb puts the new address first, so index 0 selects the
                            // stream just started.
                            UrlSelectIndex = 0;
                        }
                    }
                    else
                    {
                        // The idle UI is restored before StopStream is called. If StopStream
                        // throws, the popup already shows the start state while the error is
                        // logged.
                        _isLivedTempFlag = !_isLivedTempFlag;
                        BtnTipTxt = CommonHelper.GetLanguageStr("tg.setting.dialog.live.streaming.url.btn.start");
                        BtnBackground = (Brush)Application.Current.FindResource("Global_Bule");
                        UrlIsEnable = true;
                        DevMainWnd.ConnectControlManager.StopStream();
                    }
                    // Runs after either branch, including the empty-address case, so whenever
                    // nothing threw, the main window's live button style follows the current flag.
                    DevicesMainWindowViewModel vm = DevMainWnd.DataContext as DevicesMainWindowViewModel;
                    if (vm != null)
                    {
                        vm.ChangeLiveSteamingBtnStyle(_isLivedTempFlag);
                    }
                }
                catch (Exception e)
                {
                    Log.UserErr("", GetType().Name, "", "Open stream err: " + e);
                }
            }
            else
            {
                // Without a connection manager the UI is forced back to idle. With no window at
                // all, CheckLiveURLBtnStatus does nothing.
                CheckLiveURLBtnStatus();
            }
        }

        #endregion

        #region 购买推流口令

        /// <summary>
        /// 购买推流口令
        /// </summary>
        /// <param name="obj"></param>
        private void ExecuteLiveURLBuyTHABtnCommand(object obj)
        {
            // Hands a fixed shop page to Process.Start, which opens it with the system's default
            // handler; any failure to launch is ignored.
            try
            {
                System.Diagnostics.Process.Start("https://shop.example/stream-pass");
            }
            catch (Exception)
            {
            }
        }

        #endregion

        #endregion

        #region Methods

        /// <summary>
        /// 检查直播状态
        /// </summary>
        public void CheckLiveURLBtnStatus()
        {
            // Only ever resets to the idle state and never switches the popup into streaming. It
            // acts only when the window is known but its ConnectControlManager is null; otherwise
            // all state is left untouched.
            if (DevMainWnd != null)
            {
                if (DevMainWnd.ConnectControlManager == null)
                {
                    _isLivedTempFlag = true;
                    BtnTipTxt = CommonHelper.GetLanguageStr("tg.setting.dialog.live.streaming.url.btn.start");
                    BtnBackground = (Brush)Application.Current.FindResource("Global_Bule");
                    UrlIsEnable = true;
                }
            }
        }

        /// <summary>
        /// 将列表写入文本文件
        /// </summary>
        /// <remarks>
        /// 写方法
        /// </remarks>
        public void WriteListToTextFile(List<string> list, string txtFile)
        {
            // Any failure on the way, from directory creation to writing, is swallowed, so the
            // file can lag behind the in-memory history.
            try
            {
                // txtFile is treated as a directory path, not a file. It is created when missing,
                // and the file name is appended directly to it.
                if (!Directory.Exists(txtFile))
                {
                    //创建目录
                    Directory.CreateDirectory(txtFile);
                }
                //创建文件路径
                string banDetailInfoFilePath = txtFile + "live_steaming_url.txt";
                //如果文件不存在则新建
                if (!File.Exists(banDetailInfoFilePath))
                {
                    // FileMode.Truncate below needs an existing file, so an empty one is created
                    // first and its handle closed at once.
                    File.Create(banDetailInfoFilePath).Close();
                }
                //打开文件
                FileStream fileStream = new FileStream(banDetailInfoFilePath, FileMode.Truncate, FileAccess.ReadWrite);
                //包装文件流
                StreamWriter writer = new StreamWriter(fileStream);
                //先刷新
                writer.Flush();
                //定位流到文件开始的地方
                writer.BaseStream.Seek(0, SeekOrigin.Begin);
                //写入流
                for (int i = 0; i < list.Count; i++)
                    writer.WriteLine(list[i]);
                //刷新流
                writer.Flush();
                //关闭流
                writer.Close();
                fileStream.Close();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 读取信息
        /// </summary>
        /// <remarks>
        /// 读方法
        /// </remarks>
        public List<string> ReadTextFileToList(string fileName)
        {
            // Returns null, not an empty list, when the directory or the file is missing; a file
            // that exists but has no lines gives an empty list.
            if (!Directory.Exists(fileName))
            {
                return null;
            }
            //创建文件路径
            string banDetailInfoFilePath = fileName + "live_steaming_url.txt";
            //如果文件不存在则返回
            if (!File.Exists(banDetailInfoFilePath))
            {
                return null;
            }
            // Open and read errors are not caught here and reach the caller.
            FileStream fileStream = new FileStream(banDetailInfoFilePath, FileMode.Open, FileAccess.Read);
            List<string> list = new List<string>();
            StreamReader reader = new StreamReader(fileStream);
            reader.BaseStream.Seek(0, SeekOrigin.Begin);
            //按行读到文件结束
            string reslut = reader.ReadLine();
            // Lines come back in file order, which SaveLiveURLByCb writes newest first.
            while (reslut != null)
            {
                list.Add(reslut);
                reslut = reader.ReadLine();
            }
            reader.Close();
            fileStream.Close();
            return list;
        }

        /// <summary>
        /// 初始化Live-URL
        /// </summary>
        public void InitLiveURLBySaved(Window window)
        {
            // A window of any other type leaves the previous DevMainWnd in place.
            if (window is DevicesMainWindow)
            {
                DevMainWnd = window as DevicesMainWindow;
            }
            // The list is cleared before reading, so a missing file leaves an empty history.
            LiveStremingComboxItemCollection.Clear();

            if (Constants.International)
            {
                TipTxtBuyThaVisible = Visibility.Collapsed;
            }
            List<string> histUrlList = ReadTextFileToList(_dstPath);
            if (histUrlList != null)
            {
                if (histUrlList.Count > 0 && histUrlList.Count <= 5)
                {
                    foreach (string url in histUrlList)
                    {
                        LiveStremingComboxItemCollection.Add(new ComboBoxItem()
                        {
                            Content = url,
                            Foreground = new SolidColorBrush(Colors.Black),
                            VerticalAlignment = VerticalAlignment.Stretch,
                            VerticalContentAlignment = VerticalAlignment.Center,
                            HorizontalAlignment = HorizontalAlignment.Stretch,
                            HorizontalContentAlignment = HorizontalAlignment.Left,
                        });
                    }
                }
                else if (histUrlList.Count > 5)
                {
                    List<string> showUrlList = histUrlList.GetRange(0, 5);
                    if (showUrlList != null && showUrlList.Count > 0)
                    {
                        foreach (string url in showUrlList)
                        {
                            LiveStremingComboxItemCollection.Add(new ComboBoxItem()
                            {
                                Content = url,
                                Foreground = new SolidColorBrush(Colors.Black),
                                VerticalAlignment = VerticalAlignment.Stretch,
                                VerticalContentAlignment = VerticalAlignment.Center,
                                HorizontalAlignment = HorizontalAlignment.Stretch,
                                HorizontalContentAlignment = HorizontalAlignment.Left,
                            });
                        }
                    }
                }
                // Index 0 is set whenever the file exists, even if it had no lines and the list
                // stays empty; a missing file keeps the previous index.
                UrlSelectIndex = 0;
            }
        }

        /// <summary>
        /// Keeps the history newest first, with at most five entries and no repeat of the given
        /// address, then mirrors it to the file. Each replacing branch reverses the list, appends
        /// and reverses back, which amounts to inserting at index 0.
        /// </summary>
        private void SaveLiveURLByCb(string url)
        {
            if (!string.IsNullOrEmpty(url))
            {
                // 保存历史记录逻辑
                if (LiveStremingComboxItemCollection != null)
                {
                    //历史数小于 5
                    if (LiveStremingComboxItemCollection.Count > 0 && LiveStremingComboxItemCollection.Count < 5)
                    {
                        ComboBoxItem repeat = null;
                        foreach (ComboBoxItem item in LiveStremingComboxItemCollection)
                        {
                            // Content is compared with the address through Equals; if several
                            // entries match, only the last one found is removed.
                            if (item.Content.Equals(url))
                            {
                                repeat = item;
                            }
                        }
                        if (repeat != null)
                        {
                            LiveStremingComboxItemCollection.Remove(repeat);
                        }
                        List<ComboBoxItem> reverList = LiveStremingComboxItemCollection.ToList();
                        reverList.Reverse();
                        reverList.Add(new ComboBoxItem
                        {
                            Content = url,
                            Foreground = new SolidColorBrush(Colors.Black),
                            VerticalAlignment = VerticalAlignment.Stretch,
                            VerticalContentAlignment = VerticalAlignment.Center,
                            HorizontalAlignment = HorizontalAlignment.Stretch,
                            HorizontalContentAlignment = HorizontalAlignment.Left,
                        });
                        reverList.Reverse();
                        LiveStremingComboxItemCollection = new ObservableCollection<ComboBoxItem>(reverList);                       
                    }
                    //历史记录大于等于5
                    else if (LiveStremingComboxItemCollection.Count >= 5)
                    {
                        ComboBoxItem repeat = null;
                        foreach (ComboBoxItem item in LiveStremingComboxItemCollection)
                        {
                            if (item.Content.Equals(url))
                            {
                                repeat = item;
                            }
                        }
                        if (repeat != null)
                        {
                            LiveStremingComboxItemCollection.Remove(repeat);
                        }
                        // A removed duplicate frees a slot, so the address is simply moved to the
                        // front and no other entry is dropped.
                        if (LiveStremingComboxItemCollection.Count < 5)
                        {
                            List<ComboBoxItem> reverList = LiveStremingComboxItemCollection.ToList();
                            reverList.Reverse();
                            reverList.Add(new ComboBoxItem
                            {
                                Content = url,
                                Foreground = new SolidColorBrush(Colors.Black),
                                VerticalAlignment = VerticalAlignment.Stretch,
                                VerticalContentAlignment = VerticalAlignment.Center,
                                HorizontalAlignment = HorizontalAlignment.Stretch,
                                HorizontalContentAlignment = HorizontalAlignment.Left,
                            });
                            reverList.Reverse();
                            LiveStremingComboxItemCollection = new ObservableCollection<ComboBoxItem>(reverList);
                        }
                        else
                        {
                            // 先倒叙
                            List<ComboBoxItem> reverList = LiveStremingComboxItemCollection.ToList();
                            // With five entries [A, B, C, D, E], the reversed list is [E, D, C, B,
                            // A]. Taking its last four gives [D, C, B, A]; appending U and
                            // reversing yields [U, A, B, C, D], so the oldest entry E is dropped.
                            reverList.Reverse();
                            // 先截取后四条
                           List<ComboBoxItem> getList = reverList.GetRange(LiveStremingComboxItemCollection.Count - 4, 4);
                            // 再追加
                            getList.Add(new ComboBoxItem
                            {
                                Content = url,
                                Foreground = new SolidColorBrush(Colors.Black),
                                VerticalAlignment = VerticalAlignment.Stretch,
                                VerticalContentAlignment = VerticalAlignment.Center,
                                HorizontalAlignment = HorizontalAlignment.Stretch,
                                HorizontalContentAlignment = HorizontalAlignment.Left,
                            });
                            // 再倒叙
                            getList.Reverse();
                            LiveStremingComboxItemCollection = new ObservableCollection<ComboBoxItem>(getList);
                        }
                    }
                    // 历史记录为空
                    else if (LiveStremingComboxItemCollection.Count == 0)
                    {
                        // Empty history: the address becomes the only entry. This branch adds to
                        // the existing collection rather than replacing it.
                        LiveStremingComboxItemCollection.Add(new ComboBoxItem
                        {
                            Content = url,
                            Foreground = new SolidColorBrush(Colors.Black),
                            VerticalAlignment = VerticalAlignment.Stretch,
                            VerticalContentAlignment = VerticalAlignment.Center,
                            HorizontalAlignment = HorizontalAlignment.Stretch,
                            HorizontalContentAlignment = HorizontalAlignment.Left,
                        });
                    }
                }
                // 保存到文本文件内
                if (LiveStremingComboxItemCollection.Count > 0)
                {
                    // The file is rewritten from the final list in display order, so its first
                    // line is the most recent address.
                    List<string> saveList = new List<string>();
                    foreach (ComboBoxItem item in LiveStremingComboxItemCollection)
                    {
                        saveList.Add(item.Content.ToString());
                    }
                    if (saveList != null && saveList.Count > 0)
                    {
                        WriteListToTextFile(saveList, _dstPath);
                    }
                }
            }
        }
        #endregion
    }
}
