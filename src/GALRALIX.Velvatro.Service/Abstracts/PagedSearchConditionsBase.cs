namespace GALRALIX.Velvatro.Service.Abstracts
{
    /// <summary>
    /// 分页查询条件
    /// </summary>
    public abstract class PagedSearchConditionsBase : IPagedSearchConditions
    {
        /// <summary>
        /// 每页行数
        /// </summary>
        public int PageSize { get; set; } = 20;

        /// <summary>
        /// 当前页码(从1开始)
        /// </summary>
        public int PageIndex { get; set; } = 1;

        /// <summary>
        /// 会员编号
        /// </summary>
        public int MemberId { get; set; }

        /// <summary>
        /// 开始值
        /// </summary>
        public int PageStart { get; set; }

        /// <summary>
        /// 结束值
        /// </summary>
        public int PageEnd { get; set; }
    }
}
