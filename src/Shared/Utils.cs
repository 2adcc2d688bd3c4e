using Sunny.UI;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Obsalin.Shared.Utils
{
    public static class ComboTreeViewExtensions
    {
        /// <summary>
        /// A node for each list, its value the list's id.
        /// </summary>
        public static List<TreeNode> FillDataSource(this UIComboTreeView view, List<SaveToList> lists) =>
            lists.Select(l => new TreeNode(l.Title) { Tag = l.Id }).ToList();

        public static List<(string Text, int Value)> GetNodesValue(this UIComboTreeView view) =>
            view.Nodes.Cast<TreeNode>().Select(n => (n.Text, (int)n.Tag)).ToList();
    }
}
