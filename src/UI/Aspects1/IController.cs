/*
 * Adds item creation and DeleteCurrentItemIfYes to the aspect controller, and defines two enums
 * whose members carry Russian display texts through Description attributes.
 */
using System.ComponentModel;

namespace TallaNix.UI.Aspects1
{
    public interface IController : IAspectController
    {
        void AddItem();

        void DeleteCurrentItemIfYes();
    }

    public enum SchCustomizationId
    {
        [Description("ДС ведение")]
        DispatchLeader = 1,

        [Description("ДС территория")]
        DispatchArea = 2,

        [Description("ДС управление")]
        DispatchController = 3,
    }

    public enum TmPlacardAction
    {
        /// <summary>
        /// None carries an empty description text.
        /// </summary>
        [Description("")]
        None = 0,

        [Description("Заземление")]
        Ground = 1,

        [Description("Расшиновка")]
        Gap = 2,
    }
}
