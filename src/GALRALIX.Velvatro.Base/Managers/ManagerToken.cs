using Dapper.Contrib.Extensions;
namespace GALRALIX.Velvatro.Base.Managers
{
    /// <summary>
    /// Dapper.Contrib treats the property named Id as the key by convention, so inserts omit it.
    /// </summary>
    [Table("sys_managertoken")]
    public class ManagerToken : EntityBase
    {
        /// <summary>
        /// 自增编号
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// 管理员编号
        /// </summary>
        public int ManagerId { get; set; }
        /// <summary>
        /// 访问令牌
        /// </summary>
        public string Token { get; set; }
    }
}
