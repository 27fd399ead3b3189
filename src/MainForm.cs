using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace TallaNix
{
    /// <summary>
    /// The aspect list on the left, the active aspect's view on the right, and the tools that act
    /// on the active aspect.
    /// </summary>
    public class MainForm : XtraForm
    {
        private readonly AppInfrastructure _infr = AppInfrastructure.Instance;
        private ToolStrip toolStrip;
        private ToolStripButton saveButton;
        private ToolStripButton reloadButton;
        private ToolStripLabel aspectLabel;
        private SplitContainer splitContainer;

        public MainForm()
        {
            InitializeComponent();
        }

        internal Control AspectListHost => splitContainer.Panel1;
        internal Control ContentHost => splitContainer.Panel2;

        internal IAspectController ActiveAspectController => _infr.AspectGridController?.ActiveItemController;

        internal void UpdateTools()
        {
            var controller = ActiveAspectController;
            saveButton.Enabled = reloadButton.Enabled = controller != null;
            aspectLabel.Text = controller?.Aspect.DisplayNameInBar ?? "";
        }

        protected override async void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            await _infr.OnMainFormLoadAsync(this);
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            if (!_infr.CanILiveYou())
            {
                e.Cancel = true;
                return;
            }
            _infr.OnMainFormClose();
        }

        private void InitializeComponent()
        {
            saveButton = new ToolStripButton("Сохранить");
            saveButton.Click += (s, e) => ActiveAspectController?.SaveChanges();
            reloadButton = new ToolStripButton("Обновить");
            reloadButton.Click += (s, e) => ActiveAspectController?.ReloadData();
            aspectLabel = new ToolStripLabel { Font = new Font(Font, FontStyle.Bold) };
            toolStrip = new ToolStrip();
            toolStrip.Items.AddRange(new ToolStripItem[] { saveButton, reloadButton, new ToolStripSeparator(), aspectLabel });

            ClientSize = new Size(1000, 600);
            splitContainer = new SplitContainer { Dock = DockStyle.Fill };
            Controls.Add(splitContainer);
            Controls.Add(toolStrip);
            splitContainer.SplitterDistance = 260;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Ассистент";
            UpdateTools();
        }
    }
}
