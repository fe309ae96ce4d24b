/*
 * Wraps a templated input box and a button into a search box that raises OnSearch with the entered
 * text. Clicking the button passes TbxInput.Text, while pressing Enter reads the inner TextBox
 * named Uc_TbxContent from TbxInput's template. Both paths go through ExeccuteSearch, which wraps
 * the text in a SearchEventArgs.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using EvlaZo.ViewModel;


namespace EvlaZo.GameHotKey
{
	/// <summary>
	/// 查询控件
	/// </summary>
	public partial class SearchControl : UserControl
	{ 
		public SearchControl()
		{
			this.InitializeComponent();
		}


		/// <summary>
		/// 查询按钮点击事件
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void BtnSearch_OnClick(object sender, RoutedEventArgs e)
		{
			this.ExeccuteSearch(this.TbxInput.Text);
		}

		/// <summary>
		/// 让输入框得到焦点
		/// </summary>
		public void FocusInput()
		{
			try
			{
				// The editable box sits inside TbxInput's control template, so it is found by name
				// at run time rather than through a generated field.
				System.Object obj = TbxInput.Template.FindName("Uc_TbxContent",TbxInput);
				if ( obj != null && obj is TextBox)
				{
					((TextBox)obj).Focus();
				}
			}
			catch (Exception)
			{
				// If the template lookup throws, focus falls back to the outer TbxInput control
				// instead.
				TbxInput.Focus();
			}
		}

		/// <summary>
		/// 输入框键盘按下事件
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void TbxInput_OnKeyDown(object sender, KeyEventArgs e)
		{
			if ( e.Key == Key.Return )
			{
				try
				{
					TextBox tbx = (TextBox)this.TbxInput.Template.FindName("Uc_TbxContent",TbxInput);
					if ( tbx != null )
					{
						this.ExeccuteSearch(tbx.Text);
					}
				}
				catch (Exception)
				{
					
				}
				// Enter is marked handled even when the inner box was not found, so the key stops
				// bubbling to parent elements.
				e.Handled = true;
			}
		}

		/// <summary>
		/// 查询事件
		/// </summary>
		public event EventHandler<SearchEventArgs> OnSearch;

		/// <summary>
		/// 执行查询
		/// </summary>
		/// <param name="text">文本</param>
		private void ExeccuteSearch(string text)
		{
			// With no subscribers, no event args are built and the text is dropped.
			if ( this.OnSearch != null )
			{
				SearchEventArgs args = new SearchEventArgs();
				args.SearchText = text;
				this.OnSearch(this,args);
			}
		}
	}

	/// <summary>
	/// 查询事件参数
	/// </summary>
	public class SearchEventArgs : EventArgs
	{
		/// <summary>
		/// 查询文本
		/// </summary>
		public string SearchText
		{
			get;
			set;
		}
	}
}
