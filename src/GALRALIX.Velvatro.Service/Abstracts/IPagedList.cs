using System.Collections.Generic;

namespace GALRALIX.Velvatro.Service.Abstracts
{
    /// <summary>
    /// 分页列表
    /// </summary>
    public interface IPagedList
    {
        /// <summary>
        /// 当前页码
        /// </summary>
        int PageIndex { get; }

        /// <summary>
        /// 每页行数
        /// </summary>
        int PageSize { get; }

        /// <summary>
        /// 总行数
        /// </summary>
        int TotalCount { get; }

        /// <summary>
        /// 总页数
        /// </summary>
        int TotalPages { get; }

        /// <summary>
        /// 是否有上一页
        /// </summary>
        bool HasPreviousPage { get; }

        /// <summary>
        /// 是否有下一页
        /// </summary>
        bool HasNextPage { get; }
    }

    /// <summary>
    /// 分页列表
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public interface IPagedList<T> : IPagedList
    {
        /// <summary>
        /// 数据列表
        /// </summary>
        IList<T> Collection { get; }
    }
}
