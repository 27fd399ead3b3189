/*
 * Tests the grid-based aspects end to end, checking both the grid's validation messages and the
 * rows that reach the database. Each test clears and optionally seeds the aspect's table, then
 * shows the aspect through ShowAspectAsync. It then drives the grid as a user would and reads the
 * table back with Ui.Scalar. ErrorTextOnSave captures the validation message a save raises. The
 * tests that leave a row unsaved call CancelUpdateCurrentRow so the pending edit does not stay in
 * the view.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using DevExpress.XtraGrid.Views.Grid;
using TallaNix.Forms;
using TallaNix.UI.Aspects;
using TallaNix.UI.Aspects1;
using Xunit;

namespace TallaNix.Tests
{
    public class GridAspectTests
    {
        /// <summary>
        /// Shows the aspect on a fresh table holding the given rows.
        /// </summary>
        private static async Task<TController> ShowAspectAsync<TAspect, TController>(string table, string insert = null) where TAspect : AspectBase
        {
            // Login happens inside ShowMainFormAsync, so it must come before Ui.Execute, which
            // opens its connection through AppInfrastructure.Instance.
            await Ui.ShowMainFormAsync();
            // Emptying the table leaves only the rows in insert; a null insert leaves the table
            // empty.
            Ui.Execute("DELETE FROM " + table);
            if (insert != null)
                Ui.Execute(insert);
            // The aspect is picked only after seeding, so the seeded rows are already in the
            // table.
            return await Ui.ShowAspectAsync<TAspect, TController>();
        }

        /// <summary>
        /// Returns the error text of the last ValidateRow raised during the save, or null when the
        /// row was valid or no validation ran.
        /// </summary>
        private static string ErrorTextOnSave(GridView gridView)
        {
            string errorText = null;
            gridView.ValidateRow += (s, e) => errorText = e.Valid ? null : e.ErrorText;
            // The save goes through the main form's active controller, not through the view passed
            // in; the view's ValidateRow is expected to fire from it.
            AppInfrastructure.Instance.MainForm.ActiveAspectController.SaveChanges();
            return errorText;
        }

        [Fact]
        public void NewMapGetsDefaultsAndTheNextKeyBelow500()
        {
            Ui.Run(async () =>
            {
                // Keys 3, 7 and 600 are seeded. The largest key below 500 is 7, so the new map is
                // expected under key 8, which the query below reads.
                var controller = await ShowAspectAsync<MapsAspect, MapsController>("oik_map", "INSERT INTO oik_map (mapid) VALUES (3), (7), (600)");

                controller.View.addBarLargeButtonItem.PerformClick();
                Assert.Null(ErrorTextOnSave(controller.View.gridView1));

                // The expected defaults are source 1, centre 60.5/60.5, and zoom 12 within the
                // range 9 to 18.
                Assert.Equal("1 60.5 60.5 12 9 18", Ui.Scalar<string>("SELECT concat_ws(' ', sourceid, centerlatitude, centerlongitude, zoom, zoommin, zoommax) FROM oik_map WHERE mapid=8"));
            });
        }

        [Fact]
        public void MapSourceWithAKeyThatExistsIsRefused()
        {
            Ui.Run(async () =>
            {
                // One source already has key 1; the new row is then given the same key.
                var controller = await ShowAspectAsync<MapSourcesAspect, MapSourcesController>("oik_mapsource", "INSERT INTO oik_mapsource VALUES (1, 'a')");
                var gridView = controller.View.gridView1;

                controller.AddItem();
                gridView.SetRowCellValue(gridView.FocusedRowHandle, gridView.Columns["SourceId"], 1);

                // The row is refused, stays modified in the view, and the table still holds only
                // the seeded row.
                Assert.Equal("Элемент с таким ключом уже есть", ErrorTextOnSave(gridView));
                Assert.True(gridView.FocusedRowModified);
                Assert.Equal(1, Ui.Scalar<int>("SELECT count(*) FROM oik_mapsource"));
                gridView.CancelUpdateCurrentRow();
            });
        }

        [Fact]
        public void CustomizationNeedsAValueAndThenLands()
        {
            Ui.Run(async () =>
            {
                var controller = await ShowAspectAsync<SchCustomizationsAspect, SchCustomizationsController>("oik_sch_customizations");
                var gridView = controller.View.gridView1;

                controller.AddItem();
                // A new row with no value set is refused.
                Assert.Equal("Не задано значение", ErrorTextOnSave(gridView));

                gridView.SetRowCellValue(gridView.FocusedRowHandle, gridView.Columns["Value"], "10 кВ");
                gridView.SetRowCellValue(gridView.FocusedRowHandle, gridView.Columns["CustomizationId"], SchCustomizationId.DispatchArea);
                Assert.Null(ErrorTextOnSave(gridView));

                // The row lands with id 1, and DispatchArea is stored as customization_id 2.
                Assert.Equal("1 2 10 кВ", Ui.Scalar<string>("SELECT concat_ws(' ', id, customization_id, value) FROM oik_sch_customizations"));
            });
        }

        [Fact]
        public void PlacardTypeIconImportedFromSvgShowsAsPng()
        {
            Ui.Run(async () =>
            {
                var controller = await ShowAspectAsync<PlacardTypesAspect, PlacardTypesController>("oik_placards_types", "INSERT INTO oik_placards_types (id, name) VALUES (1, 'Заземление')");
                var svgPath = Path.Combine(Path.GetTempPath(), "tallanix-icon.svg");
                // A 16 by 8 red rectangle is written to a temporary file for the import.
                File.WriteAllText(svgPath, "<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"16\" height=\"8\"><rect width=\"16\" height=\"8\" fill=\"red\"/></svg>");

                // The watch is armed before the click, because the click blocks in the modal file
                // dialog and the watch acts from inside it.
                Ui.PickFile(svgPath);
                Ui.ClickMenuItem(controller.View.gridControl, 0, "Загрузить иконку из SVG-файла");

                var item = controller.Items.Single();
                // The item shows a PNG (its bytes begin with the PNG signature), while the icon
                // column keeps the SVG file's bytes unchanged.
                Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, item.PngIcon.Take(4));
                Assert.Equal(File.ReadAllBytes(svgPath), Ui.Scalar<byte[]>("SELECT icon FROM oik_placards_types WHERE id=1"));
            });
        }

        /// <summary>
        /// Only leaving without saving lets the switch happen. Saving and leaving also stays put,
        /// because the new row fails validation.
        /// </summary>
        [Theory]
        [InlineData("Остаться в форме", false)]
        [InlineData("Сохранить изменения и покинуть форму", false)]
        [InlineData("Покинуть форму без сохранения", true)]
        public void LeavingARowThatFailedValidationAsks(string answer, bool leaves)
        {
            Ui.Run(async () =>
            {
                var controller = await ShowAspectAsync<SchCustomizationsAspect, SchCustomizationsController>("oik_sch_customizations");
                controller.AddItem();

                // The watch is armed first, because SelectAsync shows the leave-action form
                // modally.
                Ui.WhenShown(it => it is SelectLeaveActionForm, form => Ui.Descendants(form).OfType<Button>().Single(it => it.Text == answer).PerformClick());
                var grid = AppInfrastructure.Instance.AspectGridController;
                Assert.Equal(leaves, await grid.SelectAsync(grid.Aspects[0]));

                // Leaving without saving drops the unsaved row; the other answers keep it. In
                // every case the table stays empty.
                Assert.Equal(leaves ? 0 : 1, controller.Items.Count);
                Assert.Equal(0, Ui.Scalar<int>("SELECT count(*) FROM oik_sch_customizations"));
                controller.View.gridView1.CancelUpdateCurrentRow();
            });
        }
    }
}
