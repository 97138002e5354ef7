/*
 * Implements the manager-account service over the sys_Manager table with Dapper, running each
 * database step through DbConnectionManipulator.RunMainDatabase, or through its transactional form
 * when deleting. Login fetches every non-deleted row for a login name and tries each enabled one
 * in turn against the MD5 of the supplied password, returning the first that passes. Search builds
 * one WHERE clause from whichever condition fields are set and shares it between a page query and
 * a count query, then fills a PagedList by hand. Insert and Update check the current user from
 * UserContext before writing, and BatchDelete soft-deletes accounts together with their tokens.
 */
using GALRALIX.Velvatro.Base;
using GALRALIX.Velvatro.Base.Managers;
using GALRALIX.Velvatro.Common;
using GALRALIX.Velvatro.Service.Abstracts;
using GALRALIX.Velvatro.Service.Manager.Conditions;
using GALRALIX.Velvatro.Service.Manager.Models;
using GALRALIX.Velvatro.Service.Managers.Models;
using Dapper;
using System;
using System.Linq;
using System.Text;
using Dapper.Contrib.Extensions;

namespace GALRALIX.Velvatro.Service.Manager
{
    using Manager = GALRALIX.Velvatro.Base.Managers.Manager;

    /// <summary>
    /// 登陆帐号服务实现类
    /// </summary>
    public class ManagerService : IManagerService
    {
        #region 默认方法定义
        /// <summary>
        /// 通过登陆帐号与密码获取用户信息
        /// </summary>
        /// <param name="username"></param>
        /// <param name="pwd"></param>
        /// <returns></returns>
        public LoginResultModel GetLoginModel(string username, string pwd)
        {
            // Several non-deleted rows may share one login name, so all of them are loaded and
            // tried below.
            var managers = DbConnectionManipulator.RunMainDatabase(conn =>
            {
                return conn.Query<Manager>("select * from sys_Manager where LoginName=@LoginName and IsDeleted=0", new { LoginName = username })
                    .ToList();
            });
            if (!managers.Any())
            {
                // Code -1000 is used only here and means no non-deleted account has this login
                // name.
                throw new DsException(-1000, "登陆账号不存在！");
            }
            // Hashed once before the loop, and the comparison below trims the stored hash and
            // ignores case, so stored hex in either case matches.
            string password = Utils.Md5Encrypt(pwd); //MD5加密登录字符转换成MD5加密字符
            // Only Enabled rows are attempted; if none exist, control falls through to the generic
            // message at the end.
            var accounts = managers.Where(p => p.CurStatus == (int)CurStatus.Enabled).ToArray();
            if (accounts.Any())
            {
                string msg = "";
                LoginResultModel result = null;
                foreach (var model in accounts)
                {
                    // Starts true so that any exception thrown inside the attempt moves the loop
                    // on to the next account.
                    var hasError = true;
                    try
                    {
                        // The row is read again by Id, so the status checks see the current row; a
                        // status changed since the first query is rejected here. The returned
                        // fields come from the first query's row.
                        result = DbConnectionManipulator.RunMainDatabase(conn =>
                        {
                            var manager = conn.QueryFirstOrDefault<Manager>(
                                "select * from sys_Manager where IsDeleted = 0 and Id = @ID", new { ID = model.Id });

                            if (manager == null)
                            {
                                throw new DsException("该账号不存在！");
                            }
                            if (manager.CurStatus == (int)CurStatus.Disable)
                            {
                                throw new DsException("该账号已被禁用，请联系您的管理员处理！");
                            }
                            if (manager.CurStatus == (int)CurStatus.TempDisable)
                            {
                                throw new DsException("已停职，无法登录！");
                            }
                            if (manager.CurStatus == (int)CurStatus.Resign)
                            {
                                throw new DsException("已离职，无法登录！");
                            }
                            if (manager.CurStatus == (int)CurStatus.CheckPending)
                            {
                                throw new DsException("需要管理员审核才能登录，无法登录！");
                            }
                            if (!manager.LoginPwd.Trim().Equals(password, StringComparison.OrdinalIgnoreCase))
                            {
                                throw new DsException("密码错误！");
                            }

                            //登录成功
                            return new LoginResultModel
                            {
                                IsSystemManager = model.IsSystemManager,
                                MemberId = model.Id,
                                MemberName = model.LoginName,
                                FacePic = ""
                            };

                        });
                        hasError = false;
                    }
                    catch (Exception ex)
                    {
                        // Only the last failure's message is kept; for example, if one account
                        // fails on its password and a later one is found disabled, the disabled
                        // message is reported.
                        msg = ex.Message;
                        hasError = true;
                    }
                    if (!hasError)
                    {
                        return result;
                    }
                }
                // Reached only when every enabled account threw, with msg holding the last
                // exception's message.
                throw new DsException(msg + "或您的账号状态异常，请联系您的管理员处理！");
            }
            throw new DsException("您的账号状态异常，请联系您的管理员处理！");
        }

        /// <summary>
        /// 获取帐号信息分页列表数据
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        public IPagedList<ManagerModel> Search(ManagerListSearchCondition condition)
        {
            // The parameterless constructor gives an empty Collection; the paging fields are
            // filled after the queries run.
            var result = new PagedList<ManagerModel>();
            var where = new StringBuilder();
            where.Append("IsDeleted = 0");

            // Substring match through concat; Dapper binds @LoginName, @CurStatus and @MemberId
            // from the condition object's properties of the same names.
            if (!string.IsNullOrWhiteSpace(condition.LoginName))
            {
                where.Append(" and LoginName like concat('%',@LoginName,'%')");
            }
            if (condition.CurStatus.HasValue)
            {
                where.Append(" and CurStatus = @CurStatus");
            }
            // A MemberId of 0 means no Id filter.
            if (condition.MemberId != 0)
            {
                where.Append(" and Id = @MemberId");
            }

            // The condition is corrected in place, so the caller sees the adjusted PageIndex and
            // PageSize.
            if (condition.PageIndex < 1) condition.PageIndex = 1;
            if (condition.PageSize < 1) condition.PageSize = 20;
            // For example, PageIndex 3 and PageSize 20 give start 40, so limit 40,20 returns rows
            // 41 to 60 in Id-descending order.
            int start = (condition.PageIndex - 1) * condition.PageSize;

            // Only integers are interpolated besides the clause, which holds fixed text and
            // parameter names.
            string querySql = $@"SELECT * FROM sys_Manager WHERE {where} ORDER by Id DESC limit {start},{condition.PageSize}";
            string countSql = $@"SELECT COUNT(1) FROM sys_Manager WHERE {where}";

            DbConnectionManipulator.RunMainDatabase(conn =>
            {
                var list = conn.Query<ManagerModel>(querySql, condition).ToList();//根据条件获取帐号分页数据
                list.ForEach(m =>
                {
                    // An account is editable by its own user, or by anyone when the current user
                    // is a system manager.
                    m.CanEdit = m.Id == UserContext.GetMemberId() || UserContext.CurrentUser.IsSystemManager;
                });

                result.Collection = list;
                result.TotalCount = //根据条件获取帐号总数
                    conn.QueryFirstOrDefault<int>(countSql, condition);
            });

            // Rounds up: 45 rows with PageSize 20 give 2 full pages plus 1, so 3 pages.
            result.TotalPages = result.TotalCount / condition.PageSize;
            if (result.TotalCount % condition.PageSize > 0) result.TotalPages++;
            result.PageIndex = condition.PageIndex;
            result.PageSize = condition.PageSize;
            return result;
        }

        /// <summary>
        /// 根据ID获取帐号信息
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ManagerModel GetSingle(int id)
        {
            // No IsDeleted filter, so soft-deleted rows are returned as well; a missing Id yields
            // null.
            return DbConnectionManipulator.RunMainDatabase(conn => conn.QueryFirstOrDefault<ManagerModel>("select * from sys_Manager where Id = @Id", new { Id = id }));
        }

        /// <summary>
        /// 新增帐号
        /// </summary>
        /// <param name="postmodel"></param>
        public void Insert(ManagerModel postmodel)
        {
            // Only system managers may add accounts.
            if (!UserContext.CurrentUser.IsSystemManager)
            {
                throw new DsException("权限不足，无法修改");
            }
            if (string.IsNullOrWhiteSpace(postmodel.LoginName)) throw new DsException("登录名不能为空");
            if (string.IsNullOrWhiteSpace(postmodel.LoginPwd)) throw new DsException("登录密码不能为空");

            DbConnectionManipulator.RunMainDatabase(conn =>
            {
                // This count includes soft-deleted rows, so a deleted login name still blocks a
                // new account here, while ExistLoginName ignores deleted rows.
                var itemCount = conn.QueryFirstOrDefault<int>("select count(1) from sys_Manager where LoginName = @LoginName",
                    new { LoginName = postmodel.LoginName.Trim() });
                if (itemCount > 0)
                    throw new DsException($"{postmodel.LoginName}已存在,新增失败!");

                // New accounts start Enabled with empty Rights and a lower-case MD5 hex password,
                // which login compares without regard to case.
                conn.Insert(new Manager()
                {
                    LoginName = postmodel.LoginName.Trim(),
                    CurStatus = (int)CurStatus.Enabled,
                    IsSystemManager = postmodel.IsSystemManager,
                    Rights = "",
                    LoginPwd = Utils.Md5Encrypt(postmodel.LoginPwd).ToLower()
                });

            });
        }

        /// <summary>
        /// 修改帐号
        /// </summary>
        /// <param name="postmodel"></param>
        public void Update(ManagerModel postmodel)
        {
            // An Id of 0 is treated as not found.
            if (postmodel.Id == 0) throw new DsException("未找到详细信息");
            //非系统管理员只能修改自己的帐号，且不能设为系统管理员
            if (!UserContext.CurrentUser.IsSystemManager && (postmodel.Id != UserContext.GetMemberId() || postmodel.IsSystemManager))
            {
                throw new DsException("权限不足，无法修改");
            }

            DbConnectionManipulator.RunMainDatabase(conn =>
            {
                var model = conn.QueryFirstOrDefault<Manager>("select * from sys_Manager where Id = @ID", new { ID = postmodel.Id });
                if (model == null) throw new DsException("未找到详细信息");
                // A blank password keeps the stored hash; LoginName is never changed by an update.
                if (!string.IsNullOrWhiteSpace(postmodel.LoginPwd))
                {
                    model.LoginPwd = Utils.Md5Encrypt(postmodel.LoginPwd).ToLower();
                }
                model.IsSystemManager = postmodel.IsSystemManager;
                model.CurStatus = postmodel.CurStatus;
                // Dapper.Contrib writes all mapped columns of the loaded row by its key.
                conn.Update(model);

            });
        }

     
        /// <summary>
        /// 根据ID删除帐号信息
        /// </summary>
        /// <param name="ids"></param>
        public void BatchDelete(int[] ids)
        {
            // A null or empty array is rejected before any connection is opened.
            if (ids == null || !ids.Any())
            {
                throw new DsException("未找到要删除的记录");
            }

            // Both updates share one transaction, so accounts and their tokens are marked deleted
            // together or not at all.
            DbConnectionManipulator.RunMainDatabaseInTransaction((conn, trans) =>
            {
                // Dapper expands the array into the IN list.
                conn.Execute("update sys_Manager set IsDeleted = 1 where Id in @ID", new { ID = ids }, trans);
                conn.Execute("update sys_managertoken set IsDeleted = 1 where ManagerId in @ID", new { ID = ids }, trans);
            });
        }
        #endregion
        #region 自定义方法定义
        /// <summary>
        /// 验证用户名是否存在
        /// </summary>
        /// <param name="loginname"></param>
        /// <returns></returns>
        public bool ExistLoginName(string loginname)
        {
            // Counts only non-deleted rows, so a soft-deleted login name reports as free.
            return DbConnectionManipulator.RunMainDatabase(conn => {
                string sql = "SELECT COUNT(1) FROM sys_Manager WHERE LoginName=@LoginName and IsDeleted=0";
                int count = conn.QueryFirstOrDefault<int>(sql, new { LoginName =loginname });
                if (count > 0) return true;
                return false;
            });
        }
        #endregion
    }
}
