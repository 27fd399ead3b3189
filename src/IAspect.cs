/*
 * Declares two display names: one for lists and one for bars.
 */
namespace TallaNix
{
    public interface IAspect
    {
        string DisplayNameInList { get; }
        string DisplayNameInBar { get; }
    }
}
