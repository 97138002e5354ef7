namespace GALRALIX.Velvatro.Service.Abstracts
{
    /// <summary>
    /// Shared paging and member filter for searches; PageIndex counts from 1, so page 1 is first.
    /// </summary>
    public interface IPagedSearchConditions
    {
        /// <summary>
        /// 每页行数
        /// </summary>
        int PageSize { get; set; }

        /// <summary>
        /// 当前页码(从1开始)
        /// </summary>
        int PageIndex { get; set; }

        /// <summary>
        /// 会员编号
        /// </summary>
        int MemberId { get; set; }

        /// <summary>
        /// 开始值
        /// </summary>
        int PageStart { get; set; }

        /// <summary>
        /// 结束值
        /// </summary>
        int PageEnd { get; set; }
    }
}
