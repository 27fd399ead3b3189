/*
 * Tests the sounds aspect's WAV import, the lost-schemes master/detail aspect, and
 * LaggedExecutionManager's recovery after its action throws. ReloadAsync waits until a reload has
 * really replaced the six sound items. AddBindings seeds one binding per scheme, with that scheme
 * as both tob_scheme and parent_scheme. The lost-schemes tests check the master list, the details
 * of the current row, and the move of a scheme's bindings, widgets and placards to another scheme.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using TallaNix.UI.Aspects;
using TallaNix.UI.Aspects.LostSchemes;
using TallaNix.UI.Aspects1;
using Xunit;

namespace TallaNix.Tests
{
    public class SoundsAndLostSchemesTests
    {
        /// <summary>
        /// The reload counts as done only once the list holds six items and its first item is a
        /// different object from before, so the old list is not read by mistake.
        /// </summary>
        private static async System.Threading.Tasks.Task ReloadAsync(SoundsController controller)
        {
            var before = controller.Items.FirstOrDefault();
            controller.ReloadData();
            await Ui.WaitAsync(() => controller.Items.Count == 6 && controller.Items[0] != before);
        }

        private static void AddBindings(params int[] schemes)
        {
            // Each binding gets a fresh Guid id and tma_type 0.
            foreach (var scheme in schemes)
                Ui.Execute("INSERT INTO oik_sch_bindings (id, tob_scheme, parent_scheme, tma_type) VALUES (@id, @scheme, @scheme, 0)", new { id = Guid.NewGuid(), scheme });
        }

        [Fact]
        public void WavLoadedForAMissingSoundLandsAndReadsBack()
        {
            Ui.Run(async () =>
            {
                await Ui.ShowMainFormAsync();
                // With the table empty, the aspect still lists ids 1, 2 and 10 to 13, as the
                // assertion below shows.
                Ui.Execute("DELETE FROM oik_itembynumid");
                var controller = await Ui.ShowAspectAsync<SoundsAspect, SoundsController>();
                var wavPath = Path.Combine(Path.GetTempPath(), "tallanix-bell.wav");
                // The bytes start with the RIFF letters followed by 1, 2, 3; only a byte-for-byte
                // round trip is checked.
                var wav = new byte[] { (byte)'R', (byte)'I', (byte)'F', (byte)'F', 1, 2, 3 };
                File.WriteAllBytes(wavPath, wav);

                await ReloadAsync(controller);
                Assert.Equal(new[] { 1, 2, 10, 11, 12, 13 }, controller.Items.Select(it => it.Id));
                Ui.PickFile(wavPath);
                // Row 1 is id 2, so the file is stored under id 2, with txt1 "Bell" and
                // contenttype 1.
                Ui.ClickMenuItem(controller.View.gridControl, 1, "Загрузить из WAV-файла");

                Assert.Equal("Bell 1", Ui.Scalar<string>("SELECT concat_ws(' ', txt1, contenttype) FROM oik_itembynumid WHERE id=2"));
                await ReloadAsync(controller);
                Assert.Equal(wav, controller.Items[1].Bin1);
            });
        }

        [Fact]
        public void LostSchemesAreGroupedAndOneMovesToAnExistingScheme()
        {
            Ui.Run(async () =>
            {
                await Ui.ShowMainFormAsync();
                // Scheme 100 exists in oik_doc_scheme. A widget (its id stored as text) and an
                // active placard point at scheme 7.
                Ui.Execute("DELETE FROM oik_sch_bindings; DELETE FROM oik_doc_scheme; DELETE FROM oik_sch_widgets; DELETE FROM oik_placards_active;" +
                           "INSERT INTO oik_doc_scheme VALUES (100); INSERT INTO oik_sch_widgets VALUES ('7'); INSERT INTO oik_placards_active VALUES (7);");
                // Scheme 100 exists, so it is not lost. That leaves 7 with two bindings and 8 with
                // one, read as "7:2" and "8:1".
                AddBindings(7, 7, 8, 100);
                var controller = await Ui.ShowAspectAsync<LostSchemesAspect, LostSchemesController>();

                Assert.Equal(new[] { "7:2", "8:1" }, controller.Items.Select(it => it.SchemeId + ":" + it.BindingCount));

                // The message-box answer is armed before the picker closes with OK, so the
                // confirmation that follows is answered Yes.
                Ui.WhenShown(it => it is Forms.SelectSchemeForm, form =>
                {
                    Ui.Answer(DialogResult.Yes);
                    form.DialogResult = DialogResult.OK;
                });
                // Row 0 of the master grid is scheme 7.
                Ui.ClickMenuItem(controller.MasterController.View.gridControl, 0, "Переместить все привязки, плакаты, виджеты и т.д. данной схемы в другую схему");

                Assert.Equal(8, controller.Items.Single().SchemeId);
                // The widget and the placard now point at 100, and moved bindings have
                // parent_scheme 100 as well. Three bindings have tob_scheme 100: the two from
                // scheme 7 plus the existing one.
                Assert.Equal("100 100 100 100 3", Ui.Scalar<string>("SELECT concat_ws(' ', (SELECT sch_id FROM oik_sch_widgets), (SELECT tob_scheme FROM oik_placards_active), " +
                                                                     "(SELECT min(tob_scheme) FROM oik_sch_bindings WHERE parent_scheme=100), 100, (SELECT count(*) FROM oik_sch_bindings WHERE tob_scheme=100))"));
            });
        }

        [Fact]
        public void CurrentRowNoticeRunsAgainAfterOneThatThrew()
        {
            // runs is incremented on whatever thread the manager runs its action; the first run
            // throws.
            var runs = 0;
            var manager = new UI.Services.LaggedExecutionManager(() =>
            {
                if (++runs == 1)
                    throw new InvalidOperationException();
            });

            manager.OrderExecution();
            // Each wait polls up to 100 times 50 ms, about 5 s, before checking.
            for (var i = 0; i < 100 && runs < 1; i++)
                System.Threading.Thread.Sleep(50);
            // A second order must still bring a second run after the first one threw.
            manager.OrderExecution();
            for (var i = 0; i < 100 && runs < 2; i++)
                System.Threading.Thread.Sleep(50);

            Assert.Equal(2, runs);
        }

        [Fact]
        public void ReloadShowsTheBindingsOfTheFirstLostScheme()
        {
            Ui.Run(async () =>
            {
                await Ui.ShowMainFormAsync();
                // Schemes 7 and 8 are lost before the aspect opens; scheme 5 is added after, so
                // only the reload can show it.
                Ui.Execute("DELETE FROM oik_sch_bindings; DELETE FROM oik_doc_scheme;");
                AddBindings(7, 8);
                var controller = await Ui.ShowAspectAsync<LostSchemesAspect, LostSchemesController>();
                AddBindings(5);
                // As a user pauses before Обновить, the current-row notice of the first show goes by first.
                await System.Threading.Tasks.Task.Delay(500);

                controller.ReloadData();
                // Three lost schemes are expected, with scheme 5 first in Items.
                await Ui.WaitAsync(() => controller.Items.Count == 3);

                var details = controller.DetailsController.View.gridView1;
                // Reads the scheme of each data row in the details view.
                Func<int[]> detailSchemes = () => Enumerable.Range(0, details.DataRowCount).Select(row => ((SchemeBinding)details.GetRow(row)).SchemeId).ToArray();
                // After the reload, the first item is current and the details show its bindings.
                Assert.Same(controller.Items[0], controller.MasterController.CurrItem);
                Assert.Equal(new[] { 5 }, detailSchemes());

                controller.MasterController.CurrItem = controller.Items[1];
                // Details follow a change of current row only later, hence the wait.
                await Ui.WaitAsync(() => detailSchemes().SequenceEqual(new[] { 7 }));
            });
        }
    }
}
