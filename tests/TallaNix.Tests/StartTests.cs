/*
 * Tests startup: a login against the test database, two failing logins with their reasons, and the
 * main window's first display. Each login test builds and initializes its own AppInfrastructure
 * before running LoginProcedure.
 */
using System.Linq;
using System.Windows.Forms;
using TallaNix.TmServices;
using Xunit;

namespace TallaNix.Tests
{
    public class StartTests
    {
        [Fact]
        public void GoodLoginRegistersTheUserAndOpensSql()
        {
            var infr = new AppInfrastructure();
            infr.Initialize();

            Assert.Equal(LoginResult.Ok, LoginProcedure.Execute(infr, Ui.NewLoginInfo()));

            Assert.True(infr.LoginInfo.IsLoginDone);
            Assert.Equal("tester", infr.TmUserInfo.Name);
            // Ui.Scalar opens its connection through AppInfrastructure.Instance, so this shows SQL
            // works after the login.
            Assert.Equal(1, Ui.Scalar<int>("SELECT 1"));
        }

        [Theory]
        [InlineData("", null, (int)LoginResult.MissingMainServerInput)]
        [InlineData("localhost", "wrong", (int)LoginResult.NoSqlConnection)]
        public void FailedLoginSaysWhy(string server, string password, int expected)
        {
            var infr = new AppInfrastructure();
            infr.Initialize();

            Assert.Equal((LoginResult)expected, LoginProcedure.Execute(infr, Ui.NewLoginInfo(server, password)));

            // A failed login leaves the login undone and no user info set.
            Assert.False(infr.LoginInfo.IsLoginDone);
            Assert.Null(infr.TmUserInfo);
        }

        [Fact]
        public void MainWindowListsSixAspectsAndHostsTheFirst()
        {
            Ui.Run(async () =>
            {
                using (var form = await Ui.ShowMainFormAsync())
                {
                    var grid = AppInfrastructure.Instance.AspectGridController;
                    Assert.Equal(6, grid.Aspects.Count);
                    Assert.Same(grid.Aspects[0], form.ActiveAspectController.Aspect);
                    // The content host holds only the active aspect's view.
                    Assert.Same(form.ActiveAspectController.View, form.ContentHost.Controls.Cast<Control>().Single());
                }
            });
        }
    }
}
