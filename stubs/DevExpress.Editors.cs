// Stand-in for the DevExpress editors, menus and bars (not served anywhere): a thin layer on
// System.Windows.Forms holding only the members this program calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Mask;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.Utils
{
    public enum DefaultBoolean { Default, True, False }

    public enum EditorShowMode { Default, MouseDown, MouseUp, Click, MouseDownFocused }

    public enum HorzAlignment { Default, Near, Center, Far }

    public class TextOptions
    {
        public HorzAlignment HAlignment { get; set; }

        internal DataGridViewContentAlignment ToCellAlignment()
        {
            return HAlignment == HorzAlignment.Center ? DataGridViewContentAlignment.MiddleCenter
                : HAlignment == HorzAlignment.Far ? DataGridViewContentAlignment.MiddleRight
                : DataGridViewContentAlignment.MiddleLeft;
        }
    }

    public class AppearanceOptions
    {
        public bool UseTextOptions { get; set; }
    }

    public class AppearanceObject
    {
        public TextOptions TextOptions { get; } = new TextOptions();
        public AppearanceOptions Options { get; } = new AppearanceOptions();
        public Font Font { get; set; }
    }
}

namespace DevExpress.Utils.Menu
{
    public class DXMenuItem
    {
        public string Caption { get; set; }
        public Image Image { get; set; }
        public bool BeginGroup { get; set; }
        public bool Enabled { get; set; } = true;
        public object Tag { get; set; }

        public event EventHandler Click;

        internal void OnClick()
        {
            Click?.Invoke(this, EventArgs.Empty);
        }
    }
}

namespace DevExpress.XtraEditors.Mask
{
    public enum MaskType { None, Numeric }

    public class MaskProperties
    {
        public MaskType MaskType { get; set; }
    }
}

namespace DevExpress.XtraEditors.Controls
{
    public enum BorderStyles { Default, NoBorder, Simple }

    public enum EditValueChangedFiringMode { Default, Buffered }

    public class EditorButton
    {
    }

    public class LookUpColumnInfo
    {
        public LookUpColumnInfo(string fieldName)
        {
            FieldName = fieldName;
        }

        public string FieldName { get; }
    }

    public class BaseContainerValidateEditorEventArgs : EventArgs
    {
        public object Value { get; set; }
        public bool Valid { get; set; } = true;
        public string ErrorText { get; set; }
    }
}

namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItem : Component, ISupportInitialize
    {
        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    public class RepositoryItemTextEdit : RepositoryItem
    {
    }

    public class RepositoryItemSpinEdit : RepositoryItem
    {
        public bool IsFloatValue { get; set; }
        public decimal MinValue { get; set; }
        public decimal MaxValue { get; set; }
        public string EditMask { get; set; }
        public MaskProperties Mask { get; } = new MaskProperties();
        public List<EditorButton> Buttons { get; } = new List<EditorButton>();
        public EditValueChangedFiringMode EditValueChangedFiringMode { get; set; }

        /// <summary>
        /// Keeps a typed value within MinValue..MaxValue, when a range is set.
        /// </summary>
        internal decimal Clamp(decimal value)
        {
            if (MinValue == 0 && MaxValue == 0)
                return value;
            return Math.Max(MinValue, Math.Min(MaxValue, value));
        }
    }

    public class RepositoryItemLookUpEdit : RepositoryItem
    {
        public object DataSource { get; set; }
        public string ValueMember { get; set; }
        public string DisplayMember { get; set; }
        public bool ShowHeader { get; set; }
        public Size PopupFormMinSize { get; set; }
        public int DropDownRows { get; set; }
        public List<LookUpColumnInfo> Columns { get; } = new List<LookUpColumnInfo>();

        /// <summary>
        /// The toMember of the first item whose fromMember equals the value, or null.
        /// </summary>
        internal object Translate(object value, string fromMember, string toMember)
        {
            var item = ((IEnumerable)DataSource).Cast<object>()
                .FirstOrDefault(it => Equals(TypeDescriptor.GetProperties(it)[fromMember].GetValue(it), value));
            return item == null ? null : TypeDescriptor.GetProperties(item)[toMember].GetValue(item);
        }
    }

    public class RepositoryItemPictureEdit : RepositoryItem
    {
    }
}

namespace DevExpress.XtraEditors
{
    public class XtraForm : Form
    {
    }

    public class XtraUserControl : UserControl
    {
    }

    public class SimpleButton : Button
    {
        public AppearanceObject Appearance { get; } = new AppearanceObject();

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            if (Appearance.Options.UseTextOptions && Appearance.TextOptions.HAlignment == HorzAlignment.Near)
                TextAlign = ContentAlignment.MiddleLeft;
        }
    }

    public class LabelControl : Label
    {
        public AppearanceObject Appearance { get; } = new AppearanceObject();

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            if (Appearance.Font != null)
                Font = Appearance.Font;
            AutoSize = true;
        }
    }

    public class TextEdit : TextBox
    {
        public RepositoryItemTextEdit Properties { get; } = new RepositoryItemTextEdit();

        public object EditValue
        {
            get => Text;
            set => Text = value?.ToString() ?? "";
        }
    }

    public class SpinEdit : NumericUpDown
    {
        public RepositoryItemSpinEdit Properties { get; } = new RepositoryItemSpinEdit();

        public SpinEdit()
        {
            Minimum = int.MinValue;
            Maximum = int.MaxValue;
        }

        public object EditValue
        {
            get => Value;
            set
            {
                DecimalPlaces = Properties.IsFloatValue ? 2 : 0;
                Value = Convert.ToDecimal(value);
            }
        }
    }

    public class PanelControl : Panel, ISupportInitialize
    {
        public new BorderStyles BorderStyle
        {
            get => base.BorderStyle == System.Windows.Forms.BorderStyle.None ? BorderStyles.NoBorder : BorderStyles.Simple;
            set => base.BorderStyle = value == BorderStyles.NoBorder ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle;
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    public static class XtraMessageBox
    {
        public static DialogResult Show(string text)
        {
            return MessageBox.Show(text);
        }

        public static DialogResult Show(IWin32Window owner, string text)
        {
            return MessageBox.Show(owner, text);
        }

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            return MessageBox.Show(text, caption, buttons, icon, defaultButton);
        }
    }
}

namespace DevExpress.XtraBars
{
    public enum BarItemVisibility { Always, Never }

    /// <summary>
    /// A tool-strip button.
    /// </summary>
    public class BarLargeButtonItem : ToolStripButton
    {
        public BarItemVisibility Visibility
        {
            get => Available ? BarItemVisibility.Always : BarItemVisibility.Never;
            set => Available = value != BarItemVisibility.Never;
        }
    }
}
