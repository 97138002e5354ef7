namespace GALRALIX.Velvatro.Base
{
    /// <summary>
    /// 管理员状态
    /// </summary>
    public enum CurStatus
    {
        /// <summary>
        /// 启用
        /// </summary>
        Enabled = 0,
        /// <summary>
        /// 禁用
        /// </summary>
        Disable = 1,
        /// <summary>
        /// 停职
        /// </summary>
        TempDisable = 2,
        /// <summary>
        /// 离职
        /// </summary>
        Resign = 3,
        /// <summary>
        /// 待审核
        /// </summary>
        CheckPending = 4,
    }
}
