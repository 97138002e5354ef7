using System;

namespace GALRALIX.Velvatro.Service.Manager.Models
{
    /// <summary>
    /// 账号管理实体类
    /// </summary>
    public class ManagerModel
    {
        /// <summary>
        /// ID
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// 登录名
        /// </summary>
        public string LoginName { get; set; }


        /// <summary>
        /// 状态
        /// </summary>
        public int CurStatus { get; set; }

        /// <summary>
        /// 登录密码
        /// </summary>
        public string LoginPwd { get; set; }

        /// <summary>
        /// 是否系统管理员
        /// </summary>
        public bool IsSystemManager { get; set; }
        /// <summary>
        /// 角色
        /// </summary>
        public int RoleID { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateTime { get; set; }
        /// <summary>
        /// 能否编辑
        /// </summary>
        public bool CanEdit { get; set; }
    }
}
