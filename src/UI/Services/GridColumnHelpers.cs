/*
 * Binds grid columns to properties of row objects. A row may first be unwrapped to an inner item
 * through a getter. A row whose inner item is null is treated as a placeholder: it gets no value,
 * no menu and no writes. The property-descriptor helper reads and writes one named property and
 * prepares values for display by the column's unbound type. Its cell menu performs bulk edits over
 * the selection or over the rows below through the same descriptor, then has the owning form reset
 * its view.
 */
using System;
using System.ComponentModel;
using DevExpress.Utils.Menu;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Menu;
using DevExpress.XtraGrid.Views.Base;
using Iface.Oik.Utils;

namespace TallaNix.UI.Services {
    /// <summary>
    /// The default members do nothing and report no value, so a column whose helper doesn't
    /// override them shows nothing and accepts no writes.
    /// </summary>
    public abstract class GridColumnHelperBase {
        private readonly IItemsViewImplementation _form;
        private readonly GridColumn _gridColumn;
        /// <summary>
        /// Null means each row is its own inner item. Set it when grid rows wrap the objects that
        /// carry the property.
        /// </summary>
        private Func<object, object> _innerItemGetter;

        public IItemsViewImplementation Form {
            get {
                return this._form;
            }
        }
        public GridColumn GridColumn {
            get {
                return this._gridColumn;
            }
        }
        public Func<object, object> InnerItemGetter {
            set {
                this._innerItemGetter = value;
            }
        }

        protected GridColumnHelperBase(IItemsViewImplementation form, GridColumn gridColumn) {
            _form = form;
            _gridColumn = gridColumn;
        }

        public virtual GridViewMenu TryCreateMenu(object item, int rowHandle) {
            return null;
        }

        public virtual bool TryGetSourceValueForCell(object item, out object value) {
            value = null;
            return false;
        }

        public virtual object GetSourceValue(object item) {
            return null;
        }

        public virtual void SetSourceValue(object item, object value) {            
        }

        /// <summary>
        /// True for rows without an inner item. The derived helper skips such rows in every read,
        /// write and menu path.
        /// </summary>
        public bool IsDummy(object item) {
            return this.GetInnerItem(item) == null;
        }

        protected object GetInnerItem(object item) {
            return _innerItemGetter != null ? _innerItemGetter(item) : item;
        }

        /// <summary>
        /// Applies the action to the inner item of each row from startRowHandle to the last data
        /// row, skipping null rows and null inner items. Example: a start of 3 with DataRowCount 6
        /// visits rows 3, 4 and 5, and a start at or past the count does nothing. The count is
        /// re-read on each pass.
        /// </summary>
        protected void ProceedListTillEnd(int startRowHandle, Action<object> innerItemAction) {
            int i = startRowHandle;
            while (i < this.Form.GridView.DataRowCount) {
                object item = this.Form.GridView.GetRow(i);
                if (item != null) {
                    object innerItem = this.GetInnerItem(item);
                    if (innerItem != null) innerItemAction(innerItem);
                }
                i++;
            }
        }
    }

    public class PropDescrGridColumnHelper : GridColumnHelperBase {
        private readonly Type _componentType;
        private readonly PropertyDescriptor _propertyDescriptor;

        public PropertyDescriptor PropertyDescriptor {
            get {
                return this._propertyDescriptor;
            }
        }

        public PropDescrGridColumnHelper(IItemsViewImplementation form, GridColumn gridColumn, Type componentType, string propName)
            : base(form, gridColumn) {
            _componentType = componentType;
            // propName must name a property of componentType. Otherwise the indexer yields null,
            // and every later read or write goes through that result.
            _propertyDescriptor = TypeDescriptor.GetProperties(componentType)[propName];
        }

        public override GridViewMenu TryCreateMenu(object item, int rowHandle) {
            object innerItem = this.GetInnerItem(item);
            if (innerItem == null) return null;
            return new CellMenu(this, item, rowHandle, innerItem);
        }

        /// <summary>
        /// Returns false for placeholder rows so the caller can leave the cell alone. Otherwise the
        /// raw property value is passed with the column's UnboundType through
        /// UiUtils.PrepareCellValue, and the prepared result is returned.
        /// </summary>
        public override bool TryGetSourceValueForCell(object item, out object value) {
            value = null;
            object innerItem = this.GetInnerItem(item);
            if (innerItem == null) return false;
            value = _propertyDescriptor.GetValue(innerItem);
            value = UiUtils.PrepareCellValue(GridColumn.UnboundType, value);
            return true;
        }

        /// <summary>
        /// Unlike TryGetSourceValueForCell, this returns the raw value. It also returns null for
        /// placeholders, which looks the same as a property that really holds null.
        /// </summary>
        public override object GetSourceValue(object item) {
            object innerItem = this.GetInnerItem(item);
            return innerItem == null ? null : _propertyDescriptor.GetValue(innerItem);
        }

        /// <summary>
        /// Writes to placeholder rows are dropped. The descriptor's setter may throw when value
        /// doesn't fit the property type.
        /// </summary>
        public override void SetSourceValue(object item, object value) {
            object innerItem = this.GetInnerItem(item);
            if (innerItem == null) return;
            _propertyDescriptor.SetValue(innerItem, value);
        }

        /// <summary>
        /// Captures the clicked row handle and its inner item when the menu is created. Each action
        /// later reads and writes through the column's descriptor.
        /// </summary>
        protected class CellMenu : GridViewMenu {
            private readonly int _rowHandle;
            private readonly object _innerItem;
            private readonly PropDescrGridColumnHelper _columnHelper;
            private readonly PropertyDescriptor _propertyDescriptor;

            public CellMenu(PropDescrGridColumnHelper columnHelper, object item, int rowHandle, object innerItem)
                : base(columnHelper.Form.GridView) {
                _columnHelper = columnHelper;
                _rowHandle = rowHandle;
                _innerItem = innerItem;
                _propertyDescriptor = columnHelper.PropertyDescriptor;
            }

            /// <summary>
            /// A read-only column gets an empty menu. With more than one selected row, the menu
            /// offers tags 12 (copy the clicked value), 13 (number upward) and 11 (clear). With a
            /// single row, it offers only tag 2 (copy down to the end of the list), and only when
            /// the clicked value is non-null.
            /// </summary>
            protected override void CreateItems() {
                Items.Clear();
                if (this._columnHelper.GridColumn.ReadOnly) return;

                object value = this._innerItem != null ? _propertyDescriptor.GetValue(this._innerItem) : null;
                if (this.View.SelectedRowsCount > 1) {
                    Items.Add(CreateMenuItem("Текущая колонка, выделенные строки: Размножить значение = " + value, null, 12, true));
                    Items.Add(CreateMenuItem("Текущая колонка, выделенные строки: Размножить с нарастанием +1", null, 13, true));
                    Items.Add(CreateMenuItem("Текущая колонка, выделенные строки: Очистить значения", null, 11, true));
                } else {
                    if (value != null) Items.Add(CreateMenuItem("Продублировать значение до конца списка = " + value, null, 2, true));
                }
            }

            /// <summary>
            /// Items with no tag, or clicks that RaiseClickEvent reports as true, stop here. The
            /// done flag is set just before an action starts writing. That way the finally resets
            /// the form's view even if a setter throws partway, but not when an action bails out
            /// early.
            /// </summary>
            protected override void OnMenuItemClick(object sender, EventArgs e) {
                if (RaiseClickEvent(sender, null)) return;
                DXMenuItem item = sender as DXMenuItem;
                if (item == null) return;
                if (item.Tag == null) return;
                bool done = false;
                try {
                    switch ((int)item.Tag) {
                        case 2: {
                                // A negative handle is not a data row, so there is no position to
                                // copy down from. The value is re-read at click time and written
                                // to every row after the clicked one.
                                if (this._rowHandle < 0) return;
                                object value = _propertyDescriptor.GetValue(this._innerItem);
                                done = true;
                                this._columnHelper.ProceedListTillEnd(this._rowHandle + 1, it => this._propertyDescriptor.SetValue(it, value));
                                return;
                            }
                        case 11: {
                                done = true;
                                // Sets the property to null on each selected data row. Negative
                                // handles, null rows and placeholders are skipped.
                                int[] selectedRows = this.View.GetSelectedRows();
                                foreach (int rowHandle in selectedRows) {
                                    if (rowHandle < 0) {
                                        continue;
                                    }
                                    object row = this.View.GetRow(rowHandle);
                                    if (row == null) {
                                        continue;
                                    }
                                    object innerItem = this._columnHelper.GetInnerItem(row);
                                    if (innerItem == null) {
                                        continue;
                                    }
                                    _propertyDescriptor.SetValue(innerItem, null);
                                }
                                return;
                            }
                        case 12: {
                                // Copies the clicked row's current value to every selected data
                                // row, including the clicked row when it is selected.
                                object value = _propertyDescriptor.GetValue(this._innerItem);
                                done = true;
                                int[] selectedRows = this.View.GetSelectedRows();
                                foreach (int rowHandle in selectedRows) {
                                    if (rowHandle < 0) {
                                        continue;
                                    }
                                    object row = this.View.GetRow(rowHandle);
                                    if (row == null) {
                                        continue;
                                    }
                                    object innerItem = this._columnHelper.GetInnerItem(row);
                                    if (innerItem == null) {
                                        continue;
                                    }
                                    _propertyDescriptor.SetValue(innerItem, value);
                                }
                                return;
                            }
                        case 13: {
                                // Needs at least two selected rows and starts from the first row
                                // in the selection, not from the clicked row. Nothing is written
                                // if that row has no value, or if Utils.TryGetIncrementFormat
                                // returns false for it.
                                int[] selectedRows = this.View.GetSelectedRows();
                                if (selectedRows.Length < 2) return;
                                int rowHandle = selectedRows[0];
                                if (rowHandle < 0) return;
                                object row = this.View.GetRow(rowHandle);
                                if (row == null) return;
                                object innerItem = this._columnHelper.GetInnerItem(row);
                                if (innerItem == null) return;
                                object value = _propertyDescriptor.GetValue(innerItem);
                                if (value == null) return;
                                Type type = value.GetType();
                                type = Nullable.GetUnderlyingType(type) ?? type;
                                int num = 0;
                                string format = null;
                                string suffix = null;
                                if (!Utils.TryGetIncrementFormat(value, out num, out format, out suffix)) return;
                                object targetValue;
                                done = true;
                                // Each later row gets format + num + suffix, with num raised by
                                // one per selection step, converted to the property's type. A
                                // skipped row still uses up a number, and text that won't convert
                                // leaves that row unchanged. Example: num 7, format "K-" and
                                // suffix "a" give "K-8a", "K-9a" and "K-10a" to the next three
                                // rows.
                                for (int i = 1; i < selectedRows.Length; i++) {
                                    num++;
                                    rowHandle = selectedRows[i];
                                    if (rowHandle < 0) {
                                        continue;
                                    }
                                    row = this.View.GetRow(rowHandle);
                                    if (row == null) {
                                        continue;
                                    }
                                    innerItem = this._columnHelper.GetInnerItem(row);
                                    if (innerItem == null) {
                                        continue;
                                    }
                                    string str = format + num + suffix;
                                    if (ConvertUtils.TryChangeType(str, type, out targetValue)) {
                                        _propertyDescriptor.SetValue(innerItem, targetValue);
                                    }
                                }
                                return;
                            }
                    }
                } finally {
                    if (done) _columnHelper.Form.ResetView();
                }
            }
        }
    }
}
