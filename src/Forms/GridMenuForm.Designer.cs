namespace TallaNix.Forms
{
    partial class GridMenuForm
    {
        private void InitializeComponent()
        {
            this.cancelButton = new DevExpress.XtraEditors.SimpleButton();
            this.firstTextEdit = new DevExpress.XtraEditors.TextEdit();
            this.label = new DevExpress.XtraEditors.LabelControl();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.stepSpinEdit = new DevExpress.XtraEditors.SpinEdit();
            this.toListButton = new DevExpress.XtraEditors.SimpleButton();
            this.toNullButton = new DevExpress.XtraEditors.SimpleButton();
            this.toValueButton = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.firstTextEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.stepSpinEdit.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(13, 169);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(315, 30);
            this.cancelButton.TabIndex = 49;
            this.cancelButton.TabStop = false;
            this.cancelButton.Text = "Отмена";
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // firstTextEdit
            // 
            this.firstTextEdit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.firstTextEdit.Location = new System.Drawing.Point(154, 11);
            this.firstTextEdit.Name = "firstTextEdit";
            this.firstTextEdit.Size = new System.Drawing.Size(96, 22);
            this.firstTextEdit.TabIndex = 1;
            // 
            // label
            // 
            this.label.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label.Location = new System.Drawing.Point(15, 14);
            this.label.Name = "label";
            this.label.Size = new System.Drawing.Size(130, 16);
            this.label.TabIndex = 50;
            this.label.Text = "Образцовое значение";
            // 
            // labelControl1
            // 
            this.labelControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.labelControl1.Location = new System.Drawing.Point(15, 37);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(24, 16);
            this.labelControl1.TabIndex = 50;
            this.labelControl1.Text = "Шаг";
            this.labelControl1.Visible = false;
            // 
            // stepSpinEdit
            // 
            this.stepSpinEdit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.stepSpinEdit.EditValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.stepSpinEdit.Location = new System.Drawing.Point(154, 34);
            this.stepSpinEdit.Name = "stepSpinEdit";
            this.stepSpinEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.stepSpinEdit.Properties.EditValueChangedFiringMode = DevExpress.XtraEditors.Controls.EditValueChangedFiringMode.Default;
            this.stepSpinEdit.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.None;
            this.stepSpinEdit.Size = new System.Drawing.Size(96, 22);
            this.stepSpinEdit.TabIndex = 2;
            this.stepSpinEdit.Visible = false;
            // 
            // toListButton
            // 
            this.toListButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.toListButton.Appearance.Options.UseTextOptions = true;
            this.toListButton.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.toListButton.Location = new System.Drawing.Point(13, 80);
            this.toListButton.Name = "toListButton";
            this.toListButton.Size = new System.Drawing.Size(315, 30);
            this.toListButton.TabIndex = 48;
            this.toListButton.TabStop = false;
            this.toListButton.Text = " = Образцовое значение с нарастанием +1 ";
            this.toListButton.Click += new System.EventHandler(this.toListButton_Click);
            // 
            // toNullButton
            // 
            this.toNullButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.toNullButton.Location = new System.Drawing.Point(13, 116);
            this.toNullButton.Name = "toNullButton";
            this.toNullButton.Size = new System.Drawing.Size(315, 30);
            this.toNullButton.TabIndex = 48;
            this.toNullButton.TabStop = false;
            this.toNullButton.Text = "Очистить";
            this.toNullButton.Click += new System.EventHandler(this.toNullButton_Click);
            // 
            // toValueButton
            // 
            this.toValueButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.toValueButton.Appearance.Options.UseTextOptions = true;
            this.toValueButton.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.toValueButton.Location = new System.Drawing.Point(13, 44);
            this.toValueButton.Name = "toValueButton";
            this.toValueButton.Size = new System.Drawing.Size(315, 30);
            this.toValueButton.TabIndex = 48;
            this.toValueButton.TabStop = false;
            this.toValueButton.Text = " = Образцовое значение";
            this.toValueButton.Click += new System.EventHandler(this.toValueButton_Click);
            // 
            // GridMenuForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(340, 214);
            this.Controls.Add(this.labelControl1);
            this.Controls.Add(this.firstTextEdit);
            this.Controls.Add(this.label);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.toValueButton);
            this.Controls.Add(this.toNullButton);
            this.Controls.Add(this.toListButton);
            this.Controls.Add(this.stepSpinEdit);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "GridMenuForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Изменить значения в выделенных ячейках";
            ((System.ComponentModel.ISupportInitialize)(this.firstTextEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.stepSpinEdit.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private DevExpress.XtraEditors.SimpleButton cancelButton;
        private DevExpress.XtraEditors.TextEdit firstTextEdit;
        private DevExpress.XtraEditors.LabelControl label;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.SpinEdit stepSpinEdit;
        private DevExpress.XtraEditors.SimpleButton toListButton;
        private DevExpress.XtraEditors.SimpleButton toNullButton;
        private DevExpress.XtraEditors.SimpleButton toValueButton;
    }
}
