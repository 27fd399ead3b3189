/*
 * Builds a single-record property sheet in a vertical grid. Initialize wires the grid's events
 * first. Rows are then added under the current category, either as plain editors, as fixed
 * read-only values, or bound to a named property of a component. Each bound row carries a helper
 * in its Tag and in a list. The helper pulls the property into the cell, writes edits back while
 * the editor validates, and reloads the cell when the component reports a change. Clear disposes
 * the helpers and removes all rows, and Build runs the overridable BuildCore with layout
 * suspended.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraVerticalGrid;
using DevExpress.XtraVerticalGrid.Events;
using DevExpress.XtraVerticalGrid.Rows;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;

namespace TallaNix.UI.Services {
    public class PropertyGridBuilder {
        public readonly ContentAlignment LabelTextAlign = ContentAlignment.MiddleLeft;

        private VGridControl _gridControl;  
        /// <summary>
        /// Bold fonts for read-only rows. Each is made from the first appearance font seen and then
        /// reused for every later cell.
        /// </summary>
        private Font _boldHeaderFont, _boldValueFont;
        /// <summary>
        /// Only rows created by AddDynamicRow get a helper here. Refresh and Clear walk this list.
        /// </summary>
        private readonly List<BaseRowHelper> _rowHelperCollection = new List<BaseRowHelper>();

        protected VGridControl GridControl {
            get {
                return this._gridControl;
            }
        }

        /// <summary>
        /// The category that new rows are nested under; null puts them at the top level.
        /// AddCategoryRow sets it and Clear resets it.
        /// </summary>
        protected CategoryRow CurrCategoryRow { get; set; }


        /// <summary>
        /// Must run before any other member that touches the grid, since those members dereference
        /// the stored control.
        /// </summary>
        public void Initialize(VGridControl gridControl) {
            _gridControl = gridControl;
            _gridControl.LayoutStyle = LayoutViewStyle.SingleRecordView;
            gridControl.CustomUnboundData += this.gridControl_CustomUnboundData;
            gridControl.CellValueChanging += this.gridControl_CellValueChanging;
            gridControl.CellValueChanged += this.gridControl_CellValueChanged;
            gridControl.ValidatingEditor += this.gridControl_ValidatingEditor;
            gridControl.InvalidValueException += this.gridControl_InvalidValueException;
            gridControl.ValidateRecord += this.gridControl_ValidateRecord;
            gridControl.InvalidRecordException += this.gridControl_InvalidRecordException;
            gridControl.OptionsMenu.EnableContextMenu = true;
            gridControl.PopupMenuShowing += this.gridControl_PopupMenuShowing;
            gridControl.RecordCellStyle += this.gridControl_RecordCellStyle;
            gridControl.CustomDrawRowHeaderCell += this.gridControl_CustomDrawRowHeaderCell;
            gridControl.CustomDrawRowValueCell += this.gridControl_CustomDrawRowValueCell;
            gridControl.EditorKeyDown += this.gridControl_EditorKeyDown;
            }
        /// <summary>
        /// Escape is swallowed for rows whose helper is lazy, so that key doesn't cancel the
        /// editor. Rows without a helper keep the grid's default handling.
        /// </summary>
        private void gridControl_EditorKeyDown(object sender, KeyEventArgs e) {
            if (e.KeyCode == Keys.Escape) {
                BaseRow focusedRow = _gridControl.FocusedRow;
                if (focusedRow == null) return;
                BaseRowHelper rowHelper = focusedRow.Tag as BaseRowHelper;
                if (rowHelper == null) return;
                if (rowHelper.IsLazyValue) {
                    e.Handled = true;
                    e.SuppressKeyPress = true;
                }
            }
        }

        private void gridControl_RecordCellStyle(object sender, GetCustomRowCellStyleEventArgs e) {
        }

        private void gridControl_CustomDrawRowHeaderCell(object sender, CustomDrawRowHeaderCellEventArgs e) {
            if (e.Row.Properties.ReadOnly) {
                // Header and value cells of read-only rows, which include every static row, are
                // drawn in bold.
                e.Appearance.Font = _boldHeaderFont ?? (_boldHeaderFont = new Font(e.Appearance.Font, FontStyle.Bold));
            }
        }

        private void gridControl_CustomDrawRowValueCell(object sender, CustomDrawRowValueCellEventArgs e) {
            if (e.Row.Properties.ReadOnly) {
                e.Appearance.Font = _boldValueFont ?? (_boldValueFont = new Font(e.Appearance.Font, FontStyle.Bold));
            }
        }

        private void gridControl_PopupMenuShowing(object sender, PopupMenuShowingEventArgs e) {
            // The row is found from the cursor position, not from focus, so the menu belongs to
            // the row under the pointer. Only rows that carry a helper add items.
            VGridHitInfo hi = _gridControl.CalcHitInfo(_gridControl.PointToClient(Cursor.Position));
            if (hi.Row == null) return;

            BaseRowHelper rowHelper = hi.Row.Tag as BaseRowHelper;
            if (rowHelper == null) return;

            rowHelper.PopulateContextMenu(e.Menu);
        }

        public void BeginUpdate() {
            _gridControl.BeginDataUpdate();
        }

        public void EndUpdate() {
            _gridControl.EndDataUpdate();
        }

        /// <summary>
        /// Reloads the grid, then pushes each bound property's current value into its cell,
        /// including lazy rows.
        /// </summary>
        public void Refresh() {
            _gridControl.RefreshDataSource();
            foreach (BaseRowHelper rowHelper in _rowHelperCollection) {
                rowHelper.RefreshCellValue();
            }
        }

        private void gridControl_CustomUnboundData(object sender, CustomDataEventArgs e) {
            VGridControl gridControl = sender as VGridControl;
            if (e.IsGetData) {
            }
        }

        private void gridControl_CellValueChanging(object sender, CellValueChangedEventArgs e) {
        }

        private void gridControl_CellValueChanged(object sender, CellValueChangedEventArgs e) {
        }

        /// <summary>
        /// Writes the edited value to the source while the editor validates. An exception from the
        /// setter marks the value invalid and shows the exception's message. A value that is
        /// already invalid is never written.
        /// </summary>
        private void gridControl_ValidatingEditor(object sender, BaseContainerValidateEditorEventArgs e) {
            if (!e.Valid) return;
            BaseRow focusedRow = _gridControl.FocusedRow;
            BaseRowHelper rowHelper = focusedRow.Tag as BaseRowHelper;
            if (rowHelper != null) {
                string errText;
                e.Valid = rowHelper.TryUpdateSourceValue(e.Value, out errText);
                if (!e.Valid) e.ErrorText = errText;
            }
        }

        private void gridControl_InvalidValueException(object sender, InvalidValueExceptionEventArgs e) {

        }

        private void gridControl_ValidateRecord(object sender, ValidateRecordEventArgs e) {
        }

        private void gridControl_InvalidRecordException(object sender, InvalidRecordExceptionEventArgs e) {
        }

        public virtual void Clear() {
            // Helpers are disposed first so they stop listening to their components. The editor is
            // closed before its row is removed. After this, new rows start at the top level.
            foreach(BaseRowHelper rowHelper in _rowHelperCollection) rowHelper.Dispose();
            _rowHelperCollection.Clear();
            _gridControl.CloseEditor();
            _gridControl.Rows.Clear();
            _gridControl.RepositoryItems.Clear();
            this.CurrCategoryRow = null;
        }

        /// <summary>
        /// Subclasses create their rows in BuildCore, and layout is performed once afterwards.
        /// </summary>
        public void Build() {
            _gridControl.SuspendLayout();
            this.BuildCore();
            _gridControl.ResumeLayout(true);
        }

        protected virtual void BuildCore() {
        }

        private CategoryRow EnsureCategoryRow() {
            // Reuses the current category, or adds an uncaptioned one and makes it current.
            return this.CurrCategoryRow ?? AddCategoryRow(null);
        }

        /// <summary>
        /// The new category becomes current, so later rows nest under it until another category is
        /// added or Clear runs. Categories themselves always go to the top level.
        /// </summary>
        public CategoryRow AddCategoryRow(string caption) {
            CategoryRow categoryRow = new CategoryRow {
                Properties = {
                    Caption = caption
                }
            };
            _gridControl.Rows.Add(categoryRow);
            this.CurrCategoryRow = categoryRow;
            return categoryRow;
        }


        /// <summary>
        /// No helper is attached, so the value isn't bound to any source. Validation, Refresh and
        /// the context menu all skip this row.
        /// </summary>
        public EditorRow AddRow(string caption, UnboundColumnType columnType, RepositoryItem ri, bool readOnly) {
            EditorRow row = new EditorRow();
            row.Properties.Caption = caption;
            row.Properties.UnboundType = columnType;
            row.Properties.ReadOnly = readOnly;
            row.Properties.RowEdit = ri;


          
            if (this.CurrCategoryRow != null) this.CurrCategoryRow.ChildRows.Add(row);
            else _gridControl.Rows.Add(row);
            return row;
        }

        /// <summary>
        /// The value is set once on a read-only row, and nothing refreshes it afterwards.
        /// </summary>
        public EditorRow AddStaticRow(string caption, object value, UnboundColumnType columnType = UnboundColumnType.String) {
            EditorRow row = new EditorRow();
            row.Properties.Caption = caption;
            row.Properties.UnboundType = columnType;
            row.Properties.ReadOnly = true;
            row.Properties.Value = value;
            if (this.CurrCategoryRow != null) this.CurrCategoryRow.ChildRows.Add(row);
            else _gridControl.Rows.Add(row);
            return row;
        }

        public EditorRow AddDynamicRow(string caption, object component, string propName, UnboundColumnType columnType = UnboundColumnType.String, RepositoryItem ri = null, bool readOnly = false) {
            EditorRow row = new EditorRow();
            row.Properties.Caption = caption;
            row.Properties.UnboundType = columnType;
            row.Properties.ReadOnly = readOnly;
            row.Properties.RowEdit = ri;

            // The helper is listed and initialised before the row joins the grid, so the cell
            // already holds the property value. Tag links the row back to its helper for the
            // grid's event handlers.
            ComponentPropRowHelper rowHelper = new ComponentPropRowHelper(this, row, component, propName);
            _rowHelperCollection.Add(rowHelper);
            rowHelper.Initialize(false);
            row.Tag = rowHelper;

            if (this.CurrCategoryRow != null) this.CurrCategoryRow.ChildRows.Add(row);
            else _gridControl.Rows.Add(row);
            return row;
        }

        /// <summary>
        /// Binds one editor row to a source value. Subclasses supply the read, the write and the
        /// menu. This class guards writes and moves prepared values into the cell.
        /// </summary>
        protected abstract class BaseRowHelper { 
            private readonly PropertyGridBuilder _builder;
            private readonly EditorRow _row;
            /// <summary>
            /// Set for the duration of a write, so nested writes and the change notification caused
            /// by that write are ignored.
            /// </summary>
            private bool _inUpdateSource;

            protected BaseRowHelper(PropertyGridBuilder builder, EditorRow row) {
                _builder = builder;
                _row = row;
            }

            protected PropertyGridBuilder Builder {
                get {
                    return this._builder;
                }
            }

            public EditorRow Row {
                get {
                    return this._row;
                }
            }

            protected bool InUpdateSource {
                get {
                    return this._inUpdateSource;
                }
            }

            public object Tag {
                get;
                set;
            }

            public bool Flag1 {
                get;
                set;
            }

            /// <summary>
            /// When true, Initialize doesn't load the first value and Escape is blocked in the
            /// editor. It is fixed at initialisation.
            /// </summary>
            public bool IsLazyValue {
            get;
            private set;
            }

            public virtual void Initialize(bool isLazyValue) {
            this.IsLazyValue = isLazyValue;
        if (!isLazyValue) RefreshCellValue();
    }

        public abstract object GetSourceValue();

        /// <summary>
        /// Turns any exception from the write into false plus its message, which the validating
        /// handler shows as the editor error.
        /// </summary>
        public bool TryUpdateSourceValue(object value, out string errText) {
            errText = null;
            try {
                UpdateSourceValue(value);
                return true;
            } 
            catch (Exception ex) {
                errText = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// A write that arrives while another write is running for this row returns at once. The
        /// finally clears the guard even if the setter throws.
        /// </summary>
        public void UpdateSourceValue(object value) {
            if (_inUpdateSource) return;
            _inUpdateSource = true;
            try {
                this.UpdateSourceValueCore(value);
            } finally {
                _inUpdateSource = false;
            }
        }

        public void RefreshCellValue() {
            this.RefreshCellValueEx(false);
        }

        /// <summary>
        /// Reads the source first. With cancelEditor true, it hides whatever editor is open in the
        /// grid, not only on this row. The value, prepared by UiUtils.PrepareCellValue for the
        /// row's UnboundType, then replaces the cell value.
        /// </summary>
        protected void RefreshCellValueEx(bool cancelEditor) {
            object value = this.GetSourceValue();
            if (cancelEditor) {
                VGridControlBase grid = _row.Grid;
                if (grid.ActiveEditor != null) grid.ActiveEditor.Hide();
            }
            _row.Properties.Value = this.PrepareCellValue(value);
        }

        protected abstract void UpdateSourceValueCore(object value);

        private object PrepareCellValue(object value) {
            return UiUtils.PrepareCellValue(_row.Properties.UnboundType, value);
        }

        public abstract void PopulateContextMenu(DXPopupMenu menu);

            public virtual void Dispose() {

        }
        }

        protected class ComponentPropRowHelper : BaseRowHelper {
            private readonly object _component;
            private readonly PropertyDescriptor _propDescriptor;


            public ComponentPropRowHelper(PropertyGridBuilder builder, EditorRow editorRow, object component, string propName)
                : base(builder, editorRow) {
                _component = component;
                // Properties are looked up on the instance, so instance-level type descriptors
                // apply. propName must match a property, because the indexer otherwise gives null
                // and every later call goes through that result.
                _propDescriptor = TypeDescriptor.GetProperties(component)[propName];
            }

            /// <summary>
            /// Subscribes to the descriptor's change notification for this component. Dispose
            /// removes the same handler.
            /// </summary>
            public override void Initialize(bool isLazyValue) {
                base.Initialize(isLazyValue);
                _propDescriptor.AddValueChanged(_component, OnSourceValueChanged);
            }

            /// <summary>
            /// Ignores changes made by this row's own write. Any other change reloads the cell and
            /// closes an open editor so the new value shows.
            /// </summary>
            private void OnSourceValueChanged(object sender, EventArgs e) {
                if (InUpdateSource) return;
                RefreshCellValueEx(true);
            }

            public override object GetSourceValue() {
                return _propDescriptor.GetValue(_component);
            }


            protected override void UpdateSourceValueCore(object value) {
                _propDescriptor.SetValue(_component, value);
            }

            public override void PopulateContextMenu(DXPopupMenu menu) {

            }

            /// <summary>
            /// Detaches the change handler so the component no longer calls back into a row removed
            /// by Clear.
            /// </summary>
            public override void Dispose() {
                _propDescriptor.RemoveValueChanged(_component, OnSourceValueChanged);
            }
        }

     
        /// <summary>
        /// The builder does nothing useful until Initialize supplies the grid.
        /// </summary>
        public PropertyGridBuilder() {
        }

    }
}
