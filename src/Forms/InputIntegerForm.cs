/*
 * Asks the user for a single integer within a given range in a modal dialog. The static Execute
 * builds the form, and ExecuteCore loads the caption, label, bounds and start value into it and
 * shows it. The OK handler copies the spinner value into _value before the dialog closes, and
 * ExecuteCore hands it back through the ref parameter only when the result is OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TallaNix.Forms
{
    public class InputIntegerForm : DevExpress.XtraEditors.XtraForm
    {
        private int _value;
        private Button okButton;
        private Button cancelButton;
        private Label label;
        private NumericUpDown numericUpDown;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Returns true and overwrites value only on OK. On Cancel, Escape or closing the window it
        /// returns false and leaves value as passed. The form is disposed before returning.
        /// </summary>
        public static bool Execute(string caption, string labelString, int min, int max, ref int value)
        {
            using (var form = new InputIntegerForm())
                return form.ExecuteCore(caption, labelString, min, max, ref value);
        }

        private InputIntegerForm()
        {
            InitializeComponent();
        }
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Focusing the spinner and then selecting all of its text lets the user type a new
            // number straight over the preset one.
            numericUpDown.Select();
            numericUpDown.Select(0, numericUpDown.Text.Length);
        }
        private bool ExecuteCore(string caption, string labelString, int min, int max, ref int value)
        {
            Text = caption;
            label.Text = labelString;
            // Minimum and Maximum are set before Value so the start value is checked against the
            // new range. A value outside min..max makes NumericUpDown throw.
            numericUpDown.Minimum = min;
            numericUpDown.Maximum = max;
            numericUpDown.Value = value;

            if (ShowDialog() != DialogResult.OK)
                return false;

            value = _value;
            return true;
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            // The value is captured here, while the control still exists, so ExecuteCore can read
            // it after ShowDialog returns.
            _value = Convert.ToInt32(numericUpDown.Value);
            DialogResult = DialogResult.OK;
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            Close();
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
            this.okButton = new Button();
            this.cancelButton = new Button();
            this.label = new Label();
            this.numericUpDown = new NumericUpDown();
            ((System.ComponentModel.ISupportInitialize)this.numericUpDown).BeginInit();
            this.SuspendLayout();

            this.okButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.okButton.Location = new Point(136, 12);
            this.okButton.Name = "okButton";
            this.okButton.Size = new Size(83, 37);
            this.okButton.TabIndex = 2;
            this.okButton.Text = "Ок";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new EventHandler(this.okButton_Click);

            this.cancelButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.cancelButton.Location = new Point(136, 55);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new Size(83, 37);
            this.cancelButton.TabIndex = 3;
            this.cancelButton.Text = "Отмена";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new EventHandler(this.cancelButton_Click);

            this.label.AutoSize = true;
            this.label.Location = new Point(10, 9);
            this.label.Name = "label";
            this.label.Size = new Size(39, 17);
            this.label.TabIndex = 18;
            this.label.Text = "Label";

            this.numericUpDown.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.numericUpDown.Location = new Point(13, 29);
            this.numericUpDown.Name = "numericUpDown";
            this.numericUpDown.Size = new Size(105, 23);
            this.numericUpDown.TabIndex = 19;

            this.AcceptButton = this.okButton;
            this.AutoScaleDimensions = new SizeF(7F, 16F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new Size(229, 110);
            this.Controls.Add(this.numericUpDown);
            this.Controls.Add(this.label);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "InputIntegerForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Caption";
            ((System.ComponentModel.ISupportInitialize)this.numericUpDown).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
