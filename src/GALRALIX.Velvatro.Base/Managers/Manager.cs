using Dapper.Contrib.Extensions;
namespace GALRALIX.Velvatro.Base.Managers
{
    /// <summary>
    /// 系统管理员
    /// </summary>
    [Table("sys_manager")]
    public class Manager : EntityBase
    {
        /// <summary>
        /// 管理员 Id
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// 登录名
        /// </summary>
        public string LoginName { get; set; }
        /// <summary>
        /// 登录密码
        /// </summary>
        public string LoginPwd { get; set; }
        /// <summary>
        /// 权限配置
        /// </summary>
        public string Rights { get; set; }
        /// <summary>
        /// 状态
        /// </summary>
        public int CurStatus { get; set; } = 0;
        /// <summary>
        /// 是否系统管理员
        /// </summary>
        public bool IsSystemManager { get; set; } = false;
    }
}
