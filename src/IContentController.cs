/*
 * Exposes the WinForms control that a controller presents as its content.
 */
using System.Windows.Forms;

namespace TallaNix
{
    public interface IContentController
    {
        Control View { get; }
    }
}
