/*
 * Gives access to a grid view and resets of the current item or the whole view.
 */
using DevExpress.XtraGrid.Views.Grid;

namespace TallaNix
{
    public interface IItemsViewImplementation
    {
        GridView GridView { get; }

        void ResetCurrentItem();

        void ResetCurrentItemAndDependentUi();

        void ResetView();
    }
}
