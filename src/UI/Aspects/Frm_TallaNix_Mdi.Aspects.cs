using TallaNix.UI.Aspects.LostSchemes;

namespace TallaNix.UI.Aspects
{
  public class SoundsAspect : AspectBase
  {

    public SoundsAspect()
    {
      // The same caption is used in both the list and the bar.
      this.DisplayNameInList = this.DisplayNameInBar = "Звуки";
    }

    protected override IAspectController CreateController()
    {
      return new Aspects1.SoundsController();
    }

  }

  /// <summary>
  /// Lists bindings whose diagrams were deleted. The list title is longer than the bar title.
  /// </summary>
  public class LostSchemesAspect : AspectBase
  {
    public LostSchemesAspect()
    {
      this.DisplayNameInList = "Восстановление данных схем, которые были удалены";
      this.DisplayNameInBar = "Схемы, которые были удалены";
    }

    protected override IAspectController CreateController()
    {
      return new LostSchemesController();
    }

  }
}
