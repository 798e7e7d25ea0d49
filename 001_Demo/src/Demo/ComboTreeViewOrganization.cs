using CustomControl.Tree;
using System.Windows.Forms;

namespace Demo
{
    /// <summary>
    /// 组织树下拉列表
    /// </summary>
    public class ComboTreeViewOrganization : ComboTreeView<Organization>
    {
        /// <summary>
        /// 新建组织树下拉列表实例
        /// </summary>
        public ComboTreeViewOrganization()
            : base(new TreeView())
        {
        }

        /// <summary>
        /// 新建组织树下拉列表实例
        /// </summary>
        /// <param name="internalTreeView">
        /// 内部树视图控件
        /// </param>
        public ComboTreeViewOrganization(TreeView internalTreeView)
            : base(internalTreeView)
        {
        }

        #region 重写父类方法
        /// <summary>
        /// 根据指定的树节点获取树节点关联的组织数据
        /// </summary>
        /// <param name="node">
        /// 树节点
        /// </param>
        /// <returns>
        /// 树节点关联的组织数据
        /// </returns>
        public override Organization GetTreeNodeData(TreeNode node)
        {
            if (node != null)
            {
                // Nodes are expected to carry an Organization in Tag, as Form1 sets it. Any other
                // Tag type throws InvalidCastException here, while a null Tag yields null.
                return (Organization)node.Tag;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 判断指定的两个组织数据是否标识同一个组织数据
        /// </summary>
        /// <param name="x">
        /// 组织数据
        /// </param>
        /// <param name="y">
        /// 组织数据
        /// </param>
        /// <returns>
        /// true：指定的两个组织数据标识同一个组织数据；false：指定的两个组织数据不标识同一个组织数据。
        /// </returns>
        protected override bool Identical(Organization x, Organization y)
        {
            if (x != null && y != null)
            {
                // Identity is by Id, using an ordinal, case-sensitive comparison rather than
                // reference equality. A separately created instance with the same Id therefore
                // matches, and two organizations whose Ids are both null also match.
                return string.Equals(x.Id, y.Id);
            }
            else if (x == null && y == null)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion
    }
}
