/*
 * A canvas widget that binds four direction keys and a numeric speed box with plus and minus
 * buttons. Each direction slot is a GameHotKeyInputControl. A key code given as text is parsed and
 * passed through that control's keyInputCheck, and the shown text is read back from ShowText. The
 * speed lives both in c_SpeedSlide.Text and in m_speedValue. updateText keeps the two in step and
 * then re-evaluates whether the plus and minus buttons are enabled. Every user edit reports to the
 * parent dialog through setStateChanged.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using EvlaZo.Common;
using SystemControls = System.Windows.Controls;
using System.Text.RegularExpressions;
using EvlaZo.GameHotKey.Widget.PublicWidget;
using EvlaZo.GameHotKey.Widget.WidgetControl;

namespace EvlaZo.GameHotKey.Widget
{
	/// <summary>
	/// GameHotKeyForViewSlide.xaml 的交互逻辑
	/// </summary>
	public partial class GameHotKeyForViewSlide : GameHotKeyGridWidget
	{
		/// <summary>
		/// Rebuilt on every get of WidgetRect from the canvas position and the current size, so it
		/// holds no lasting state of its own.
		/// </summary>
		private Rect m_widgetRect;
		private GameHotKeyDragDlg m_setDlg = null;
		/// <summary>
		/// Copy of the number shown in the speed box; it is used only to decide whether the plus
		/// and minus buttons are enabled.
		/// </summary>
		private int m_speedValue = GameHotkeyConstant.SIDE_PERSPECTIVE_DEFAULT;
		/// <summary>
		/// Input controls are built only when a parent is given, and the handlers that call
		/// m_setDlg directly expect one. The input method is turned off on the speed box so that
		/// typed characters reach it directly.
		/// </summary>
		public GameHotKeyForViewSlide(GameHotKeyDragDlg parent)
		{
			InitializeComponent();
			if (null != parent)
			{
				m_setDlg = parent;
				m_inputCtlTop = new GameHotKeyInputControl(this, parent, c_InputTop);
				m_inputCtlBottom = new GameHotKeyInputControl(this, parent, c_InputBottom);
				m_inputCtlLeft = new GameHotKeyInputControl(this, parent, c_InputLeft);
				m_inputCtlRight = new GameHotKeyInputControl(this, parent, c_InputRight);
			}
			InputMethod.SetIsInputMethodEnabled(c_SpeedSlide, false);
		}
		private void gameHotKeyForDefault_MouseEnter(object sender, MouseEventArgs e)
		{
			c_closeBtn.Visibility = Visibility.Visible;
		}

		private void gameHotKeyForDefault_MouseLeave(object sender, MouseEventArgs e)
		{
			c_closeBtn.Visibility = Visibility.Hidden;
		}

		/// <summary>
		/// Marking the event handled keeps the click from travelling on to the widget after it has
		/// been removed.
		/// </summary>
		private void c_closeBtn_Click(object sender, MouseButtonEventArgs e)
		{
			m_setDlg.removeWidget(this);
			e.Handled = true;
		}

		/// <summary>
		/// The text becomes an integer key code through StringHelper.ParseInt and goes through the
		/// top control's key check; the other three setters work the same way for their own
		/// direction.
		/// </summary>
		public void setTopText(string text)
		{
			int keyCode = StringHelper.ParseInt(text, 0);
			checkInputTextTop(c_InputTop, keyCode);
		}
		public void setBottomText(string text)
		{
			int keyCode = StringHelper.ParseInt(text, 0);
			checkInputTextBottom(c_InputBottom, keyCode);
		}
		public void setLeftText(string text)
		{
			int keyCode = StringHelper.ParseInt(text, 0);
			checkInputTextLeft(c_InputLeft, keyCode);
		}
		public void setRightText(string text)
		{
			int keyCode = StringHelper.ParseInt(text, 0);
			checkInputTextRight(c_InputRight, keyCode);
		}
		public string getTopText() => m_inputCtlTop.ShowText;
		public string getBottomText() => m_inputCtlBottom.ShowText;
		public string getLeftText() => m_inputCtlLeft.ShowText;
		public string getRightText() => m_inputCtlRight.ShowText;

		public void checkInputTextTop(PublicHotKeyForInputWidget inputWidget, int keycode)
		{
			m_inputCtlTop.keyInputCheck(inputWidget, keycode);
		}
		public void checkInputTextBottom(PublicHotKeyForInputWidget inputWidget, int keycode)
		{
			m_inputCtlBottom.keyInputCheck(inputWidget, keycode);
		}
		public void checkInputTextLeft(PublicHotKeyForInputWidget inputWidget, int keycode)
		{
			m_inputCtlLeft.keyInputCheck(inputWidget, keycode);
		}
		public void checkInputTextRight(PublicHotKeyForInputWidget inputWidget, int keycode)
		{
			m_inputCtlRight.keyInputCheck(inputWidget, keycode);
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
				// 这里是控制文本框中的数字不可以超过两位数
				if (2 <= nowInputText)
				{
					tbox.SelectAll();// 这里应该是全部选中 然后删掉
				}
			}
		}
		/// <summary>
		/// Ctrl+V and the keys compared by key state are swallowed and do not mark the dialog
		/// changed. Every other key calls setStateChanged on the parent.
		/// </summary>
		private void TB_Preview_KeyDown(object sender, KeyEventArgs e)
		{
			if ((((e.Key == Key.V) && ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control))
				|| (((Keyboard.GetKeyStates(Key.Back) == e.KeyStates) || (Keyboard.GetKeyStates(Key.Space) == e.KeyStates) || (Keyboard.GetKeyStates(Key.Delete) == e.KeyStates) || (Keyboard.GetKeyStates(Key.Oem4) == e.KeyStates) || (Keyboard.GetKeyStates(Key.Oem6) == e.KeyStates)))
				|| (Keyboard.GetKeyStates(Key.Return) == e.KeyStates)))
			{
				e.Handled = true;
			}
			else
			{
				m_setDlg.setStateChanged();
				e.Handled = false;
			}
		}
		/// <summary>
		/// Keeps the typed speed between 1 and 30 and writes any clamped value back into the box:
		/// "45" becomes "30" and "0" becomes "1". It then stores the value, marks the dialog
		/// changed and refreshes the button states.
		/// </summary>
		private void TB_Preview_KeyUp(object sender, KeyEventArgs e)
		{
			if (sender is TextBox)
			{
				TextBox tbox = sender as TextBox;

				int MaxNum = 30;
				int MinNum = 1;
				if (!(null == tbox.Text || "" == tbox.Text || string.Empty == tbox.Text))//输入的内容不为空
				{
					int SensitivityVal = int.Parse(tbox.Text);//获取输入框中输入的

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
						e.Handled = true;
					}

					string sLeftTime = tbox.Text.Trim();
					if (sLeftTime == string.Empty)
					{
						sLeftTime = GameHotkeyConstant.SIDE_PERSPECTIVE_VAL_MIN.ToString();
					}
					m_speedValue = int.Parse(sLeftTime);
					if (null != m_setDlg)
					{
						m_setDlg.setStateChanged();
					}
					checkMinStateToIcon();
					checkMaxStateToIcon();
				}
			}
		}
		/// <summary>
		/// Hides the base class property of the same name, so which getter runs depends on the
		/// static type of the reference. Here the canvas position is cast to int but Width and
		/// Height are taken as they are.
		/// </summary>
		public Rect WidgetRect
		{
			get
			{
				m_widgetRect.X = (int)SystemControls.Canvas.GetLeft(this);
				m_widgetRect.Y = (int)SystemControls.Canvas.GetTop(this);
				m_widgetRect.Width = Width;
				m_widgetRect.Height = Height;
				return m_widgetRect;
			}
			set
			{
				m_widgetRect = value;
			}
		}

		// 设置游戏内的值 调头速度的 值
		public void setSpeed(int value)
		{
			if (value > GameHotkeyConstant.SIDE_PERSPECTIVE_VAL_MAX)
			{
				value = GameHotkeyConstant.SIDE_PERSPECTIVE_VAL_MAX;
			}
			else if (value < GameHotkeyConstant.SIDE_PERSPECTIVE_VAL_MIN)
			{
				value = GameHotkeyConstant.SIDE_PERSPECTIVE_VAL_MIN;
			}
			updateText(value);
		}

		// 返回 调头速度 的值
		public int getSpeed()
		{
			int speed = GameHotkeyConstant.SIDE_PERSPECTIVE_DEFAULT;
			if (c_SpeedSlide.Text != string.Empty)
			{
				speed = int.Parse(c_SpeedSlide.Text);
			}
			return speed;
		}
		// 初始化 速度 值
		public void initSpeed()
		{
			if (null != c_SpeedSlide)
			{
				updateText(GameHotkeyConstant.SIDE_PERSPECTIVE_DEFAULT);
			}
		}
		/// <summary>
		/// The value is converted through its string form, so any object whose text is an integer
		/// is accepted. Setting the field before the buttons are checked matters, because both
		/// checks read m_speedValue.
		/// </summary>
		public void updateText(object value)
		{
			m_speedValue = int.Parse(value.ToString());
			c_SpeedSlide.Text = value.ToString();
			checkMinStateToIcon();
			checkMaxStateToIcon();
		}
		/// <summary>
		/// The comparison is by equality, so the button is disabled only when the stored value is
		/// exactly the minimum.
		/// </summary>
		private void checkMinStateToIcon()
		{
			// 如果为最小值则禁用减少按钮
			if (GameHotkeyConstant.SIDE_PERSPECTIVE_VAL_MIN == m_speedValue)
			{
				c_MinuBtn.IsEnabled = false;
			}
			else
			{
				c_MinuBtn.IsEnabled = true;
			}
		}
		private void checkMaxStateToIcon()
		{
			if (GameHotkeyConstant.SIDE_PERSPECTIVE_VAL_MAX == m_speedValue)
			{
				c_PlusBtn.IsEnabled = false;
			}
			else
			{
				c_PlusBtn.IsEnabled = true;
			}
		}
		/// <summary>
		/// Starts from the text, so at the maximum, maximum plus one is clamped back to the maximum
		/// and the display does not change.
		/// </summary>
		private void c_PlusBtn_Click(object sender, RoutedEventArgs e)
		{
			setSpeed(getSpeed() + 1);
			m_setDlg.setStateChanged();
		}

		private void c_MinuBtn_Click(object sender, RoutedEventArgs e)
		{
			setSpeed(getSpeed() - 1);
			m_setDlg.setStateChanged();
		}
		/// <summary>
		/// The base call resets the key string, sync flag, macro string and size. The
		/// null-conditional calls cover widgets built without a parent, where no input controls
		/// exist.
		/// </summary>
		public override void Clear()
		{
			base.Clear();
			m_inputCtlTop?.Clear();
			m_inputCtlBottom?.Clear();
			m_inputCtlLeft?.Clear();
			m_inputCtlRight?.Clear();
		}
	}
}
