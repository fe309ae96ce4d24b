using System;
using System.Windows;
using EvlaZo.Common;
using EvlaZo.Helper;
using EvlaZo.ViewModel;

namespace EvlaZo.View.ConnectManagerView
{
    public class ConnectManagerMenuAboutViewModel : ViewModelBase
    {
        /// <summary>
        /// No initializer; Init fills it from AppCenterConstant.GetSoftwareVersion during
        /// construction.
        /// </summary>
        private string _verSionNumber;
        public string VerSionNumber
        {
            get { return _verSionNumber; }
            set
            {
                _verSionNumber = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Starts as the localized "official_website_url" string and becomes the "_internal"
        /// variant when Init sees Constants.International; ExecuteOpenOfficialURLCommand launches
        /// whatever this holds at the moment of the click.
        /// </summary>
        public string OfficalUrl
        {
            get { return _officalUrl; }
            set
            {
                _officalUrl = value;
                OnPropertyChanged();
            }
        }

        public string CopyrightInfo
        {
            get { return _copyrightInfo; }
            set
            {
                _copyrightInfo = value;
                OnPropertyChanged();
            }
        }

        public string CopyrightRemark
        {
            get { return _copyrightRemark; }
            set
            {
                _copyrightRemark = value;
                OnPropertyChanged();
            }
        }

        public string DeviceID
        {
            get { return _deviceID; }
            set
            {
                _deviceID = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Collapsed by default and made Visible only in Init's International branch; Init sets it
        /// together with SpeTxtVisible, keeping the two in opposite states.
        /// </summary>
        public Visibility ListensVisible
        {
            get { return _listensVisible; }
            set
            {
                _listensVisible = value;
                OnPropertyChanged();
            }
        }

        public Visibility SpeTxtVisible
        {
            get { return _speTxtVisible; }
            set
            {
                _speTxtVisible = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Each read of this property builds a new RelayCommand around the handler rather than
        /// returning a stored instance.
        /// </summary>
        public RelayCommand<object> OpenQQGroupCommand
        {
            get => new RelayCommand<object>(ExecuteOpenQQGroupCommand);
        }

        public RelayCommand<object> OpenOfficialURLCommand
        {
            get => new RelayCommand<object>(ExecuteOpenOfficialURLCommand);
        }

        public RelayCommand<object> OpenListensURLCommand
        {
            get => new RelayCommand<object>(ExecuteOpenListensURLCommand);
        }

        /// <summary>
        /// Opens a fixed page and, unlike the website command, ignores OfficalUrl and the
        /// International setting.
        /// </summary>
        private void ExecuteOpenListensURLCommand(object obj)
        {
            try
            {
                System.Diagnostics.Process.Start("http://www.vendor.example/en/protocol/3part/");
            }
            catch (Exception )
            {
            }
        }

        /// <summary>
        /// Group links picked by ExecuteOpenQQGroupCommand from the command parameter; only groups
        /// 1, 5, 7 and 8 have entries.
        /// </summary>
        private string _qqGroup8 = "http://qm.qq.com/cgi-bin/qm/qr?_wv=1027&k=<GROUP8_KEY>&authKey=<GROUP8_AUTH_KEY>&noverify=0&group_code=<GROUP8_CODE>";
        private string _qqGroup7 = "http://qm.qq.com/cgi-bin/qm/qr?_wv=1027&k=<GROUP7_KEY>&authKey=<GROUP7_AUTH_KEY>&noverify=0&group_code=<GROUP7_CODE>";
        private string _qqGroup5 = "http://qm.qq.com/cgi-bin/qm/qr?_wv=1027&k=<GROUP5_KEY>&authKey=<GROUP5_AUTH_KEY>&noverify=0&group_code=<GROUP5_CODE>";
        private string _qqGroup1 = "http://qm.qq.com/cgi-bin/qm/qr?_wv=1027&k=<GROUP1_KEY>&authKey=<GROUP1_AUTH_KEY>&noverify=0&group_code=<GROUP1_CODE>";
        /// <summary>
        /// These run before the constructor body and bypass the property setters, so no change
        /// notification fires for the defaults, and Init can still overwrite them afterwards.
        /// </summary>
        private string _officalUrl = CommonHelper.GetLanguageStr("official_website_url");
        private string _copyrightInfo = CommonHelper.GetLanguageStr("tg.about.label_4");
        private string _copyrightRemark = CommonHelper.GetLanguageStr("tg.about.label_5");
        /// <summary>
        /// Read once when the object is created; nothing here reads it again.
        /// </summary>
        private string _deviceID = AppCenterConstant.getDeviceId();
        private Visibility _listensVisible = Visibility.Collapsed;
        private Visibility _speTxtVisible = Visibility.Visible;

        public ConnectManagerMenuAboutViewModel()
        {
            // Runs after every field initializer, so its International overrides win over the
            // defaults.
            Init();
        }
        private void ExecuteOpenOfficialURLCommand(object obj)
        {
            try
            {
                System.Diagnostics.Process.Start(OfficalUrl);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The parameter is turned into text with ToString and matched against "1", "5", "7" and
        /// "8"; for example a CommandParameter of "7" or the int 7 both give "7" and open
        /// _qqGroup7, while null or any other value does nothing.
        /// </summary>
        private void ExecuteOpenQQGroupCommand(object obj)
        {
            if (obj != null)
            {
                try
                {
                    string qqGroup = obj.ToString();
                    switch (qqGroup)
                    {
                        case "1":
                            System.Diagnostics.Process.Start(_qqGroup1);
                            break;
                        case "5":
                            System.Diagnostics.Process.Start(_qqGroup5);
                            break;
                        case "7":
                            System.Diagnostics.Process.Start(_qqGroup7);
                            break;
                        case "8":
                            System.Diagnostics.Process.Start(_qqGroup8);
                            break;
                    }
                }
                catch (Exception)
                {
                }
            }

        }

        /// <summary>
        /// Public and repeatable; each call re-reads the version, but the International branch only
        /// switches to the internal strings and never restores the defaults.
        /// </summary>
        public void Init()
        {
            VerSionNumber = AppCenterConstant.GetSoftwareVersion();
            if (Constants.International)
            {
                ListensVisible = Visibility.Visible;
                SpeTxtVisible = Visibility.Collapsed;
                OfficalUrl = CommonHelper.GetLanguageStr("official_website_url_internal");
                CopyrightInfo = CommonHelper.GetLanguageStr("tg.about.label_4_internal");
                CopyrightRemark = CommonHelper.GetLanguageStr("tg.about.label_5_internal");
            }
        }
    }
}
