using System;
using System.Windows.Forms;

namespace CustomControl.Tree
{
    /// <summary>
    /// Event data of the TreeNodeChanged event, raised when the selected tree node changes.
    /// Holds the previously selected node and the newly selected node.
    /// </summary>
    public class TreeNodeChangedEventArgs : System.EventArgs
    {
        /// <summary>
        /// Record the original selected tree node
        /// </summary>
        private readonly TreeNode oldValue;

        /// <summary>
        /// The newly selected tree node
        /// </summary>
        private readonly TreeNode newValue;

        /// <summary>
        /// Constructor method
        /// </summary>
        /// <param name="oldValue">Original selecte node</param>
        /// <param name="newValue">A new tree node</param>
        public TreeNodeChangedEventArgs(TreeNode oldValue, TreeNode newValue)
        {
            // Either value may be null: the old one when nothing was selected before, the new one
            // when the selection was cleared.
            this.oldValue = oldValue;
            this.newValue = newValue;
        }

        public TreeNode OldValue { get => oldValue; }

        public TreeNode NewValue { get => newValue; }
    }

    /// <summary>
    /// Call when the treenode changed
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void TreeNodeChangedEventHandler(object sender, TreeNodeChangedEventArgs e);
}
