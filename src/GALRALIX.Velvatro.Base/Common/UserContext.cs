using System.Web;
using GALRALIX.Velvatro.Base;

namespace GALRALIX.Velvatro.Common
{
    /// <summary>
    /// 当前请求的登录用户
    /// </summary>
    public static class UserContext
    {
        /// <summary>
        /// 当前用户的令牌数据（BaseController 验证令牌后放入 HttpContext.Items["TOKEN_DATA"]）
        /// </summary>
        public static ManagerTokenModel CurrentUser => HttpContext.Current.Items["TOKEN_DATA"] as ManagerTokenModel;

        /// <summary>
        /// 当前用户的编号
        /// </summary>
        public static int GetMemberId()
        {
            return CurrentUser.MemberId;
        }
    }
}
