using Obsalin.Shared.Repositories;
using Sunny.UI;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Obsalin.Shared
{
    /// <summary>
    /// The base of the tool windows: alerts, dialogs, the waiting indicator and the caches of the lists store.
    /// </summary>
    public class FrmWithCallBack : Form
    {
        public readonly List<List> CacheList = new List<List>();
        public readonly Dictionary<int, List<Lead>> CacheResult = new Dictionary<int, List<Lead>>();
        public int InsertedCount = 0;
        public int ListId = -1;
        public List<List> ResultList = new List<List>();

        /// <summary>
        /// Tells the user in a window of its own, without blocking the UI thread.
        /// </summary>
        public void MessageAlert(string text)
        {
            BeginInvoke(new Action(() =>
            {
                var alert = new UIEditForm { Text = this.Text, StartPosition = FormStartPosition.CenterParent };
                alert.Controls.Add(new Label { Text = text, Dock = DockStyle.Fill, TextAlign = System.Drawing.ContentAlignment.MiddleCenter });
                alert.Show(this);
            }));
        }

        /// <summary>
        /// Shows the dialog beside the window; ends with its DialogResult once it is closed.
        /// </summary>
        public Task<DialogResult> ShowDialogAsync(Form dialog)
        {
            var closed = new TaskCompletionSource<DialogResult>();
            dialog.FormClosed += (s, e) => closed.TrySetResult(dialog.DialogResult);
            dialog.Show(this);
            return closed.Task;
        }

        /// <summary>
        /// The list manager: OK creates a list of the given title in the lists store and hands its id to updateList.
        /// </summary>
        public Task<DialogResult> ShowListManager(ListManagerOptions options, Action<int> updateList)
        {
            var title = new TextBox { Name = "ListTitle", Text = options.ListTitle, Dock = DockStyle.Top };
            var dialog = new UIEditForm { Text = "List Manager", Height = 120, StartPosition = FormStartPosition.CenterParent };
            dialog.Controls.Add(title);
            dialog.FormClosed += (s, e) =>
            {
                if (dialog.DialogResult == DialogResult.OK)
                    updateList(Cloud.CreateNewListIfEmpty(new { titleList = title.Text, countList = -1 }).Results[0].Id);
            };
            return ShowDialogAsync(dialog);
        }

        /// <summary>
        /// Runs the action with the indicator shown and its timer running.
        /// </summary>
        public async Task RunWithWaitingAsync(Func<Task> action, Control indicator = null, Timer timer = null)
        {
            if (indicator != null) indicator.Visible = true;
            timer?.Start();
            try
            {
                await action();
            }
            finally
            {
                timer?.Stop();
                if (indicator != null) indicator.Visible = false;
            }
        }
    }

    public class ListManagerOptions
    {
        public string ListTitle { get; set; }
        public int ListType { get; set; }
        public int SaveToList { get; set; }
    }

    public class ShowOtherOptionsOptions
    {
        public Account Account { get; set; }
        public int ToolId { get; set; }
        public string ToolCode { get; set; }
    }

    public class List
    {
        public int Id { get; set; }
        public string Title { get; set; }
    }

    public class SaveToList
    {
        public int Id { get; set; }
        public string Title { get; set; }
    }
}
