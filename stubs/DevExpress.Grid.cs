// Stand-in for the DevExpress grid (not served anywhere): a GridControl wrapping a DataGridView
// bound to the DataSource, with only the members this program calls. Row handle = row index in the
// bound list; the empty area below the rows stands for the new-item row.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace DevExpress.Data
{
    public enum UnboundColumnType { Bound, Integer, Decimal, DateTime, String, Boolean, Object }
}

namespace DevExpress.XtraGrid
{
    public class EmbeddedNavigator
    {
        public Padding Margin { get; set; }
    }

    public class GridControl : UserControl, ISupportInitialize
    {
        public const int InvalidRowHandle = int.MinValue;
        public const int NewItemRowHandle = int.MinValue + 1;

        private BaseView _mainView;
        private object _dataSource;

        internal readonly SelectionKeepingGrid Grid = new SelectionKeepingGrid
        {
            Dock = DockStyle.Fill,
            AutoGenerateColumns = false,
            AllowUserToAddRows = false,
            AllowUserToDeleteRows = false,
            BackgroundColor = SystemColors.Window,
            RowHeadersWidth = 24,
        };

        public GridControl()
        {
            Controls.Add(Grid);
        }

        /// <summary>
        /// A right click keeps the selection as it is, so a context menu can act on it.
        /// </summary>
        internal class SelectionKeepingGrid : DataGridView
        {
            public event MouseEventHandler RightMouseDown;

            protected override void OnMouseDown(MouseEventArgs e)
            {
                if (e.Button == MouseButtons.Right)
                    RightMouseDown?.Invoke(this, e);
                else
                    base.OnMouseDown(e);
            }
        }

        public BaseView MainView
        {
            get => _mainView;
            set
            {
                _mainView = value;
                if (value != null)
                    value.GridControl = this;
            }
        }

        public object DataSource
        {
            get => _dataSource;
            set
            {
                // The inner grid's columns and options are built only when DataSource is set, so
                // columns or options changed afterwards show only once DataSource is set again,
                // whereas DevExpress applies such changes to a bound grid at once.
                _dataSource = value;
                (_mainView as GridView)?.Bind();
            }
        }

        public EmbeddedNavigator EmbeddedNavigator { get; } = new EmbeddedNavigator();
        /// <summary>
        /// Nothing reads this in the stub, so no record navigator is ever shown, whereas DevExpress
        /// shows one under the grid when it is true.
        /// </summary>
        public bool UseEmbeddedNavigator { get; set; }
        public List<BaseView> ViewCollection { get; } = new List<BaseView>();
        public List<RepositoryItem> RepositoryItems { get; } = new List<RepositoryItem>();

        /// <summary>
        /// The context menu shown last.
        /// </summary>
        public ContextMenuStrip PopupMenu { get; internal set; }

        /// <summary>
        /// BeginInit and EndInit do nothing in this stub, whereas DevExpress defers the control's
        /// initialization until EndInit; here each property set takes effect at once.
        /// </summary>
        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }
}

namespace DevExpress.XtraGrid.Columns
{
    public class OptionsColumn
    {
        public bool ReadOnly { get; set; }
    }

    public class GridColumn
    {
        public string Name { get; set; }
        public string FieldName { get; set; }
        public string Caption { get; set; }
        public int Width { get; set; } = 75;
        public int MaxWidth { get; set; }
        public object Tag { get; set; }
        public AppearanceObject AppearanceHeader { get; } = new AppearanceObject();
        public AppearanceObject AppearanceCell { get; } = new AppearanceObject();
        public OptionsColumn OptionsColumn { get; } = new OptionsColumn();
        public RepositoryItem ColumnEdit { get; set; }
        public UnboundColumnType UnboundType { get; set; }
        public bool ReadOnly => OptionsColumn.ReadOnly;

        internal DataGridViewColumn CreateGridColumn(bool autoWidth)
        {
            DataGridViewColumn column;
            if (ColumnEdit is RepositoryItemLookUpEdit lookUp)
                column = new DataGridViewComboBoxColumn
                {
                    CellTemplate = new LookUpCell(lookUp),
                    DataSource = lookUp.DataSource,
                    ValueMember = lookUp.ValueMember,
                    DisplayMember = lookUp.DisplayMember,
                    DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing,
                };
            else if (ColumnEdit is RepositoryItemPictureEdit)
                column = new DataGridViewImageColumn { ImageLayout = DataGridViewImageCellLayout.Zoom };
            else
                column = new DataGridViewTextBoxColumn();

            column.Name = Name ?? FieldName;
            column.DataPropertyName = FieldName;
            column.HeaderText = Caption ?? FieldName;
            column.Width = MaxWidth > 0 ? Math.Min(Width, MaxWidth) : Width;
            column.FillWeight = Math.Max(1, Width);
            column.AutoSizeMode = autoWidth ? DataGridViewAutoSizeColumnMode.Fill : DataGridViewAutoSizeColumnMode.None;
            column.ReadOnly = ReadOnly;
            column.Tag = this;
            column.DefaultCellStyle.Alignment = AppearanceCell.TextOptions.ToCellAlignment();
            column.HeaderCell.Style.Alignment = AppearanceHeader.TextOptions.ToCellAlignment();
            return column;
        }
    }

    /// <summary>
    /// A drop-down cell that turns the picked display text back into its value.
    /// </summary>
    internal class LookUpCell : DataGridViewComboBoxCell
    {
        private RepositoryItemLookUpEdit _lookUp;

        public LookUpCell()
        {
        }

        public LookUpCell(RepositoryItemLookUpEdit lookUp)
        {
            _lookUp = lookUp;
        }

        public override object Clone()
        {
            var cell = (LookUpCell)base.Clone();
            cell._lookUp = _lookUp;
            return cell;
        }

        public override object ParseFormattedValue(object formattedValue, DataGridViewCellStyle cellStyle, TypeConverter formattedValueTypeConverter, TypeConverter valueTypeConverter)
        {
            return _lookUp.Translate(formattedValue, _lookUp.DisplayMember, _lookUp.ValueMember);
        }
    }

    public class GridColumnCollection : Collection<GridColumn>
    {
        public GridColumn this[string fieldName] => this.FirstOrDefault(it => it.FieldName == fieldName);

        public GridColumn AddVisible(string fieldName)
        {
            var column = new GridColumn { FieldName = fieldName, Name = fieldName, Caption = fieldName };
            Add(column);
            return column;
        }
    }

}

namespace DevExpress.XtraGrid.Views.BandedGrid
{
    public class BandedGridColumn : Columns.GridColumn
    {
    }
}

namespace DevExpress.XtraGrid.Views.Base
{
    public class GridCell
    {
        public GridCell(int rowHandle, GridColumn column)
        {
            RowHandle = rowHandle;
            Column = column;
        }

        public int RowHandle { get; }
        public GridColumn Column { get; }
    }

    public class RowObjectEventArgs : EventArgs
    {
        public RowObjectEventArgs(int rowHandle, object row)
        {
            RowHandle = rowHandle;
            Row = row;
        }

        public int RowHandle { get; }
        public object Row { get; }
    }

    public class ValidateRowEventArgs : RowObjectEventArgs
    {
        public ValidateRowEventArgs(int rowHandle, object row) : base(rowHandle, row)
        {
        }

        public bool Valid { get; set; } = true;
        public string ErrorText { get; set; }
    }

    public class CustomColumnSortEventArgs : EventArgs
    {
    }

    public class RowCellCustomDrawEventArgs : EventArgs
    {
    }

    public abstract class BaseView : Component, ISupportInitialize
    {
        private GridControl _gridControl;

        public string Name { get; set; }

        public GridControl GridControl
        {
            get => _gridControl;
            set
            {
                if (_gridControl == value)
                    return;
                _gridControl = value;
                value.MainView = this;
                OnAttach(value);
            }
        }

        protected abstract void OnAttach(GridControl gridControl);

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    public abstract class ColumnView : BaseView
    {
        public GridColumnCollection Columns { get; } = new GridColumnCollection();
    }
}

namespace DevExpress.XtraGrid.Views.Grid
{
    public enum GridMultiSelectMode { RowSelect, CellSelect }

    public enum NewItemRowPosition { None, Top, Bottom }

    public class InitNewRowEventArgs : EventArgs
    {
        public InitNewRowEventArgs(int rowHandle)
        {
            RowHandle = rowHandle;
        }

        public int RowHandle { get; }
    }

    public class OptionsBehavior
    {
        public bool Editable { get; set; } = true;
        public bool ReadOnly { get; set; }
        public DefaultBoolean AllowAddRows { get; set; }
        public DefaultBoolean AllowDeleteRows { get; set; }
        /// <summary>
        /// Nothing reads this in the stub, so a view with an empty column collection shows no
        /// columns, whereas DevExpress creates columns from the data source's fields in that case
        /// when this is true.
        /// </summary>
        public bool AutoPopulateColumns { get; set; } = true;
        public EditorShowMode EditorShowMode { get; set; }
    }

    public class OptionsSelection
    {
        public bool MultiSelect { get; set; }
        public GridMultiSelectMode MultiSelectMode { get; set; }
    }

    /// <summary>
    /// Of these options the stub reads only ColumnAutoWidth and NewItemRowPosition, so the group
    /// panel, auto filter row, even-row appearance, HTML headers and row auto height have no
    /// effect, unlike DevExpress, which also shows the group panel by default.
    /// </summary>
    public class OptionsView
    {
        public bool ShowGroupPanel { get; set; }
        public bool ColumnAutoWidth { get; set; } = true;
        public bool AllowHtmlDrawHeaders { get; set; }
        public bool EnableAppearanceEvenRow { get; set; }
        public bool RowAutoHeight { get; set; }
        public bool ShowAutoFilterRow { get; set; }
        public NewItemRowPosition NewItemRowPosition { get; set; }
    }

    public class OptionsCustomization
    {
        public bool AllowColumnMoving { get; set; }
        public bool AllowQuickHideColumns { get; set; }
    }

    public class OptionsDetail
    {
        public bool EnableMasterViewMode { get; set; }
    }

    public class OptionsHint
    {
        public bool ShowColumnHeaderHints { get; set; }
    }

    public class GridView : ColumnView
    {
        // The row being edited (modified or new) and the values it had before the edit.
        private object _editRow;
        private bool _editIsNew;
        private Dictionary<PropertyDescriptor, object> _snapshot;
        private Dictionary<PropertyDescriptor, object> _cellEditSnapshot;

        public OptionsBehavior OptionsBehavior { get; } = new OptionsBehavior();
        public OptionsSelection OptionsSelection { get; } = new OptionsSelection();
        public OptionsView OptionsView { get; } = new OptionsView();
        public OptionsCustomization OptionsCustomization { get; } = new OptionsCustomization();
        public OptionsDetail OptionsDetail { get; } = new OptionsDetail();
        public OptionsHint OptionsHint { get; } = new OptionsHint();

        public event MouseEventHandler MouseDown;
        public event EventHandler<InitNewRowEventArgs> InitNewRow;
        public event EventHandler<ValidateRowEventArgs> ValidateRow;
        public event EventHandler<RowObjectEventArgs> RowUpdated;
        /// <summary>
        /// ValidatingEditor, CustomDrawCell and CustomColumnSort are never raised in this stub, so
        /// handlers attached to them never run, whereas DevExpress raises them when an editor's
        /// value is validated, when a cell is drawn and when a column with custom sorting is
        /// sorted.
        /// </summary>
        public event EventHandler<BaseContainerValidateEditorEventArgs> ValidatingEditor;
        public event EventHandler<RowCellCustomDrawEventArgs> CustomDrawCell;
        public event EventHandler<CustomColumnSortEventArgs> CustomColumnSort;

        private GridControl.SelectionKeepingGrid Grid => GridControl.Grid;
        private IList List => GridControl?.DataSource as IList;
        private BindingSource Source => GridControl?.DataSource as BindingSource;

        protected override void OnAttach(GridControl gridControl)
        {
            var grid = gridControl.Grid;
            grid.MouseDown += (s, e) => MouseDown?.Invoke(this, e);
            grid.RightMouseDown += (s, e) => MouseDown?.Invoke(this, e);
            grid.CellBeginEdit += (s, e) => _cellEditSnapshot = Snapshot(GetRow(e.RowIndex));
            grid.CellEndEdit += (s, e) => OnCellEdited(GetRow(e.RowIndex), ColumnAt(e.ColumnIndex));
            grid.CurrentCellChanged += (s, e) => OnCurrentCellChanged();
            grid.CellFormatting += Grid_CellFormatting;
            grid.DataError += (s, e) => e.ThrowException = false;
        }

        /// <summary>
        /// Builds the grid's columns and options and binds it to the grid control's data source.
        /// </summary>
        internal void Bind()
        {
            var grid = Grid;
            grid.DataSource = null;
            grid.Columns.Clear();
            grid.Columns.AddRange(Columns.Select(it => it.CreateGridColumn(OptionsView.ColumnAutoWidth)).ToArray());
            grid.ReadOnly = !OptionsBehavior.Editable || OptionsBehavior.ReadOnly;
            grid.MultiSelect = OptionsSelection.MultiSelect;
            grid.SelectionMode = OptionsSelection.MultiSelectMode == GridMultiSelectMode.RowSelect
                ? DataGridViewSelectionMode.FullRowSelect : DataGridViewSelectionMode.CellSelect;
            grid.DataSource = GridControl.DataSource;
            ClearEdit();
        }

        public int DataRowCount => List?.Count ?? 0;

        public object GetRow(int rowHandle)
        {
            var list = List;
            return list != null && rowHandle >= 0 && rowHandle < list.Count ? list[rowHandle] : null;
        }

        public object GetFocusedRow() => GetRow(FocusedRowHandle);

        /// <summary>
        /// The stub reads focus only from a BindingSource: with any other data source the getter
        /// gives InvalidRowHandle and the setter does nothing. Negative handles such as
        /// NewItemRowHandle are ignored as well, whereas DevExpress tracks focus for any bound list
        /// and can focus the new-item row.
        /// </summary>
        public int FocusedRowHandle
        {
            get => Source?.Position ?? GridControl.InvalidRowHandle;
            set
            {
                var source = Source;
                if (source == null || value < 0 || value >= source.Count || value == source.Position)
                    return;
                if (!UpdateCurrentRow())
                    return;
                KeepSelection(() => source.Position = value);
            }
        }

        public GridColumn FocusedColumn
        {
            get => Grid.CurrentCell?.OwningColumn?.Tag as GridColumn;
            set
            {
                var column = Grid.Columns.Cast<DataGridViewColumn>().FirstOrDefault(it => it.Tag == value);
                var rowIndex = FocusedRowHandle;
                if (column != null && rowIndex >= 0 && rowIndex < Grid.Rows.Count)
                    KeepSelection(() => Grid.CurrentCell = Grid[column.Index, rowIndex]);
            }
        }

        /// <summary>
        /// True while the focused row holds an edit that was not yet accepted, such as a row that
        /// failed validation.
        /// </summary>
        public bool FocusedRowModified => _editRow != null;

        /// <summary>
        /// Moving the focus keeps a selection of several cells, as the grid's own focus does.
        /// </summary>
        private void KeepSelection(Action moveFocus)
        {
            var selectedCells = Grid.SelectedCells.Cast<DataGridViewCell>().ToList();
            moveFocus();
            if (selectedCells.Count > 1)
                selectedCells.ForEach(it => it.Selected = true);
        }

        public int SelectedRowsCount => GetSelectedRows().Length;

        public int[] GetSelectedRows()
        {
            return Grid.SelectedCells.Cast<DataGridViewCell>().Select(it => it.RowIndex).Distinct().OrderBy(it => it).ToArray();
        }

        public GridCell[] GetSelectedCells()
        {
            return Grid.SelectedCells.Cast<DataGridViewCell>()
                .Select(it => new GridCell(it.RowIndex, it.OwningColumn.Tag as GridColumn)).ToArray();
        }

        public void SelectRow(int rowHandle)
        {
            if (rowHandle < 0 || rowHandle >= Grid.Rows.Count)
                return;
            foreach (DataGridViewCell cell in Grid.Rows[rowHandle].Cells)
                cell.Selected = true;
        }

        public void ClearSelection() => Grid.ClearSelection();

        // Selection changes apply at once, so there is nothing to batch.
        public void BeginSelection()
        {
        }

        public void EndSelection()
        {
        }

        public GridHitInfo CalcHitInfo(Point point)
        {
            var hit = Grid.HitTest(point.X, point.Y);
            var info = new GridHitInfo { HitPoint = point, RowHandle = GridControl.InvalidRowHandle };
            if (hit.Type == DataGridViewHitTestType.Cell || hit.Type == DataGridViewHitTestType.RowHeader)
            {
                info.RowHandle = hit.RowIndex;
                info.InRow = true;
                if (hit.ColumnIndex >= 0)
                    info.Column = Grid.Columns[hit.ColumnIndex].Tag as GridColumn;
            }
            else if (hit.Type == DataGridViewHitTestType.None && OptionsView.NewItemRowPosition != NewItemRowPosition.None)
            {
                info.RowHandle = GridControl.NewItemRowHandle;
                info.InRow = true;
            }
            return info;
        }

        /// <summary>
        /// Adds a row to the bound list, focuses it and raises InitNewRow; it is validated and
        /// raises RowUpdated when it is left or UpdateCurrentRow is called.
        /// </summary>
        public void AddNewRow()
        {
            var source = Source;
            if (source == null || !UpdateCurrentRow())
                return;
            var row = source.AddNew();
            source.EndEdit();
            _editRow = row;
            _editIsNew = true;
            _snapshot = null;
            var rowHandle = source.IndexOf(row);
            source.Position = rowHandle;
            InitNewRow?.Invoke(this, new InitNewRowEventArgs(rowHandle));
            source.ResetItem(rowHandle);
        }

        public void SetRowCellValue(int rowHandle, GridColumn column, object value)
        {
            var row = GetRow(rowHandle);
            var property = row == null || column == null ? null : TypeDescriptor.GetProperties(row)[column.FieldName];
            if (property == null)
                return;
            var before = Snapshot(row);
            var type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
            property.SetValue(row, value == null || type.IsInstanceOfType(value) ? value : Convert.ChangeType(value, type));
            MarkModified(row, before);
            Source?.ResetItem(rowHandle);
        }

        public void CloseEditor()
        {
            if (Grid.IsCurrentCellInEditMode)
                Grid.EndEdit();
        }

        /// <summary>
        /// Validates the edited row; a valid row raises RowUpdated, an invalid one stays edited and
        /// shows the error text.
        /// </summary>
        public bool UpdateCurrentRow()
        {
            var row = _editRow;
            if (row == null)
                return true;
            var rowHandle = List.IndexOf(row);
            var args = new ValidateRowEventArgs(rowHandle, row);
            ValidateRow?.Invoke(this, args);
            if (rowHandle >= 0 && rowHandle < Grid.Rows.Count)
                Grid.Rows[rowHandle].ErrorText = args.Valid ? "" : args.ErrorText;
            if (!args.Valid)
                return false;
            ClearEdit();
            RowUpdated?.Invoke(this, new RowObjectEventArgs(rowHandle, row));
            Source?.ResetItem(rowHandle);
            return true;
        }

        /// <summary>
        /// Drops the edit: a new row leaves the list, an edited row gets its old values back.
        /// </summary>
        public void CancelUpdateCurrentRow()
        {
            var row = _editRow;
            if (row == null)
                return;
            if (_editIsNew)
                List.Remove(row);
            else
                foreach (var pair in _snapshot)
                    pair.Key.SetValue(row, pair.Value);
            ClearEdit();
            Source?.ResetBindings(false);
        }

        private void ClearEdit()
        {
            _editRow = null;
            _editIsNew = false;
            _snapshot = null;
            foreach (DataGridViewRow gridRow in Grid.Rows)
                gridRow.ErrorText = "";
        }

        private static Dictionary<PropertyDescriptor, object> Snapshot(object row)
        {
            return row == null ? null : TypeDescriptor.GetProperties(row).Cast<PropertyDescriptor>()
                .Where(it => !it.IsReadOnly).ToDictionary(it => it, it => it.GetValue(row));
        }

        /// <summary>
        /// Leaving the edited row validates it; a row that fails gets the focus back.
        /// </summary>
        private void OnCurrentCellChanged()
        {
            var row = _editRow;
            var cell = Grid.CurrentCell;
            if (row == null || cell == null || GetRow(cell.RowIndex) == row || UpdateCurrentRow() || !Grid.IsHandleCreated)
                return;
            Grid.BeginInvoke(new Action(() =>
            {
                var rowHandle = List?.IndexOf(row) ?? -1;
                if (rowHandle >= 0 && Source != null)
                    Source.Position = rowHandle;
            }));
        }

        private void OnCellEdited(object row, GridColumn column)
        {
            var before = _cellEditSnapshot;
            _cellEditSnapshot = null;
            if (row != null && column?.ColumnEdit is RepositoryItemSpinEdit spin && TypeDescriptor.GetProperties(row)[column.FieldName] is PropertyDescriptor property
                && property.GetValue(row) is IConvertible number)
                property.SetValue(row, Convert.ChangeType(spin.Clamp(number.ToDecimal(null)), Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType));
            if (row != null && before != null && before.Any(it => !Equals(it.Value, it.Key.GetValue(row))))
                MarkModified(row, before);
        }

        private void MarkModified(object row, Dictionary<PropertyDescriptor, object> before)
        {
            if (_editRow == row)
                return;
            if (_editRow != null && !UpdateCurrentRow())
                return;
            _editRow = row;
            _editIsNew = false;
            _snapshot = before;
        }

        private static readonly Image BlankImage = new Bitmap(1, 1);

        private GridColumn ColumnAt(int columnIndex) => Grid.Columns[columnIndex].Tag as GridColumn;

        private void Grid_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            var columnEdit = ColumnAt(e.ColumnIndex)?.ColumnEdit;
            if (columnEdit is RepositoryItemLookUpEdit lookUp)
            {
                e.Value = lookUp.Translate(e.Value, lookUp.ValueMember, lookUp.DisplayMember);
                e.FormattingApplied = true;
                return;
            }
            if (!(columnEdit is RepositoryItemPictureEdit))
                return;
            var bytes = e.Value as byte[];
            e.Value = bytes == null || bytes.Length == 0 ? BlankImage : Image.FromStream(new MemoryStream(bytes));
            e.FormattingApplied = true;
        }
    }
}

namespace DevExpress.XtraGrid.Views.Grid.ViewInfo
{
    public class GridHitInfo
    {
        public int RowHandle { get; set; }
        public GridColumn Column { get; set; }
        public bool InRow { get; set; }
        public Point HitPoint { get; set; }
    }
}

namespace DevExpress.XtraGrid.Menu
{
    public abstract class ViewMenu
    {
        public List<DXMenuItem> Items { get; } = new List<DXMenuItem>();

        public void Init(object hitInfo)
        {
            CreateItems();
        }

        protected virtual void CreateItems()
        {
        }
    }

    /// <summary>
    /// The menu items, shown as a ContextMenuStrip over the grid.
    /// </summary>
    public class GridViewMenu : ViewMenu
    {
        public GridViewMenu(GridView view)
        {
            View = view;
        }

        public GridView View { get; }

        protected DXMenuItem CreateMenuItem(string caption, Image image, object tag, bool enabled)
        {
            var item = new DXMenuItem { Caption = caption, Image = image, Tag = tag, Enabled = enabled };
            item.Click += OnMenuItemClick;
            return item;
        }

        protected virtual void OnMenuItemClick(object sender, EventArgs e)
        {
        }

        // No outside handlers can be attached to the stand-in's items, so none takes the click.
        protected bool RaiseClickEvent(object sender, EventArgs e)
        {
            return false;
        }

        public void Show(Point point)
        {
            var strip = new ContextMenuStrip();
            foreach (var item in Items)
            {
                if (item.BeginGroup && strip.Items.Count > 0)
                    strip.Items.Add(new ToolStripSeparator());
                var menuItem = new ToolStripMenuItem(item.Caption, item.Image) { Enabled = item.Enabled };
                menuItem.Click += (s, e) => item.OnClick();
                strip.Items.Add(menuItem);
            }
            View.GridControl.PopupMenu = strip;
            strip.Show(View.GridControl, point);
        }
    }
}
