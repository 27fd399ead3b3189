/*
 * Shows lost schemes in a read-only DevExpress grid and lets the user move or delete each scheme's
 * database rows from a right-click menu. The list comes from the root controller's Items, and the
 * grid reads it through the view's BindingSource. When the current row changes, the lagged
 * execution manager is asked to run, and it ends in a BeginInvoke on the main form that raises
 * CurrItemChanged. CreateView must run before Initialize, and WriteUi after both. The menu actions
 * update the database in a transaction, then remove the item and refresh the grid.
 */
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Menu;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using Iface.WinForms.Common;
using Npgsql;
using TallaNix.UI.Services;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Dapper;
using TallaNix.Forms;
using TallaNix.TmServices;

namespace TallaNix.UI.Aspects.LostSchemes.Master
{
  public class Controller : IContentController, IItemsViewImplementation
  {
    private readonly AppInfrastructure _infr;
    private readonly LostSchemesController _rootController;
    private View _view;
    /// <summary>
    /// While true, OnCurrItemChanged returns without raising CurrItemChanged; only WriteUi sets it,
    /// and its finally block clears it.
    /// </summary>
    private bool _lockEvents;
    /// <summary>
    /// Built with UiInvokeOnCurrItemChanged as its action; each CurrentChanged of the binding
    /// source asks it to run through OrderExecution.
    /// </summary>
    private readonly LaggedExecutionManager _currentItemChangedExecutionManager;

    public Controller(LostSchemesController rootController)
    {
      _rootController = rootController;
      _infr = AppInfrastructure.Instance;
      _currentItemChangedExecutionManager = new LaggedExecutionManager(UiInvokeOnCurrItemChanged);
    }

    public View View { get { return _view; } }
    Control IContentController.View { get { return _view; } }

    public event EventHandler CurrItemChanged;

    /// <summary>
    /// Must run before Initialize, which dereferences _view and would throw a
    /// NullReferenceException on a null view.
    /// </summary>
    public void CreateView()
    {
      View view = new View();
      SetView(view);
      view.SetController(this);
    }

    private void SetView(View view)
    {
      _view = view;
    }

    public void Initialize()
    {
      _view.Initialize();

      // Настроим представление
      GridView gridView = _view.gridView1;
      gridView.OptionsBehavior.Editable = false;
      gridView.OptionsBehavior.AllowAddRows = DevExpress.Utils.DefaultBoolean.False;
      gridView.OptionsBehavior.AllowDeleteRows = DevExpress.Utils.DefaultBoolean.False;
      gridView.OptionsBehavior.AutoPopulateColumns = false;
      // This value and the MultiSelectMode below are only initial; ApplyGlobalSettings then
      // replaces both with the application-wide settings.
      gridView.OptionsBehavior.EditorShowMode = DevExpress.Utils.EditorShowMode.Click;
      gridView.OptionsSelection.MultiSelect = true;
      gridView.OptionsSelection.MultiSelectMode = GridMultiSelectMode.RowSelect;
      gridView.OptionsView.ShowGroupPanel = false;
      gridView.OptionsView.ColumnAutoWidth = true;
      gridView.OptionsView.AllowHtmlDrawHeaders = true;
      gridView.OptionsView.EnableAppearanceEvenRow = true;
      gridView.OptionsView.RowAutoHeight = true;
      gridView.OptionsView.ShowAutoFilterRow = false;
      gridView.OptionsCustomization.AllowColumnMoving = false;
      gridView.OptionsCustomization.AllowQuickHideColumns = false;
      gridView.OptionsDetail.EnableMasterViewMode = false;
      gridView.OptionsHint.ShowColumnHeaderHints = true;

      gridView.MouseDown += new MouseEventHandler(gridView_MouseDown);

      ApplyGlobalSettings();

      _view.itemsBindingSource.CurrentChanged += itemsBindingSource_CurrentChanged;
      // Reapplies the same two grid options whenever the global settings change, so the grid
      // follows the user's preferences.
      _infr.SettingsChanged.AddHandler(_ => ApplyGlobalSettings());
      _infr.RefreshViews += OnRefreshViews;

      // The grid has AutoPopulateColumns off, so only the columns built here appear.
      BuildColumns();

      gridView.CustomDrawCell += gridView_CustomDrawCell;
      gridView.CustomColumnSort += GridView_CustomColumnSort;
    }

    private void GridView_CustomColumnSort(object sender, CustomColumnSortEventArgs e)
    {

    }

    private void OnRefreshViews(object sender, EventArgs e)
    {
      ResetItems();
    }

    private void ApplyGlobalSettings()
    {
      GridView gridView = _view.gridView1;
      gridView.OptionsSelection.MultiSelectMode = _infr.GridMultiSelectMode;
      gridView.OptionsBehavior.EditorShowMode = _infr.GridEditorShowMode;
    }

    public void WriteUi()
    {
      // Suppresses direct CurrItemChanged raising while the data source is swapped; the finally
      // block clears the flag even if binding throws.
      _lockEvents = true;
      try
      {
        BindingList<LostScheme> items = _rootController.Items;

        // Вначале отключим источник данных для ускорения
        _view.itemsBindingSource.DataSource = null;
        // Binding to the root controller's BindingList lets additions and removals on that list
        // show in the grid.
        _view.itemsBindingSource.DataSource = items;
        _view.gridControl.DataSource = _view.itemsBindingSource;
        // Сбросим текущий элемент
        CurrItem = items.Count > 0 ? items[0] : null;
        // The flag is still set here, so this returns at once; subscribers instead learn of the
        // new item through the CurrentChanged path, whose BeginInvoke post runs after the flag is
        // cleared.
        OnCurrItemChanged();
      }
      finally
      {
        _lockEvents = false;
      }
    }

    public LostScheme CurrItem
    {
      get
      {
        return _view.itemsBindingSource.Current as LostScheme;
      }
      set
      {
        // Returns early for the same instance, so the binding source position is left alone and no
        // extra CurrentChanged fires.
        LostScheme prevItem = _view.itemsBindingSource.Current as LostScheme;
        if (ReferenceEquals(value, prevItem))
          return;
        // A null value leaves the current position unchanged, so assigning null never clears the
        // selection.
        if (value == null)
        {
          // тут ничего не делаем
        }
        else
        {
          int index = _view.itemsBindingSource.IndexOf(value);
          // An item not in the list gives index -1 and is ignored; for an item at index 2 the
          // position becomes 2 and CurrentChanged fires.
          if (index >= 0)
            _view.itemsBindingSource.Position = index;
        }
      }
    }

    internal void OnCurrItemChanged()
    {
      if (_lockEvents)
        return;
      // The handler is copied first so that a subscriber leaving between the null check and the
      // call cannot cause a null call; the sender passed is null.
      EventHandler handler = CurrItemChanged;
      if (handler != null)
        handler(null, EventArgs.Empty);
    }

    void itemsBindingSource_CurrentChanged(object sender, EventArgs e)
    {
      OrderOnCurrItemChanged();
    }

    internal void OrderOnCurrItemChanged()
    {
      _currentItemChangedExecutionManager.OrderExecution();
    }

    private void UiInvokeOnCurrItemChanged()
    {
      UiInvoke(new Action(OnCurrItemChanged));
    }

    protected void UiInvoke(Action action)
    {
      // BeginInvoke queues the action on the main form's UI thread and returns without waiting.
      _infr.MainForm.BeginInvoke(action);
    }

    GridView IItemsViewImplementation.GridView
    {
      get { return _view.gridView1; }
    }

    void IItemsViewImplementation.ResetView()
    {
      ResetItems();
    }

    public void ResetCurrentItemAndDependentUi()
    {
      ResetCurrentItem();
      OnCurrItemChanged();
    }

    public void ResetCurrentItem()
    {
      _view.itemsBindingSource.ResetCurrentItem();
    }

    internal void ResetItems()
    {
      // The false argument refreshes item values only, not the list's schema, so the built columns
      // remain.
      _view.itemsBindingSource.ResetBindings(false);
    }

    #region Построители колонок

    private void BuildColumns()
    {
      // Построим колонки
      GridView gridView = _view.gridView1;

      // Очистим все
      gridView.Columns.Clear();

      // Код схемы
      {
        // The field name must match a LostScheme property name, or the column shows no data.
        GridColumn col = gridView.Columns.AddVisible("SchemeId");
        col.Name = "SchemeId";
        col.Caption = "Код схемы";
        col.Width = 80;
        col.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
        col.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
      }
      { // Количество привязок
        GridColumn col = gridView.Columns.AddVisible("BindingCount");
        col.Name = "BindingCount";
        col.Caption = "Количество привязок";
        col.Width = 60;
        col.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
      }
    }    

    private void gridView_CustomDrawCell(object sender, RowCellCustomDrawEventArgs e)
    {
      
    }
    #endregion

    private void gridView_MouseDown(object sender, MouseEventArgs e)
    {
      if (e.Button != MouseButtons.Right)
        return;
      GridView gridView = _view.gridView1;
      // The hit may land outside any row, for example on a column header, giving a negative row
      // handle and a null item.
      GridHitInfo hitInfo = gridView.CalcHitInfo(new Point(e.X, e.Y));
      int selectedRowsCount = gridView.SelectedRowsCount;
      int rowHandle = hitInfo.RowHandle;
      LostScheme item = gridView.GetRow(rowHandle) as LostScheme;
      // In cell-select mode, selecting each selected row again turns partial cell selections into
      // whole rows before the menu acts on them.
      if (rowHandle >= 0 && selectedRowsCount > 1 && gridView.OptionsSelection.MultiSelectMode == GridMultiSelectMode.CellSelect)
      {
        gridView.BeginSelection();
        try
        {
          int[] selectedRows = gridView.GetSelectedRows();
          foreach (int selectedRow in selectedRows)
            gridView.SelectRow(selectedRow);
        }
        finally
        {
          gridView.EndSelection();
        }
      }
      var menu = CreateMenu(hitInfo, item, selectedRowsCount);
      if (menu != null && menu.Items.Count > 0)
      {
        // The focused row and column move to the clicked cell only when a menu will be shown.
        gridView.FocusedRowHandle = rowHandle;
        if (hitInfo.Column != null)
          gridView.FocusedColumn = hitInfo.Column;
        // With zero or one selected rows, the selection is replaced by the clicked row alone, so
        // the menu's item matches what is highlighted.
        if (selectedRowsCount <= 1)
        {
          gridView.ClearSelection();
          gridView.SelectRow(rowHandle);
        }
        menu.Show(hitInfo.HitPoint);
      }
    }

    private GridViewMenu CreateMenu(GridHitInfo hi, LostScheme item, int selectedRowsCount)
    {
      GridView gridView = _view.gridView1;
      int rowHandle = hi.RowHandle;
      GridColumn column = hi.Column;
      // A helper stored in the column's Tag may supply a column-specific menu; otherwise the plain
      // grid menu built below is used.
      var columnHelper = column != null ? column.Tag as GridColumnHelperBase : null;
      GridViewMenu menu = null;
      if (columnHelper != null)
      {
        menu = columnHelper.TryCreateMenu(item, rowHandle);
      }
      // Если не удалось создать специфическое меню - создадим обычное
      menu = menu ?? new GridViewMenu(gridView);
      menu.Init(hi);

      if (rowHandle >= 0)
      {
        // With more than one row selected, no items are added, so the menu shown has only what the
        // helper or Init supplied.
        if (selectedRowsCount > 1)
        {
          // Операции над несколькими выделенными элементами
        }
        else
        {
          // Операции над элемитном под указателем мыши
          DXMenuItem transferBindingsToOtherSchemeMenuItem = new DXMenuItem();
          // The handler keeps the item that was under the pointer when the menu was built and acts
          // on it when clicked.
          transferBindingsToOtherSchemeMenuItem.Caption = "Переместить все привязки, плакаты, виджеты и т.д. данной схемы в другую схему";
          transferBindingsToOtherSchemeMenuItem.Click += new EventHandler((object s, EventArgs ea) =>
          {
            int schemeId;
            // If the user cancels scheme selection, or later answers No, nothing is changed in the
            // database or the list.
            if (!SelectSchemeForm.Execute(out schemeId, "Выбор схемы, в которую нужно перенести данные"))
              return;
            if (XtraMessageBox.Show(String.Format("Переместить все привязки, плакаты, виджеты и т.д. схемы {0} в схему {1} ?", item.SchemeId, schemeId), 
              "", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == System.Windows.Forms.DialogResult.No)
              return;
            // All four statements run in one transaction, so a failure partway leaves every table
            // as it was; the list entry is removed only if every statement succeeded.
            using (var conn = _infr.CreateOikSqlConnection())
            {
              conn.Open();
              using var transaction = conn.DbConnection.BeginTransaction();
              // The widgets table's sch_id is compared with the text form of the ids; the other
              // three tables get the numeric values.
              conn.DbConnection.Execute("UPDATE oik_sch_widgets SET sch_id=@newId WHERE sch_id=@oldId",
                new { newId = schemeId.ToString(), oldId = item.SchemeId.ToString() });
              conn.DbConnection.Execute("UPDATE oik_placards_active SET tob_scheme=@newId WHERE tob_scheme=@oldId",
                new { newId = schemeId, oldId = item.SchemeId });
              conn.DbConnection.Execute("UPDATE oik_sch_bindings SET parent_scheme=@newId WHERE parent_scheme=@oldId",
                new { newId = schemeId, oldId = item.SchemeId });
              conn.DbConnection.Execute("UPDATE oik_sch_bindings SET tob_scheme=@newId WHERE tob_scheme=@oldId",
                new { newId = schemeId, oldId = item.SchemeId });
              transaction.Commit();
            }
            // The entry leaves the list only after Commit returns; an exception from any statement
            // skips this line, so the grid still shows the scheme.
            _rootController.Items.Remove(item);
            _view.itemsBindingSource.ResetBindings(false);
          });
          menu.Items.Add(transferBindingsToOtherSchemeMenuItem);

          DXMenuItem removeBindingsMenuItem = new DXMenuItem();
          removeBindingsMenuItem.Caption = "Удалить все данные данной схемы";
          removeBindingsMenuItem.Image = SharedImageCollectionComponent.Instance.BoxDel24;
          removeBindingsMenuItem.BeginGroup = true;
          removeBindingsMenuItem.Click += new EventHandler((object s, EventArgs ea) =>
          {
            // Only an answer of No cancels; closing the box another way returns a result other
            // than No and goes on to delete.
            if (XtraMessageBox.Show(String.Format("Удалить все данные схемы {0} ?", item.SchemeId), 
              "", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == System.Windows.Forms.DialogResult.No)
              return;
            using (var conn = _infr.CreateOikSqlConnection())
            {
              conn.Open();
              using var transaction = conn.DbConnection.BeginTransaction();
              // Deletes run in the same order and on the same columns as the transfer, so both
              // actions cover the same rows.
              conn.DbConnection.Execute("DELETE FROM oik_sch_widgets WHERE sch_id=@oldId",
                new { oldId = item.SchemeId.ToString() });
              conn.DbConnection.Execute("DELETE FROM oik_placards_active WHERE tob_scheme=@oldId",
                new { oldId = item.SchemeId });
              conn.DbConnection.Execute("DELETE FROM oik_sch_bindings WHERE parent_scheme=@oldId",
                new { oldId = item.SchemeId });
              conn.DbConnection.Execute("DELETE FROM oik_sch_bindings WHERE tob_scheme=@oldId",
                new { oldId = item.SchemeId });
              transaction.Commit();
            }
            _rootController.Items.Remove(item);
            // Rebinding after removal refreshes the grid; the binding source picks a new current
            // item, which starts the lagged change notification.
            _view.itemsBindingSource.ResetBindings(false);
          });
          menu.Items.Add(removeBindingsMenuItem);
        }
      }
      return menu;
    }

    public void Dispose()
    {
      // Stops the lagged manager and detaches from RefreshViews, so a disposed controller no
      // longer resets the grid on refresh.
      _currentItemChangedExecutionManager.Dispose();
      _infr.RefreshViews -= OnRefreshViews;
    }
  }
}
