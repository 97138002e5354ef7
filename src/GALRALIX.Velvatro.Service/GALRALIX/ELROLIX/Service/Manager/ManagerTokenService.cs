/*
 * Reads and stores manager access tokens in the main database through
 * DbConnectionManipulator.RunMainDatabase with Dapper.
 */
using System.Linq;
using Dapper;
using Dapper.Contrib.Extensions;
using GALRALIX.Velvatro.Base;
using GALRALIX.Velvatro.Base.Managers;
using GALRALIX.Velvatro.Common;
using GALRALIX.Velvatro.Service.Manager;

namespace GALRALIX.ELROLIX.Service.Manager
{
    public class ManagerTokenService: IManagerTokenService
    {
        public ManagerTokenModel GetByUserId(int teamId, int userId, string accessToken)
        {
            return DbConnectionManipulator.RunMainDatabase((conn) =>
            {
                // Takes the newest non-deleted token row that matches both the manager id and the
                // token string, with the manager's login name, flag and rights joined in; it gives
                // null when nothing matches.
                return conn.QueryFirstOrDefault<ManagerTokenModel>(
                    @"select a.*,a.ManagerId as MemberId,b.LoginName as MemberName,b.IsSystemManager,b.Rights from sys_ManagerToken a left join sys_Manager b on a.ManagerId=b.Id where a.IsDeleted=0 and a.ManagerId=@MemberId and a.Token=@Token order by a.Id desc limit 1"
                        , new { MemberId = userId, Token = accessToken });
            });
        }

        public void Save(ManagerToken token)
        {
            DbConnectionManipulator.RunMainDatabase((conn) =>
            {
                conn.Insert(token);
            });
        }
    }
}
