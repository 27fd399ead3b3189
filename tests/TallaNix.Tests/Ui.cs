/*
 * Runs UI test bodies on one STA thread with a WinForms message loop and drives the application
 * from there. The static constructor starts the thread and keeps its SynchronizationContext. Run
 * posts each body to that context and blocks the test thread for up to 60 s. Helpers log in, show
 * the main form and aspects, and poll conditions. They act on modal forms through timers armed
 * before the call that shows them, and run SQL through Dapper on the application's connection.
 * Parallel tests are disabled because all tests share this thread, AppInfrastructure.Instance and
 * the test database.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Npgsql;
using TallaNix.TmServices;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TallaNix.Tests
{
    /// <summary>
    /// Runs test bodies on one UI thread with a message loop, logs in through the login procedure
    /// against the test database, and answers modal dialogs as a user would.
    /// </summary>
    internal static class Ui
    {
        /// <summary>
        /// Falls back to a fixed default when the variable is unset.
        /// </summary>
        public static readonly string Password = Environment.GetEnvironmentVariable("TALLANIX_TEST_PASSWORD") ?? "postgres";
        public const string Database = "oikdb_test";
        private static readonly SynchronizationContext Context;

        static Ui()
        {
            // Context is only read after ready is set, so it is never null once the constructor
            // returns.
            using (var ready = new ManualResetEventSlim())
            {
                SynchronizationContext context = null;
                // The thread is a background thread, so the endless Application.Run does not keep
                // the process alive.
                var thread = new Thread(() =>
                {
                    // The context is created on the loop thread, so anything posted to it runs
                    // there.
                    context = new WindowsFormsSynchronizationContext();
                    SynchronizationContext.SetSynchronizationContext(context);
                    ready.Set();
                    Application.Run();
                }) { IsBackground = true };
                // STA is required for WinForms and the common file dialogs.
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
                ready.Wait();
                Context = context;
            }
        }

        public static void Run(Func<Task> body)
        {
            var done = new TaskCompletionSource<bool>();
            // The body's awaits resume on this same context, so the whole test runs on the UI
            // thread.
            Context.Post(async _ =>
            {
                try
                {
                    await body();
                    done.SetResult(true);
                }
                catch (Exception e)
                {
                    // A fault completes done with the exception, so the wait ends instead of
                    // timing out.
                    done.SetException(e);
                }
            }, null);
            Assert.True(done.Task.Wait(TimeSpan.FromSeconds(60)), "the UI test timed out");
            done.Task.GetAwaiter().GetResult();
        }

        /// <summary>
        /// A null password falls back to Password.
        /// </summary>
        public static LoginInfo NewLoginInfo(string server = "localhost", string password = null)
        {
            return new LoginInfo("ASSIST") { MainServerInput = server, User = "tester", Password = password ?? Password, SqlUser = "postgres", SqlDbname = Database };
        }

        public static AppInfrastructure LogIn()
        {
            var infr = new AppInfrastructure();
            infr.Initialize();
            // Each call builds and initializes a new AppInfrastructure before logging in.
            Assert.Equal(LoginResult.Ok, LoginProcedure.Execute(infr, NewLoginInfo()));
            return infr;
        }

        /// <summary>
        /// Logs in and shows the main window with its first aspect.
        /// </summary>
        public static async Task<MainForm> ShowMainFormAsync()
        {
            LogIn();
            var form = new MainForm();
            form.Show();
            // The first aspect is hosted asynchronously, so the wait polls until a controller is
            // active.
            await WaitAsync(() => form.ActiveAspectController != null);
            return form;
        }

        /// <summary>
        /// Picks the aspect in the main window's list and returns its controller.
        /// </summary>
        public static async Task<TController> ShowAspectAsync<TAspect, TController>() where TAspect : UI.Aspects.AspectBase
        {
            var grid = AppInfrastructure.Instance.AspectGridController;
            var aspect = grid.Aspects.OfType<TAspect>().Single();
            // SelectAsync returns whether the switch happened; here it must succeed.
            Assert.True(await grid.SelectAsync(aspect));
            return (TController)aspect.Controller;
        }

        public static async Task WaitAsync(Func<bool> condition)
        {
            // Polls up to 500 times at 20 ms, about 10 s. The message loop keeps running between
            // checks, because each Delay is awaited on the UI context.
            for (var i = 0; i < 500 && !condition(); i++)
                await Task.Delay(20);
            // A final check means a condition met on the last try still passes.
            Assert.True(condition(), "the condition was not met in time");
        }

        /// <summary>
        /// Acts on the next modal form that fits, once it is shown; disposing the result stops the
        /// watch.
        /// </summary>
        public static IDisposable WhenShown(Func<Form, bool> fits, Action<Form> act)
        {
            // A WinForms timer ticks on the UI thread even inside a modal form's loop, so the
            // watch must be armed before the call that shows the form.
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                // Takes the last open, visible, modal form that fits.
                var form = Application.OpenForms.Cast<Form>().LastOrDefault(it => it.Visible && it.Modal && fits(it));
                if (form == null)
                    return;
                // The timer is disposed before act. act may itself block in a nested modal loop,
                // and a live timer would fire it again.
                timer.Dispose();
                act(form);
            };
            timer.Start();
            return timer;
        }

        /// <summary>
        /// Answers the next message box.
        /// </summary>
        public static void Answer(DialogResult result)
        {
            // Setting DialogResult on a modal form closes it with that result.
            WhenShown(it => it.GetType().Name.Contains("MessageBox"), it => it.DialogResult = result);
        }

        /// <summary>
        /// Picks a file in the next open or save dialog.
        /// </summary>
        public static void PickFile(string path)
        {
            // The file dialog is recognised by type name. The path goes into the first ComboBox of
            // exactly that type with DropDown style, then the first button whose text contains
            // Open or Save is clicked.
            WhenShown(it => it.GetType().Name == "DialogForm", form =>
            {
                var all = Descendants(form).ToList();
                all.OfType<ComboBox>().First(it => it.GetType() == typeof(ComboBox) && it.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
                all.OfType<Button>().First(it => it.Text.Contains("Open") || it.Text.Contains("Save")).PerformClick();
            });
        }

        /// <summary>
        /// Right-clicks the row of the grid and clicks the menu item with the caption.
        /// </summary>
        public static void ClickMenuItem(DevExpress.XtraGrid.GridControl gridControl, int rowIndex, string caption, int columnIndex = 0)
        {
            var grid = Descendants(gridControl).OfType<DataGridView>().Single();
            // GetCellDisplayRectangle returns an empty rectangle for a cell that is not displayed.
            var cell = grid.GetCellDisplayRectangle(columnIndex, rowIndex, false);
            var onMouseDown = typeof(Control).GetMethod("OnMouseDown", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            // A right-click is simulated by invoking the protected OnMouseDown via reflection, 2
            // pixels inside the cell.
            onMouseDown.Invoke(grid, new object[] { new MouseEventArgs(MouseButtons.Right, 1, cell.X + 2, cell.Y + 2, 0) });
            var menu = gridControl.PopupMenu;
            // The menu is closed before the click, and then the single item with exactly that
            // caption is clicked; Single throws when none or several match.
            menu.Close();
            menu.Items.OfType<ToolStripMenuItem>().Single(it => it.Text == caption).PerformClick();
        }

        /// <summary>
        /// Depth-first: each child comes before its own descendants.
        /// </summary>
        public static System.Collections.Generic.IEnumerable<Control> Descendants(Control control)
        {
            foreach (Control child in control.Controls)
            {
                yield return child;
                foreach (var grandChild in Descendants(child))
                    yield return grandChild;
            }
        }

        /// <summary>
        /// Each call opens a new connection through AppInfrastructure.Instance, so a login must
        /// come first. It returns Dapper's count of affected rows.
        /// </summary>
        public static int Execute(string sql, object param = null)
        {
            using (var connection = AppInfrastructure.Instance.CreateOikSqlConnection())
            {
                connection.Open();
                return Dapper.SqlMapper.Execute(connection.DbConnection, sql, param);
            }
        }

        public static T Scalar<T>(string sql, object param = null)
        {
            using (var connection = AppInfrastructure.Instance.CreateOikSqlConnection())
            {
                connection.Open();
                // Returns the first column of the first row, converted to T.
                return Dapper.SqlMapper.ExecuteScalar<T>(connection.DbConnection, sql, param);
            }
        }
    }
}
