/*
 * A canvas widget with one key input, a popup of advanced settings, a speed slider, a numeric box
 * limited to 0–9999 and a mode button that cycles its label from 1 to 5. The mode is exposed as
 * the zero-based SelectNum, with the label always one higher. PART_ModeBtn_Click advances the
 * mode, and LoadInitModeSelect restores a saved SelectNum into the label and tooltip. User edits
 * mark the parent dialog changed through setStateChanged.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Text.RegularExpressions;
using EvlaZo.GameHotKey.Widget.PublicWidget;
using EvlaZo.ViewModel.Public;
using EvlaZo.GameHotKey.Widget.WidgetControl;
using EvlaZo.Common;

namespace EvlaZo.GameHotKey.Widget
{
	/// <summary>
	/// GameHotKeyForViewingAngle.xaml 的交互逻辑
	/// </summary>
	public partial class GameHotKeyForViewingAngle : GameHotKeyGridWidget
	{
		private GameHotKeyDragDlg m_setDlg = null;
		/// <summary>
		/// Zero-based mode index from 0 to 4 when set by the button, shown as a label from "1" to
		/// "5".
		/// </summary>
		public int SelectNum { get; set; } // 让外面获取当前模式
		/// <summary>
		/// Last value taken from the numeric box on key-up, kept between 0 and 9999.
		/// </summary>
		public int _speedVal = 0;
		/// <summary>
		/// The input control exists only when a parent is given. Handling MouseDown in the popup
		/// stops clicks inside it from reaching handlers further up the element tree.
		/// </summary>
		public GameHotKeyForViewingAngle(GameHotKeyDragDlg parent)
		{
			InitializeComponent();
			InputMethod.SetIsInputMethodEnabled(c_InputWidget, false);
			if (null != parent)
			{
				m_setDlg = parent;
				m_inputCtl = new GameHotKeyInputControl(this, parent, c_InputWidget);
			}
			_adv_Settings.MouseDown += (s, e) =>
			{
				e.Handled = true;
			};
		}

		private void gameHotKeyForDefault_MouseEnter(object sender, MouseEventArgs e)
		{
			c_closeBtn.Visibility = Visibility.Visible;
		}

		private void gameHotKeyForDefault_MouseLeave(object sender, MouseEventArgs e)
		{
			c_closeBtn.Visibility = Visibility.Hidden;
		}

		private void c_closeBtn_Click(object sender, MouseButtonEventArgs e)
		{
			m_setDlg.removeWidget(this);
			e.Handled = true;
		}

		public void setInputText(string text)
		{
			int keyCode = StringHelper.ParseInt(text, 0);
			checkInputText(c_InputWidget, keyCode);
		}

		public string getInputText() => m_inputCtl.ShowText;

		public void checkInputText(PublicHotKeyForInputWidget inputWidget, int keycode)
		{
			m_inputCtl.keyInputCheck(inputWidget, keycode);
		}
		private void _setBtn_Click(object sender, RoutedEventArgs e)
		{
			if (!_adv_Settings.IsOpen)
			{
				_adv_Settings.IsOpen = true;
			}
		}
		private void _speedSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
		{
			if (null != m_setDlg)
			{
				m_setDlg.setStateChanged();
			}
		}
		private void _speedSlider_DragCompleted(object sender, RoutedEventArgs e)
		{
			if (null != m_setDlg)
			{
				m_setDlg.setStateChanged();
			}
		}
		// 文本框输入并限制位数态势 及 按键的判断（白名单） 
		private void TB_PreviewTextInput(object sender, TextCompositionEventArgs e)
		{
			if (sender is TextBox)
			{
				Regex regex = new Regex("[^0-9]+$");
				e.Handled = regex.IsMatch(e.Text);
				if (e.Handled)
					return;

				TextBox tbox = sender as TextBox;
				int nowInputText = tbox.Text.Length;
				// 这里是控制文本框中的数字不可以超过四位数
				if (4 <= nowInputText)
				{
					tbox.SelectAll();// 这里应该是全部选中 然后删掉
				}
			}
		}
		private void TB_Preview_KeyDown(object sender, KeyEventArgs e)
		{
			// A key is swallowed when it is Ctrl+V, Space, Delete, Oem4, Oem6
			// or Return; any other key marks the dialog changed.
			if ((((Keyboard.Modifiers & ModifierKeys.Control) != 0) && (e.Key == System.Windows.Input.Key.V))
				|| (e.Key == System.Windows.Input.Key.Space) || (e.Key == System.Windows.Input.Key.Delete) || (e.Key == System.Windows.Input.Key.Oem4) || (e.Key == System.Windows.Input.Key.Oem6)
				|| (e.Key == System.Windows.Input.Key.Return))
			{
				e.Handled = true;
			}
			else
			{
				m_setDlg.setStateChanged();
				e.Handled = false;
			}
		}
		// 对键盘起来时候的 判断
		void TB_Preview_KeyUp(object sender, KeyEventArgs e)
		{
			if (sender is TextBox)
			{
				TextBox tbox = sender as TextBox;

				int MaxNum = 9999;
				int MinNum = 0;
				if (!(null == tbox.Text || "" == tbox.Text || "" == tbox.Text))//输入的内容不为空
				{
					// Text that is not a plain integer is ignored here.
					if (!int.TryParse(tbox.Text, out int SensitivityVal))//获取输入框中输入的值
					{
						return;
					}

					if (SensitivityVal <= MaxNum && SensitivityVal >= MinNum)
					{
						e.Handled = false;
					}//在范围内的按键 正常输入
					else
					{
						if (SensitivityVal > MaxNum)
						{
							SensitivityVal = MaxNum;
						}
						else if (SensitivityVal < MinNum)
						{
							SensitivityVal = MinNum;
						}
						tbox.Text = SensitivityVal.ToString();
						tbox.SelectionStart = tbox.Text.Length;
						e.Handled = true;
					}
					string sLeftTime = tbox.Text.Trim();
					if (sLeftTime == string.Empty)
					{
						sLeftTime = "0";
					}
					_speedVal = StringHelper.ConvertToInt(sLeftTime);
					if (null != m_setDlg)
					{
						m_setDlg.setStateChanged();
					}
				}
			}
		}
		public override void Clear()
		{
			base.Clear();
			m_inputCtl?.Clear();
		}
		/// <summary>
		/// The label is parsed and advanced, with "5" wrapping to "1". The switch runs on label
		/// minus one, which is SelectNum. For example, "3" becomes "4" with SelectNum 3 and the
		/// mode4 tooltip, while "5" becomes "1", reaches the default case and sets SelectNum 0.
		/// </summary>
		private void PART_ModeBtn_Click(object sender, RoutedEventArgs e)
		{
			int nowMode = StringHelper.ParseInt(PART_ModeBtn.Content.ToString(), 0);
			if (nowMode < 5)
			{
				++nowMode;
			}
			else if (nowMode == 5)
			{
				nowMode = 1;
			}
			PART_ModeBtn.Content = nowMode.ToString();
			switch (nowMode - 1)
			{
				case 1:
					SelectNum = 1;
					_aimModeToolTip.SetResourceReference(TextBlock.TextProperty, "tg.hotkey.widget.mouse.incremental.show.text.mode2.tooltip");
					break;
				case 2:
					SelectNum = 2;
					_aimModeToolTip.SetResourceReference(TextBlock.TextProperty, "tg.hotkey.widget.mouse.incremental.show.text.mode3.tooltip");
					break;
				case 3:
					SelectNum = 3;
					_aimModeToolTip.SetResourceReference(TextBlock.TextProperty, "tg.hotkey.widget.mouse.incremental.show.text.mode4.tooltip");
					break;
				case 4:
					SelectNum = 4;
					_aimModeToolTip.SetResourceReference(TextBlock.TextProperty, "tg.hotkey.widget.mouse.incremental.show.text.mode5.tooltip");
					break;
				default:
					SelectNum = 0;
					_aimModeToolTip.SetResourceReference(TextBlock.TextProperty, "tg.hotkey.widget.mouse.incremental.show.text.mode1.tooltip");
					break;
			}
			m_setDlg.setStateChanged();
		}
		/// <summary>
		/// The inverse of the button mapping, used when loading. It does not call setStateChanged.
		/// A value outside 1–4 shows label "1" while SelectNum keeps the given value.
		/// </summary>
		public void LoadInitModeSelect(int sel)
		{
			SelectNum = sel;
			switch (SelectNum)
			{
				case 1:
					PART_ModeBtn.Content = "2";
					_aimModeToolTip.SetResourceReference(TextBlock.TextProperty, "tg.hotkey.widget.mouse.incremental.show.text.mode2.tooltip");
					break;
				case 2:
					PART_ModeBtn.Content = "3";
					_aimModeToolTip.SetResourceReference(TextBlock.TextProperty, "tg.hotkey.widget.mouse.incremental.show.text.mode3.tooltip");
					break;
				case 3:
					PART_ModeBtn.Content = "4";
					_aimModeToolTip.SetResourceReference(TextBlock.TextProperty, "tg.hotkey.widget.mouse.incremental.show.text.mode4.tooltip");
					break;
				case 4:
					PART_ModeBtn.Content = "5";
					_aimModeToolTip.SetResourceReference(TextBlock.TextProperty, "tg.hotkey.widget.mouse.incremental.show.text.mode5.tooltip");
					break;
				default:
					PART_ModeBtn.Content = "1";
					_aimModeToolTip.SetResourceReference(TextBlock.TextProperty, "tg.hotkey.widget.mouse.incremental.show.text.mode1.tooltip");
					break;
			}
		}
		private void PART_AimModeCb_Click(object sender, RoutedEventArgs e)
		{
			if (null != m_setDlg)
			{
				m_setDlg.setStateChanged();
			}
		}
	}
}
