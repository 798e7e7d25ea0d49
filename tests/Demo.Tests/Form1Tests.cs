/*
 * xUnit tests that show a fresh Form1 for each test and check its two ComboTreeViewOrganization
 * controls: the filled trees, opening and closing the drop-down, picking nodes with
 * TreeNodeChanged events, selections set as data, and argument errors. The constructor shows the
 * form and pumps messages before it looks up the combos by control name. Dispose closes the form
 * after each test, so no state carries over between tests. DropDown, Click and Pick reach private
 * members of ComboTreeView<Organization> through reflection. Pick chains two clicks around a tree
 * selection.
 */
using CustomControl.Tree;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace Demo.Tests
{
    /// <summary>
    /// Drives Form1 as the program builds it; a click on a combo reaches its ToggleDropDown.
    /// </summary>
    public class Form1Tests : IDisposable
    {
        private readonly Form1 form = new Form1();

        private readonly ComboTreeViewOrganization first;

        private readonly ComboTreeViewOrganization second;

        public Form1Tests()
        {
            form.Show();
            // DoEvents lets the shown form process its pending messages before the tests read its
            // controls.
            Application.DoEvents();
            // A missing key yields null here, and a control of another type throws on the cast.
            first = (ComboTreeViewOrganization)form.Controls["comboTreeViewOrganization"];
            second = (ComboTreeViewOrganization)form.Controls["comboTreeViewOrganization1"];
        }

        public void Dispose()
        {
            form.Dispose();
        }

        private static ToolStripDropDown DropDown(ComboTreeViewOrganization combo)
        {
            // GetField is called on ComboTreeView<Organization> itself, because private instance
            // fields of a base type are not returned when searching through the derived type.
            return (ToolStripDropDown)typeof(ComboTreeView<Organization>)
                .GetField("dropDown", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(combo);
        }

        // A click on the combo: while the drop-down is open, the click first closes it (AppClicked).
        private static void Click(ComboTreeViewOrganization combo)
        {
            ToolStripDropDown dropDown = DropDown(combo);
            // Placing the cursor on the combo's top-left corner makes the AppClicked close below
            // count as a click on the combo itself. ClickOpensAndSecondClickCloses instead moves
            // the cursor to the form before closing.
            Cursor.Position = combo.PointToScreen(Point.Empty);
            if (dropDown.Visible)
            {
                dropDown.Close(ToolStripDropDownCloseReason.AppClicked);
            }
            // After an AppClicked close on the combo, this toggle leaves the drop-down closed, as
            // the second assertion in ClickOpensAndSecondClickCloses checks.
            typeof(ComboTreeView<Organization>)
                .GetMethod("ToggleDropDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(combo, null);
            // Pumps messages so the open or close takes effect before the caller asserts on it.
            Application.DoEvents();
        }

        // Open the drop-down, select the node in its tree, close it with a click on the combo.
        private static void Pick(ComboTreeViewOrganization combo, TreeNode node)
        {
            Click(combo);
            // The node is selected while the drop-down is open. The closing click that follows is
            // what takes the choice over, as Text shows in
            // PickedNodeIsShownAndRaisesTreeNodeChanged.
            combo.TreeView.SelectedNode = node;
            Click(combo);
        }

        [Fact]
        public void StartFillsBothTreesAndSetsA1OnTheSecond()
        {
            foreach (ComboTreeViewOrganization combo in new[] { first, second })
            {
                // Nodes are indexed directly, so a shorter tree throws instead of failing the
                // assertion.
                Assert.Equal(new[] { "A", "B", "C" }, new[] { combo.Nodes[0].Text, combo.Nodes[1].Text, combo.Nodes[2].Text });
                Assert.Equal("C3", combo.Nodes[2].Nodes[2].Text);
                Assert.All(new[] { combo.Nodes[0], combo.Nodes[1], combo.Nodes[2] }, n => Assert.Equal(3, n.Nodes.Count));
            }
            // Only the second combo starts with A1 shown; the first shows an empty string.
            Assert.Equal("", first.Text);
            Assert.Equal("A1", second.Text);
        }

        [Fact]
        public void ClickOpensAndSecondClickCloses()
        {
            ToolStripDropDown dropDown = DropDown(first);
            Click(first);
            Assert.True(dropDown.Visible);
            // Before DropDownWidth is set, the open drop-down measures 461 by 160 and the tree
            // sits at its top edge.
            Assert.Equal(461, dropDown.Width);
            Assert.Equal(160, dropDown.Height);
            Assert.Equal(0, first.TreeView.Top);
            Click(first);
            Assert.False(dropDown.Visible);

            // A click elsewhere closes it; the next click on the combo opens it again.
            Click(first);
            // Moving the cursor to the form's corner before the AppClicked close stands for a
            // click outside the combo, so the next Click opens it again.
            Cursor.Position = form.PointToScreen(Point.Empty);
            dropDown.Close(ToolStripDropDownCloseReason.AppClicked);
            // A width set while the drop-down is closed applies on the next open, 250 here.
            first.DropDownWidth = 250;
            Click(first);
            Assert.True(dropDown.Visible);
            Assert.Equal(250, dropDown.Width);
        }

        [Fact]
        public void PickedNodeIsShownAndRaisesTreeNodeChanged()
        {
            List<TreeNodeChangedEventArgs> events = new List<TreeNodeChangedEventArgs>();
            first.TreeNodeChanged += (sender, e) => events.Add(e);
            TreeNode c2 = first.Nodes[2].Nodes[1];
            TreeNode b1 = first.Nodes[1].Nodes[0];

            Pick(first, c2);
            Assert.Equal("C2", first.Text);
            Assert.Equal("c2", first.SelectedNodeData.Id);
            // The first pick raises one event, from null to C2; the second reports C2 as its old
            // value.
            Assert.Single(events);
            Assert.Null(events[0].OldValue);
            Assert.Same(c2, events[0].NewValue);

            Pick(first, b1);
            Assert.Equal("B1", first.Text);
            Assert.Same(c2, events[1].OldValue);
            Assert.Same(b1, events[1].NewValue);

            // Picking the already selected node raises no event, so the count stays at two.
            Pick(first, b1);
            Assert.Equal(2, events.Count);
        }

        [Fact]
        public void PendingSelectionIsTakenOverOnceItsParentIsExpanded()
        {
            TreeNode a1 = second.Nodes[0].Nodes[0];

            // Expanding B, which is not A1's parent, leaves the pending A1 in place, so Text still
            // shows it after closing.
            Click(second);
            second.Nodes[1].Expand();
            Click(second);
            Assert.Equal("A1", second.Text);

            Click(second);
            // Expanding A, the parent of A1, makes the tree select A1, and after closing,
            // SelectedNode is that node.
            second.Nodes[0].Expand();
            Assert.Same(a1, second.TreeView.SelectedNode);
            Click(second);
            Assert.Same(a1, second.SelectedNode);

            // A pick while a data object is pending is taken over and ends the pending.
            second.SelectedNodeData = new Organization() { Id = "a2", Name = "A2" };
            // Picking C3 replaces the pending a2 data, so collapsing and expanding A afterwards
            // does not move the selection back into A.
            Pick(second, second.Nodes[2].Nodes[2]);
            Assert.Equal("C3", second.Text);
            second.Nodes[0].Collapse();
            second.Nodes[0].Expand();
            Assert.Same(second.Nodes[2].Nodes[2], second.TreeView.SelectedNode);
        }

        [Fact]
        public void SelectedNodeDataSetByCode()
        {
            // Data for a node under an unexpanded root shows B3 at once, and the matching node is
            // selected once B is expanded.
            first.SelectedNodeData = new Organization() { Id = "b3", Name = "B3" };
            Assert.Equal("B3", first.Text);
            first.Nodes[1].Expand();
            Assert.Same(first.Nodes[1].Nodes[2], first.TreeView.SelectedNode);

            // Null data clears the shown text.
            first.SelectedNodeData = null;
            Assert.Equal("", first.Text);
        }

        [Fact]
        public void ErrorPaths()
        {
            // The constructor rejects a null tree view and names the parameter internalTreeView.
            ArgumentNullException ex = Assert.Throws<ArgumentNullException>(() => new ComboTreeViewOrganization(null));
            Assert.Equal("internalTreeView", ex.ParamName);

            Organization missing = new Organization() { Id = "a1", Name = "A1" };
            // FindChildNode on the root collection returns null for the A1 data, and
            // SelectChildNode returns false over B's children.
            Assert.Null(first.FindChildNode(first.Nodes, missing));
            Assert.False(first.SelectChildNode(first.Nodes[1].Nodes, missing));

            // Setting DropDown is ignored, and the style reads back as DropDownList.
            first.DropDownStyle = ComboBoxStyle.DropDown;
            Assert.Equal(ComboBoxStyle.DropDownList, first.DropDownStyle);
        }
    }
}
