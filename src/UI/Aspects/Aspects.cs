/*
 * Declares aspect classes that each set a list caption and a bar caption in the constructor. Each
 * one overrides CreateController to return a new controller of its own type. Most controllers come
 * from the Aspects1 namespace. LostSchemesAspect instead uses LostSchemesController, found through
 * the using directive above.
 */
using TallaNix.UI.Aspects.LostSchemes;

namespace TallaNix.UI.Aspects
{
  public class SoundsAspect : AspectBase
  {

    public SoundsAspect()
    {
      // One chained assignment gives the list and the bar the same caption.
      this.DisplayNameInList = this.DisplayNameInBar = "Звуки";
    }

    protected override IAspectController CreateController()
    {
      // Each call builds a new controller instance; nothing is cached in this class.
      return new Aspects1.SoundsController();
    }

  }

  public class LostSchemesAspect : AspectBase
  {
    public LostSchemesAspect()
    {
      // This aspect alone uses a longer caption in the list than in the bar.
      this.DisplayNameInList = "Восстановление данных схем, которые были удалены";
      this.DisplayNameInBar = "Схемы, которые были удалены";
    }

    protected override IAspectController CreateController()
    {
      // This type resolves through the LostSchemes using directive, while the other aspects
      // qualify theirs with Aspects1.
      return new LostSchemesController();
    }

  }

  public class MapsAspect : AspectBase
  {
    public MapsAspect()
    {
      this.DisplayNameInList = this.DisplayNameInBar = "Карты";
    }

    protected override IAspectController CreateController()
    {
      return new Aspects1.MapsController();
    }
  }

  public class MapSourcesAspect : AspectBase
  {
    public MapSourcesAspect()
    {
      this.DisplayNameInList = this.DisplayNameInBar = "Источники карт";
    }

    protected override IAspectController CreateController()
    {
      return new Aspects1.MapSourcesController();
    }
  }

  public class PlacardTypesAspect : AspectBase
  {
    public PlacardTypesAspect()
    {
      this.DisplayNameInList = this.DisplayNameInBar = "Типы плакатов";
    }

    protected override IAspectController CreateController()
    {
      return new Aspects1.PlacardTypesController();
    }
  }

  public class SchCustomizationsAspect : AspectBase
  {
    public SchCustomizationsAspect()
    {
      this.DisplayNameInList = this.DisplayNameInBar = "Настройки схем";
    }

    protected override IAspectController CreateController()
    {
      return new Aspects1.SchCustomizationsController();
    }
  }
}
