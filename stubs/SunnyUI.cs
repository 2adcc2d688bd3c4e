// Stand-in for the SunnyUI control library, which no registry serves here: each control is the plain
// Windows Forms control, with only the members that the program calls.
using System;
using System.Linq;
using System.Windows.Forms;

namespace Sunny.UI
{
    public class UISplitContainer : SplitContainer { }
    public class UITabControl : TabControl { }
    public class UIButton : Button { }
    public class UISymbolButton : Button { }
    public class UICheckBox : CheckBox { }
    public class UILabel : Label { }
    public class UITextBox : TextBox { }
    public class UIComboBox : ComboBox { }
    public class UIProcessBar : ProgressBar { }
    public class UIContextMenuStrip : ContextMenuStrip { }

    /// <summary>
    /// A spinning indicator: it turns while SpinSpeed is above zero.
    /// </summary>
    public class UIProgressIndicator : ProgressBar
    {
        public UIProgressIndicator()
        {
            Style = ProgressBarStyle.Marquee;
        }

        public int SpinSpeed
        {
            get => MarqueeAnimationSpeed;
            set => MarqueeAnimationSpeed = value;
        }
    }

    /// <summary>
    /// A drop-down of tree nodes; a node's Tag holds its value.
    /// </summary>
    public class UIComboTreeView : ComboBox
    {
        public UIComboTreeView()
        {
            DropDownStyle = ComboBoxStyle.DropDownList;
            DisplayMember = nameof(TreeNode.Text);
        }

        public ObjectCollection Nodes => Items;

        /// <summary>
        /// The selected node's value, -1 when none is selected.
        /// </summary>
        public new int SelectedValue
        {
            get => (SelectedItem as TreeNode)?.Tag as int? ?? -1;
            set => SelectedItem = Items.Cast<TreeNode>().FirstOrDefault(n => n.Tag as int? == value);
        }
    }

    /// <summary>
    /// A dialog with OK and Cancel buttons; either closes it, with its DialogResult set.
    /// </summary>
    public class UIEditForm : Form
    {
        protected readonly Button btnOK = new Button { Name = "btnOK", Text = "OK" };
        protected readonly Button btnCancel = new Button { Name = "btnCancel", Text = "Cancel" };
        readonly FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };

        public UIEditForm()
        {
            buttons.Controls.AddRange(new Control[] { btnCancel, btnOK });
            Controls.Add(buttons);
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            btnOK.Click += (s, e) => CloseWith(DialogResult.OK);
            btnCancel.Click += (s, e) => CloseWith(DialogResult.Cancel);
        }

        /// <summary>
        /// The buttons take the bottom before the controls that fill the form.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            buttons.SendToBack();
            base.OnLoad(e);
        }

        /// <summary>
        /// Closes once the button's other handlers have run, unless one of them set DialogResult back to None.
        /// </summary>
        void CloseWith(DialogResult result)
        {
            DialogResult = result;
            BeginInvoke(new Action(() => { if (DialogResult != DialogResult.None) Close(); }));
        }
    }

    public static class BaseConfig<T> where T : new()
    {
        public static T Current { get; } = new T();
    }

    public static class ControlExtensions
    {
        public static void ShowContextMenuStrip(this Control control, ContextMenuStrip menu, int x, int y)
        {
            menu.Show(control, x, y);
        }
    }
}

namespace SunnyUI.Common
{
    public static class Utils
    {
        public static System.Threading.Tasks.Task Sleep(int ms) => System.Threading.Tasks.Task.Delay(ms);
    }
}
