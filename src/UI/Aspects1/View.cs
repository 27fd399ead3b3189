using System;

namespace TallaNix.UI.Aspects1
{
  /// <summary>
  /// Вид с таблицей элементов и кнопками добавления и удаления
  /// </summary>
  public partial class View : DevExpress.XtraEditors.XtraUserControl, IAspectView
  {
    private IController _controller;

    public View()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Устанавливает связь между контроллером представления и его представлением
    /// </summary>
    public void SetController(IAspectController controller)
    {
      _controller = controller as IController;
    }

    public void OnInitialize()
    {
    }

    private void addBarLargeButtonItem_Click(object sender, EventArgs e)
    {
      _controller?.AddItem();
    }

    private void delCurBarLargeButtonItem_Click(object sender, EventArgs e)
    {
      _controller?.DeleteCurrentItemIfYes();
    }
  }
}
