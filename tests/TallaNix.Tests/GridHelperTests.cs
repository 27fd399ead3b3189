/*
 * Tests the grid helpers (the bulk-fill form, the cell context menu and the integer input form) on
 * the map sources grid. ShowSourcesAsync seeds one source per URL, with keys counted from 1. It
 * then puts a PropDescrGridColumnHelper for the TileUrlFormat property in that column's Tag.
 * SelectUrlCells selects cells in column 1 of the grid control's inner DataGridView. Urls reads
 * the result back from the controller's items as a comma-joined string. Watches on modal forms are
 * armed before the call that shows them.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using TallaNix.Forms;
using TallaNix.UI.Aspects;
using TallaNix.UI.Aspects1;
using TallaNix.UI.Services;
using Xunit;

namespace TallaNix.Tests
{
    /// <summary>
    /// The grid helpers that no menu opens in this version, on the map sources grid.
    /// </summary>
    public class GridHelperTests
    {
        private static async Task<MapSourcesController> ShowSourcesAsync(params string[] urls)
        {
            await Ui.ShowMainFormAsync();
            Ui.Execute("DELETE FROM oik_mapsource");
            // Keys are 1, 2 and so on, in argument order; the values travel as query parameters.
            for (var i = 0; i < urls.Length; i++)
                Ui.Execute("INSERT INTO oik_mapsource VALUES (@id, @url)", new { id = i + 1, url = urls[i] });
            var controller = await Ui.ShowAspectAsync<MapSourcesAspect, MapSourcesController>();
            var column = controller.View.gridView1.Columns["TileUrlFormat"];
            // The helper is attached to the column's Tag before any test acts on the column.
            column.Tag = new PropDescrGridColumnHelper(controller, column, typeof(MapSourceDto), "TileUrlFormat");
            return controller;
        }

        private static void SelectUrlCells(MapSourcesController controller, params int[] rows)
        {
            // Column 1 of the inner grid is the URL column here and in the menu tests.
            var grid = Ui.Descendants(controller.View.gridControl).OfType<DataGridView>().Single();
            grid.ClearSelection();
            foreach (var row in rows)
                grid[1, row].Selected = true;
        }

        /// <summary>
        /// Empty URLs still leave their commas, so four cleared rows read as ",,,".
        /// </summary>
        private static string Urls(MapSourcesController controller) => string.Join(",", controller.Items.Select(it => it.TileUrlFormat));

        /// <summary>
        /// A plain sample fills every selected cell. The +1 sample A10 yields A10, A11, A12, A13.
        /// "abc" leaves a, b, c, d unchanged and a message box appears.
        /// </summary>
        [Theory]
        [InlineData(" = Образцовое значение", "X", "X,X,X,X")]
        [InlineData(" = Образцовое значение с нарастанием +1 ", "A10", "A10,A11,A12,A13")]
        [InlineData("Очистить", "", ",,,")]
        [InlineData(" = Образцовое значение с нарастанием +1 ", "abc", "a,b,c,d")]
        public void GridMenuFormWritesTheSelectedCells(string button, string sample, string expected)
        {
            Ui.Run(async () =>
            {
                var controller = await ShowSourcesAsync("a", "b", "c", "d");
                SelectUrlCells(controller, 0, 1, 2, 3);
                string message = null;

                // The message-box watch lives only around the button click. If the form is still
                // open afterwards, Cancel closes it.
                Ui.WhenShown(it => it is GridMenuForm, form =>
                {
                    var controls = Ui.Descendants(form).ToList();
                    controls.OfType<TextEdit>().Single().Text = sample;
                    // Disposing the watch once the click returns keeps it from answering any later
                    // message box.
                    using (Ui.WhenShown(it => it.GetType().Name.Contains("MessageBox"), box =>
                    {
                        message = box.Text;
                        box.DialogResult = DialogResult.OK;
                    }))
                        controls.OfType<Button>().Single(it => it.Text == button).PerformClick();
                    if (form.Visible)
                        controls.OfType<Button>().Single(it => it.Text == "Отмена").PerformClick();
                });
                // TryDialog shows the form modally, and the armed watch fills it in from within.
                GridMenuForm.TryDialog(controller.View.gridView1);

                Assert.Equal(expected, Urls(controller));
                // A message is shown exactly in the "abc" case.
                Assert.Equal(sample == "abc", message != null);
            });
        }

        /// <summary>
        /// Row 1 holds A10. Duplicating to the end, or multiplying over rows 1 to 3, writes A10
        /// three times; the +1 variant writes A10, A11, A12. Row 0 stays "x" in every case.
        /// </summary>
        [Theory]
        [InlineData(new[] { 1 }, "Продублировать значение до конца списка = A10", "x,A10,A10,A10")]
        [InlineData(new[] { 1, 2, 3 }, "Текущая колонка, выделенные строки: Размножить значение = A10", "x,A10,A10,A10")]
        [InlineData(new[] { 1, 2, 3 }, "Текущая колонка, выделенные строки: Размножить с нарастанием +1", "x,A10,A11,A12")]
        [InlineData(new[] { 1, 2, 3 }, "Текущая колонка, выделенные строки: Очистить значения", "x,,,")]
        public void CellMenuWritesTheColumn(int[] rows, string caption, string expected)
        {
            Ui.Run(async () =>
            {
                var controller = await ShowSourcesAsync("x", "A10", "y", "z");
                SelectUrlCells(controller, rows);

                // The right-click lands on the A10 cell in row 1, column 1.
                Ui.ClickMenuItem(controller.View.gridControl, 1, caption, columnIndex: 1);

                Assert.Equal(expected, Urls(controller));
            });
        }

        [Fact]
        public void CellMenuOfAReadOnlyColumnHasNoItems()
        {
            Ui.Run(async () =>
            {
                var controller = await ShowSourcesAsync("x", "A10");
                controller.View.gridView1.Columns["TileUrlFormat"].OptionsColumn.ReadOnly = true;

                // With the column read-only the menu has no such item, so Single inside
                // ClickMenuItem throws InvalidOperationException.
                Assert.Throws<InvalidOperationException>(() => Ui.ClickMenuItem(controller.View.gridControl, 1, "Продублировать значение до конца списка = A10", columnIndex: 1));
            });
        }

        /// <summary>
        /// Ok returns true and writes the typed 7 into value; Cancel returns false and leaves the
        /// initial 3.
        /// </summary>
        [Theory]
        [InlineData("Ок", true, 7)]
        [InlineData("Отмена", false, 3)]
        public void InputIntegerFormReturnsTheTypedValueOnOk(string button, bool expected, int expectedValue)
        {
            // The body is synchronous but still runs on the UI thread, because the form is modal.
            Ui.Run(() =>
            {
                Ui.WhenShown(it => it is InputIntegerForm, form =>
                {
                    var controls = Ui.Descendants(form).ToList();
                    controls.OfType<NumericUpDown>().Single().Value = 7;
                    controls.OfType<Button>().Single(it => it.Text == button).PerformClick();
                });
                var value = 3;

                Assert.Equal(expected, InputIntegerForm.Execute("Шаг", "Значение", 1, 10, ref value));
                Assert.Equal(expectedValue, value);
                return Task.CompletedTask;
            });
        }
    }
}
