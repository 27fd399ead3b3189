/*
 * Generic base for editing a list of DTOs in a DevExpress grid, with subclasses supplying the
 * columns, validation, loading and database writes. OnInitializeAsync sets up the grid, hooks its
 * events, applies settings from Infr and then calls BuildColumns; the first OnShowAsync loads rows
 * through ReadItemsAsync, marks each as existing and binds Items to the grid through
 * itemsBindingSource. A row the grid commits reaches GridView_RowUpdated, which calls
 * DbInsertOrUpdate and marks the row as existing. Deletes from the right-click menu or the public
 * methods call DbDelete, remove the item from Items and then rebind the grid once.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using TallaNix.UI.Aspects;
using TallaNix.UI.Services;
using DevExpress.Utils;
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Menu;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using Iface.WinForms.Common;

namespace TallaNix.UI.Aspects1;

public abstract class ControllerBase<TAspect, TDto> : AspectControllerBase<TAspect, View>, IController, IItemsViewImplementation where TAspect : AspectBase where TDto : Dto
{
    /// <summary>
    /// Called once, at the end of OnInitializeAsync, after the grid options and event handlers are
    /// in place.
    /// </summary>
    protected abstract void BuildColumns();

    /// <summary>
    /// Hooked to the grid's ValidateRow; setting e.Valid to false keeps the row from being
    /// committed, so GridView_RowUpdated and its database write do not run for it.
    /// </summary>
    protected abstract void GridView_ValidateRow(object sender, ValidateRowEventArgs e);

    protected abstract void GridView_InitNewRow(object sender, InitNewRowEventArgs e);

    /// <summary>
    /// Each returned item is marked as existing by PopulateItemsAsync before it is added to Items.
    /// </summary>
    protected abstract Task<IEnumerable<TDto>> ReadItemsAsync();

    /// <summary>
    /// Called from GridView_RowUpdated; the item is marked as existing only after this returns, so
    /// an exception here leaves IsExists unchanged.
    /// </summary>
    protected abstract void DbInsertOrUpdate(TDto dto);

    /// <summary>
    /// Called before the item is removed from Items, so if this throws the row stays in the list.
    /// </summary>
    protected abstract void DbDelete(TDto dto);

    /// <summary>
    /// Default does nothing; it is hooked to the grid so a subclass can reject a single edited cell
    /// value.
    /// </summary>
    protected virtual void GridView_ValidatingEditor(object sender, BaseContainerValidateEditorEventArgs e)
    {}


    /// <summary>
    /// The one list bound to the grid; PopulateItemsAsync refills this same instance, so the
    /// binding never needs a new list.
    /// </summary>
    public BindingList<TDto> Items { get; } = new();

    protected override void AcceptPendingInput()
    {
        var gridView = View.gridView1;
        // Closing the editor first pushes its pending value into the row; UpdateCurrentRow then
        // commits that row, running ValidateRow and, if it passes, RowUpdated and the database
        // write.
        gridView.CloseEditor();
        gridView.UpdateCurrentRow();
    }

    protected override Task OnInitializeAsync()
    {
        var gridView = View.gridView1;

        gridView.OptionsBehavior.Editable = true;
        // Users cannot add or delete rows through the grid itself; that goes through AddItem and
        // the context menu.
        gridView.OptionsBehavior.AllowAddRows = DefaultBoolean.False;
        gridView.OptionsBehavior.AllowDeleteRows = DefaultBoolean.False;
        gridView.OptionsBehavior.AutoPopulateColumns = false;
        gridView.OptionsBehavior.EditorShowMode = EditorShowMode.Click;
        gridView.OptionsSelection.MultiSelect = true;
        gridView.OptionsSelection.MultiSelectMode = GridMultiSelectMode.RowSelect;
        gridView.OptionsView.ShowGroupPanel = false;
        gridView.OptionsView.ColumnAutoWidth = true;
        gridView.OptionsView.AllowHtmlDrawHeaders = true;
        gridView.OptionsView.EnableAppearanceEvenRow = true;
        gridView.OptionsView.RowAutoHeight = true;
        gridView.OptionsView.NewItemRowPosition = NewItemRowPosition.Top;
        gridView.OptionsCustomization.AllowColumnMoving = false;
        gridView.OptionsCustomization.AllowQuickHideColumns = false;
        gridView.OptionsDetail.EnableMasterViewMode = false;
        gridView.OptionsHint.ShowColumnHeaderHints = true;

        gridView.MouseDown += gridView_MouseDown;
        gridView.InitNewRow += GridView_InitNewRow;
        gridView.RowUpdated += GridView_RowUpdated;
        gridView.ValidateRow += GridView_ValidateRow;
        gridView.ValidatingEditor += GridView_ValidatingEditor;

        // Runs after the fixed options above, so the values from Infr replace the multi-select
        // mode, editor show mode and column auto-width; the handler below runs it again on every
        // settings change.
        ApplyGlobalSettings();
        View.itemsBindingSource.CurrentChanged += itemsBindingSource_CurrentChanged;
        Infr.SettingsChanged.AddHandler(_ => ApplyGlobalSettings());

        BuildColumns();

        return Task.CompletedTask;
    }

    private void ApplyGlobalSettings()
    {
        var gridView = View.gridView1;
        gridView.OptionsSelection.MultiSelectMode = Infr.GridMultiSelectMode;
        gridView.OptionsBehavior.EditorShowMode = Infr.GridEditorShowMode;
        gridView.OptionsView.ColumnAutoWidth = Infr.GridColumnAutoWidth;
    }

    protected override async Task OnShowAsync(bool isFirst)
    {
        // Rows are loaded only on the first show; later shows keep the rows already in Items.
        if (!isFirst)
            return;

        await PopulateItemsAsync();

        // Clearing the data source first makes the binding source rebind to Items.
        View.itemsBindingSource.DataSource = null;
        View.itemsBindingSource.DataSource = Items;
        View.gridControl.DataSource = View.itemsBindingSource;
        // With no rows the setter gets null and leaves the position as it is.
        CurrItem = Items.Count > 0 ? Items[0] : default;
    }

    private void OnCurrItemChanged()
    {
    }

    public TDto? CurrItem
    {
        get => View.itemsBindingSource.Current as TDto;
        // Moves the binding position only to a non-null item already in the binding source; null
        // or unknown items leave the current row unchanged.
        set
        {
            var current = View.itemsBindingSource.Current as TDto;
            if (value == current)
                return;
            if (value is null)
                return;
            var index = View.itemsBindingSource.IndexOf(value);
            if (index < 0)
                return;
            View.itemsBindingSource.Position = index;
        }
    }

    private void itemsBindingSource_CurrentChanged(object? sender, EventArgs e)
    {
        OnCurrItemChanged();
    }

    private async Task PopulateItemsAsync()
    {
        // Resuming on the captured context keeps the changes to the grid-bound Items on the thread
        // that started the load.
        var items = await ReadItemsAsync()
            .ConfigureAwait(true);

        // Items is cleared only after the read has succeeded.
        Items.Clear();
        foreach (var item in items)
        {
            // Loaded rows count as stored, so the subclass's row validation treats them as
            // existing rows.
            item.SetAsExists();
            Items.Add(item);
        }
    }

    GridView IItemsViewImplementation.GridView => View.gridView1;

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
        View.itemsBindingSource.ResetCurrentItem();
    }

    internal void ResetItems()
    {
        // Passing false tells the binding source that only the values changed, not the schema, so
        // the grid re-reads every row.
        View.itemsBindingSource.ResetBindings(false);
    }

    internal void ResetItem(TDto item)
    {
        var index = View.itemsBindingSource.IndexOf(item);
        // Items that are no longer in the list are ignored.
        if (index < 0)
            return;
        View.itemsBindingSource.ResetItem(index);
    }

    private void gridView_MouseDown(object? sender, MouseEventArgs e)
    {
        if (e.Button != MouseButtons.Right) return;

        var gridView = View.gridView1;
        var hi = gridView.CalcHitInfo(new Point(e.X, e.Y));
        if (!hi.InRow)
            return;
        var selectedRowsCount = gridView.SelectedRowsCount;
        var rowHandle = hi.RowHandle;
        var item = gridView.GetRow(rowHandle) as TDto;

        // In cell-select mode, several selected cells under a right-click on a data row are
        // widened to whole rows, inside BeginSelection/EndSelection so the changes are applied as
        // one batch.
        if (rowHandle >= 0 && selectedRowsCount > 1 && gridView.OptionsSelection.MultiSelectMode == GridMultiSelectMode.CellSelect)
        {
            gridView.BeginSelection();
            try
            {
                int[] selection = gridView.GetSelectedRows();
                foreach (int rh in selection)
                    gridView.SelectRow(rh);
            }
            finally
            {
                gridView.EndSelection();
            }
        }

        var menu = CreateMenu(hi, item, selectedRowsCount);
        if (menu is null || menu.Items.Count == 0)
            return;

        // The row and column under the cursor become focused so the menu's actions apply to them.
        gridView.FocusedRowHandle = rowHandle;
        if (hi.Column is not null)
            gridView.FocusedColumn = hi.Column;

        // With at most one row selected, the selection moves to the clicked row, so the single-row
        // menu acts on the row under the cursor.
        if (selectedRowsCount <= 1)
        {
            gridView.ClearSelection();
            gridView.SelectRow(rowHandle);
        }
        menu.Show(hi.HitPoint);
    }

    private GridViewMenu? CreateMenu(GridHitInfo hi, TDto? item, int selectedRowsCount)
    {
        var gridView = View.gridView1;

        var rowHandle = hi.RowHandle;
        var column = hi.Column;

        // A helper stored in the column's Tag may supply the starting menu; otherwise an empty
        // GridViewMenu is used.
        var handler = column?.Tag as GridColumnHelperBase;
        GridViewMenu? menu = null;
        if (handler is not null)
        {
            menu = handler.TryCreateMenu(item, rowHandle);
        }

        menu = menu ?? new GridViewMenu(gridView);
        menu.Init(hi);

        // Data rows have non-negative handles; other rows, such as the new-item row, get the Add
        // Row item instead.
        if (rowHandle >= 0)
        {
            if (selectedRowsCount > 1)
            {
                var miDelSelRows = new DXMenuItem
                {
                    Caption = "Удалить выделенные строки",
                    Image = SharedImageCollectionComponent.Instance.BoxDel24,
                    BeginGroup = menu.Items.Count > 0
                };
                miDelSelRows.Click += (s, ea) =>
                {
                    // All rows are gathered before any delete, because removing items changes
                    // which row each handle points to.
                    var rowHandles = gridView.GetSelectedRows();
                    // The array is sized to all selected handles, but only data rows fill it, so
                    // trailing slots stay null and the loop below stops at the first one; for
                    // handles -1, 3 and 5 it holds two rows and then one null.
                    var rows = new TDto[rowHandles.Length];
                    int index = 0;
                    foreach (TDto row in rowHandles.Where(handle => handle >= 0).Select(handle => gridView.GetRow(handle)).OfType<TDto>())
                    {
                        rows[index++] = row;
                    }

                    foreach (var row in rows)
                    {
                        if (row is null)
                            break;
                        // Multi-row deletion asks for no confirmation.
                        DeleteItemCore(row);
                    }

                    // The grid is rebound once, after all deletions.
                    View.itemsBindingSource.ResetBindings(false);
                };

                menu.Items.Add(miDelSelRows);
            }
            else
            {
                PopulateMenu(menu, item);
            }
        }
        else
        {
            var miAddRow = new DXMenuItem
            {
                Caption = "Добавить строку",
                Image = SharedImageCollectionComponent.Instance.BoxAdd24,
                BeginGroup = menu.Items.Count > 0
            };
            miAddRow.Click += (s, ea) => AddItem();

            menu.Items.Add(miAddRow);
        }

        return menu;
    }

    /// <summary>
    /// Default menu for a single data row: one Delete item that asks for confirmation before
    /// deleting.
    /// </summary>
    protected virtual void PopulateMenu(GridViewMenu menu, TDto? item)
    {
        var miDelete = new DXMenuItem
        {
            Caption = "Удалить строку",
            Image = SharedImageCollectionComponent.Instance.BoxDel24
        };
        miDelete.Click += (s, ea) => { DeleteItemIfYes(item); };

        menu.Items.Add(miDelete);
    }
    private void GridView_RowUpdated(object sender, RowObjectEventArgs e)
    {
        if (e.Row is not TDto item) return;
        // The database write comes first; the row is marked as existing only after it succeeds.
        DbInsertOrUpdate(item);
        item.SetAsExists();
    }

    public void AddItem()
    {
        var gridView = View.gridView1;
        // AddNewRow starts a new row and raises InitNewRow; the row is saved later, when it is
        // committed through ValidateRow and RowUpdated.
        gridView.AddNewRow();
    }

    public void DeleteCurrentItemIfYes()
    {
        var gridView = View.gridView1;
        // Does nothing when the focused row is not a data item.
        if (gridView.GetFocusedRow() is not TDto item)
            return;

        DeleteItemIfYes(item);
    }

    public void DeleteItemIfYes(TDto? item)
    {
        if (item is null)
            return;
        // The prompt shows the item's ToString text, for example "ID=5" for SchCustomizationDto.
        if (XtraMessageBox.Show($"Удалить строку? {item}", "", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.No)
            return;

        DeleteItemCore(item);
        View.itemsBindingSource.ResetBindings(false);
    }

    private void DeleteItemCore(TDto item)
    {
        if (item is null)
            return;
        DbDelete(item);
        Items.Remove(item);
    }

    /// <summary>
    /// The reload finishes after this method returns; an error it raises is shown and the grid
    /// keeps its rows.
    /// </summary>
    public override async void ReloadData()
    {
        try
        {
            await PopulateItemsAsync();
        }
        catch (Exception ex)
        {
            XtraMessageBox.Show(ex.Message);
        }
    }
}
