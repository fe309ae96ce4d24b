/*
 * Shows the name of the file being sent in a tip pinned to the bottom-right corner of the main
 * window, and closes it five seconds after ShowWnd. ShowWnd does nothing when the name is null or
 * empty. Otherwise it fills in the text, shows and positions the window, and starts a timer whose
 * first tick closes the window through the dispatcher. It then returns focus to the main window.
 */
using System;
using System.Timers;
using System.Windows;
using EvlaZo.BaseWindow;

namespace EvlaZo.Main.FileTransfer
{
    public partial class FileTransferStartTip : SimpleBaseWindow
    {
        private DevicesMainWindow mainForm = null;
        private string file;
        private Timer hideTimer = null;
        private int timeNum = 5000;

        public FileTransferStartTip(DevicesMainWindow mainForm, string file) : base(mainForm)
        {
            this.mainForm = mainForm;
            this.file = file;

            InitializeComponent();

            this.ShowInTaskbar = false;

            if (mainForm.getGameHotKeyShowWnd() != null)
            {
                Owner = mainForm;
            }
            else
            {
                this.Owner = mainForm;
            }
        }
        public void ShowWnd()
        {
            if (!EvlaZo.Common.StringHelper.IsNullOrEmpty(file))
            {
                ShowFile.Text = file;
                this.Show();
                this.moveDialog();
                this.initTimer();

                mainForm.Focus();
            }
        }

        public void CloseWnd()
        {
            this.Close();
        }

        public void moveDialog()
        {
            if (mainForm != null)
            {
                // The bottom edges line up: a main window with Top 50 and Height 600 and a tip
                // with Height 80 give Top = 570.
                this.Top = mainForm.Top + mainForm.Height - this.Height;
                double left = mainForm.Left + mainForm.Width - this.Width;
                if (mainForm.IsShowRightBar)
                {
                    // When the right bar is open, the tip moves left by the bar's width so it does
                    // not cover the bar. For example, a right edge at 1000, a tip Width of 300 and
                    // a bar Width of 60 give Left = 640.
                    left = left - mainForm._rightBarPanel.Width;
                }
                this.Left = left;
            }
        }
        private void initTimer()
        {
            // Only one countdown stays alive per window.
            if (hideTimer != null)
            {
                hideTimer.Close();
                hideTimer = null;
            }
            hideTimer = new Timer();
            hideTimer.Enabled = true;
            hideTimer.Interval = timeNum;
            hideTimer.Elapsed += new ElapsedEventHandler(doHideTimerRun);
            hideTimer.Start();
        }

        private void doHideTimerRun(object source, ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(() => { 
                CloseWnd();
                IsNeedShow = false;
            }));
            // Stops the timer's default auto-repeat after the first tick.
            hideTimer.Close();
        }
    }
}
