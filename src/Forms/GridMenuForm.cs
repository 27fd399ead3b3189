/*
 * Runs a modal dialog that bulk-edits two or more selected grid cells in one column. TryDialog
 * checks the selection, sorts the cells by row handle and passes them to ExecuteCore. ExecuteCore
 * stores the grid, the cells and the column helper in fields, works out the target type and shows
 * the form. Each write button then reads those fields. One button copies the sample value into
 * every cell, one clears every cell, and one writes the sample to the first cell and increasing
 * numbers to the rest. Every write goes through the column helper and ends with a view reset.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using TallaNix.UI.Services;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Mask;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using Iface.Oik.Utils;

namespace TallaNix.Forms
{
    public partial class GridMenuForm : XtraForm
    {
        private GridView _gridView;
        private PropDescrGridColumnHelper _columnHelper;
        /// <summary>
        /// Cells in ascending row handle order. TryDialog guarantees there are at least two, all in
        /// one column.
        /// </summary>
        private GridCell[] _sortedCells;
        /// <summary>
        /// Type that written values are converted to, with any Nullable wrapper removed.
        /// </summary>
        private Type _valueType;
        /// <summary>
        /// Static, so the value outlives one dialog and seeds the step spinner of the next.
        /// </summary>
        private static decimal _step = 1;

        private GridMenuForm()
        {
            InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }

        private void ExecuteCore(GridView gridView, GridCell[] sortedCells, PropDescrGridColumnHelper columnHelper)
        {
            _gridView = gridView;
            _columnHelper = columnHelper;
            _sortedCells = sortedCells;

            // The cell with the smallest row handle supplies the sample value and decides the
            // target type.
            var firstCell = sortedCells[0];
            var firstDataRecord = _gridView.GetRow(firstCell.RowHandle);

            var value = _columnHelper.GetSourceValue(firstDataRecord);
            _valueType = null;
            if (value != null)
            {
                _valueType = value.GetType();
                // Требуем возможность перезаписывать null
                _valueType = Nullable.GetUnderlyingType(_valueType) ?? _valueType;
            }
            else
            {
                // Если текущее значение null то будем преобразовывать значение к типу свойства
                _valueType = columnHelper.PropertyDescriptor.PropertyType;
                _valueType = Nullable.GetUnderlyingType(_valueType) ?? _valueType;
            }

            firstTextEdit.EditValue = value;
            stepSpinEdit.Properties.Mask.MaskType = MaskType.Numeric;
            stepSpinEdit.Properties.IsFloatValue = true;
            stepSpinEdit.EditValue = _step;

            firstTextEdit.Select();
            // ShowDialog blocks until a handler sets DialogResult or the form closes, so TryDialog
            // disposes the form only after the edit.
            ShowDialog();
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void toListButton_Click(object sender, EventArgs e)
        {
            // Forces the increment to 1 whatever the spinner holds.
            _step = 1;
            var firstValue = firstTextEdit.EditValue;

            decimal value;
            string format;
            string suffix;
            // TryGetIncrementFormat must yield a decimal, a format and a suffix. If it fails, the
            // user is prompted and nothing is written.
            if (!Utils.TryGetIncrementFormat(firstValue, out value, out format, out suffix))
            {
                XtraMessageBox.Show(this, "Образцовое значение?");
                return;
            }

            try
            {
                // Записываем образец
                firstValue = firstValue.ChangeType(_valueType, firstValue);
                _columnHelper.SetSourceValue(_gridView.GetRow(_sortedCells[0].RowHandle), firstValue);

                // Example: a result of 5 with format "A" and suffix "-x" gives the second, third
                // and fourth cells "A6-x", "A7-x" and "A8-x", each converted to the target type.
                var nextValue = value;
                for (var i = 1; i < _sortedCells.Length; ++i)
                {
                    nextValue += _step;
                    var cell = _sortedCells[i];
                    var dataRecord = _gridView.GetRow(cell.RowHandle);
                    // Invariant culture keeps the decimal separator in the rebuilt text
                    // independent of the user's locale.
                    var s = format + nextValue.ToString(CultureInfo.InvariantCulture) + suffix;
                    var newValue = s.ChangeType(_valueType, null);
                    _columnHelper.SetSourceValue(dataRecord, newValue);
                }

            }
            finally
            {
                // Runs even when a conversion throws, so cells written before the failure are
                // shown. DialogResult is set only after the loop finishes.
                _columnHelper.Form.ResetView();
            }

            DialogResult = DialogResult.OK;
        }

        private void toValueButton_Click(object sender, EventArgs e)
        {
            var value = firstTextEdit.EditValue;
            // The sample is converted once before the loop, and that result is written into each
            // selected cell.
            if (_valueType != null)
                value = value.ChangeType(_valueType, value);

            try
            {
                foreach (var cell in _sortedCells)
                {
                    var dataRecord = _gridView.GetRow(cell.RowHandle);
                    _columnHelper.SetSourceValue(dataRecord, value);
                }
            }
            finally
            {
                _columnHelper.Form.ResetView();
            }

            DialogResult = DialogResult.OK;
        }

        private void toNullButton_Click(object sender, EventArgs e)
        {
            try
            {
                foreach (var cell in _sortedCells)
                {
                    var dataRecord = _gridView.GetRow(cell.RowHandle);
                    _columnHelper.SetSourceValue(dataRecord, null);
                }
            }
            finally
            {
                _columnHelper.Form.ResetView();
            }

            DialogResult = DialogResult.OK;
        }

        public static void TryDialog(GridView gridView)
        {
            // Other selection modes return without showing anything.
            if (gridView.OptionsSelection.MultiSelectMode != GridMultiSelectMode.CellSelect)
                return;

            var selectedCells = gridView.GetSelectedCells();
            if (selectedCells.Length < 2)
                return;

            var firstColumn = selectedCells[0].Column;
            var columnHelper = firstColumn.Tag as PropDescrGridColumnHelper;
            // The column Tag must carry the helper that reads and writes the record value. Columns
            // without one are ignored.
            if (columnHelper == null)
                return;

            var minRowHandle = selectedCells[0].RowHandle;
            if (minRowHandle < 0)
                return;

            for (var i = 1; i < selectedCells.Length; ++i)
            {
                var item = selectedCells[i];
                // Negative handles mark grid rows that are not data rows, such as group rows,
                // which have no record to edit.
                if (item.RowHandle < 0)
                    return;

                // All cells must share the first cell's column, because one helper and one target
                // type serve them all.
                if (item.Column != firstColumn)
                    return;

                if (item.RowHandle < minRowHandle)
                    minRowHandle = item.RowHandle;
            }

            // Ascending order makes the first element the sample source and sets the direction of
            // the increasing sequence.
            var sortedCells = selectedCells.OrderBy(it => it.RowHandle).ToArray();

            using (var dlg = new GridMenuForm())
                dlg.ExecuteCore(gridView, sortedCells, columnHelper);
        }

        private System.ComponentModel.IContainer components = null;
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
