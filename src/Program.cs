using System;
using System.Windows.Forms;
using TallaNix.Forms;

namespace TallaNix
{
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            using (var infr = new AppInfrastructure())
            {
                infr.Initialize();

                using (var loginForm = new LoginForm(infr))
                {
                    if (loginForm.ShowDialog() != DialogResult.OK)
                        return;
                }

                Application.Run(new MainForm());
            }
        }
    }
}
