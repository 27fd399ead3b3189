/*
 * Shows the bindings of the scheme currently selected in the root controller's master list as a
 * read-only, multi-select grid, and reports which binding is current. The owner calls CreateView,
 * then Initialize, then WriteUi whenever the master selection changes. WriteUi rebinds the list
 * and restores the previous row if it is still present. A change of current row in the binding
 * source goes through a lagged execution manager and is posted to the main form before
 * CurrItemChanged is raised, while a flag holds back direct raising during a rebind. A right-click
 * builds a context menu, which a column helper may supply.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils.Menu;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Menu;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.BandedGrid;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using Iface.Oik.Utils;

namespace TallaNix.UI.Aspects.LostSchemes.Details
{
  public class Controller : IContentController, IItemsViewImplementation
  {
    private readonly AppInfrastructure _infr;
    private readonly LostSchemesController _rootController;
    /// <summary>
    /// Set only by CreateView, and nearly every member reads it, so those members must not run
    /// before CreateView.
    /// </summary>
    private View _view;
    /// <summary>
    /// True only while WriteUi runs; OnCurrItemChanged returns without raising the event while it
    /// is set.
    /// </summary>
    private bool _lockEvents;
    /// <summary>
    /// Receives orders from CurrentChanged and runs UiInvokeOnCurrItemChanged through its lagged
    /// scheduling; Dispose disposes it.
    /// </summary>
    private readonly TallaNix.UI.Services.LaggedExecutionManager _currentItemChangedExecutionManager;
    private BandedGridColumn _importanceColumn;

    public Controller(LostSchemesController rootController)
    {
      _rootController = rootController;
      _infr = AppInfrastructure.Instance;
      _currentItemChangedExecutionManager =
        new TallaNix.UI.Services.LaggedExecutionManager(UiInvokeOnCurrItemChanged);
    }

    public View View
    {
      get { return _view; }
    }

    Control IContentController.View
    {
      get { return _view; }
    }

    /// <summary>
    /// Replaced on each WriteUi with the master's current item, so it is null when the master has
    /// none.
    /// </summary>
    public LostScheme Scheme { get; private set; }

    public event EventHandler CurrItemChanged;

    /// <summary>
    /// Must run before Initialize, because Initialize reaches the grid and binding source through
    /// _view.
    /// </summary>
    public void CreateView()
    {
      var view = new View();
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
      var gw = _view.gridView1;
      gw.OptionsBehavior.Editable = false;
      gw.OptionsBehavior.AllowAddRows = DevExpress.Utils.DefaultBoolean.False;
      gw.OptionsBehavior.AllowDeleteRows = DevExpress.Utils.DefaultBoolean.False;
      // With auto-population off, the grid shows only the columns added in BuildColumns, not every
      // property of the bound type.
      gw.OptionsBehavior.AutoPopulateColumns = false;
      gw.OptionsBehavior.EditorShowMode = DevExpress.Utils.EditorShowMode.Click;
      gw.OptionsSelection.MultiSelect = true;
      gw.OptionsSelection.MultiSelectMode = DevExpress.XtraGrid.Views.Grid.GridMultiSelectMode.RowSelect;
      gw.OptionsView.ShowGroupPanel = false;
      gw.OptionsView.ColumnAutoWidth = true;
      gw.OptionsView.AllowHtmlDrawHeaders = true;
      gw.OptionsView.RowAutoHeight = true;
      gw.OptionsCustomization.AllowColumnMoving = false;
      gw.OptionsCustomization.AllowQuickHideColumns = false;
      gw.OptionsDetail.EnableMasterViewMode = false;
      gw.OptionsHint.ShowColumnHeaderHints = true;

      gw.MouseDown += gridView_MouseDown;
      gw.RowUpdated += gridView_RowUpdated;
      gw.ValidatingEditor += gridView_ValidatingEditor;

      // Replaces the EditorShowMode and MultiSelectMode set above with the application-wide
      // values, and the SettingsChanged handler below applies them again whenever the settings
      // change.
      ApplyGlobalSettings();
      _view.itemsBindingSource.CurrentChanged += itemsBindingSource_CurrentChanged;
      _infr.SettingsChanged.AddHandler(_ => ApplyGlobalSettings());
      // A global refresh rereads the bound rows' values without rebinding; Dispose removes this
      // subscription.
      _infr.RefreshViews += OnRefreshViews;
      BuildColumns();

      gw.CustomDrawCell += gridView_CustomDrawCell;
    }

    private void OnRefreshViews(object sender, EventArgs e)
    {
      ResetItems();
    }

    private void gridView_RowUpdated(object sender, DevExpress.XtraGrid.Views.Base.RowObjectEventArgs e)
    {
    }

    private void gridView_ValidatingEditor(object sender, DevExpress.XtraEditors.Controls.BaseContainerValidateEditorEventArgs e)
    {
    }

    private void ApplyGlobalSettings()
    {
      var gw = _view.gridView1;
      gw.OptionsSelection.MultiSelectMode = _infr.GridMultiSelectMode;
      gw.OptionsBehavior.EditorShowMode = _infr.GridEditorShowMode;
    }

    public void WriteUi()
    {
      _lockEvents = true;
      try
      {
        // Read before the data source is swapped, so the same binding object can be selected again
        // if the new list still holds it.
        var oldItem = CurrItem;
        var scheme = _rootController.MasterController.CurrItem;
        Scheme = scheme;

        var items = scheme?.Bindings;

        // Clearing first makes the next assignment a real change even when the scheme's list is
        // the same instance as before.
        _view.itemsBindingSource.DataSource = null;
        _view.itemsBindingSource.DataSource = items;
        _view.gridControl.DataSource = _view.itemsBindingSource;

        // Example: if the previously current binding is missing from the new scheme's list, row 0
        // becomes current; with a null or empty list the position is left as the binding source
        // sets it.
        if (items != null && items.Count > 0)
        {
          if (oldItem != null && items.Contains(oldItem))
            CurrItem = oldItem;
          else
            CurrItem = items[0];
        }

        OnCurrItemChanged();
      }
      finally
      {
        _lockEvents = false;
      }
    }

    public SchemeBinding CurrItem
    {
      get { return _view.itemsBindingSource.Current as SchemeBinding; }
      // Moves the binding source to value. A null value, the object already current, or an object
      // not in the list leaves the position unchanged. A real move raises CurrentChanged, which
      // starts the lagged path.
      set
      {
        var prevItem = _view.itemsBindingSource.Current as SchemeBinding;

        if (object.ReferenceEquals(value, prevItem))
          return;

        if (value != null)
        {
          var index = _view.itemsBindingSource.IndexOf(value);

          if (index >= 0)
            _view.itemsBindingSource.Position = index;
        }
      }
    }

    internal void OnCurrItemChanged()
    {
      if (_lockEvents)
        return;

      // Copied to a local so the null check and the call see the same delegate; subscribers
      // receive a null sender.
      var handler = CurrItemChanged;
      if (handler != null)
        handler(null, EventArgs.Empty);
    }

    private void itemsBindingSource_CurrentChanged(object sender, EventArgs e)
    {
      OrderOnCurrItemChanged();
    }

    internal void OrderOnCurrItemChanged()
    {
      _currentItemChangedExecutionManager.OrderExecution();
    }

    /// <summary>
    /// Posts OnCurrItemChanged to the main form's thread with BeginInvoke, so subscribers run there
    /// asynchronously rather than inside this call.
    /// </summary>
    private void UiInvokeOnCurrItemChanged()
    {
      UiInvoke(OnCurrItemChanged);
    }

    protected void UiInvoke(Action action)
    {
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

    /// <summary>
    /// Refreshes the current row's displayed values, then notifies subscribers at once instead of
    /// through the lagged path.
    /// </summary>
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
      // false means the property set is unchanged, so the grid rereads row values without
      // rebuilding its columns.
      _view.itemsBindingSource.ResetBindings(false);
    }

    /// <summary>
    /// Field names must match SchemeBinding property names. With ColumnAutoWidth on, the widths act
    /// as proportions: 40, 100, 100 and 80 share 320, so BindingType gets about an eighth of the
    /// grid width.
    /// </summary>
    private void BuildColumns()
    {
      var gw = _view.gridView1;

      gw.Columns.Clear();

      var gc1 = gw.Columns.AddVisible("BindingType");
      gc1.Name = "BindingType";
      gc1.Caption = "Тип привязки";
      gc1.Width = 40;
      gc1.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
      gc1.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;

      var gc2 = gw.Columns.AddVisible("Name");
      gc2.Name = "Name";
      gc2.Caption = "Наименование привязки";
      gc2.Width = 100;
      gc2.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;

      var gc3 = gw.Columns.AddVisible("Value");
      gc3.Name = "Value";
      gc3.Caption = "Значение";
      gc3.Width = 100;
      gc3.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;

      var gc4 = gw.Columns.AddVisible("TmaString");
      gc4.Name = "TmaString";
      gc4.Caption = "Телепараметр";
      gc4.Width = 80;
      gc4.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
    }

    private void gridView_CustomDrawCell(object sender, RowCellCustomDrawEventArgs e)
    {
    }

    private void gridView_MouseDown(object sender, MouseEventArgs e)
    {
      // Only a right-click opens the menu; other buttons get the grid's default handling.
      if (e.Button != MouseButtons.Right)
        return;
      var gw = _view.gridView1;

      var hi = gw.CalcHitInfo(new System.Drawing.Point(e.X, e.Y));
      int selectedRowsCount = gw.SelectedRowsCount;
      var rowHandle = hi.RowHandle;
      var item = gw.GetRow(rowHandle) as SchemeBinding;

      // In cell-select mode, right-clicking a data row while several rows are selected turns each
      // selected row into a whole-row selection. This is done inside Begin/EndSelection so the
      // grid updates once.
      if (rowHandle >= 0 && selectedRowsCount > 1 && gw.OptionsSelection.MultiSelectMode == GridMultiSelectMode.CellSelect)
      {
        gw.BeginSelection();
        try
        {
          var ixs = gw.GetSelectedRows();

          // select all selected rows
          foreach (var ix in ixs)
            gw.SelectRow(ix);
        }
        finally
        {
          gw.EndSelection();
        }
      }

      // If the menu comes back with no items, focus and selection are left as they were.
      var menu = CreateMenu(hi, item, selectedRowsCount);
      if (menu == null || menu.Items.Count == 0)
        return;

      // Focus moves to the clicked row and column so that menu actions apply to what was clicked.
      gw.FocusedRowHandle = rowHandle;
      if (hi.Column != null)
        gw.FocusedColumn = hi.Column;

      // reset focus to row if this is not group operation
      if (selectedRowsCount <= 1)
      {
        gw.ClearSelection();
        gw.SelectRow(rowHandle);
      }

      menu.Show(hi.HitPoint);
    }

    private GridViewMenu CreateMenu(GridHitInfo hi, SchemeBinding item, int selectedRowsCount)
    {
      var gw = _view.gridView1;
      var rowHandle = hi.RowHandle;

      var gc = hi.Column;
      // A column's Tag may hold a helper that builds a column-specific menu for the clicked item;
      // without one, a plain grid menu is used.
      var hlp = gc?.Tag as TallaNix.UI.Services.GridColumnHelperBase;
      GridViewMenu menu = null;

      if (hlp != null)
      {
        menu = hlp.TryCreateMenu(item, rowHandle);
      }

      menu = menu ?? new GridViewMenu(gw);
      menu.Init(hi);

      return menu;
    }

    /// <summary>
    /// Stops the lagged manager and detaches from RefreshViews.
    /// </summary>
    public void Dispose()
    {
      _currentItemChangedExecutionManager.Dispose();
      _infr.RefreshViews -= OnRefreshViews;
    }
  }
}
