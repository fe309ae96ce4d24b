/*
 * Base Grid for the hotkey widgets. It holds the key code string, a sync flag, a macro string and
 * public GameHotKeyInputControl slots that each subclass fills as it needs. Clear resets this
 * shared state, and Dispose releases the input controls held in the slots.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using EvlaZo.GameHotKey.Widget.WidgetControl;

namespace EvlaZo.GameHotKey.Widget
{
	public class GameHotKeyGridWidget : Grid, IDisposable
	{
		private Rect m_widgetRect;
		public bool IsSync
		{
			get;
			set;
		} = false;
		public string KeyCodeStr
		{
			get;
			set;
		} = string.Empty;

		public GameHotKeyInputControl m_inputCtl;
		public GameHotKeyInputControl m_inputCtl1;
		public GameHotKeyInputControl m_stopMoveInputCtl;
		public GameHotKeyInputControl m_keepMoveInputCtl;
		public GameHotKeyInputControl m_inputCtlTop;
		public GameHotKeyInputControl m_inputCtlBottom;
		public GameHotKeyInputControl m_inputCtlLeft;
		public GameHotKeyInputControl m_inputCtlRight;
		public GameHotKeyInputControl _partCenterInput;
		public GameHotKeyInputControl _partRightInput;
		public GameHotKeyInputControl _partLeftInput;
		public GameHotKeyInputControl _partBottomInput;
		public GameHotKeyInputControl _partTopInput;
		/// <summary>
		/// The getter rebuilds the whole rectangle from the canvas position and the size, all cast
		/// to int, so a value assigned through the setter is replaced on the next read.
		/// </summary>
		public Rect WidgetRect
		{
			get
			{
				m_widgetRect.X = (int)Canvas.GetLeft(this);
				m_widgetRect.Y = (int)Canvas.GetTop(this);
				m_widgetRect.Width = (int)this.Width;
				m_widgetRect.Height = (int)this.Height;
				return m_widgetRect;
			}
			set
			{
				m_widgetRect = value;
			}
		}
		private string m_macroStr = null;
		public string MacroSaveStr
		{
			get
			{
				return m_macroStr;
			}
			set
			{
				m_macroStr = value;
			}
		}

		/// <summary>
		/// Shrinks the widget back to its minimum size; subclasses call this first and then clear
		/// their own inputs.
		/// </summary>
		public virtual void Clear()
		{
			KeyCodeStr = string.Empty;
			IsSync = false;
			MacroSaveStr = string.Empty;
			this.Width = this.MinWidth;
			this.Height = this.MinHeight;
		}

		/// <summary>
		/// Disposes whichever of m_inputCtl, the four direction slots and the two move slots are
		/// not null.
		/// </summary>
		public void Dispose()
		{
			if (m_inputCtl != null) m_inputCtl.Dispose();
			if (m_inputCtlTop != null) m_inputCtlTop.Dispose();
			if (m_inputCtlBottom != null) m_inputCtlBottom.Dispose();
			if (m_inputCtlLeft != null) m_inputCtlLeft.Dispose();
			if (m_inputCtlRight != null) m_inputCtlRight.Dispose();
			if (m_stopMoveInputCtl != null) m_stopMoveInputCtl.Dispose();
			if (m_keepMoveInputCtl != null) m_keepMoveInputCtl.Dispose();
		}
	}
}
