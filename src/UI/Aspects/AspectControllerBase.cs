using System.Threading.Tasks;
using System.Windows.Forms;
using TallaNix.Forms;

namespace TallaNix.UI.Aspects
{
    /// <summary>
    /// Lifecycle shared by the aspect controllers: the view is created on initialization and the
    /// first show is told apart from later ones.
    /// </summary>
    public abstract class AspectControllerBase<TAspect, TView> : IAspectController
        where TAspect : AspectBase
        where TView : Control, new()
    {
        private bool _isShown;

        public AppInfrastructure Infr { get; } = AppInfrastructure.Instance;

        public TAspect Aspect { get; private set; }

        public TView View { get; private set; }

        IAspect IAspectController.Aspect => Aspect;

        Control IContentController.View => View;

        public async Task InitializeAsync(AspectBase aspect)
        {
            Aspect = (TAspect)aspect;
            View = new TView();
            if (View is IAspectView aspectView)
            {
                aspectView.SetController(this);
                aspectView.OnInitialize();
            }
            await OnInitializeAsync();
        }

        public Task OnShowAsync()
        {
            var isFirst = !_isShown;
            _isShown = true;
            return OnShowAsync(isFirst);
        }

        Task IAspectController.Activate() => Activate();

        Task IAspectController.Deactivate(bool close) => Deactivate(close);

        protected abstract Task OnInitializeAsync();

        protected abstract Task OnShowAsync(bool isFirst);

        protected virtual Task Activate() => Task.CompletedTask;

        protected virtual Task Deactivate(bool close) => Task.CompletedTask;

        protected virtual void AcceptPendingInput()
        {
        }

        public virtual void SaveChanges() => AcceptPendingInput();

        public abstract void ReloadData();

        /// <summary>
        /// Accepts pending input; a grid row that still cannot be saved asks the user whether to
        /// stay, save and leave, or leave without saving.
        /// </summary>
        public virtual bool CanILiveYou()
        {
            AcceptPendingInput();
            var gridView = (this as IItemsViewImplementation)?.GridView;
            if (gridView == null || !gridView.FocusedRowModified)
                return true;

            switch (SelectLeaveActionForm.Execute())
            {
                case LeaveModifiedFormActionId.SaveAndContinue:
                    AcceptPendingInput();
                    return !gridView.FocusedRowModified;
                case LeaveModifiedFormActionId.Continue:
                    gridView.CancelUpdateCurrentRow();
                    return true;
                default:
                    return false;
            }
        }

        public virtual void Dispose()
        {
            View?.Dispose();
        }
    }
}
