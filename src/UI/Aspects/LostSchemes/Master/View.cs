using TallaNix.UI.Services;
using System;
using System.Windows.Forms;

namespace TallaNix.UI.Aspects.LostSchemes.Master
{
  /// <summary>
  /// Вид со списком потерянных схем
  /// </summary>
  public partial class View : DevExpress.XtraEditors.XtraUserControl
  {
    /// <summary>
    /// Stored for the controller link only; nothing in this class reads it.
    /// </summary>
    private Controller _controller;

    public View()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Устанавливает связь между контроллером представления и его представлением
    /// </summary>
    /// <param name="controller">связанный контроллер представления</param>
    public void SetController(Controller controller)
    {
      _controller = controller;
    }

    public void Initialize()
    {
    }

    #region Обработчики  событий

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
    }

    #endregion
  }
}
