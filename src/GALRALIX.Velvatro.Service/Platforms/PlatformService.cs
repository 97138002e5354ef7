/*
 * Maintains the sys_platform table: delete, single lookup, insert, paged search, update and a
 * name-exists check. Each runs its SQL on the main database through
 * DbConnectionManipulator.RunMainDatabase with Dapper. Insert and Update reject a blank name, and
 * a name already used by another row that is not stopped, by throwing DsException with a message
 * for the caller. Search builds its filter as text but binds the values as parameters, then pages
 * and counts with the same filter.
 */
using System;
using System.Linq;
using System.Text;
using Dapper;
using GALRALIX.Velvatro.Base;
using GALRALIX.Velvatro.Common;
using GALRALIX.Velvatro.Service.Abstracts;
using GALRALIX.Velvatro.Service.Platforms.Conditions;
using GALRALIX.Velvatro.Service.Platforms.Models;

namespace GALRALIX.Velvatro.Service.Platforms
{
    public class PlatformService : IPlatformService
    {
        /// <summary>
        /// Removes the row outright; deleting an id that does not exist affects nothing and raises
        /// no error.
        /// </summary>
        public void Delete(int recid)
        {
            DbConnectionManipulator.RunMainDatabase((conn) =>
            {
                conn.Execute("delete from sys_platform where recid = @RecId", new { RecId = recid });
            });
        }

        public PlatformViewModel GetSingle(int recid)
        {
            return DbConnectionManipulator.RunMainDatabase((conn) =>
            {
                // Null when no row has this id.
                return conn.QueryFirstOrDefault<PlatformViewModel>("select * from sys_platform where recid=@RecId", new { RecId = recid });
            });
        }

        public void Insert(PlatformPostModel postModel)
        {
            if (string.IsNullOrWhiteSpace(postModel.PlatformName)) { throw new DsException("平台名称不能为空"); }

            DbConnectionManipulator.RunMainDatabase((conn) =>
            {
                // Only rows that are not stopped count, with NULL IsStop treated as 0, so the name
                // of a stopped platform can be reused.
                var count = conn.QueryFirstOrDefault<int>(@"select count(1) from sys_platform where platformname=@platformname and ifnull(IsStop,0)=0", new { platformname = postModel.PlatformName });
                if (count > 0) { throw new DsException(string.Format("{0}已存在", postModel.PlatformName)); }
                // Creator is fixed as system, and the creation time is the server's local time
                // formatted as text; IsStop is not set here.
                conn.Execute(@"insert into sys_platform(platformcode,platformname,appkey,appsecret,authorizeurl,unauthorizeurl,callbackurl,creator,createtime) 
                                values(@platformcode,@platformname,@appkey,@appsecret,@authorizeurl,@unauthorizeurl,@callbackurl,'system',@createtime)", new { platformcode = postModel.PlatformCode, platformname = postModel.PlatformName, appkey = postModel.AppKey, appsecret = postModel.AppSecret, authorizeurl = postModel.AuthorizeUrl, unauthorizeurl = postModel.UnauthorizeUrl, callbackurl = postModel.CallBackUrl, createtime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") });
            });
        }

        public IPagedList<PlatformViewModel> Search(PlatformSearchCondition condition)
        {
            PagedList<PlatformViewModel> result = new PagedList<PlatformViewModel>();
            StringBuilder condition_where = new StringBuilder();
            condition_where.Append("1=1");
            if (!string.IsNullOrWhiteSpace(condition.PlatformName)) { condition_where.Append(" and PlatformName like concat('%',@PlatformName,'%')"); }
            // Rows with NULL IsStop match as not stopped; Dapper binds the bool from the condition
            // as the parameter value.
            if (condition.IsStop.HasValue) { condition_where.Append(" and ifnull(IsStop,0)=@IsStop"); }
            if (condition.PageIndex < 1) condition.PageIndex = 1;
            if (condition.PageSize < 1) condition.PageSize = 20;
            // Page 2 of size 20 starts at offset 20.
            int return_begin = (condition.PageIndex - 1) * condition.PageSize;
            string querySql = $"SELECT * FROM sys_platform WHERE {condition_where} ORDER by RecId DESC limit {return_begin},{condition.PageSize}";
            string countSql = $"SELECT COUNT(1) FROM sys_platform WHERE {condition_where}";

            DbConnectionManipulator.RunMainDatabase((conn) =>
            {
                result.Collection = conn.Query<PlatformViewModel>(querySql, condition).ToList();
                result.TotalCount = conn.QueryFirstOrDefault<int>(countSql, condition);
            });

            // 41 rows at size 20 give 2 full pages plus a partial one, so 3 pages.
            result.TotalPages = result.TotalCount / condition.PageSize;
            if (result.TotalCount % condition.PageSize > 0) result.TotalPages++;
            result.PageIndex = condition.PageIndex;
            result.PageSize = condition.PageSize;
            return result;
        }

        public void Update(PlatformPostModel postModel)
        {
            // RecId 0 is treated as a missing record before any database work.
            if (postModel.RecId == 0) { throw new DsException("未找到该记录"); }
            if (string.IsNullOrWhiteSpace(postModel.PlatformName)) { throw new DsException("平台名称不能为空"); }

            DbConnectionManipulator.RunMainDatabase((conn) =>
            {
                // Leaves out the row being updated, so saving a platform under its own name
                // passes.
                var count = conn.QueryFirstOrDefault<int>(@"select count(1) from sys_platform where platformname=@platformname and ifnull(IsStop,0)=0 and recid != @recid",
                                            new { platformname = postModel.PlatformName, recid = postModel.RecId });
                if (count > 0) { throw new DsException(string.Format("{0}已存在", postModel.PlatformName)); }

                // Rewrites every editable column including isstop; creator and createtime keep
                // their stored values.
                var sql = @"update sys_platform set platformcode=@platformcode,platformname=@platformname,appkey=@appkey,appsecret=@appsecret,authorizeurl=@authorizeurl,
                            unauthorizeurl=@unauthorizeurl,callbackurl=@callbackurl,isstop=@isstop where recid=@recid";
                conn.Execute(sql, new
                {
                    platformcode = postModel.PlatformCode,
                    platformname = postModel.PlatformName,
                    appkey = postModel.AppKey,
                    appsecret = postModel.AppSecret,
                    authorizeurl = postModel.AuthorizeUrl,
                    unauthorizeurl = postModel.UnauthorizeUrl,
                    callbackurl = postModel.CallBackUrl,
                    recid = postModel.RecId,
                    isstop = postModel.IsStop
                });
            });
        }

        /// <summary>
        /// True when another row, stopped or not, already has this name; unlike the checks in
        /// Insert and Update, IsStop is not considered here.
        /// </summary>
        public bool CheckPlatformExist(string name, int recid)
        {
            var sql = "SELECT COUNT(1) FROM sys_platform WHERE PlatformName=@PlatformName and RecId <> @RecId";
            return DbConnectionManipulator.RunMainDatabase((conn) =>
             {
                 var count = conn.QueryFirstOrDefault<int>(sql, new { PlatformName = name, RecId = recid });
                 if (count > 0) return true;
                 else return false;
             });
        }
    }
}
