/*
 * Asks what to do about unsaved changes when the user leaves a form: stay, save and leave, or
 * leave without saving. Execute shows the dialog modally and returns the choice as a
 * LeaveModifiedFormActionId. Each button handler records its choice in _resultId before closing
 * the dialog. Execute reads that field, not the DialogResult.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TallaNix.Forms
{
    public class SelectLeaveActionForm : DevExpress.XtraEditors.XtraForm
    {
        private DevExpress.XtraEditors.SimpleButton abortButton;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private DevExpress.XtraEditors.SimpleButton saveAndContinueButton;
        private DevExpress.XtraEditors.SimpleButton continueButton;

        /// <summary>
        /// Starts as Abort, so closing the window without pressing a button, or pressing Escape
        /// (CancelButton is abortButton), reports Abort.
        /// </summary>
        LeaveModifiedFormActionId _resultId = LeaveModifiedFormActionId.Abort;
        private IContainer components = null;
        
        public static LeaveModifiedFormActionId Execute()
        {
            using (var form = new SelectLeaveActionForm())
            {
                // Every button sets DialogResult OK, so the DialogResult cannot tell the choices
                // apart; only _resultId carries the answer.
                form.ShowDialog();
                return form._resultId;
            }
        }
        private SelectLeaveActionForm()
        {
            InitializeComponent();
        }

        private void abortButton_Click(object sender, EventArgs e)
        {
            _resultId = LeaveModifiedFormActionId.Abort;
            DialogResult = DialogResult.OK;
        }

        private void saveAndContinueButton_Click(object sender, EventArgs e)
        {
            _resultId = LeaveModifiedFormActionId.SaveAndContinue;
            DialogResult = DialogResult.OK;
        }

        private void continueButton_Click(object sender, EventArgs e)
        {
            _resultId = LeaveModifiedFormActionId.Continue;
            DialogResult = DialogResult.OK;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.abortButton = new DevExpress.XtraEditors.SimpleButton();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.saveAndContinueButton = new DevExpress.XtraEditors.SimpleButton();
            this.continueButton = new DevExpress.XtraEditors.SimpleButton();
            this.SuspendLayout();

            this.abortButton.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.abortButton.DialogResult = DialogResult.OK;
            this.abortButton.Location = new Point(10, 36);
            this.abortButton.Margin = new Padding(3, 2, 3, 2);
            this.abortButton.Name = "abortButton";
            this.abortButton.Size = new Size(354, 30);
            this.abortButton.TabIndex = 5;
            this.abortButton.Text = "Остаться в форме";
            this.abortButton.Click += new EventHandler(this.abortButton_Click);

            this.labelControl3.Appearance.Font = new Font("Tahoma", 8.25F, FontStyle.Bold);
            this.labelControl3.Location = new Point(10, 11);
            this.labelControl3.Margin = new Padding(3, 2, 3, 2);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new Size(241, 13);
            this.labelControl3.TabIndex = 50;
            this.labelControl3.Text = "В форме есть несохраненные изменения.";

            this.saveAndContinueButton.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.saveAndContinueButton.DialogResult = DialogResult.OK;
            this.saveAndContinueButton.Location = new Point(8, 70);
            this.saveAndContinueButton.Margin = new Padding(3, 2, 3, 2);
            this.saveAndContinueButton.Name = "saveAndContinueButton";
            this.saveAndContinueButton.Size = new Size(354, 30);
            this.saveAndContinueButton.TabIndex = 5;
            this.saveAndContinueButton.Text = "Сохранить изменения и покинуть форму";
            this.saveAndContinueButton.Click += new EventHandler(this.saveAndContinueButton_Click);

            this.continueButton.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.continueButton.DialogResult = DialogResult.OK;
            this.continueButton.Location = new Point(8, 104);
            this.continueButton.Margin = new Padding(3, 2, 3, 2);
            this.continueButton.Name = "continueButton";
            this.continueButton.Size = new Size(354, 30);
            this.continueButton.TabIndex = 5;
            this.continueButton.Text = "Покинуть форму без сохранения";
            this.continueButton.Click += new EventHandler(this.continueButton_Click);

            this.AcceptButton = this.abortButton;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.abortButton;
            this.ClientSize = new Size(374, 143);
            this.Controls.Add(this.continueButton);
            this.Controls.Add(this.saveAndContinueButton);
            this.Controls.Add(this.abortButton);
            this.Controls.Add(this.labelControl3);
            this.Margin = new Padding(3, 2, 3, 2);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SelectLeaveActionForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Попытка покинуть форму";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
