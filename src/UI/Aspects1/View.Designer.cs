namespace TallaNix.UI.Aspects1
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

    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.barManager = new System.Windows.Forms.ToolStrip();
      this.addBarLargeButtonItem = new DevExpress.XtraBars.BarLargeButtonItem();
      this.delCurBarLargeButtonItem = new DevExpress.XtraBars.BarLargeButtonItem();
      this.gridControl = new DevExpress.XtraGrid.GridControl();
      this.gridView1 = new DevExpress.XtraGrid.Views.Grid.GridView();
      this.repositoryItemPictureEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemPictureEdit();
      this.itemsBindingSource = new System.Windows.Forms.BindingSource(this.components);
      ((System.ComponentModel.ISupportInitialize)(this.gridControl)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.gridView1)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.repositoryItemPictureEdit1)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.itemsBindingSource)).BeginInit();
      this.SuspendLayout();
      // 
      // barManager
      // 
      this.barManager.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addBarLargeButtonItem,
            this.delCurBarLargeButtonItem});
      this.barManager.Name = "barManager";
      // 
      // addBarLargeButtonItem
      // 
      this.addBarLargeButtonItem.Image = Iface.WinForms.Common.SharedImageCollectionComponent.Instance.BoxAdd24;
      this.addBarLargeButtonItem.Name = "addBarLargeButtonItem";
      this.addBarLargeButtonItem.Text = "Добавить";
      this.addBarLargeButtonItem.Click += new System.EventHandler(this.addBarLargeButtonItem_Click);
      // 
      // delCurBarLargeButtonItem
      // 
      this.delCurBarLargeButtonItem.Image = Iface.WinForms.Common.SharedImageCollectionComponent.Instance.BoxDel24;
      this.delCurBarLargeButtonItem.Name = "delCurBarLargeButtonItem";
      this.delCurBarLargeButtonItem.Text = "Удалить";
      this.delCurBarLargeButtonItem.Click += new System.EventHandler(this.delCurBarLargeButtonItem_Click);
      // 
      // gridControl
      // 
      this.gridControl.Dock = System.Windows.Forms.DockStyle.Fill;
      this.gridControl.MainView = this.gridView1;
      this.gridControl.Name = "gridControl";
      this.gridControl.RepositoryItems.Add(this.repositoryItemPictureEdit1);
      this.gridControl.TabIndex = 16;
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
      this.Controls.Add(this.gridControl);
      this.Controls.Add(this.barManager);
      this.Name = "View";
      this.Size = new System.Drawing.Size(600, 400);
      ((System.ComponentModel.ISupportInitialize)(this.gridControl)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.gridView1)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.repositoryItemPictureEdit1)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.itemsBindingSource)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion

    private System.Windows.Forms.ToolStrip barManager;
    internal DevExpress.XtraBars.BarLargeButtonItem addBarLargeButtonItem;
    internal DevExpress.XtraBars.BarLargeButtonItem delCurBarLargeButtonItem;
    internal DevExpress.XtraGrid.GridControl gridControl;
    internal DevExpress.XtraGrid.Views.Grid.GridView gridView1;
    internal DevExpress.XtraEditors.Repository.RepositoryItemPictureEdit repositoryItemPictureEdit1;
    internal System.Windows.Forms.BindingSource itemsBindingSource;
  }
}
