/*
 * Code-behind for a help window that pages through six images one at a time. The constructor
 * chooses an owner window from the main form and loads one image set by UI language, keyed 1 to 6,
 * with page 1 shown. The previous and next buttons call LastPage and NextPage, which keep
 * m_pageNum within 1..Count, swap the shown image and hide the button at either end. Showing and
 * closing are posted to the dispatcher, and a left-button press on the grid drags the window.
 */
using System;
using EvlaZo.Common;
using EvlaZo.PublicComponents;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Controls;
using System.Windows;

namespace EvlaZo.Dialog.Prompt
{
    /// <summary>
    /// DialogForPUBGUserHelp.xaml 的交互逻辑
    /// </summary>
    public partial class DialogForPUBGUserHelp : Window
    {
        /// <summary>
        /// Current 1-based page, matching the keys of m_HelpImageMap; NextPage and LastPage keep it
        /// within 1..Count.
        /// </summary>
        private int m_pageNum = 1;

        private DevicesMainWindow m_from;


        /// <summary>
        /// Maps page number to image, so m_HelpImageMap[m_pageNum] gives the current page's image.
        /// </summary>
        private LinkedHashMap<int,BitmapImage> m_HelpImageMap;

        private BitmapImage m_UseHelp_1;
        private BitmapImage m_UseHelp_2;
        private BitmapImage m_UseHelp_3;
        private BitmapImage m_UseHelp_4;
        private BitmapImage m_UseHelp_5;
        private BitmapImage m_UseHelp_6;

        public DialogForPUBGUserHelp(DevicesMainWindow mainForm)
        {
            InitializeComponent();
            m_from = mainForm;

            // Owner is picked in order: a visible drag dialog, then a visible show window, then
            // the main form, so the help attaches to whichever window is on screen.
            if (m_from.getGameHotKeyDragDlg() != null && m_from.getGameHotKeyDragDlg().IsVisible)
            {
                this.Owner = m_from.getGameHotKeyDragDlg();
            }
            else if (m_from.getGameHotKeyShowWnd() != null && m_from.getGameHotKeyShowWnd().IsVisible)
            {
                this.Owner = m_from.getGameHotKeyShowWnd();
            }
            else
            {
                this.Owner = m_from;
            }
           

            // Runs after InitializeComponent because it writes to the named image control that
            // InitializeComponent creates.
            InitUserHelpImagePage();
        }

        public void ShowDialogForUserHelp()
        {
             // BeginInvoke makes this return at once while positioning and showing run later on
             // the dispatcher; if m_from is null nothing is shown.
             Dispatcher.BeginInvoke(new Action(() =>
            {
                if (m_from != null)
                {
                    Constants.doDialogCenterOnForm(m_from, this);
                    this.Show();
                    // Topmost is only ever set to true here, and only when this setting getter
                    // returns true.
                    if (SettingValue.getInstance().GetGameShowUserHelpOneceForNewUser())
                    {
                        this.Topmost = true;
                    }
                }

            }));
        }
        public void InitUserHelpImagePage()
        {
            // A Chinese UI gets the base file names and any other language the "-en" variants;
            // both are relative pack URIs into this assembly's resources.
            if (LanguageUtil.isChinese())
            {
                m_UseHelp_1 = new BitmapImage(new Uri("/EvlaZo;component/Resources/Image/TG-game-guide-01.png", UriKind.Relative));
                m_UseHelp_2 = new BitmapImage(new Uri("/EvlaZo;component/Resources/Image/TG-game-guide-02.png", UriKind.Relative));
                m_UseHelp_3 = new BitmapImage(new Uri("/EvlaZo;component/Resources/Image/TG-game-guide-03.png", UriKind.Relative));
                m_UseHelp_4 = new BitmapImage(new Uri("/EvlaZo;component/Resources/Image/TG-game-guide-04.png", UriKind.Relative));
                m_UseHelp_5 = new BitmapImage(new Uri("/EvlaZo;component/Resources/Image/TG-game-guide-05.png", UriKind.Relative));
                m_UseHelp_6 = new BitmapImage(new Uri("/EvlaZo;component/Resources/Image/TG-game-guide-06.png", UriKind.Relative));
            }
            else
            {
                m_UseHelp_1 = new BitmapImage(new Uri("/EvlaZo;component/Resources/Image/TG-game-guide-01-en.png", UriKind.Relative));
                m_UseHelp_2 = new BitmapImage(new Uri("/EvlaZo;component/Resources/Image/TG-game-guide-02-en.png", UriKind.Relative));
                m_UseHelp_3 = new BitmapImage(new Uri("/EvlaZo;component/Resources/Image/TG-game-guide-03-en.png", UriKind.Relative));
                m_UseHelp_4 = new BitmapImage(new Uri("/EvlaZo;component/Resources/Image/TG-game-guide-04-en.png", UriKind.Relative));
                m_UseHelp_5 = new BitmapImage(new Uri("/EvlaZo;component/Resources/Image/TG-game-guide-05-en.png", UriKind.Relative));
                m_UseHelp_6 = new BitmapImage(new Uri("/EvlaZo;component/Resources/Image/TG-game-guide-06-en.png", UriKind.Relative));
            }


            // Each call builds a new map and shows image 1 but leaves m_pageNum and button
            // visibility as they were.
            m_HelpImageMap = new LinkedHashMap<int, BitmapImage>();
            m_HelpImageMap.Add(1, m_UseHelp_1);
            m_HelpImageMap.Add(2, m_UseHelp_2);
            m_HelpImageMap.Add(3, m_UseHelp_3);
            m_HelpImageMap.Add(4, m_UseHelp_4);
            m_HelpImageMap.Add(5, m_UseHelp_5);
            m_HelpImageMap.Add(6, m_UseHelp_6);
            _PUBG_UserHelpImage.Source = m_UseHelp_1;

        }

        private void NextPage()
        {
            if (m_HelpImageMap != null && m_HelpImageMap.Count > 0)
            {
                // Moves forward only below the last page: with 6 pages, page 5 goes to 6, hides
                // Next and shows image 6; on page 6 it just hides Next.
                if (m_pageNum < m_HelpImageMap.Count && m_pageNum != m_HelpImageMap.Count)
                {
                    // Leaving page 1 means a previous page exists, so Last is made visible.
                    _LastPageBtn.Visibility = Visibility.Visible;
                    m_pageNum++;
                    if (m_pageNum == m_HelpImageMap.Count)
                    {
                        _NextPageBtn.Visibility = Visibility.Hidden;
                    }
                    _PUBG_UserHelpImage.Source = m_HelpImageMap[m_pageNum];
                }
                else
                {
                    _NextPageBtn.Visibility = Visibility.Hidden;
                }
            }
          
        }
        private void LastPage()
        {
            if (m_HelpImageMap != null && m_HelpImageMap.Count > 0)
            {
                // Mirrors NextPage: page 2 goes to 1, shows Next, hides Last and shows image 1; on
                // page 1 it only hides Last.
                if (m_pageNum > 1 && m_pageNum != 1)
                {
                    _NextPageBtn.Visibility = Visibility.Visible;
                    m_pageNum--;
                    if (m_pageNum == 1)
                    {
                        _LastPageBtn.Visibility = Visibility.Hidden;
                    }
                    _PUBG_UserHelpImage.Source = m_HelpImageMap[m_pageNum];
                }
                else
                {
                    _LastPageBtn.Visibility = Visibility.Hidden;
                }
            }
         
        }

        public void CloseDlg()
        {
            // Close is posted asynchronously, the same way ShowDialogForUserHelp posts the show.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                this.Close();
            }));
        }
        private void CloseBtn_Click_Hide(object sender, RoutedEventArgs e)
        {
            CloseDlg();

          
        }

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

            // Invoke runs DragMove synchronously before the handler returns, while the left button
            // is still held down, which DragMove requires.
            Application.Current.Dispatcher.Invoke(new Action(delegate
            {
                this.DragMove();
            }));
        }

        private void _LastPageBtn_Click(object sender, RoutedEventArgs e)
        {
            LastPage();
        }

        private void _NextPageBtn_Click(object sender, RoutedEventArgs e)
        {
            NextPage();
        }
    }
}
