using GALRALIX.Velvatro.Base;
using GALRALIX.Velvatro.Base.Managers;

namespace GALRALIX.Velvatro.Service.Manager
{
    /// <summary>
    /// 账号令牌服务接口
    /// </summary>
    public interface IManagerTokenService
    {
        /// <summary>
        /// 通过会员编号获取令牌
        /// </summary>
        /// <param name="teamId"></param>
        /// <param name="userId"></param>
        /// <param name="accessToken"></param>
        /// <returns></returns>
        ManagerTokenModel GetByUserId(int teamId, int userId, string accessToken);
        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="token"></param>
        void Save(ManagerToken token);
    }
}
