/*
 * User control that holds the bindings grid, its panel and its binding source; Controller
 * configures them and registers itself through SetController.
 */
using System;
using System.Windows.Forms;

namespace TallaNix.UI.Aspects.LostSchemes.Details
{
  public partial class View : DevExpress.XtraEditors.XtraUserControl
  {
    private Controller _controller;

    public View()
    {
      InitializeComponent();
    }

    public void SetController(Controller controller)
    {
      _controller = controller;
    }

    public void Initialize()
    {

    }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
    }
  }
}
