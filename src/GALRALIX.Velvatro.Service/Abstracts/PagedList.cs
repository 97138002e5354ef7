using System;
using System.Collections.Generic;
using System.Linq;

namespace GALRALIX.Velvatro.Service.Abstracts
{
    /// <summary>
    /// 分页列表
    /// </summary>
    /// <typeparam name="T"></typeparam>
    [Serializable]
    public class PagedList<T> : IPagedList<T>
    {
        /// <summary>
        /// 当前页码(从1开始)
        /// </summary>
        public int PageIndex { get; set; }

        /// <summary>
        /// 每页行数
        /// </summary>
        public int PageSize { get; set; }

        /// <summary>
        /// 数据列表总个数
        /// </summary>
        public int TotalCount { get; set; }

        /// <summary>
        /// 总页数
        /// </summary>
        public int TotalPages { get; set; }

        /// <summary>
        /// 获取当前页是否存在上一页
        /// </summary>
        public bool HasPreviousPage
        {
            get { return PageIndex > 1; }
        }

        /// <summary>
        /// 获取当前页是否存在下一页
        /// </summary>
        public bool HasNextPage
        {
            // With zero rows TotalPages is 0, so a page index of 1 or more never reports a next
            // page.
            get { return PageIndex < TotalPages; }
        }

        /// <summary>
        /// 数据列表
        /// </summary>
        public IList<T> Collection { get; set; }

        public PagedList()
        {
            // Starts empty so Collection is non-null even when no source is given.
            Collection = new List<T>();
        }

        /// <summary>
        /// 创建一个分页集合
        /// </summary>
        /// <param name="source"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        public PagedList(IQueryable<T> source, int pageIndex, int pageSize)
            : this()
        {
            // Count is evaluated separately from the page fetch below.
            var count = source.Count();
            TotalCount = count;
            // Rounds up: 45 rows at 20 per page give 2 full pages plus 1 for the 5 left over, so
            // 3. A pageSize of 0 throws DivideByZeroException.
            TotalPages = count / pageSize;
            if (count%pageSize > 0) TotalPages++;
            PageSize = pageSize;
            if (pageIndex < 1) pageIndex = 1; //控制pageindex 始终为 1 或大于1
            PageIndex = pageIndex;
            // Page 3 at 20 per page skips 40 rows and takes rows 41 to 60.
            Collection = source.Skip((pageIndex - 1)*pageSize).Take(pageSize).ToList();
        }

        /// <summary>
        /// 创建一个分页集合
        /// </summary>
        /// <param name="source"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        public PagedList(IList<T> source, int pageIndex, int pageSize)
            : this()
        {
            TotalCount = source.Count();
            TotalPages = TotalCount / pageSize;
            if (TotalCount % pageSize > 0) TotalPages++;
            PageSize = pageSize;
            if (pageIndex < 1) pageIndex = 1; //控制pageindex 始终为 1 或大于1
            PageIndex = pageIndex;
            Collection = source.Skip((pageIndex - 1) * pageSize).Take(pageSize).ToList();
        }


        /// <summary>
        /// 创建一个分页集合
        /// </summary>
        /// <param name="source">数据列表</param>
        /// <param name="pageIndex">当前页码 </param>
        /// <param name="pageSize">每页行数</param>
        /// <param name="totalCount">数据列表总个数</param>
        public PagedList(IEnumerable<T> source, int pageIndex, int pageSize, int totalCount)
            : this()
        {
            TotalCount = totalCount;
            TotalPages = TotalCount / pageSize;
            if (TotalCount % pageSize > 0) TotalPages++;
            PageSize = pageSize;
            // pageIndex is not raised to 1 here; source must hold all rows, and totalCount is
            // taken as given, not checked against it.
            PageIndex = pageIndex;
            Collection = source.Skip((pageIndex - 1) * pageSize).Take(pageSize).ToList();
        }

        /// <summary>
        /// 创建一个分页集合
        /// </summary>
        /// <param name="source">数据列表</param>
        /// <param name="pageIndex">当前页码 </param>
        /// <param name="pageSize">每页行数</param>
        /// <param name="totalCount">数据列表总个数</param>
        /// <param name="isWithoutSkip">是否不跳过行</param>
        public PagedList(IEnumerable<T> source, int pageIndex, int pageSize, int totalCount, bool isWithoutSkip)
            : this()
        {
            TotalCount = totalCount;
            TotalPages = TotalCount / pageSize;
            if (TotalCount % pageSize > 0) TotalPages++;
            PageSize = pageSize;
            PageIndex = pageIndex;
            // Source is taken as already starting at the requested page, so nothing is skipped;
            // only the first pageSize items are kept.
            Collection = source.Take(pageSize).ToList();
        }

        /// <summary>
        /// 创建一个分页集合
        /// </summary>
        /// <param name="source">数据列表</param>
        /// <param name="pageIndex">当前页码 </param>
        /// <param name="pageSize">每页行数</param>
        /// <param name="totalCount">数据列表总个数</param>
        /// <param name="notUse">忽略</param>
        public PagedList(IEnumerable<T> source, int pageIndex, int pageSize, int totalCount, int notUse)
            : this()
        {
            TotalCount = totalCount;
            TotalPages = TotalCount / pageSize;
            if (TotalCount % pageSize > 0) TotalPages++;
            PageSize = pageSize;
            PageIndex = pageIndex;
            // Source is kept whole, so it should already hold exactly this page's rows.
            Collection = source.ToList();
        }
    }
}
