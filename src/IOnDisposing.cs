/*
 * Declares one parameterless OnDisposing callback for implementers.
 */
namespace TallaNix
{
    public interface IOnDisposing
    {
        void OnDisposing();
    }
}
