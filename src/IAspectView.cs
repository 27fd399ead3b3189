/*
 * Lets a view receive its aspect controller and an initialization call.
 */
namespace TallaNix
{
    public interface IAspectView
    {
        void SetController(IAspectController controller);

        void OnInitialize();
    }
}
