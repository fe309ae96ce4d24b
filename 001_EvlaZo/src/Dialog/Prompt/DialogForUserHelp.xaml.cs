/*
 * Pages through six bundled guide images, picked in Chinese or English by the UI language, in a
 * window owned by the main window. The constructor loads all six images into a map keyed 1 to 6
 * and shows page 1. The previous and next buttons move m_pageNum through that map and hide
 * themselves at the ends. Closing is queued on the dispatcher.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using EvlaZo.Common;

namespace EvlaZo.Dialog.Prompt {
    /// <summary>
    /// DialogForUserHelp.xaml 的交互逻辑
    /// </summary>
    public partial class DialogForUserHelp : Window {
        private DevicesMainWindow m_from = null;
        /// <summary>
        /// Current page, counted from 1 to match the map keys.
        /// </summary>
        private int m_pageNum = 1;
        private LinkedHashMap<int, System.Windows.Media.Imaging.BitmapImage> m_UseHelpImageMap = null;

        public DialogForUserHelp(DevicesMainWindow mainForm) {
            this.m_from = mainForm;
            this.InitializeComponent();
            this.ShowInTaskbar = false;

            // Both branches set the same owner.
            if (mainForm.getGameHotKeyShowWnd() != null && mainForm.getGameHotKeyShowWnd().IsVisible) {
                this.Owner = mainForm;
            } else  { 
                this.Owner = mainForm;
            }

            // A hidden owner or a minimized main window gives screen centring.
            if (!this.Owner.IsVisible || mainForm.WindowState == System.Windows.WindowState.Minimized) {
                this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            } else {
                this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
            }
          
            this.InitUserHelpImagePage();
        }

        public void ShowDialogForUserHelp() {
            // Nothing is shown without a main window. Otherwise Constants.doDialogCenterToScreen
            // is called with the owner and this window before Show.
            if (this.m_from != null) {
                Constants.doDialogCenterToScreen(this.Owner, this);
                this.Show();
            }
        }

        /// <summary>
        /// The six guide pictures DialogForPUBGUserHelp shows, the English ones with an "-en" suffix.
        /// </summary>
        public void InitUserHelpImagePage() {
            // A non-Chinese UI gets the "-en" files: page 3 loads TG-game-guide-03-en.png, and
            // Chinese loads TG-game-guide-03.png.
            string suffix = LanguageUtil.isChinese() ? "" : "-en";
            this.m_UseHelpImageMap = new LinkedHashMap<int, System.Windows.Media.Imaging.BitmapImage>();
            for (int i = 1; i <= 6; i++) {
                // The literal 0 before i gives two-digit names because i never exceeds 6. The
                // ;component form resolves the path inside the EvlaZo assembly's resources.
                this.m_UseHelpImageMap.Add(i, new System.Windows.Media.Imaging.BitmapImage(new Uri("/EvlaZo;component/Resources/Image/TG-game-guide-0" + i + suffix + ".png", UriKind.Relative)));
            }
            // Page 1 is shown at once, matching m_pageNum's starting value.
            this._Grid_ImageBrush.Source = this.m_UseHelpImageMap[1];
        }

        private void NextPage() {
            if (this.m_UseHelpImageMap != null) {
                if (this.m_UseHelpImageMap.Count > 0) {
                    // Advances only while below the last page. From page 5 of 6 it moves to 6,
                    // shows the previous button and hides the next one. At page 6 it only hides
                    // the next button.
                    if (this.m_pageNum < this.m_UseHelpImageMap.Count) {
                        if (this.m_pageNum != this.m_UseHelpImageMap.Count) {
                            this._LastPageBtn.Visibility = Visibility.Visible;
                            this.m_pageNum++;
                            if (this.m_pageNum == this.m_UseHelpImageMap.Count) {
                                this._NextPageBtn.Visibility = Visibility.Hidden;
                            }
                            this._Grid_ImageBrush.Source = this.m_UseHelpImageMap[this.m_pageNum];
                        } else {
                            this._NextPageBtn.Visibility = Visibility.Hidden;
                        }
                    } else {
                        this._NextPageBtn.Visibility = Visibility.Hidden;
                    }
                }
            }
        }

        private void LastPage() {
            if (this.m_UseHelpImageMap != null) {
                if (this.m_UseHelpImageMap.Count > 0) {
                    // Mirror of NextPage: from page 2 it moves to 1 and hides the previous button,
                    // and at page 1 it only hides that button.
                    if (this.m_pageNum > 1) {
                        if (this.m_pageNum != 1) {
                            this._NextPageBtn.Visibility = Visibility.Visible;

                            this.m_pageNum--;
                            if (this.m_pageNum == 1) {
                                this._LastPageBtn.Visibility = Visibility.Hidden;
                            }

                            this._Grid_ImageBrush.Source = this.m_UseHelpImageMap[this.m_pageNum];
                        } else {
                            this._LastPageBtn.Visibility = Visibility.Hidden;
                        }
                    } else {
                        this._LastPageBtn.Visibility = Visibility.Hidden;
                    }
                }
            }
        }

        private void CloseBtn_Click_Hide(object sender, RoutedEventArgs e) {
            // BeginInvoke queues Close on the dispatcher, so it runs after this click handler has
            // returned.
            this.Dispatcher.BeginInvoke((Action)(() => {
                this.Close();
            }));
        }

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            this.DragMove();
        }

        private void _LastPageBtn_Click(object sender, RoutedEventArgs e) {
            this.LastPage();
        }

        private void _NextPageBtn_Click(object sender, RoutedEventArgs e) {
            this.NextPage();
        }
    }
}
