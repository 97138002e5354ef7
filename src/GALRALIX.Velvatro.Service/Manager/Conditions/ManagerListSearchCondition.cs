using GALRALIX.Velvatro.Service.Abstracts;

namespace GALRALIX.Velvatro.Service.Manager.Conditions
{
    /// <summary>
    /// 帐号查询条件
    /// </summary>
    public class ManagerListSearchCondition : PagedSearchConditionsBase
    {
        /// <summary>
        /// 登陆帐号
        /// </summary>
        public string LoginName { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        public int? CurStatus { get; set; }
    }
}
