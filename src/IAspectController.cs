/*
 * Controller for one aspect: asynchronous initialization from an AspectBase, showing, activation,
 * deactivation with a close flag, saving and reloading.
 */
using System;
using System.Threading.Tasks;
using TallaNix.UI.Aspects;

namespace TallaNix
{
    public interface IAspectController : IContentController, IDisposable
    {
        IAspect Aspect { get; }

        Task InitializeAsync(AspectBase aspect);

        Task OnShowAsync();

        Task Activate();

        Task Deactivate(bool close);

        bool CanILiveYou();

        void SaveChanges();

        void ReloadData();
    }
}
