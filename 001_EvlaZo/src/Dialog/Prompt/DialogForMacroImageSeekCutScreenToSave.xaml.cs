/*
 * Asks for the name under which a cut-out screen image is saved, shown as an overlay on top of the
 * owning GameHotKeyDragDlg. A single window switches between several grids: name entry, an
 * empty-name warning, a same-name warning and a success panel, with each button hiding one grid
 * and showing another. The owner checks the name (CheckImageNameTip) and does the save
 * (StartCutImageSeekImageSave). The success panel's OK asks the owner to open the image file
 * selection. Typed text is filtered by a regular expression, and the window resizes to cover the
 * owner each time it becomes visible.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Text.RegularExpressions;

namespace EvlaZo.Dialog.Prompt
{
    public partial class DialogForMacroImageSeekCutScreenToSave : Window
    {
        /// <summary>
        /// Owner dialog that checks names, performs the save and opens the file selection; every
        /// handler that uses it does nothing while it is null.
        /// </summary>
        private GameHotKeyDragDlg _dragDlg;
        /// <summary>
        /// Anchored only at the start: any typed chunk passes if it begins with one to twelve
        /// characters from a Chinese character range, letters, digits or underscore, so "a!" passes
        /// while "!" does not.
        /// </summary>
        private string _matchStr = @"^[一-龥_a-zA-Z0-9_]{1,12}";
   
        public DialogForMacroImageSeekCutScreenToSave(GameHotKeyDragDlg dragDlg)
        {
            InitializeComponent();
            _dragDlg = dragDlg;
            // Setting the owner keeps this window above the drag dialog.
            this.Owner = dragDlg;
        }
        private void _closeBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        //校验文本
        private void _okBtn_Click(object sender, RoutedEventArgs e)
        {
            // An empty name shows the empty-name grid, and a name that CheckImageNameTip rejects
            // shows the same-name grid. Otherwise the save runs, and only a true result switches
            // to the success panel, so a failed save leaves the entry grid showing.
            if (_dragDlg != null)
            {
                if (string.Empty != _nameTextBox.Text && _nameTextBox.Text != "")
                {
                    if (_dragDlg.CheckImageNameTip(_nameTextBox.Text))
                    {
                        if (_dragDlg.StartCutImageSeekImageSave(_nameTextBox.Text))
                        {
                            _saveStartGrid.Visibility = Visibility.Hidden;
                            _saveSuccusEndGrid.Visibility = Visibility.Visible;
                        }
                    }
                    else
                    {
                        _saveImageGrid.Visibility = Visibility.Collapsed;
                        _savaImageSameNameGrid.Visibility = Visibility.Visible;
                    }                    
                }
                else
                {
                    _saveImageGrid.Visibility = Visibility.Collapsed;
                    _saveImageEmptyGrid.Visibility = Visibility.Visible;
                }
            }
        }

        private void _tipOkBtn_Click(object sender, RoutedEventArgs e)
        {
            // Confirm button of the same-name warning: it saves under the typed name without
            // calling CheckImageNameTip again, but still keeps the empty-name check.
            if (_dragDlg != null)
            {
                if (string.Empty != _nameTextBox.Text && _nameTextBox.Text != "")
                {
                    if (_dragDlg.StartCutImageSeekImageSave(_nameTextBox.Text))
                    {
                        _saveStartGrid.Visibility = Visibility.Hidden;
                        _saveSuccusEndGrid.Visibility = Visibility.Visible;
                    }

                }
                else
                {
                    _saveImageGrid.Visibility = Visibility.Collapsed;
                    _saveImageEmptyGrid.Visibility = Visibility.Visible;
                }
            }
        }

        private void _tipCancelBtn_Click(object sender, RoutedEventArgs e)
        {
            // Goes back from the same-name warning to the entry grid so the name can be edited; it
            // does nothing if that warning is not visible.
            if (this._savaImageSameNameGrid.IsVisible)
            {
                this._savaImageSameNameGrid.Visibility = Visibility.Collapsed;
                this._saveImageGrid.Visibility = Visibility.Visible;
            }
        }

        private void _emptyOkBtn_Click(object sender, RoutedEventArgs e)
        {
            // Goes back from the empty-name warning to the entry grid, only while that warning is
            // visible.
            if (this._saveImageEmptyGrid.IsVisible)
            {
                this._saveImageEmptyGrid.Visibility = Visibility.Collapsed;
                this._saveImageGrid.Visibility = Visibility.Visible;
            }
        }

        private void _nameTextBox_Preview_TextInput(object sender, TextCompositionEventArgs e)
        {
            if (sender is TextBox)
            {
                // Handled false lets the typed text into the box; true drops it.
                if (Regex.Match(e.Text,_matchStr).Success)
                {
                    e.Handled = false;
                }
                else
                {
                    e.Handled = true;
                }
            }
        }

        private void CommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Any command routed here is reported as unavailable, and Handled stops the query from
            // going further.
            e.CanExecute = false;
            e.Handled = true;
        }

        private void _nameTextBox_Preview_KeyDown(object sender, KeyEventArgs e)
        {
            // Compares the event's KeyStates value with the current state of Space and of Return,
            // and swallows the key when either one matches.
            if (e.KeyStates == Keyboard.GetKeyStates(Key.Space)
                || e.KeyStates == Keyboard.GetKeyStates(Key.Return))
            {
                e.Handled = true;
            }
            else
            {
                e.Handled = false;
            }
        }

        private void _succusOkBtn_Click(object sender, RoutedEventArgs e)
        {
            if (_dragDlg != null)
            {
                // Only after the owner has opened the image file selection does the dialog close;
                // with no owner the button does nothing.
                _dragDlg.StarOpenImageSeekIconFileAndSelect();
                this.Close();
            }
        }

        private void _succusCloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Window_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.IsVisible&&_dragDlg!=null)
            {
                // Covers the owner's bounds and centres _dialogGrid inside; for an 800x600 owner
                // and a 400x200 grid, the grid lands at (200, 200).
                this.Left = _dragDlg.Left;
                this.Top = _dragDlg.Top;
                this.Width = _dragDlg.Width;
                this.Height = _dragDlg.Height;
                Canvas.SetLeft(this._dialogGrid, (this.Width - this._dialogGrid.Width) / 2);
                Canvas.SetTop(this._dialogGrid, (this.Height - this._dialogGrid.Height) / 2);
            }
        }
    }
}
