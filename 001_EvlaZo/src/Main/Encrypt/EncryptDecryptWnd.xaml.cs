/*
 * Batch file encryption and decryption window with two tabs, each holding its own list of file
 * rows bound to a DataGrid. Files are added through a file picker, a folder picker or
 * drag-and-drop, with duplicate paths skipped. The selected tab's Tag, "Encrypt" or "Decrypt",
 * decides which list and labels each handler works on. Start disables the function area and runs a
 * background thread that passes each row to FileEncryptTools with a shared passphrase and writes
 * the output into a tcg_encrypt or tcg_decrypt subfolder. Row status and progress go back to the
 * UI thread through Dispatcher.Invoke, and the success and failure counts are shown when the loop
 * ends.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using EvlaZo.Common;
using EvlaZo.Helper.Encrypt;
using EvlaZo.ViewModel.Model;
using DataFormats = System.Windows.DataFormats;
using MessageBox = System.Windows.MessageBox;

namespace EvlaZo.Main.Encrypt
{
    /// <summary>
    /// EncryptDecryptWnd.xaml 的交互逻辑
    /// </summary>
    public partial class EncryptDecryptWnd : Window
    {
        /// <summary>
        /// The same passphrase is passed to both Encrypt and Decrypt, so a file can be decrypted
        /// only with the value that was in force when it was encrypted.
        /// </summary>
        public static string ENCRYPT_DECRYPT_PWD = "<ENCRYPT_DECRYPT_PASSWORD>";
        /// <summary>
        /// Each list serves as the grid's ItemsSource and is also what the worker thread loops
        /// over. Row positions in these lists are the indexes the status and progress callbacks
        /// use.
        /// </summary>
        private List<FileEncryptModel> EncryptList; // 文件加密列表
        private List<FileDecryptModel> DecryptList; // 文件解密列表

        public EncryptDecryptWnd()
        {
            this.ShowInTaskbar = false;
            this.Topmost = true;
            InitializeComponent();

            // The lists are created here, after InitializeComponent, and every handler below
            // assumes they are non-null.
            this.EncryptList = new List<FileEncryptModel>();
            this.DecryptList = new List<FileDecryptModel>();
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
        }

        public void ShowWnd()
        {
            this.Show();
        }

        public void CloseWnd()
        {
            this.Close();
        }

        /// <summary>
        /// Lets the borderless window be dragged from its grid area.
        /// </summary>
        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        #region 事件方法

        // 添加文件
        private void AddFile_Click(object sender, RoutedEventArgs e)
        {
            // Opens a multi-select WinForms file picker. Selected paths become rows with the state
            // 准备 in the list of the selected tab.
            System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog();
            dialog.Title = "请选择文件";
            dialog.Filter = "所有文件|*.*";
            dialog.Multiselect = true;
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                if (dialog.FileNames != null && dialog.FileNames.Length > 0)
                {
                    System.Windows.Controls.TabItem mtb = this.TabList.SelectedItem as System.Windows.Controls.TabItem;
                    // Only the Tags "Encrypt" and "Decrypt" are handled; any other Tag leaves both
                    // lists untouched.
                    if (mtb.Tag.ToString() == "Encrypt") // 文件加密
                    {
                        // A plain List<T> raises no change notifications. Clearing ItemsSource and
                        // assigning the same list again afterwards makes the grid rebuild and show
                        // the new rows.
                        this.EncryptDataGrid.ItemsSource = null;
                        foreach (string file in dialog.FileNames)
                        {
                            FileEncryptModel model = new FileEncryptModel();
                            model.Encrypt_File = file;
                            model.Encrypt_State = "准备";
                            // Duplicates are found by exact, case-sensitive string equality. For
                            // example, C:\d\a.txt and c:\d\a.txt both become rows, but picking
                            // C:\d\a.txt twice adds only one row.
                            if (!this.EncryptList.Exists(t => t.Encrypt_File.Equals(file)))
                            {
                                this.EncryptList.Add(model);
                            }
                        }
                        this.EncryptDataGrid.ItemsSource = this.EncryptList;
                        // The total shown is the whole list's size, not the number of files just
                        // added.
                        UpdateTotal(this.EncryptList.Count);
                    }
                    else if (mtb.Tag.ToString() == "Decrypt") // 文件解密
                    {
                        this.DecryptDataGrid.ItemsSource = null;
                        foreach (string file in dialog.FileNames)
                        {
                            FileDecryptModel model = new FileDecryptModel();
                            model.Decrypt_File = file;
                            model.Decrypt_State = "准备";
                            if (!this.DecryptList.Exists(t => t.Decrypt_File.Equals(file)))
                            {
                                this.DecryptList.Add(model);
                            }
                        }
                        this.DecryptDataGrid.ItemsSource = this.DecryptList;
                        UpdateTotal(this.DecryptList.Count);
                    }
                }
            }
        }

        // 添加文件目录
        private void AddFolder_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog();
            dialog.Description = "请选择要导入的文件目录";
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string foldPath = dialog.SelectedPath;
                // FileOperate.GetAllFile supplies the file paths under the chosen folder. A null
                // or empty result adds nothing and leaves the grid as it was.
                List<string> files = FileOperate.GetAllFile(foldPath, null);
                if (files != null && files.Count > 0)
                {
                    System.Windows.Controls.TabItem mtb = this.TabList.SelectedItem as System.Windows.Controls.TabItem;
                    if (mtb.Tag.ToString() == "Encrypt") // 文件加密
                    {
                        this.EncryptDataGrid.ItemsSource = null;
                        files.ForEach(file =>
                        {
                            FileEncryptModel model = new FileEncryptModel();
                            model.Encrypt_File = file;
                            model.Encrypt_State = "准备";
                            // Uses the same exact-path duplicate check as AddFile_Click, so the
                            // same file reached through a picker and through a folder is listed
                            // once.
                            if (!this.EncryptList.Exists(t => t.Encrypt_File.Equals(file)))
                            {
                                this.EncryptList.Add(model);
                            }
                        });
                        this.EncryptDataGrid.ItemsSource = this.EncryptList;
                        UpdateTotal(this.EncryptList.Count);
                    }
                    else if (mtb.Tag.ToString() == "Decrypt") // 文件解密
                    {
                        this.DecryptDataGrid.ItemsSource = null;
                        files.ForEach(file =>
                        {
                            FileDecryptModel model = new FileDecryptModel();
                            model.Decrypt_File = file;
                            model.Decrypt_State = "准备";
                            if (!this.DecryptList.Exists(t => t.Decrypt_File.Equals(file)))
                            {
                                this.DecryptList.Add(model);
                            }
                        });
                        this.DecryptDataGrid.ItemsSource = this.DecryptList;
                        UpdateTotal(this.DecryptList.Count);
                    }
                }
            }
        }

        // 清空表格
        private void ClearGird_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.TabItem mtb = this.TabList.SelectedItem as System.Windows.Controls.TabItem;
            if (mtb.Tag.ToString() == "Encrypt") // 文件加密
            {
                // Empties the current tab's list and zeroes its total, success and failure labels.
                // The other tab's list and labels are not changed.
                this.EncryptList.Clear();
                UpdateTotal(this.EncryptList.Count);
                UpdateSuccess(0);
                UpdateFailed(0);
                this.EncryptDataGrid.ItemsSource = null;
                this.EncryptDataGrid.Items.Refresh();
            }
            else if (mtb.Tag.ToString() == "Decrypt") // 文件解密
            {
                this.DecryptList.Clear();
                UpdateTotal(this.DecryptList.Count);
                UpdateSuccess(0);
                UpdateFailed(0);
                this.DecryptDataGrid.ItemsSource = null;
                this.DecryptDataGrid.Items.Refresh();
            }
        }

        // 删除行
        private void DeleteRows_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.TabItem mtb = this.TabList.SelectedItem as System.Windows.Controls.TabItem;
            if (mtb.Tag.ToString() == "Encrypt") // 文件加密
            {
                // The selected rows are copied first because removing rows from the source changes
                // the grid's SelectedItems while it is being read.
                List<FileEncryptModel> temp = new List<FileEncryptModel>();
                for (int i = 0; i < this.EncryptDataGrid.SelectedItems.Count; i++)
                {
                    temp.Add((FileEncryptModel)this.EncryptDataGrid.SelectedItems[i]);
                }
                // Removal goes through the grid's current ItemsSource. After an add, that is the
                // same EncryptList instance the worker loops over, so deleted rows are also
                // skipped by Start.
                List<FileEncryptModel> encList = this.EncryptDataGrid.ItemsSource as List<FileEncryptModel>;
                foreach (FileEncryptModel model in temp)
                {
                    encList.Remove(model);
                }
                this.EncryptDataGrid.Items.Refresh();
            }
            else if (mtb.Tag.ToString() == "Decrypt") // 文件解密
            {
                List<FileDecryptModel> temp = new List<FileDecryptModel>();
                for (int i = 0; i < this.DecryptDataGrid.SelectedItems.Count; i++)
                {
                    temp.Add((FileDecryptModel)this.DecryptDataGrid.SelectedItems[i]);
                }
                List<FileDecryptModel> decList = this.DecryptDataGrid.ItemsSource as List<FileDecryptModel>;
                foreach (FileDecryptModel model in temp)
                {
                    decList.Remove(model);
                }
                this.DecryptDataGrid.Items.Refresh();
            }
        }

        /// <summary>
        /// When true, output goes into a subfolder beside the input instead of next to it. For
        /// example, C:\d\a.txt is encrypted to C:\d\tcg_encrypt\a.txt with FileExt appended.
        /// </summary>
        private bool useTempFloder = true;
        private string tempFloder_Encrypt = "tcg_encrypt";
        private string tempFloder_Decrypt = "tcg_decrypt";
        // 开始
        private void Start_Click(object sender, RoutedEventArgs e)
        {
            // The function area is disabled before the worker starts and enabled again only in the
            // worker's final dispatcher call. This keeps the list from being edited while it is
            // being looped over, since changing a List<T> during foreach throws.
            DisableUI();
            StartHandler(sender);
        }

        /// <summary>
        /// Starts one background thread for the selected tab and processes its rows in list order.
        /// index counts the loop position, so it always equals the row's list index. index is
        /// passed to FileEncryptTools together with the progress callback, and the callback casts
        /// sender back to that index.
        /// </summary>
        private void StartHandler(object sender)
        {
            System.Windows.Controls.TabItem mtb = this.TabList.SelectedItem as System.Windows.Controls.TabItem;
            if (mtb.Tag.ToString() == "Encrypt") // 文件加密
            {
                Thread thread = new Thread(() => {
                    int index = 0;int success = 0;
                    foreach (FileEncryptModel _Model in EncryptList)
                    {
                        string sourceFile = _Model.Encrypt_File;
                        // The default output is the source path with FileExt appended; the
                        // useTempFloder branch below replaces it with a path in the subfolder.
                        string destFile = sourceFile + FileEncryptTools.FileExt;
                        if(useTempFloder)
                        {
                            FileInfo fileInfo = new FileInfo(sourceFile);
                            string fPath = fileInfo.DirectoryName + Path.DirectorySeparatorChar + tempFloder_Encrypt + Path.DirectorySeparatorChar; ;
                            // Creates the subfolder the first time a file from that directory is
                            // processed; later files in the same directory reuse it.
                            if (!Directory.Exists(fPath))
                            {
                                Directory.CreateDirectory(fPath);
                            }
                            destFile = fPath + fileInfo.Name + FileEncryptTools.FileExt;
                        }
                        UIFileEncryptStatus(index, "分析文件...");
                        int result = FileEncryptTools.Encrypt(sourceFile, destFile, ENCRYPT_DECRYPT_PWD, UIFileEncryptProgress, index, true);
                        // Any result above zero counts as success. Otherwise the row shows 失败:
                        // followed by the returned number.
                        if (result > 0)
                        {
                            success++;
                            UIFileEncryptStatus(index, "成功");
                            // The checkbox belongs to the UI thread, so it is read inside
                            // Dispatcher.Invoke. A failed delete is ignored so the remaining files
                            // still get processed.
                            this.Dispatcher.Invoke(() =>
                            {
                                if (DeleteSourceFile.IsChecked.Value)
                                {
                                    try
                                    {
                                        FileOperate.FileDel(sourceFile);
                                    }
                                    catch (Exception) { }
                                }
                            });
                        }
                        else
                        {
                            UIFileEncryptStatus(index, "失败:" + result);
                        }
                        index++;
                    }
                    // Failures are counted as list size minus successes. For example, 10 rows with
                    // 7 successes show 7 and 3.
                    this.Dispatcher.Invoke(() =>
                    {
                        UpdateSuccess(success);
                        UpdateFailed(EncryptList.Count - success);
                        EnableUI();
                        MessageBox.Show("加密完成了！！！");
                    });
                });
                // A background thread does not keep the process alive if the window and
                // application close mid-batch.
                thread.IsBackground = true;
                thread.Start();
            }
            else if (mtb.Tag.ToString() == "Decrypt") // 文件解密
            {
                Thread thread = new Thread(() => {
                    int index = 0;
                    int success = 0;
                    foreach (FileDecryptModel _Model in DecryptList)
                    {
                        string sourceFile = _Model.Decrypt_File;
                        // The last FileExt.Length characters are cut off whatever they are, so the
                        // input is expected to end with FileExt. For example, a.txt with FileExt
                        // appended gives back a.txt.
                        string destFile = sourceFile.Substring(0, sourceFile.Length - FileEncryptTools.FileExt.Length);
                        if(useTempFloder)
                        {
                            // The output folder is based on the directory of the encrypted file.
                            // For example, C:\d\tcg_encrypt\a.txt plus FileExt is decrypted to
                            // C:\d\tcg_encrypt\tcg_decrypt\a.txt.
                            FileInfo fileInfo = new FileInfo(destFile);
                            string fPath = fileInfo.DirectoryName + Path.DirectorySeparatorChar + tempFloder_Decrypt + Path.DirectorySeparatorChar;
                            if (!Directory.Exists(fPath))
                            {
                                Directory.CreateDirectory(fPath);
                            }
                            destFile = fPath + fileInfo.Name;
                        }
                        
                        UIFileDecryptStatus(index, "");
                        int result = FileEncryptTools.Decrypt(sourceFile, destFile, ENCRYPT_DECRYPT_PWD, UIFileDecryptProgress, index, true);
                        // Success is counted the same way as for encryption: a positive result.
                        // The optional source delete is likewise read on the UI thread and its
                        // errors are swallowed.
                        if (result > 0)
                        {
                            success++;
                            UIFileDecryptStatus(index, "");
                            this.Dispatcher.Invoke(() =>
                            {
                                if (DeleteSourceFile.IsChecked.Value)
                                {
                                    try
                                    {
                                        FileOperate.FileDel(sourceFile);
                                    }
                                    catch (Exception) { }
                                }
                            });
                        }
                        else
                        {
                            UIFileDecryptStatus(index, "失败:" + result);
                        }
                        index++;
                    }
                    this.Dispatcher.Invoke(() =>
                    {
                        UpdateSuccess(success);
                        UpdateFailed(DecryptList.Count - success);
                        EnableUI();
                        MessageBox.Show("解密完成了！！！");
                    });
                });
                thread.IsBackground = true;
                thread.Start();
            }
        }

        /// <summary>
        /// Renames the checkbox and Start button for the chosen mode and shows that tab's total.
        /// SelectionChanged bubbles, so a selection change in a nested selector also reaches this
        /// handler. Because it reads the selection from the TabControl passed as sender, the result
        /// is the same either way.
        /// </summary>
        private void TabList_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            System.Windows.Controls.TabItem mtb = (sender as System.Windows.Controls.TabControl).SelectedItem as System.Windows.Controls.TabItem;
            if (mtb.Tag.ToString() == "Encrypt") // 文件加密
            {
                DeleteSourceFile.Content = "加密后删除源文件";
                Start.Content = "开始加密";
                UpdateTotal(this.EncryptList.Count);
            } else if (mtb.Tag.ToString() == "Decrypt") // 文件解密
            {
                DeleteSourceFile.Content = "解密后删除源文件";
                Start.Content = "开始解密";
                UpdateTotal(this.DecryptList.Count);
            }
        }

        /// <summary>
        /// Only dropped paths for which File.Exists is true are added. Dropped folders are
        /// therefore ignored here, unlike AddFolder_Click, which expands a folder into its files.
        /// </summary>
        private void Window_Drop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                string[] getDragString = (string[])e.Data.GetData(DataFormats.FileDrop);
                if (getDragString.Length > 0)
                {
                    System.Windows.Controls.TabItem mtb = this.TabList.SelectedItem as System.Windows.Controls.TabItem;
                    if (mtb.Tag.ToString() == "Encrypt") // 文件加密
                    {
                        // Uses the same rebind-and-deduplicate steps as AddFile_Click.
                        this.EncryptDataGrid.ItemsSource = null;
                        foreach (string file in getDragString)
                        {
                            if (File.Exists(file))
                            {
                                FileEncryptModel model = new FileEncryptModel();
                                model.Encrypt_File = file;
                                model.Encrypt_State = "准备";
                                if (!this.EncryptList.Exists(t => t.Encrypt_File.Equals(file)))
                                {
                                    this.EncryptList.Add(model);
                                }
                            }
                        }
                        this.EncryptDataGrid.ItemsSource = this.EncryptList;
                        UpdateTotal(this.EncryptList.Count);
                    }
                    else if (mtb.Tag.ToString() == "Decrypt") // 文件解密
                    {
                        this.DecryptDataGrid.ItemsSource = null;
                        foreach (string file in getDragString)
                        {
                            if (File.Exists(file))
                            {
                                FileDecryptModel model = new FileDecryptModel();
                                model.Decrypt_File = file;
                                model.Decrypt_State = "准备";
                                if (!this.DecryptList.Exists(t => t.Decrypt_File.Equals(file)))
                                {
                                    this.DecryptList.Add(model);
                                }
                            }
                        }
                        this.DecryptDataGrid.ItemsSource = this.DecryptList;
                        UpdateTotal(this.DecryptList.Count);
                    }
                }
            }
        }
        #endregion

        #region 数据更改更新方法

        /// <summary>
        /// Shows the selected tab's info panel, hides the other and writes the count into that
        /// tab's total label.
        /// </summary>
        private void UpdateTotal(int count)
        {
            System.Windows.Controls.TabItem mtb = this.TabList.SelectedItem as System.Windows.Controls.TabItem;
            if (mtb.Tag.ToString() == "Encrypt") // 文件加密
            {
                Encrypt_Info.Visibility = Visibility.Visible;
                Decrypt_Info.Visibility = Visibility.Collapsed;
                Encrypt_Total.Text = count.ToString();
            }
            else if (mtb.Tag.ToString() == "Decrypt") // 文件解密
            {
                Encrypt_Info.Visibility = Visibility.Collapsed;
                Decrypt_Info.Visibility = Visibility.Visible;
                Decrypt_Total.Text = count.ToString();
            }
        }

        /// <summary>
        /// Like UpdateTotal, this writes to whichever tab is selected when it runs. The worker's
        /// final counts therefore land on the tab that is selected at that moment.
        /// </summary>
        private void UpdateSuccess(int count)
        {
            System.Windows.Controls.TabItem mtb = this.TabList.SelectedItem as System.Windows.Controls.TabItem;
            if (mtb.Tag.ToString() == "Encrypt") // 文件加密
            {
                Encrypt_Info.Visibility = Visibility.Visible;
                Decrypt_Info.Visibility = Visibility.Collapsed;
                Encrypt_Success.Text = count.ToString();
            }
            else if (mtb.Tag.ToString() == "Decrypt") // 文件解密
            {
                Encrypt_Info.Visibility = Visibility.Collapsed;
                Decrypt_Info.Visibility = Visibility.Visible;
                Decrypt_Success.Text = count.ToString();
            }
        }

        /// <summary>
        /// Same tab selection rule as UpdateSuccess, applied to the failure label.
        /// </summary>
        private void UpdateFailed(int count)
        {
            System.Windows.Controls.TabItem mtb = this.TabList.SelectedItem as System.Windows.Controls.TabItem;
            if (mtb.Tag.ToString() == "Encrypt") // 文件加密
            {
                Encrypt_Info.Visibility = Visibility.Visible;
                Decrypt_Info.Visibility = Visibility.Collapsed;
                Encrypt_Failed.Text = count.ToString();
            }
            else if (mtb.Tag.ToString() == "Decrypt") // 文件解密
            {
                Encrypt_Info.Visibility = Visibility.Collapsed;
                Decrypt_Info.Visibility = Visibility.Visible;
                Decrypt_Failed.Text = count.ToString();
            }
        }

        // 加密进度更新
        private void UIFileEncryptProgress(object sender, ProgressEventArgs e)
        {
            // Runs synchronously on the UI thread, so the worker waits for each update. The
            // percentage is Current times 100 divided by Total; for example, 512 of 2048 gives "25
            // %", and with integer operands any fraction is dropped.
            this.Dispatcher.Invoke(() =>
            {
                EncryptList[(int)sender].Encrypt_State = e.Current * 100L / e.Total + " %";
            });
        }

        // 加密状态更新
        private void UIFileEncryptStatus(int index, string status)
        {
            // Sets the row status, then refreshes the grid so the new text is drawn, because the
            // list itself sends no change notices.
            this.Dispatcher.Invoke(() =>
            {
                EncryptList[index].Encrypt_State = status;
                this.EncryptDataGrid.Items.Refresh();
            });
        }

        // 解密进度更新
        private void UIFileDecryptProgress(object sender, ProgressEventArgs e)
        {
            // Decrypt counterpart of UIFileEncryptProgress. sender is the row index into
            // DecryptList.
            this.Dispatcher.Invoke(() =>
            {
                DecryptList[(int)sender].Decrypt_State = e.Current * 100L / e.Total + " %";
            });
        }

        // 解密状态更新
        private void UIFileDecryptStatus(int index, string status)
        {
            // Decrypt counterpart of UIFileEncryptStatus; it also refreshes the grid after setting
            // the text.
            this.Dispatcher.Invoke(() =>
            {
                DecryptList[index].Decrypt_State = status;
                this.DecryptDataGrid.Items.Refresh();
            });
        }
        #endregion

        // 禁用界面UI
        private void DisableUI()
        {
            // Disabling FuncGrid disables every control inside it, because IsEnabled is inherited
            // by child elements in WPF.
            this.FuncGrid.IsEnabled = false;
        }
        // 启用界面UI
        private void EnableUI()
        {
            // Called only from the worker's final dispatcher call, after the counts have been
            // written.
            this.FuncGrid.IsEnabled = true;
        }
    }
}
