namespace TallaNix.UI.Aspects.LostSchemes
{
    /// <summary>
    /// Controller of the lost schemes aspect.
    /// </summary>
    public interface ILostSchemesController : IAspectController
    {
    }
}
