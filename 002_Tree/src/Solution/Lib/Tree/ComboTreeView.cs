using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace CustomControl.Tree
{
    /// <summary>
    /// ComboBox that shows a TreeView in its drop down. The text shown in the combo box is taken from the
    /// member of the node data named by DisplayMember (default "Name"). Derived classes supply the node data
    /// through GetTreeNodeData and the comparison of two data objects through Identical.
    /// </summary>
    public abstract class ComboTreeView<T> : ComboBox where T : class
    {
        /// <summary>
        /// Mouse left button down message
        /// </summary>
        protected const int WM_LBUTTONDOWN = 0x0201;
        /// <summary>
        /// Mouse left button double click message
        /// </summary>
        protected const int WM_LBUTTONDBLCLK = 0x0203;

        /// <summary>
        /// TreeView Node Changed event. It will be called when selected node changed.
        /// </summary>
        public event TreeNodeChangedEventHandler TreeNodeChanged;

        /// <summary>
        /// Tree view object
        /// </summary>
        protected System.Windows.Forms.TreeView treeView;

        protected ToolStripControlHost treeViewHost;

        protected ToolStripDropDown dropDown;

        /// <summary>
        /// Tree node
        /// </summary>
        protected TreeNode selectedNode;

        /// <summary>
        /// When SelectedNodeData is set, the value is kept in toBeSelected.
        /// Whenever a tree node is expanded, its children are searched for it and, when found, DoSelectTreeNode is called.
        /// Then it will be set null again.
        /// </summary>
        protected T toBeSelected;

        /// <summary>
        /// Determine whether two data objects stand for the same item. Used when searching the tree nodes for a data object.
        /// </summary>
        /// <param name="x">TreeNode bound property value</param>
        /// <param name="y">Customization variable</param>
        /// <returns></returns>
        protected abstract bool Identical(T x, T y);

        /// <summary>
        /// Default displayed member in System.Windows.Forms.ComboBox's selected item
        /// </summary>
        public new virtual String DisplayMember { get; set; } = "Name";

        /// <summary>
        /// Whether the tree view drop down is open. ToggleDropDown shows or hides the drop down by it.
        /// </summary>
        protected bool dropDownOpen = false;

        /// <summary>
        /// Set the tree view drop down's height
        /// </summary>
        public new int DropDownHeight { get; set; } = 100;

        /// <summary>
        /// Set the tree view drop down's width. Default value is System.Windows.Forms.ComboBox's property Width.
        /// </summary>
        public new int DropDownWidth { get; set; } = 100;

        /// <summary>
        /// Constructor method, arguments must be a System.Windows.Forms.TreeView object
        /// </summary>
        /// <param name="internalTreeView"></param>
        public ComboTreeView(TreeView internalTreeView)
        {
            if (internalTreeView == null)
            {
                throw new ArgumentNullException("internalTreeView");
            }

            InitializeControls(internalTreeView);
        }

        /// <summary>
        /// Initialized parent combobox and TreeView
        /// </summary>
        /// <param name="internalTreeView">System.Windows.Forms.TreeView initial</param>
        protected virtual void InitializeControls(TreeView internalTreeView)
        {
            treeView = internalTreeView;
            treeView.BorderStyle = BorderStyle.FixedSingle;

            treeView.Margin = new Padding(0);
            treeView.Padding = new Padding(0);

            // Watch node expansion to select a pending data object
            treeView.AfterExpand += new TreeViewEventHandler(WhenAfterExpand);

            // Put tree view into drop down
            treeViewHost = new ToolStripControlHost(treeView);
            treeViewHost.Margin = new Padding(0);
            treeViewHost.Padding = new Padding(0);
            // Without this the host would size itself and ignore the Width and Height set in
            // ShowDropDown.
            treeViewHost.AutoSize = false;
            treeViewHost.ControlAlign = ContentAlignment.TopLeft;

            // Init drop down control
            dropDown = new ToolStripDropDown();
            dropDown.Margin = new Padding(0);
            dropDown.Padding = new Padding(0);
            // Same as the host: keeps the size set in ShowDropDown.
            dropDown.AutoSize = false;
            dropDown.DropShadowEnabled = true;
            dropDown.Items.Add(treeViewHost);
            dropDown.Closed += new ToolStripDropDownClosedEventHandler(OnDropDownClosed);

            // Replaced again by the combo box width on every resize.
            DropDownWidth = this.Width;
            // The text cannot be typed; it only comes from tree node data.
            base.DropDownStyle = ComboBoxStyle.DropDownList;
            this.SizeChanged += new EventHandler(WhenComboboxSizeChanged);
        }

        /// <summary>
        /// Combo box drop down style. It always stays DropDownList.
        /// </summary>
        public new ComboBoxStyle DropDownStyle {
            get => base.DropDownStyle;
            // Any assigned value is ignored.
            set => base.DropDownStyle = ComboBoxStyle.DropDownList;
        }

        /// <summary>
        /// Get the selected item of tree view.
        /// </summary>
        public virtual TreeNode SelectedNode {
            get => selectedNode;
            // Only moves the tree view's selection. The selectedNode field, which the getter
            // returns, follows when the panel closes.
            private set => treeView.SelectedNode = value;
        }

        /// <summary>
        /// Data of the item shown in the combo box. Setting it shows the data in the combo box
        /// and marks it to be selected in the tree view once its node is reached.
        /// </summary>
        public virtual T SelectedNodeData {
            // Null when the combo box is cleared, since SelectedItem is then null.
            get => (T)base.SelectedItem;

            set {
                // Stays pending until its node is found under an expanded node, or until the panel
                // closes with another node picked.
                toBeSelected = value;
                UpdateComboBox(value);
            }
        }

        /// <summary>
        /// Hidden from callers so the shown item changes only through SelectedNodeData or tree
        /// selection.
        /// </summary>
        protected new int SelectedIndex {
            get => base.SelectedIndex;
            set => base.SelectedIndex = value;
        }

        protected new object SelectedItem {
            get => base.SelectedItem;
            set => base.SelectedItem = value;
        }

        /// <summary>
        /// Get the tree view object from class.
        /// </summary>
        public virtual System.Windows.Forms.TreeView TreeView { get => treeView; }

        /// <summary>
        /// Get tree node from tree view
        /// </summary>
        public virtual TreeNodeCollection Nodes { get => treeView.Nodes; }

        /// <summary>
        /// Open the TreeView drop down panel.
        /// </summary>
        protected virtual void ShowDropDown()
        {
            // Changed width to same with combox
            dropDown.Width = DropDownWidth;
            dropDown.Height = DropDownHeight;

            // Apply new width and height to the hosted tree view
            treeViewHost.Width = DropDownWidth;
            treeViewHost.Height = DropDownHeight;
            // The font follows the combo box each time the panel opens.
            treeView.Font = this.Font;

            dropDown.Focus();
            // Set before Show so ToggleDropDown sees the panel as open.
            dropDownOpen = true;
            // Opens directly below the combo box, at an offset of its own height.
            dropDown.Show(this, 0, this.Height);
        }

        /// <summary>
        /// Close the TreeView drop down panel
        /// </summary>
        protected virtual void HideDropDown()
        {
            dropDown.Hide();
            dropDownOpen = false;
        }

        /// <summary>
        /// Called when the combo box is clicked.
        /// Shows the tree view drop down when dropDownOpen is not set, otherwise hides it.
        /// </summary>
        protected virtual void ToggleDropDown()
        {
            if (!dropDownOpen)
                ShowDropDown();
            else
                HideDropDown();
        }

        /// <summary>
        /// Overrides System.Windows.Forms.ComboBox's WndProc method to open or close the tree view drop down on mouse clicks.
        /// </summary>
        /// <param name="m"></param>
        protected override void WndProc(ref Message m)
        {
            // Left clicks are not passed to the base control, so its native list never opens. The
            // click toggles the tree panel instead.
            if (WM_LBUTTONDOWN == m.Msg || WM_LBUTTONDBLCLK == m.Msg)
            {
                if (!this.Focused)
                {
                    // Focus is taken here because the base handling that would set it is skipped.
                    this.Focus();
                }
                ToggleDropDown();
            }
            else
            {
                base.WndProc(ref m);
            }
        }

        /// <summary>
        /// Disposes the drop down together with the control.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (dropDown != null)
                {
                    dropDown.Dispose();
                    // Set to null so a second Dispose call skips it.
                    dropDown = null;
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Handles a change of the selected tree node.
        /// If the node differs from the current one, the TreeNodeChanged event is raised, the node is remembered
        /// and the data returned by GetTreeNodeData is shown in the combo box.
        /// </summary>
        /// <param name="newValue"></param>
        protected virtual void WhenTreeNodeChanged(TreeNode newValue)
        {
            // Both null means nothing was selected before or now, so nothing happens.
            if (selectedNode != null || newValue != null)
            {
                // Nodes with equal hash codes count as the same node, and no event is raised.
                if (selectedNode != null && newValue != null &&
                    selectedNode.GetHashCode() == newValue.GetHashCode())
                {
                }
                else
                {
                    // Pop up TreeNodeChanged event
                    if (this.TreeNodeChanged != null)
                    {
                        // Exceptions thrown by handlers are swallowed, so selectedNode and the
                        // combo box are still updated.
                        try
                        {
                            TreeNodeChanged(this, new TreeNodeChangedEventArgs(selectedNode, newValue));
                        }
                        catch (Exception)
                        {
                            // Do Nothing
                        }
                    }

                    // Updated after the event so the event args carry the previous node as
                    // OldValue.
                    selectedNode = newValue;
                    // newValue may be null here, and GetTreeNodeData then receives null. A null
                    // result clears the combo box.
                    UpdateComboBox(GetTreeNodeData(newValue));
                }
            }
        }

        /// <summary>
        /// Triggered when the drop down panel is closed. Takes over the tree view's selected node unless a data object is still pending
        /// and no other node was picked. A click on the combo box closes the panel first; dropDownOpen then stays set so that the click hides it.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void OnDropDownClosed(Object sender, ToolStripDropDownClosedEventArgs e)
        {
            // True only when the panel closed because of a click inside this combo box. That click
            // then reaches WndProc, and ToggleDropDown hides the panel instead of reopening it at
            // once.
            dropDownOpen = e.CloseReason == ToolStripDropDownCloseReason.AppClicked && ClientRectangle.Contains(PointToClient(MousePosition));
            // While data set through SelectedNodeData is still pending and the user picked no
            // other node, the combo box keeps showing that data. Otherwise the tree's current node
            // replaces it.
            if (toBeSelected == null || treeView.SelectedNode != selectedNode)
            {
                // Cleared first so a later expand does not select the pending data over the node
                // just picked.
                toBeSelected = null;
                WhenTreeNodeChanged(treeView.SelectedNode);
            }
        }

        /// <summary>
        /// Shows the given data in the combo box, or clears the combo box when it is null.
        /// The text is taken from the member named by DisplayMember.
        /// </summary>
        /// <param name="data">Data of the selected tree node</param> 
        protected virtual void UpdateComboBox(T data)
        {
            // Copied on every update because only the base property affects the shown text. It is
            // set before DataSource is assigned.
            base.DisplayMember = DisplayMember;

            if (data != null)
            {
                // The data source is a one-item list, so the combo box only ever holds the item
                // being shown. Index 0 selects it.
                DataSource = new List<T>() { data };

                SelectedIndex = 0;
            }
            else
            {
                DataSource = null;
            }
        }

        /// <summary>
        /// If a data object is pending, searches the children of the expanded node for it.
        /// When it is found, it is selected and no longer pending.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void WhenAfterExpand(object sender, TreeViewEventArgs e)
        {
            if (toBeSelected != null)
            {
                // Only the direct children of the expanded node are searched. Pending data in a
                // root node is never found here.
                if (SelectChildNode(e.Node.Nodes, toBeSelected))
                {
                    // set to null to avoid the next time expand node, foucus to this node again.
                    toBeSelected = null;
                }
            }
        }

        /// <summary>
        /// When the combo box's size changes, the drop down width follows the new combo box width.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void WhenComboboxSizeChanged(object sender, EventArgs e)
        {
            // Overwrites any DropDownWidth set by the caller.
            DropDownWidth = this.Width;
        }

        /// <summary>
        /// Searches the given nodes for the data object and, when found, selects the node and expands its parents.
        /// </summary>
        /// <param name="nodes">Tree nodes to search</param>
        /// <param name="data">Customization variable</param>
        /// <returns></returns>
        public virtual bool SelectChildNode(TreeNodeCollection nodes, T data)
        {
            TreeNode treeNode = FindChildNode(nodes, data);
            if (treeNode != null)
            {
                DoSelectTreeNode(treeNode);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Selects the node in the tree view and expands all of its parents.
        /// </summary>
        /// <param name="node"></param>
        protected virtual void DoSelectTreeNode(TreeNode node)
        {
            SelectedNode = node;
            // Expands the parent chain so the selected node is visible.
            ExpandTreeNode(node.Parent);
        }

        /// <summary>
        /// Searches the given nodes (not their children) for a node whose GetTreeNodeData result is Identical
        /// to the data object. Returns the found node or null.
        /// </summary>
        /// <param name="nodes">Tree nodes to search</param>
        /// <param name="data">TreeData object</param>
        /// <returns></returns>
        public virtual TreeNode FindChildNode(TreeNodeCollection nodes, T data)
        {
            // The first match is returned. Children of these nodes are not searched.
            foreach (TreeNode node in nodes)
            {
                T nodeValue = GetTreeNodeData(node);
                // Node data is passed first and the sought data second, matching Identical's
                // parameters.
                if (Identical(nodeValue, data))
                {
                    return node;
                }
            }

            return null;
        }

        /// <summary>
        /// Expands the node and all of its parents.
        /// </summary>
        /// <param name="node">Tree node</param>
        public virtual void ExpandTreeNode(TreeNode node)
        {
            if (node != null)
            {
                node.Expand();
                // Recurses up to the root, one call per level.
                ExpandTreeNode(node.Parent);
            }
        }

        /// <summary>
        /// Gets the data object bound to a tree node.
        /// </summary>
        /// <param name="node">Current position of the tree node</param>
        /// <returns>The data bind to the object of property</returns>
        public abstract T GetTreeNodeData(TreeNode node);
    }

}
