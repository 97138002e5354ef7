using GALRALIX.OAuth2Provider.Issuer;

namespace GALRALIX.Velvatro.Base
{
    /// <summary>
    /// 管理人员Token模型基类
    /// </summary>
    public class ManagerTokenModel : TokenData
    {
        /// <summary>
        /// 是否系统内置管理员
        /// </summary>
        public bool IsSystemManager { get; set; } = false;
        /// <summary>
        /// 管理员姓名
        /// </summary>
        public string MemberName { get; set; }
        /// <summary>
        /// 角色Id
        /// </summary>
        public int RoleId { get; set; }
    }
    /// <summary>
    /// Adds the raw token string to the claims, so one object carries both the claims and the token
    /// text.
    /// </summary>
    public class ExtendMemberTokenModel : ManagerTokenModel
    {
        /// <summary>
        /// 标记字符串
        /// </summary>
        public string Token { get; set; }
    }
}
