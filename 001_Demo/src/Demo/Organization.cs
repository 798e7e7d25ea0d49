using System.Collections.Generic;

namespace Demo
{
    /// <summary>
    /// 组织
    /// </summary>
    public class Organization
    {
        /// <summary>
        /// 编号
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 下级组织
        /// </summary>
        public IList<Organization> Suborganizations { get; set; }
    }
}
