/*
 * Lays out two caller-supplied controls in a split container filling the view, putting the master
 * control in the upper panel and the details control in the lower one.
 */
using System.Windows.Forms;

namespace TallaNix.UI.Aspects.LostSchemes
{
    /// <summary>
    /// Вид с потерянными схемами сверху и привязками текущей схемы снизу
    /// </summary>
    public class View : DevExpress.XtraEditors.XtraUserControl
    {
        /// <summary>
        /// Horizontal orientation places the splitter bar across the view, so Panel1 is on top and
        /// Panel2 below.
        /// </summary>
        private readonly SplitContainer splitContainer = new SplitContainer { Dock = DockStyle.Fill, Orientation = Orientation.Horizontal };

        public View()
        {
            Controls.Add(splitContainer);
        }

        public void ShowViews(Control master, Control details)
        {
            splitContainer.Panel1.SetContent(master);
            splitContainer.Panel2.SetContent(details);
        }
    }
}
