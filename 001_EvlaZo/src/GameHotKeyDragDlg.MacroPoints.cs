/*
 * Links the macro text editor of the hot-key drag dialog to the point input boxes and the on-panel
 * markers. It converts coordinates between device pixels and panel pixels, writes a picked point
 * both into the text boxes and into the command on the caret line, and reads a selected line back
 * to place the marker or the slide handles. setInitMacroWidget must run first, because
 * initOtherParams fills the resolution and panel sizes that every converter multiplies or divides
 * by; initDatum and initMacros then seed the defaults and load the saved macro text.
 * switchMacroCommandPoint rescales a whole macro from a stored device size to the current one,
 * line by line.
 */
using ICSharpCode.AvalonEdit.Document;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using EvlaZo.Common;
using EvlaZo.GameHotKey.Macro;
using EvlaZo.GameHotKey.Widget;
using EvlaZo.View.PopupView;
using EvlaZo.View.PopupView.View;
using EvlaZo.Windows;

namespace EvlaZo
{
	public partial class GameHotKeyDragDlg : Window
	{
		/// <summary>
		/// Returns true only when the resource\ocr folder holds at least one file whose extension
		/// is exactly .traineddata. It creates the folder if it is missing. An empty folder, or a
		/// folder with no such file, shows a warning tip popup and returns false. Any exception
		/// from file access returns false with no popup.
		/// </summary>
		private bool CheckOcrTraineddata()
		{
			try
			{
				// The path is built from the process's current directory, so it depends on
				// whatever directory is current when this is called, not on where the executable
				// lives.
				string path = Directory.GetCurrentDirectory() + "\\resource\\ocr\\";
				if (!Directory.Exists(path))
					Directory.CreateDirectory(path);
				string[] files = Directory.GetFiles(path);
				if (files == null)
				{
					new PopupTipWindow(this, new OcrDownloadTipView()) { PopupStyle = EvlaZo.BaseWindow.Popup.PopupWindowStyle.Warning }.Show();
					return false;
				}
				if (files.Length == 0)
				{
					new PopupTipWindow(this, new OcrDownloadTipView()) { PopupStyle = EvlaZo.BaseWindow.Popup.PopupWindowStyle.Warning }.Show();
					return false;
				}
				// Builds a '+'-joined list of data names; for example, eng.traineddata and
				// chi.traineddata give "eng+chi". Only its emptiness is checked below. The
				// extension compare is ordinal and case-sensitive, so a file ending in
				// .TRAINEDDATA is not counted.
				string trainedDataNames = string.Empty;
				foreach (string filePath in files)
				{
					FileInfo fileInfo = new FileInfo(filePath);
					if (fileInfo.Extension == ".traineddata")
					{
						if (!string.IsNullOrEmpty(trainedDataNames))
							trainedDataNames += "+";
						trainedDataNames += Path.GetFileNameWithoutExtension(fileInfo.Name);
					}
				}
				if (string.IsNullOrEmpty(trainedDataNames))
				{
					new PopupTipWindow(this, new OcrDownloadTipView()) { PopupStyle = EvlaZo.BaseWindow.Popup.PopupWindowStyle.Warning }.Show();
					return false;
				}
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Inserts a command at the caret line. Any selected text is deleted first, so the caret
		/// offset points into the edited text. The whole Text is then replaced, the caret moved to
		/// the end of the line holding the command, and the editor focused.
		/// </summary>
		public void setShowMacroValue(string cmd)
		{
			if (!string.IsNullOrEmpty(macroAvalonEdit.SelectedText))
			{
				macroAvalonEdit.SelectedText = string.Empty;
			}
			int caretOffset = macroAvalonEdit.CaretOffset;
			int lineNumber = macroAvalonEdit.Document.GetLineByOffset(caretOffset).LineNumber;
			int offset = macroAvalonEdit.Document.GetLineByOffset(caretOffset).Offset;
			int endOffset = macroAvalonEdit.Document.GetLineByOffset(caretOffset).EndOffset;
			int length = endOffset - offset;
			string lineText = macroAvalonEdit.Document.GetText(offset, length);
			// A line with only whitespace takes the command in place rather than on a new line.
			if (string.IsNullOrEmpty(lineText.Trim()))
			{
				// When the blank line's text contains the line-break constant, the command goes at
				// the line start and the caret ends on the following line. Otherwise it goes at
				// the line's end offset and the caret stays on the same line.
				if (lineText.Contains(MacroConstant.MACRO_COMMAND_LINE_BREAK))
				{
					string editorText = macroAvalonEdit.Text;
					macroAvalonEdit.Text = editorText.Insert(offset, cmd);
					macroAvalonEdit.SelectionStart = macroAvalonEdit.Document.GetLineByNumber(lineNumber + 1).EndOffset;
					macroAvalonEdit.Focus();
				}
				else
				{
					string editorText = macroAvalonEdit.Text;
					macroAvalonEdit.Text = editorText.Insert(endOffset, cmd);
					macroAvalonEdit.SelectionStart = macroAvalonEdit.Document.GetLineByNumber(lineNumber).EndOffset;
					macroAvalonEdit.Focus();
				}
			}
			else
			{
				string insertText = MacroConstant.MACRO_COMMAND_LINE_BREAK + cmd;
				if (lineNumber == macroAvalonEdit.LineCount)
				{
					if (string.IsNullOrEmpty(macroAvalonEdit.Text))
					{
						insertText = cmd;
					}
				}
				string editorText = macroAvalonEdit.Text;
				macroAvalonEdit.Text = editorText.Insert(endOffset, insertText);
				macroAvalonEdit.SelectionStart = macroAvalonEdit.Document.GetLineByNumber(lineNumber + 1).EndOffset;
				macroAvalonEdit.Focus();
			}
		}

		/// <summary>
		/// Copies one picked point into the click, press-down and long-press X/Y boxes at once, so
		/// whichever single-point command is built next starts from it. Values are written as plain
		/// integers, as given.
		/// </summary>
		private void updateInputFieldValues(int x, int y)
		{
			if (c_click_X.Text != null)
			{
				c_click_X.Text = x.ToString();
			}
			if (c_click_Y.Text != null)
			{
				c_click_Y.Text = y.ToString();
			}
			if (c_PressDown_X.Text != null)
			{
				c_PressDown_X.Text = x.ToString();
			}
			if (c_PressDown_Y.Text != null)
			{
				c_PressDown_Y.Text = y.ToString();
			}
			if (c_longpress_X.Text != null)
			{
				c_longpress_X.Text = x.ToString();
			}
			if (c_longpress_X.Text != null)
			{
				c_longpress_Y.Text = y.ToString();
			}
		}

		/// <summary>
		/// Writes the slide start point into the two slide-start boxes.
		/// </summary>
		private void UpDataSlideLineStartPoint(int x, int y)
		{
			if (c_slide_start_X.Text != null)
			{
				c_slide_start_X.Text = x.ToString();
			}
			if (c_slide_start_Y.Text != null)
			{
				c_slide_start_Y.Text = y.ToString();
			}
		}

		/// <summary>
		/// Writes the slide end point into the two slide-end boxes.
		/// </summary>
		private void UpDataSlideLineEndPoint(int x, int y)
		{
			if (c_slide_end_X.Text != null)
			{
				c_slide_end_X.Text = x.ToString();
			}
			if (c_slide_end_Y.Text != null)
			{
				c_slide_end_Y.Text = y.ToString();
			}
		}

		/// <summary>
		/// When a coordinate box gains focus, its name picks the point group whose marker is shown.
		/// Single-point groups convert the device values to panel pixels with switchMobileToPanel
		/// before setShowIconLocation, and nothing moves unless both X and Y of that group are
		/// non-empty. The slide group needs all four boxes filled and passes their values to
		/// SetSlideLineHnadleUILocation without conversion.
		/// </summary>
		private void MacroTextBoxShowPointDragIocn_GotFocus(object sender, RoutedEventArgs e)
		{
			if (sender is TextBox)
			{
				TextBox textBox = sender as TextBox;
				if (textBox.Name.Equals("c_click_X") || textBox.Name.Equals("c_click_Y"))
				{
					if (c_click_X.Text != string.Empty && "" != c_click_X.Text && c_click_Y.Text != string.Empty && "" != c_click_Y.Text)
					{
						// For example, device width 1080, box value 540 and panel width 360 give
						// 540*360/1080 = 180 panel pixels.
						int x = switchMobileToPanel(m_resolutionWidth, StringHelper.ConvertToInt(c_click_X.Text), m_panelRealWidth);
						int y = switchMobileToPanel(m_resolutionHeight, StringHelper.ConvertToInt(c_click_Y.Text), m_panelRealHeight);
						this.setShowIconLocation(x, y);
					}
				}
				else
				{
					if (textBox.Name.Equals("c_PressDown_X") || textBox.Name.Equals("c_PressDown_Y"))
					{
						if (c_PressDown_X.Text != string.Empty && "" != c_PressDown_X.Text && c_PressDown_Y.Text != string.Empty && "" != c_PressDown_Y.Text)
						{
							int startx = switchMobileToPanel(m_resolutionWidth, StringHelper.ConvertToInt(c_PressDown_X.Text), m_panelRealWidth);
							int starty = switchMobileToPanel(m_resolutionHeight, StringHelper.ConvertToInt(c_PressDown_Y.Text), m_panelRealHeight);
							this.setShowIconLocation(startx, starty);
						}
					}
					else
					{
						if (textBox.Name.Equals("c_longpress_X") || textBox.Name.Equals("c_longpress_Y"))
						{
							if (c_longpress_X.Text != string.Empty && "" != c_longpress_X.Text && c_longpress_Y.Text != string.Empty && "" != c_longpress_Y.Text)
							{
								int x = switchMobileToPanel(m_resolutionWidth, StringHelper.ConvertToInt(c_longpress_X.Text), m_panelRealWidth);
								int y = switchMobileToPanel(m_resolutionHeight, StringHelper.ConvertToInt(c_longpress_Y.Text), m_panelRealHeight);
								this.setShowIconLocation(x, y);
							}
						}
						else
						{
							if (textBox.Name.Equals("c_slide_start_X") || textBox.Name.Equals("c_slide_start_Y") || textBox.Name.Equals("c_slide_end_X") || textBox.Name.Equals("c_slide_end_Y"))
							{
								if (c_slide_start_X.Text != string.Empty && "" != c_slide_start_X.Text && c_slide_start_Y.Text != string.Empty && "" != c_slide_start_Y.Text && c_slide_end_X.Text != string.Empty && "" != c_slide_end_X.Text && c_slide_end_Y.Text != string.Empty && "" != c_slide_end_Y.Text)
								{
									int startX = StringHelper.ConvertToInt(c_slide_start_X.Text);
									int startY = StringHelper.ConvertToInt(c_slide_start_Y.Text);
									int endX = StringHelper.ConvertToInt(c_slide_end_X.Text);
									int endY = StringHelper.ConvertToInt(c_slide_end_Y.Text);
									this.SetSlideLineHnadleUILocation(startX, startY, endX, endY);
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Scales a panel coordinate to device pixels as resolution*val/panelRealSize, computed in
		/// decimal and rounded to the nearest integer, with ties going to even. For example,
		/// resolution 1920, val 320 and panel 640 give 614400/640 = 960. A panelRealSize of 0
		/// throws DivideByZeroException.
		/// </summary>
		public int switchPanelToMobile(int resolution, int val, int panelRealSize)
		{
			decimal decResolution = Convert.ToDecimal(resolution);
			decimal decVal = Convert.ToDecimal(val);
			decimal decPanelRealSize = Convert.ToDecimal(panelRealSize);
			decimal product = decimal.Round(decResolution * decVal, 2);
			return (int)decimal.Round(product / decPanelRealSize);
		}

		/// <summary>
		/// The inverse of switchPanelToMobile: val*panelRealSize/resolution, rounded with ties to
		/// even. For example, 1000*360/1080 = 333.33 gives 333. A resolution of 0 throws
		/// DivideByZeroException.
		/// </summary>
		public int switchMobileToPanel(int resolution, int val, int panelRealSize)
		{
			decimal decResolution = Convert.ToDecimal(resolution);
			decimal decVal = Convert.ToDecimal(val);
			decimal decPanelRealSize = Convert.ToDecimal(panelRealSize);
			decimal product = decimal.Round(decVal * decPanelRealSize, 2);
			return (int)decimal.Round(product / decResolution);
		}

		/// <summary>
		/// The ratio is rounded to two decimals before it multiplies the value. So 1080/720 = 1.50
		/// maps 300 to 450, but 1080/1920 = 0.5625 becomes 0.56 and maps 1000 to 560 rather than
		/// 562.5.
		/// </summary>
		public int switchCurrentResolutionPoint(int resolution, int resolutionSaved, int val)
		{
			decimal decResolution = Convert.ToDecimal(resolution);
			decimal decResolutionSaved = Convert.ToDecimal(resolutionSaved);
			decimal decVal = Convert.ToDecimal(val);
			decimal ratio = decimal.Round(decResolution / decResolutionSaved, 2);
			return (int)decimal.Round(ratio * decVal);
		}

		/// <summary>
		/// When isNeedModiyRowPoint is set, the caret line's command is rewritten first through
		/// changeRowPoint, which acts only while isSelectedSinglePointRow is true. Otherwise that
		/// flag is cleared, so later picks stop editing the line. In both cases the input boxes are
		/// refreshed.
		/// </summary>
		public void setPointClickValue(int x, int y, bool isNeedModiyRowPoint)
		{
			if (isNeedModiyRowPoint)
			{
				this.changeRowPoint(x, y);
			}
			else
			{
				isSelectedSinglePointRow = false;
			}
			this.updateInputFieldValues(x, y);
		}

		/// <summary>
		/// Rewrites the slide start in the caret line first, then mirrors the point into the
		/// slide-start boxes.
		/// </summary>
		public void setSlideLineStartPointValue(int startx, int starty)
		{
			changeRowSlideLineStartPoint(startx, starty);
			this.UpDataSlideLineStartPoint(startx, starty);
		}

		/// <summary>
		/// Same order as setSlideLineStartPointValue, but for the slide end point.
		/// </summary>
		public void setSlideLineEndPointValue(int endx, int endy)
		{
			changeRowSlideLineEndPoint(endx, endy);
			this.UpDataSlideLineEndPoint(endx, endy);
		}

		/// <summary>
		/// Acts only while isSelectedRowForFindImage is set. It parses the caret line, replaces
		/// arguments 3 to 6 with the rectangle x, y, w, h, and rebuilds the line as Groups[1]
		/// followed by each argument after a separator, ending with the line-break constant. The
		/// rebuilt line is spliced between the text before and after the original line, and the
		/// caret returns to the line start. Text is assigned only after the rebuild, so an
		/// exception, which is logged as a warning, leaves the editor unchanged.
		/// </summary>
		public void MacroEditForSelectRowChangeRect(int x, int y, int w, int h)
		{
			try
			{
				if (isSelectedRowForFindImage)
				{
					int offset = macroAvalonEdit.Document.GetLineByOffset(macroAvalonEdit.CaretOffset).Offset;
					int length = macroAvalonEdit.Document.GetLineByOffset(macroAvalonEdit.CaretOffset).EndOffset - offset;
					string lineText = macroAvalonEdit.Document.GetText(offset, length);
					if (!string.IsNullOrEmpty(lineText))
					{
						Match match = MacroConstant.checkValidCmd(lineText);
						if (match != null)
						{
							string argsText = match.Groups[2].ToString();
							if (argsText != null)
							{
								argsText = argsText.Trim();
							}
							// The split is on each separator character, so consecutive separators
							// give empty entries. These are kept and written back in place.
							string[] args = ((argsText == null) ? new string[0] : argsText.Split(MacroConstant.MACRO_COMMAND_SEPARATOR_SPACE.ToCharArray()));
							if (args.Length > 1)
							{
								args[3] = x.ToString();
								args[4] = y.ToString();
								args[5] = w.ToString();
								args[6] = h.ToString();
								// For example, Groups[1] 'Name' with arguments 'a b c 10 20 30 40'
								// and rectangle (5,6,7,8) becomes 'Name a b c 5 6 7 8' plus the
								// line break.
								string rebuiltLine = match.Groups[1].ToString();
								foreach (string str in args)
								{
									rebuiltLine = rebuiltLine + MacroConstant.MACRO_COMMAND_SEPARATOR_SPACE + str;
								}
								rebuiltLine += MacroConstant.MACRO_COMMAND_LINE_BREAK;
								int offset2 = macroAvalonEdit.Document.GetLineByOffset(macroAvalonEdit.CaretOffset).Offset;
								int endOffset = macroAvalonEdit.Document.GetLineByOffset(macroAvalonEdit.CaretOffset).EndOffset;
								string s = macroAvalonEdit.Document.GetText(offset2, endOffset - offset2);
								string textBefore = macroAvalonEdit.Text.Substring(0, offset2);
								string textAfter = macroAvalonEdit.Text.Substring(endOffset);
								string newText = textBefore + rebuiltLine + textAfter;
								macroAvalonEdit.Text = newText;
								macroAvalonEdit.SelectionStart = offset2;
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				Log.SystemWarning(this.DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial, base.GetType().Name, "", "Macro Edit Panle Select Row Change Rect Err " + ex.Message);
			}
		}

		/// <summary>
		/// Positions the panel markers from a selected macro line. The slide line, both handles and
		/// the red marker are hidden before the command name is examined. Click, EnterShotMode,
		/// LongPress and PressDown, plus their paired alternate names, read arguments 0 and 1 as
		/// device X/Y, convert them to panel pixels and show the single marker. Slide names fill
		/// the slide boxes and handles. A line that does not parse is only logged.
		/// </summary>
		private void MacroEditForSelectRowToSetRect(string store)
		{
			try
			{
				Match match = MacroConstant.checkValidCmd(store);
				if (match == null)
				{
					Log.UserWarning(this.DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial, base.GetType().Name, "", "User select macro edit row command can not matcher...");
				}
				else
				{
					line.Visibility = Visibility.Collapsed;
					startDrag.Visibility = Visibility.Collapsed;
					endDrag.Visibility = Visibility.Collapsed;
					c_MacroLocationRedFlag.Visibility = Visibility.Collapsed;
					string cmdName = match.Groups[1].ToString();
					if (cmdName != string.Empty && "" != cmdName)
					{
						if (cmdName.Equals("点击") || cmdName.Equals("Click", StringComparison.InvariantCultureIgnoreCase) || cmdName.Equals("进入射击模式") || cmdName.Equals("EnterShotMode", StringComparison.InvariantCultureIgnoreCase) || cmdName.Equals("长按") || cmdName.Equals("LongPress", StringComparison.InvariantCultureIgnoreCase) || cmdName.Equals("按住") || cmdName.Equals("PressDown", StringComparison.InvariantCultureIgnoreCase))
						{
							string argsText = match.Groups[2].ToString();
							if (argsText != null)
							{
								argsText = argsText.Trim();
							}
							string[] args = ((argsText == null) ? new string[0] : argsText.Split(MacroConstant.MACRO_COMMAND_SEPARATOR_SPACE.ToCharArray()));
							if (args.Length > 1)
							{
								int x = 0;
								int y = 0;
								// An empty argument keeps its coordinate at 0 instead of being
								// converted.
								if (args[0].Trim() != string.Empty)
								{
									x = StringHelper.ConvertToInt(args[0].Trim());
								}
								if (args[1].Trim() != string.Empty)
								{
									y = StringHelper.ConvertToInt(args[1].Trim());
								}
								// Setting this flag lets later point picks rewrite this line
								// through changeRowPoint.
								isSelectedSinglePointRow = true;
								x = switchMobileToPanel(m_resolutionWidth, x, m_panelRealWidth);
								y = switchMobileToPanel(m_resolutionHeight, y, m_panelRealHeight);
								Point point = new Point((double)x, (double)y);
								this.setShowIconLocation(point);
							}
						}
						else
						{
							if (cmdName.Equals("滑动") || cmdName.Equals("Slide", StringComparison.InvariantCultureIgnoreCase))
							{
								string argsText = match.Groups[2].ToString();
								if (argsText != null)
								{
									argsText = argsText.Trim();
								}
								string[] args = ((argsText == null) ? new string[0] : argsText.Split(MacroConstant.MACRO_COMMAND_SEPARATOR_SPACE.ToCharArray()));
								if (args.Length > 1)
								{
									int startX = 0;
									int startY = 0;
									int endX = 0;
									int endY = 0;
									if (args[0].Trim() != string.Empty)
									{
										startX = StringHelper.ConvertToInt(args[0].Trim());
									}
									if (args[1].Trim() != string.Empty)
									{
										startY = StringHelper.ConvertToInt(args[1].Trim());
									}
									if (args[2].Trim() != string.Empty)
									{
										endX = StringHelper.ConvertToInt(args[2].Trim());
									}
									if (args[3].Trim() != string.Empty)
									{
										endY = StringHelper.ConvertToInt(args[3].Trim());
									}
									// The slide values are written to the boxes and handles as
									// device coordinates, with no panel conversion.
									isSelectedTwoPointRow = true;
									this.UpDataSlideLineStartPoint(startX, startY);
									this.UpDataSlideLineEndPoint(endX, endY);
									this.SetSlideLineHnadleUILocation(startX, startY, endX, endY);
								}
							}
							else
							{
								// Any other command hides the marker with Hidden rather than
								// Collapsed. Clearing isSelectedSinglePointRow stops
								// changeRowPoint from editing this line.
								isSelectedSinglePointRow = false;
								isSelectedTwoPointRow = false;
								c_MacroLocationRedFlag.Visibility = Visibility.Hidden;
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				Log.SystemErr(this.DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial, base.GetType().Name, "", "User select macro edit row err..." + ex.Message);
			}
		}

		/// <summary>
		/// Caches the current device resolution, the resolution and panel size saved with the
		/// stored file, and the live panel size. If getGameControlMode() returns null, all of them
		/// keep their earlier values. The switch* converters take their multipliers and divisors
		/// from these fields.
		/// </summary>
		private void initOtherParams()
		{
			if (getMainForm().getGameControlMode() != null)
			{
				m_resolutionWidth = getMainForm().getGameControlMode().MobileWidth;
				m_resolutionHeight = getMainForm().getGameControlMode().MobileHeight;
				m_resolutionSavedWidth = getMainForm().getGameControlMode().getStorageFileResolutionW();
				m_resolutionSavedHeight = getMainForm().getGameControlMode().getStorageFileResolutionH();
				m_panelSavedWidth = getMainForm().getGameControlMode().getStorageFilePanelW();
				m_panelSavedHeight = getMainForm().getGameControlMode().getStorageFilePanelH();
				m_panelRealWidth = (int)this.HotKeySetPanel.Width;
				m_panelRealHeight = (int)this.HotKeySetPanel.Height;
			}
		}

		/// <summary>
		/// Stores the widget and loads the sizes. If a saved width or height reads as 1, it logs
		/// the values, asks the control mode to reread them, reloads, and logs them again. Defaults
		/// and macro text are loaded only after the sizes, because initDatum converts with them.
		/// </summary>
		public void setInitMacroWidget(GameHotKeyGridWidget macroWidget)
		{
			m_macroWidget = macroWidget;
			this.initOtherParams();
			if ((m_resolutionSavedWidth == 1 || m_resolutionSavedHeight == 1) && getMainForm().getGameControlMode() != null)
			{
				Log.SystemErr(this.DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial, base.GetType().Name, "", "setInitMacroWidget - find the error data. resolutionSavedWidth=" + m_resolutionSavedWidth.ToString() + ", resolutionSavedHeight= " + m_resolutionSavedHeight.ToString());
				getMainForm().getGameControlMode().rereadSavedResolution();
				this.initOtherParams();
				Log.SystemInfo(this.DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial, base.GetType().Name, "", "setInitMacroWidget - reread the data. resolutionSavedWidth= " + m_resolutionSavedWidth.ToString() + ", resolutionSavedHeight=" + m_resolutionSavedHeight.ToString());
			}
			this.initDatum();
			this.initMacros();
		}

		/// <summary>
		/// Seeds the inputs with defaults. Delay, loop and long-press wait come from class
		/// constants. Every single-point box gets the panel centre in device pixels, and the slide
		/// runs from 100 device pixels left of centre to 100 right. For example, a 640x360 panel
		/// and a 1920x1080 device give centre (960, 540) and a slide from 860 to 1060 at Y 540.
		/// Null controls are skipped, and an exception is logged, keeping what was already set.
		/// </summary>
		private void initDatum()
		{
			try
			{
				int centerX = this.switchPanelToMobile(m_resolutionWidth, (int)(this.HotKeySetPanel.Width / 2.0), m_panelRealWidth);
				int centerY = this.switchPanelToMobile(m_resolutionHeight, (int)(this.HotKeySetPanel.Height / 2.0), m_panelRealHeight);
				if (c_delay_time != null)
				{
					c_delay_time.Text = GameHotKeyDragDlg.DELAY_DEFVALUE;
				}
				if (c_loop_time != null)
				{
					c_loop_time.Text = GameHotKeyDragDlg.LOOP_DEFVALUE;
				}
				if (c_click_X != null && c_click_Y != null)
				{
					c_click_X.Text = centerX.ToString();
					c_click_Y.Text = centerY.ToString();
				}
				if (c_PressDown_X != null && c_PressDown_Y != null)
				{
					c_PressDown_X.Text = centerX.ToString();
					c_PressDown_Y.Text = centerY.ToString();
				}
				if (c_longpress_X != null && c_longpress_Y != null && c_longpress_time != null)
				{
					c_longpress_X.Text = centerX.ToString();
					c_longpress_Y.Text = centerY.ToString();
					c_longpress_time.Text = GameHotKeyDragDlg.LONGPRESS_WAIT_DEFVALUE;
				}
				if (c_slide_start_X != null && c_slide_start_Y != null)
				{
					c_slide_start_X.Text = (centerX - 100).ToString();
					c_slide_start_Y.Text = centerY.ToString();
				}
				if (c_slide_end_X != null && c_slide_end_Y != null)
				{
					c_slide_end_X.Text = (centerX + 100).ToString();
					c_slide_end_Y.Text = centerY.ToString();
				}
			}
			catch (Exception ex)
			{
				Log.SystemErr(this.DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial, base.GetType().Name, "", "show macro edit init data err. " + ex.ToString());
			}
		}

		/// <summary>
		/// Loads MacroWidget.MacroSaveStr into the editor after undoing the stored escapes. The
		/// JS_CODE_REPALCE_SEMICOLON_FLAG and JS_CODE_REPALCE_COMMA_FLAG constants become their
		/// _DEFUALT counterparts, and Constants.ESCAPE_CHARACTER_EQUAL_T becomes '='. If the widget
		/// is absent or the string is empty, the editor is left empty.
		/// </summary>
		private void initMacros()
		{
			macroAvalonEdit.Clear();
			if (MacroWidget != null && !StringHelper.IsNullOrEmpty<string>(MacroWidget.MacroSaveStr))
			{
				string macroText = MacroWidget.MacroSaveStr;
				if (macroText.Contains(MacroConstant.JS_CODE_REPALCE_SEMICOLON_FLAG))
				{
					macroText = macroText.Replace(MacroConstant.JS_CODE_REPALCE_SEMICOLON_FLAG, MacroConstant.JS_CODE_REPALCE_SEMICOLON_DEFUALT);
				}
				if (macroText.Contains(MacroConstant.JS_CODE_REPALCE_COMMA_FLAG))
				{
					macroText = macroText.Replace(MacroConstant.JS_CODE_REPALCE_COMMA_FLAG, MacroConstant.JS_CODE_REPALCE_COMMA_DEFUALT);
				}
				// Turns the two-character sequences backslash-r, backslash-t and backslash-n into
				// real control characters. For example, stored 'A\nB' becomes two lines.
				macroText = macroText.Replace("\\r", "\r").Replace("\\t", "\t").Replace("\\n", "\n");
				if (macroText.Contains(Constants.ESCAPE_CHARACTER_EQUAL_T))
				{
					macroText = macroText.Replace(Constants.ESCAPE_CHARACTER_EQUAL_T, "=");
				}
				macroAvalonEdit.Text = macroText;
			}
			else
			{
				macroAvalonEdit.Text = "";
			}
		}

		/// <summary>
		/// Rescales each line of a macro from the stored device size to the real one. It splits on
		/// each character of the line-break constant, converts each piece with
		/// switchSpecifyTypePoint, and appends the line break after every piece, including the
		/// last. Empty or null input returns an empty string, and a null piece result adds only the
		/// line break.
		/// </summary>
		private string switchMacroCommandPoint(string input, int storageMobileW, int storageMobileH, int realMobileW, int realMobileH)
		{
			string result = string.Empty;
			if (!string.IsNullOrEmpty(input))
			{
				string[] lines = input.Split(MacroConstant.MACRO_COMMAND_LINE_BREAK.ToCharArray());
				if (lines != null && lines.Length != 0)
				{
					for (int i = 0; i < lines.Length; i++)
					{
						result = result + this.switchSpecifyTypePoint(lines[i], storageMobileW, storageMobileH, realMobileW, realMobileH) + MacroConstant.MACRO_COMMAND_LINE_BREAK;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Returns the line unchanged unless it parses and names a point command. Click, LongPress
		/// and PressDown names, plus their paired names, rescale arguments 0 and 1. Slide names
		/// rescale arguments 0 to 3 as X, Y, X, Y. Each value goes through the control mode's
		/// SwitchToMobileSize with value, real size and stored size. The line is then rebuilt as
		/// name, separator, and the arguments joined by single separators. EnterShotMode is not in
		/// this list, so its lines come back unchanged.
		/// </summary>
		private string switchSpecifyTypePoint(string store, int storageMobileW, int storageMobileH, int realMobileW, int realMobileH)
		{
			string result = store;
			Match match = MacroConstant.checkValidCmd(store);
			if (match != null)
			{
				string cmdName = match.Groups[1].ToString();
				if (cmdName.Equals("点击") || cmdName.Equals("Click", StringComparison.InvariantCultureIgnoreCase) || cmdName.Equals("长按") || cmdName.Equals("LongPress", StringComparison.InvariantCultureIgnoreCase) || cmdName.Equals("按住") || cmdName.Equals("PressDown", StringComparison.InvariantCultureIgnoreCase))
				{
					string argsText = match.Groups[2].ToString();
					if (argsText != null)
					{
						argsText = argsText.Trim();
					}
					string[] args = ((argsText == null) ? new string[0] : argsText.Split(MacroConstant.MACRO_COMMAND_SEPARATOR_SPACE.ToCharArray()));
					// Conversion needs at least two arguments and a control mode. result is
					// overwritten only after both values convert, so a logged exception leaves the
					// original line as the return value.
					if (args.Length > 1 && getMainForm().getGameControlMode() != null)
					{
						try
						{
							int x = 0;
							int y = 0;
							if (args[0].Trim() != string.Empty)
							{
								x = StringHelper.ConvertToInt(args[0].Trim());
								args[0] = getMainForm().getGameControlMode().SwitchToMobileSize(x, realMobileW, storageMobileW).ToString();
							}
							if (args[1].Trim() != string.Empty)
							{
								y = StringHelper.ConvertToInt(args[1].Trim());
								args[1] = getMainForm().getGameControlMode().SwitchToMobileSize(y, realMobileH, storageMobileH).ToString();
							}
							result = cmdName + MacroConstant.MACRO_COMMAND_SEPARATOR_SPACE;
							for (int i = 0; i < args.Length; i++)
							{
								if (i == args.Length - 1)
								{
									result += args[i];
								}
								else
								{
									result = result + args[i] + MacroConstant.MACRO_COMMAND_SEPARATOR_SPACE;
								}
							}
						}
						catch (Exception ex)
						{
							Log.SystemErr(this.DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial, base.GetType().Name, "", "switch specify type point err.  " + ex.Message);
						}
					}
				}
				else
				{
					if (cmdName.Equals("滑动") || cmdName.Equals("Slide", StringComparison.InvariantCultureIgnoreCase))
					{
						string argsText = match.Groups[2].ToString();
						if (argsText != null)
						{
							argsText = argsText.Trim();
						}
						string[] args = ((argsText == null) ? new string[0] : argsText.Split(MacroConstant.MACRO_COMMAND_SEPARATOR_SPACE.ToCharArray()));
						if (args.Length > 1 && getMainForm().getGameControlMode() != null)
						{
							int x = 0;
							int y = 0;
							if (args[0].Trim() != string.Empty)
							{
								x = StringHelper.ConvertToInt(args[0].Trim());
								args[0] = getMainForm().getGameControlMode().SwitchToMobileSize(x, realMobileW, storageMobileW).ToString();
							}
							if (args[1].Trim() != string.Empty)
							{
								y = StringHelper.ConvertToInt(args[1].Trim());
								args[1] = getMainForm().getGameControlMode().SwitchToMobileSize(y, realMobileH, storageMobileH).ToString();
							}
							if (args[2].Trim() != string.Empty)
							{
								x = StringHelper.ConvertToInt(args[2].Trim());
								args[2] = getMainForm().getGameControlMode().SwitchToMobileSize(x, realMobileW, storageMobileW).ToString();
							}
							if (args[3].Trim() != string.Empty)
							{
								y = StringHelper.ConvertToInt(args[3].Trim());
								args[3] = getMainForm().getGameControlMode().SwitchToMobileSize(y, realMobileH, storageMobileH).ToString();
							}
							result = cmdName + MacroConstant.MACRO_COMMAND_SEPARATOR_SPACE;
							for (int i = 0; i < args.Length; i++)
							{
								if (i == args.Length - 1)
								{
									result += args[i];
								}
								else
								{
									result = result + args[i] + MacroConstant.MACRO_COMMAND_SEPARATOR_SPACE;
								}
							}
						}
					}
					else
					{
						// MultiplePointsFC and its paired name do not convert a base point here.
						// They scale the offset list in argument 1 instead.
						if (cmdName.Equals("多点找色") || cmdName.Equals("MultiplePointsFC", StringComparison.InvariantCultureIgnoreCase))
						{
							string argsText = match.Groups[2].ToString();
							if (argsText != null)
							{
								argsText = argsText.Trim();
							}
							string[] args = ((argsText == null) ? new string[0] : argsText.Split(MacroConstant.MACRO_COMMAND_SEPARATOR_SPACE.ToCharArray()));
							// Argument 1 is lower-cased and split on '+' into 'dx:dy' pairs. For
							// example, '10:-5+20:0' gives two pairs.
							string[] offsets = args[1].Trim().ToLower().Split('+');
							if (offsets.Length == 0)
							{
								return null;
							}
							// Both sizes are normalised so their shorter side is 720, so the scale
							// depends only on aspect ratio. For example, stored 1280x720 stays
							// 1280x720, and real 2400x1080 becomes 1600x720, giving scaleX =
							// 1600/1280 = 1.25 and scaleY = 1.0. Integer division truncates each
							// normalised side.
							int storageShortSide = storageMobileW;
							if (storageMobileW > storageMobileH)
							{
								storageShortSide = storageMobileH;
							}
							storageMobileW = storageMobileW * 720 / storageShortSide;
							storageMobileH = storageMobileH * 720 / storageShortSide;
							int realShortSide = realMobileW;
							if (realMobileW > realMobileH)
							{
								realShortSide = realMobileH;
							}
							realMobileW = realMobileW * 720 / realShortSide;
							realMobileH = realMobileH * 720 / realShortSide;
							double scaleX = 1.0;
							double scaleY = 1.0;
							// When both normalised sizes match, the scales stay 1.0 and the
							// offsets are only re-serialised.
							if (storageMobileW != realMobileW || storageMobileH != realMobileH)
							{
								scaleX = (double)realMobileW * 1.0 / (double)storageMobileW * 1.0;
								scaleY = (double)realMobileH * 1.0 / (double)storageMobileH * 1.0;
							}
							string scaledOffsets = string.Empty;
							for (int i = 0; i < offsets.Length; i++)
							{
								// Each pair is scaled and truncated toward zero by the int cast.
								// For example, '10:-5' with scales 1.25 and 1.0 gives '12:-5'. An
								// entry without exactly one ':' is not added to the rebuilt list.
								string[] offsetXY = offsets[i].Trim().Split(':');
								if (offsetXY.Length == 2)
								{
									string offsetX = ((int)((double)StringHelper.ConvertToInt(offsetXY[0]) * scaleX)).ToString();
									string offsetY = ((int)((double)StringHelper.ConvertToInt(offsetXY[1]) * scaleY)).ToString();
									offsets[i] = offsetX + ":" + offsetY;
									if (i == offsets.Length - 1)
									{
										scaledOffsets += offsets[i];
									}
									else
									{
										scaledOffsets = scaledOffsets + offsets[i] + "+";
									}
								}
							}
							args[1] = scaledOffsets;
							result = cmdName + MacroConstant.MACRO_COMMAND_SEPARATOR_SPACE;
							for (int i = 0; i < args.Length; i++)
							{
								if (i == args.Length - 1)
								{
									result += args[i];
								}
								else
								{
									result = result + args[i] + MacroConstant.MACRO_COMMAND_SEPARATOR_SPACE;
								}
							}
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Shows the coordinate in the location label; for example, (960, 540) shows 'X,Y :
		/// 960,540'.
		/// </summary>
		public void setPointShowValue(int x, int y)
		{
			this.c_ShowLocation.Text = string.Format("X,Y : {0},{1}", x, y);
		}

		/// <summary>
		/// While isSelectedSinglePointRow is set, replaces the first two arguments of the caret
		/// line's command with x and y, splices the rebuilt line back and puts the caret at the
		/// line start. The replaced range ends at EndOffset, so the line's own delimiter stays at
		/// the start of textAfter. Exceptions are logged as warnings, and the text stays unchanged.
		/// </summary>
		private void changeRowPoint(int x, int y)
		{
			try
			{
				if (isSelectedSinglePointRow)
				{
					int offset = macroAvalonEdit.Document.GetLineByOffset(macroAvalonEdit.CaretOffset).Offset;
					int length = macroAvalonEdit.Document.GetLineByOffset(macroAvalonEdit.CaretOffset).EndOffset - offset;
					string lineText = macroAvalonEdit.Document.GetText(offset, length);
					if (!string.IsNullOrEmpty(lineText))
					{
						Match match = MacroConstant.checkValidCmd(lineText);
						if (match != null)
						{
							string argsText = match.Groups[2].ToString();
							if (argsText != null)
							{
								argsText = argsText.Trim();
							}
							string[] args = ((argsText == null) ? new string[0] : argsText.Split(MacroConstant.MACRO_COMMAND_SEPARATOR_SPACE.ToCharArray()));
							if (args.Length > 1)
							{
								args[0] = x.ToString();
								args[1] = y.ToString();
								// For example, Groups[1] 'Click' with arguments '100 200 50' and
								// point (300, 400) becomes 'Click 300 400 50'.
								string rebuiltLine = match.Groups[1].ToString();
								foreach (string str in args)
								{
									rebuiltLine = rebuiltLine + MacroConstant.MACRO_COMMAND_SEPARATOR_SPACE + str;
								}
								int offset2 = macroAvalonEdit.Document.GetLineByOffset(macroAvalonEdit.CaretOffset).Offset;
								int endOffset = macroAvalonEdit.Document.GetLineByOffset(macroAvalonEdit.CaretOffset).EndOffset;
								string textBefore = macroAvalonEdit.Text.Substring(0, offset2);
								string textAfter = macroAvalonEdit.Text.Substring(endOffset);
								string newText = textBefore + rebuiltLine + textAfter;
								macroAvalonEdit.Text = newText;
								macroAvalonEdit.SelectionStart = offset2;
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				Log.SystemWarning(this.DevicesMainWindow?.DevViewModel?.DevModel?.DevSerial, base.GetType().Name, "", "Macrt Change Row Point Err " + ex.Message);
			}
		}
	}
}
