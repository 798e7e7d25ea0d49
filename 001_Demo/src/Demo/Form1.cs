/*
 * Fills two organization tree drop-downs with the same two-level sample hierarchy once the form is
 * shown, and preselects a node only in the second. The constructor builds the controls, then the
 * Shown handler runs both loaders. Each loader sets DisplayMember to "Name", builds a fresh list
 * with GetData and mirrors it into the control's inner TreeView through recursive AddTreeNodes.
 * Every node keeps its Organization in Tag, which ComboTreeViewOrganization.GetTreeNodeData reads
 * back.
 */
using CustomControl.Tree;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Demo
{
    public class Form1 : Form
    {
        public Form1()
        {
            InitializeComponent();
            // Both loaders run together after the form first appears, so the designer's
            // SelectedNodeData of null stays only on the first control.
            Shown += (sender, e) =>
            {
                InitializeData();
                InitializeData1();
            };
        }

        // 组织树下拉列表初始化数据
        private void InitializeData()
        {
            comboTreeViewOrganization.DisplayMember = "Name";

            TreeView treeView = comboTreeViewOrganization.TreeView;
            IList<Organization> data = GetData();
            AddTreeNodes(treeView.Nodes, data);
        }

        // 组织树下拉列表初始化数据
        private void InitializeData1()
        {
            comboTreeViewOrganization1.DisplayMember = "Name";

            TreeView treeView = comboTreeViewOrganization1.TreeView;
            // GetData is called again, so this tree gets its own Organization objects. The A1 set
            // below is yet another new instance; it shares only Id "a1" with the tree's A1 node,
            // and Id is what Identical compares.
            IList<Organization> data = GetData();
            AddTreeNodes(treeView.Nodes, data);

            // 初始化选中节点
            comboTreeViewOrganization1.SelectedNodeData = CreateOrganization("A1");
        }

        // 递归添加树节点
        private void AddTreeNodes(TreeNodeCollection nodes, IList<Organization> data)
        {
            // Ends the recursion: CreateOrganization never sets Suborganizations, so leaves pass
            // null, and null or empty lists add nothing.
            if (data != null && data.Count > 0)
            {
                foreach (Organization org in data)
                {
                    TreeNode node = new TreeNode(org.Name);
                    node.Tag = org;
                    nodes.Add(node);

                    // Children go into the new node's own collection, so nesting mirrors
                    // Suborganizations, e.g. node A holds A1, A2 and A3.
                    AddTreeNodes(node.Nodes, org.Suborganizations);
                }
            }
        }

        // 组织数据
        private IList<Organization> GetData()
        {
            Organization organizationA = CreateOrganization("A");
            organizationA.Suborganizations = new List<Organization>()
            {
                CreateOrganization("A1"),
                CreateOrganization("A2"),
                CreateOrganization("A3")
            };
            Organization organizationB = CreateOrganization("B");
            organizationB.Suborganizations = new List<Organization>()
            {
                CreateOrganization("B1"),
                CreateOrganization("B2"),
                CreateOrganization("B3")
            };
            Organization organizationC = CreateOrganization("C");
            organizationC.Suborganizations = new List<Organization>()
            {
                CreateOrganization("C1"),
                CreateOrganization("C2"),
                CreateOrganization("C3")
            };
            return new List<Organization>()
            {
                organizationA,
                organizationB,
                organizationC
            };
        }

        // 新建组织
        private Organization CreateOrganization(string name)
        {
            // Id is the lowercased name, e.g. "B2" gives Id "b2", so two objects made from one
            // name count as identical.
            return new Organization()
            {
                Id = name.ToLower(),
                Name = name
            };
        }

        #region
        private ComboTreeViewOrganization comboTreeViewOrganization;
        private Label label1;
        private Label label2;
        private ComboTreeViewOrganization comboTreeViewOrganization1;

        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.comboTreeViewOrganization = new Demo.ComboTreeViewOrganization();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.comboTreeViewOrganization1 = new Demo.ComboTreeViewOrganization();
            this.SuspendLayout();
            // 
            // comboTreeViewOrganization
            // 
            this.comboTreeViewOrganization.DisplayMember = null;
            this.comboTreeViewOrganization.DropDownHeight = 160;
            this.comboTreeViewOrganization.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboTreeViewOrganization.FormattingEnabled = true;
            this.comboTreeViewOrganization.Location = new System.Drawing.Point(181, 52);
            this.comboTreeViewOrganization.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.comboTreeViewOrganization.Name = "comboTreeViewOrganization";
            this.comboTreeViewOrganization.SelectedNodeData = null;
            this.comboTreeViewOrganization.Size = new System.Drawing.Size(461, 29);
            this.comboTreeViewOrganization.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(31, 141);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(106, 21);
            this.label1.TabIndex = 1;
            this.label1.Text = "设置选中节点";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(31, 55);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(122, 21);
            this.label2.TabIndex = 2;
            this.label2.Text = "不设置选中节点";
            // 
            // comboTreeViewOrganization1
            // 
            this.comboTreeViewOrganization1.DisplayMember = null;
            this.comboTreeViewOrganization1.DropDownHeight = 160;
            this.comboTreeViewOrganization1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboTreeViewOrganization1.FormattingEnabled = true;
            this.comboTreeViewOrganization1.Location = new System.Drawing.Point(181, 138);
            this.comboTreeViewOrganization1.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.comboTreeViewOrganization1.Name = "comboTreeViewOrganization1";
            this.comboTreeViewOrganization1.SelectedNodeData = null;
            this.comboTreeViewOrganization1.Size = new System.Drawing.Size(461, 29);
            this.comboTreeViewOrganization1.TabIndex = 3;
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(10F, 21F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(784, 461);
            this.Controls.Add(this.comboTreeViewOrganization1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.comboTreeViewOrganization);
            this.Font = new System.Drawing.Font("Microsoft YaHei", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.Name = "Form1";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Form1";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        #endregion
    }
}
