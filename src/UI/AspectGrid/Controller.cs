using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using TallaNix.UI.Aspects;

namespace TallaNix.UI.AspectGrid
{
    /// <summary>
    /// The list of aspects in the main window; picking one hosts its controller's view.
    /// </summary>
    public class Controller
    {
        private readonly AppInfrastructure _infr = AppInfrastructure.Instance;
        private readonly BindingSource _itemsBindingSource = new BindingSource();
        private GridControl _gridControl;

        public BindingList<AspectBase> Aspects { get; } = new BindingList<AspectBase>();

        public IAspectController ActiveItemController { get; private set; }

        public Control View => _gridControl;

        public Task InitializeAsync()
        {
            Aspects.Add(new SoundsAspect());
            Aspects.Add(new LostSchemesAspect());
            Aspects.Add(new MapsAspect());
            Aspects.Add(new MapSourcesAspect());
            Aspects.Add(new PlacardTypesAspect());
            Aspects.Add(new SchCustomizationsAspect());

            var gridView = new GridView();
            _gridControl = new GridControl { MainView = gridView };
            gridView.OptionsBehavior.Editable = false;
            gridView.OptionsSelection.MultiSelectMode = GridMultiSelectMode.RowSelect;
            gridView.Columns.AddVisible(nameof(IAspect.DisplayNameInList)).Caption = "Аспекты";

            _itemsBindingSource.DataSource = Aspects;
            _gridControl.DataSource = _itemsBindingSource;
            return Task.CompletedTask;
        }

        public async Task ShowAsync()
        {
            _infr.MainForm.AspectListHost.SetContent(_gridControl);
            await SelectAsync(_itemsBindingSource.Current as AspectBase);
            _itemsBindingSource.CurrentChanged += async (s, e) => await SelectAsync(_itemsBindingSource.Current as AspectBase);
        }

        /// <summary>
        /// Leaves the active aspect, if it lets itself be left, and shows the picked one; returns
        /// false when the active aspect stays.
        /// </summary>
        public async Task<bool> SelectAsync(AspectBase aspect)
        {
            var active = ActiveItemController;
            if (aspect == null || active?.Aspect == aspect)
                return true;

            if (active != null)
            {
                if (!active.CanILiveYou())
                {
                    _itemsBindingSource.Position = Aspects.IndexOf((AspectBase)active.Aspect);
                    return false;
                }
                await active.Deactivate(false);
            }

            _itemsBindingSource.Position = Aspects.IndexOf(aspect);
            if (aspect.EnsureController())
                await aspect.Controller.InitializeAsync(aspect);

            var controller = ActiveItemController = aspect.Controller;
            _infr.MainForm.ContentHost.SetContent(controller.View);
            _infr.MainForm.UpdateTools();
            await controller.OnShowAsync();
            await controller.Activate();
            return true;
        }
    }
}
