/*
 * Same AddItem and DeleteCurrentItemIfYes contract as the Aspects1 controller.
 */
namespace TallaNix.UI.Aspects2
{
    public interface IController : IAspectController
    {
        void AddItem();

        void DeleteCurrentItemIfYes();
    }
}
