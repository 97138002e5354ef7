/*
 * Runs a paged, filtered search over members, joining province, city and area names by their
 * codes. Search turns each set field of the condition into a where fragment, fixes invalid paging
 * values, then runs a page query and a count query with the same filter on the main database. It
 * then works out the page count from the total. Filter values are never spliced into the SQL:
 * Dapper binds them by name from the condition object.
 */
using System.Linq;
using System.Text;
using Dapper;
using GALRALIX.Velvatro.Base;
using GALRALIX.Velvatro.Base.Managers;
using GALRALIX.Velvatro.Common;
using GALRALIX.Velvatro.Service.Abstracts;
using GALRALIX.Velvatro.Service.Members.Conditions;
using GALRALIX.Velvatro.Service.Members.Models;

namespace GALRALIX.Velvatro.Service.Members
{
    public class MemberService : IMemberService
    {
        public IPagedList<MemberViewModel> Search(MemberSearchCondition conditions)
        {
            PagedList<MemberViewModel> result = new PagedList<MemberViewModel>();
            StringBuilder condition_where = new StringBuilder();
            // Starting with 1=1 lets every optional filter be appended with a leading "and", and
            // still gives a valid clause when no filter is set.
            condition_where.Append("1=1");
            // Only SQL text is built here; Dapper binds @MemberName and the others from
            // conditions, and concat wraps each value in % for a contains match.
            if (!string.IsNullOrWhiteSpace(conditions.MemberName)) { condition_where.Append(" and a.MemName like concat('%',@MemberName,'%')"); }
            if (!string.IsNullOrWhiteSpace(conditions.ProvinceName)) { condition_where.Append(" and b.ProvinceName like concat('%',@ProvinceName,'%')"); }
            if (!string.IsNullOrWhiteSpace(conditions.CityName)) { condition_where.Append(" and c.CityName like concat('%',@CityName,'%')"); }
            if (!string.IsNullOrWhiteSpace(conditions.AreaName)) { condition_where.Append(" and d.AreaName like concat('%',@AreaName,'%')"); }
            if (conditions.CreateTimeStart.HasValue) { condition_where.Append(" and a.CreateTime >= @CreateTimeStart"); }
            if (conditions.CreateTimeEnd.HasValue) { condition_where.Append(" and a.CreateTime <= @CreateTimeEnd"); }
            // This changes the caller's conditions object, so the caller sees the corrected page
            // index and size afterwards; it also keeps the page-count division below from dividing
            // by zero.
            if (conditions.PageIndex < 1) conditions.PageIndex = 1;
            if (conditions.PageSize < 1) conditions.PageSize = 20;
            // Offset for "limit offset,count": page 3 with size 20 gives (3-1)*20 = 40, so rows 41
            // to 60 are returned.
            int return_begin = (conditions.PageIndex - 1) * conditions.PageSize;
            string querySql = $@"select a.RecId,a.MemName,a.ShopName,a.Phone,a.Address,a.CreateTime,b.ProvinceName,c.CityName,d.AreaName
                            from basic_meminfo as a left join sys_province as b on a.ProvinceCode = b.ProvinceCode
					                                   left join sys_city as c on a.CityCode = c.CityCode
                                                       left join sys_area as d on a.AreaCode = d.AreaCode
                            where {condition_where} ORDER by a.RecId DESC limit {return_begin},{conditions.PageSize}";
            // Same joins and filter without paging, so TotalCount covers every matching row.
            string countSql = $@"select count(1)
                            from basic_meminfo as a left join sys_province as b on a.ProvinceCode = b.ProvinceCode
					                                   left join sys_city as c on a.CityCode = c.CityCode
                                                       left join sys_area as d on a.AreaCode = d.AreaCode WHERE {condition_where}";
            DbConnectionManipulator.RunMainDatabase((conn) =>
            {
                result.Collection = conn.Query<MemberViewModel>(querySql, conditions).ToList();
                result.TotalCount = conn.QueryFirstOrDefault<int>(countSql, conditions);
            });
            
            // Rounds up: 45 rows at size 20 gives 45/20 = 2, and the remainder 5 raises it to 3; 0
            // rows gives 0 pages.
            result.TotalPages = result.TotalCount / conditions.PageSize;
            if (result.TotalCount % conditions.PageSize > 0) result.TotalPages++;
            result.PageIndex = conditions.PageIndex;
            result.PageSize = conditions.PageSize;
            return result;
        }
    }

}
