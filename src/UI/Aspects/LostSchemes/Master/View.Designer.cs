namespace TallaNix.UI.Aspects.LostSchemes.Master
{
  partial class View
  {
    /// <summary>
    /// Обязательная переменная конструктора.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Освободить все используемые ресурсы.
    /// </summary>
    /// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Код, автоматически созданный в конструкторе компонентов

    /// <summary>
    /// Обязательный метод для поддержки конструктора - не изменяйте
    /// содержимое данного метода при помощи редактора кода.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.itemsPanel = new DevExpress.XtraEditors.PanelControl();
      this.gridControl = new DevExpress.XtraGrid.GridControl();
      this.gridView1 = new DevExpress.XtraGrid.Views.Grid.GridView();
      this.itemsBindingSource = new System.Windows.Forms.BindingSource(this.components);
      ((System.ComponentModel.ISupportInitialize)(this.itemsPanel)).BeginInit();
      this.itemsPanel.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.gridControl)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.gridView1)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.itemsBindingSource)).BeginInit();
      this.SuspendLayout();
      // 
      // itemsPanel
      // 
      this.itemsPanel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
      this.itemsPanel.Controls.Add(this.gridControl);
      this.itemsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
      this.itemsPanel.Location = new System.Drawing.Point(0, 0);
      this.itemsPanel.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
      this.itemsPanel.Name = "itemsPanel";
      this.itemsPanel.Size = new System.Drawing.Size(418, 246);
      this.itemsPanel.TabIndex = 1;
      // 
      // gridControl
      // 
      this.gridControl.Dock = System.Windows.Forms.DockStyle.Fill;
      // 
      // gridControl.EmbeddedNavigator
      // 
      this.gridControl.EmbeddedNavigator.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
      this.gridControl.Location = new System.Drawing.Point(0, 0);
      this.gridControl.MainView = this.gridView1;
      this.gridControl.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
      this.gridControl.Name = "gridControl";
      this.gridControl.Size = new System.Drawing.Size(418, 246);
      this.gridControl.TabIndex = 16;
      this.gridControl.TabStop = false;
      this.gridControl.UseEmbeddedNavigator = true;
      this.gridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView1});
      // 
      // gridView1
      // 
      this.gridView1.GridControl = this.gridControl;
      this.gridView1.Name = "gridView1";
      // 
      // View
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.itemsPanel);
      this.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
      this.MinimumSize = new System.Drawing.Size(249, 0);
      this.Name = "View";
      this.Size = new System.Drawing.Size(418, 246);
      ((System.ComponentModel.ISupportInitialize)(this.itemsPanel)).EndInit();
      this.itemsPanel.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.gridControl)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.gridView1)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.itemsBindingSource)).EndInit();
      this.ResumeLayout(false);

    }

    #endregion

    private DevExpress.XtraEditors.PanelControl itemsPanel;
    internal DevExpress.XtraGrid.GridControl gridControl;
    internal System.Windows.Forms.BindingSource itemsBindingSource;
    internal DevExpress.XtraGrid.Views.Grid.GridView gridView1;
  }
}
