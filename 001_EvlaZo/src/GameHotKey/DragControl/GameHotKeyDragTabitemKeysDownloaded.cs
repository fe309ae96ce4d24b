/*
 * Fills the drag dialog's downloaded-keys tab with one row per stored global key entry, and keeps
 * the tab's layout and selection in step. startHandler shows the loading panel and reads the
 * entries on a background thread. The results are applied on the UI dispatcher: either rows are
 * built and their heights size the grid, or the empty tip is shown. Rows are stacked by top
 * margin. Deleting the selected row also deletes its files and selects the first remaining row.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using EvlaZo.Common;
using EvlaZo.GameHotKey.CustomCenter;
using EvlaZo.GameHotKey.Widget.KeysList;
using EvlaZo.Helper;

namespace EvlaZo.GameHotKey.DragControl
{
  public class GameHotKeyDragTabitemKeysDownloaded
  {
    private GameHotKeyDragDlg dragWnd;
    private List<ListRowForDownloaded> listRows;
    private ListRowForDownloaded curSelRow;
    private List<string> nameList;
    private string loadingStr = CommonHelper.GetLanguageStr("tg.hotkey.setting.download.loading");

    public GameHotKeyDragDlg DragWnd
    {
      get => this.dragWnd;
      set => this.dragWnd = value;
    }

    public GameHotKeyDragTabitemKeysDownloaded(GameHotKeyDragDlg dragWnd)
    {
      this.DragWnd = dragWnd;
      this.listRows = new List<ListRowForDownloaded>();
      this.nameList = new List<string>();
    }

    public void startHandler()
    {
      this.showLoading();
      this.requestKeys();
    }

    private void showLoading()
    {
      this.DragWnd.downkeyTipText.Text = this.loadingStr;
      this.DragWnd.downkeyLoadingGrid.Visibility = Visibility.Visible;
      this.DragWnd.noGlobalKeysTip.Visibility = Visibility.Collapsed;
    }

    private void hideLoading()
    {
      this.DragWnd.downkeyLoadingGrid.Visibility = Visibility.Collapsed;
      this.DragWnd.noGlobalKeysTip.Visibility = Visibility.Collapsed;
    }

    /// <summary>
    /// Empty state: the loading panel is hidden and the no-keys tip is shown.
    /// </summary>
    private void doRowTipsHandler()
    {
      this.hideLoading();
      this.DragWnd.downkeyLoadingGrid.Visibility = Visibility.Collapsed;
      this.DragWnd.noGlobalKeysTip.Visibility = Visibility.Visible;
    }

    /// <summary>
    /// Returns the summed row height used to size the grid; row top margins are set afterwards by
    /// reloadShowPanelSize. Entries that convert to an empty object are skipped. An exception stops
    /// the loop but keeps the rows already added.
    /// </summary>
    private int addToPanel(Newtonsoft.Json.Linq.JArray scripts)
    {
      // Only the row list is cleared here; titles of earlier rows remain in nameList.
      this.getListRows().Clear();
      int num = 0;
      try
      {
        int count = scripts.Count;
        if (count > 0)
        {
          for (int index = 0; index < count; ++index)
          {
            Newtonsoft.Json.Linq.JObject jobject = Newtonsoft.Json.Linq.JObject.FromObject((object) scripts[index]);
            if (jobject != null && jobject.Count != 0)
            {
              ListRowForDownloaded row = new ListRowForDownloaded(jobject, this);
              this.DragWnd.globalKeysGrid.Children.Add((UIElement) row);
              num += (int) row.Height;
              this.addToListRows(row);
            }
          }
        }
      }
      catch (Exception ex)
      {
        Log.UserErr("resetMobilFormat thre data erroreClickState.  " + ex.ToString());
      }
      return num;
    }

    private void addToListRows(ListRowForDownloaded row)
    {
      this.getListRows().Add(row);
      this.getNameList().Add(row.Title);
    }

    /// <summary>
    /// Appends (1), (2) and so on to the original name until the result is not in nameList. With
    /// "Key" and "Key(1)" present, "Key" is tried as "Key(1)", then "Key(2)", and "Key(2)" is
    /// returned.
    /// </summary>
    public string checkNewName(string nowName)
    {
      if (this.getNameList() != null)
      {
        int num = 1;
        string str = nowName;
        while (this.getNameList().Contains(nowName))
        {
          nowName = str + "(" + (object) num + ")";
          ++num;
        }
      }
      return nowName;
    }

    /// <summary>
    /// The current row is left unchanged; every other row is set to unselected.
    /// </summary>
    public void doUpdateForSelState()
    {
      foreach (ListRowForDownloaded listRow in this.getListRows())
      {
        if (!listRow.Equals((object) this.getCurSelRow()))
          listRow.setForUnSelected();
      }
    }

    public ListRowForDownloaded getCurSelRow() => this.curSelRow;

    public void setCurSelRow(ListRowForDownloaded curSelRow) => this.curSelRow = curSelRow;

    public List<string> getNameList() => this.nameList;

    public List<ListRowForDownloaded> getListRows() => this.listRows;

    public void requestKeys()
    {
      // The 500 ms wait and the read happen off the UI thread, and the thread is a background
      // thread, so it does not keep the process alive.
      new Thread((ThreadStart) (() =>
      {
        Thread.Sleep(500);
        Newtonsoft.Json.Linq.JArray jarray = CustomCenterUtil.ReadAllGlobalDatum(this.dragWnd.getMainForm());
        // A null array and an empty array both go to the empty-tip branch.
        if (!StringHelper.IsNullOrEmpty<Newtonsoft.Json.Linq.JArray>(jarray) && jarray.Count > 0)
        {
          Application.Current.Dispatcher.Invoke((Delegate) new Action(() =>
          {
            this.DoClearGrid();
            this.hideLoading();
            this.dragWnd.globalKeysGrid.Height = (double) this.addToPanel(jarray);
            this.reloadShowPanelSize();
          }));
        }
        else
        {
          Application.Current.Dispatcher.Invoke((Delegate) new Action(() =>
          {
            this.DoClearGrid();
            this.showEmptyTip();
          }));
        }
      }))
      {
        Name = "requestKeys",
        IsBackground = true
      }.Start();
    }

    public void DoClearGrid()
    {
      try
      {
        // The first two grid children are kept and everything after them is removed; any exception
        // is ignored.
        if (this.DragWnd.globalKeysGrid.Children.Count <= 2)
          return;
        this.DragWnd.globalKeysGrid.Children.RemoveRange(2, this.DragWnd.globalKeysGrid.Children.Count - 2);
      }
      catch (Exception ex)
      {
      }
    }

    private void showEmptyTip()
    {
      if (this.DragWnd.globalKeysGrid == null)
        return;
      this.doRowTipsHandler();
      this.DragWnd.globalKeysGrid.Height = this.DragWnd.noGlobalKeysTip.Height;
      this.reloadShowPanelSize();
      // In key-download mode, an empty list also resets the drag dialog's state;
      // saveUseDownloadKeyFile is then called with an empty string in either case.
      if (SettingValue.getInstance().isOnKeyDownloadMode())
      {
        this.DragWnd.clearOtherParams();
        this.DragWnd.doClearWork();
        this.DragWnd.setStateNoChanged();
      }
      SettingValue.getInstance().saveUseDownloadKeyFile("");
    }

    /// <summary>
    /// Height follows what is visible: the no-keys tip first, then the loading panel. Otherwise
    /// each row's top margin is the sum of the heights above it, so rows of 40, 40 and 30 get
    /// margins 0, 40 and 80 and a grid height of 110.
    /// </summary>
    private void reloadShowPanelSize()
    {
      if (this.DragWnd.noGlobalKeysTip.Visibility == Visibility.Visible)
        this.DragWnd.globalKeysGrid.Height = this.DragWnd.noGlobalKeysTip.Height;
      else if (this.DragWnd.downkeyLoadingGrid.Visibility == Visibility.Visible)
      {
        this.DragWnd.globalKeysGrid.Height = this.DragWnd.downkeyLoadingGrid.Height;
      }
      else
      {
        int num = 0;
        foreach (UIElement child in this.DragWnd.globalKeysGrid.Children)
        {
          if (child is ListRowForDownloaded)
          {
            (child as ListRowForDownloaded).Margin = new Thickness(0.0, (double) num, 0.0, 0.0);
            num += (int) (child as ListRowForDownloaded).Height;
          }
        }
        this.DragWnd.globalKeysGrid.Height = (double) num;
      }
    }

    /// <summary>
    /// When rows exist, the selected row is removed from the grid and the list, its key file
    /// (FileName plus the hotkey suffix) and any key image are deleted, and the first row is
    /// selected; with no rows, the empty tip is shown.
    /// </summary>
    public void delCurRowAndSelectFirst()
    {
      if (this.getListRows() != null && this.getListRows().Count > 0)
      {
        this.DragWnd.globalKeysGrid.Children.Remove((UIElement) this.getCurSelRow());
        CustomCenterUtil.DelGlobalFile(this.getCurSelRow().FileName + GameHotkeyConstant.HOTKEY_FILE_SUFFIX);
        if (!StringHelper.IsNullOrEmpty<string>(this.getCurSelRow().KeyImage))
          CustomCenterUtil.DelGlobalFile(this.getCurSelRow().KeyImage);
        this.getListRows().Remove(this.getCurSelRow());
        this.setCurSelRow((ListRowForDownloaded) null);
        this.doSelectFirst();
        this.reloadShowPanelSize();
      }
      else
        this.showEmptyTip();
    }

    /// <summary>
    /// The first row is selected through its own doClickToSelected rather than by setting curSelRow
    /// here.
    /// </summary>
    public void doSelectFirst()
    {
      if (this.getListRows() == null || this.getListRows().Count == 0)
      {
        this.setCurSelRow((ListRowForDownloaded) null);
        this.showEmptyTip();
      }
      else
        this.getListRows()[0].doClickToSelected();
    }
  }
}
