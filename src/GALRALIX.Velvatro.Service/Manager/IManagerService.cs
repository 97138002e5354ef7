using GALRALIX.Velvatro.Service.Abstracts;
using GALRALIX.Velvatro.Service.Manager.Conditions;
using GALRALIX.Velvatro.Service.Manager.Models;
using GALRALIX.Velvatro.Service.Managers.Models;

namespace GALRALIX.Velvatro.Service.Manager
{
    /// <summary>
    /// 登陆帐号服务接口
    /// </summary>
    public interface IManagerService
    {
        #region 默认方法定义
        /// <summary>
        /// 通过登陆账号与密码获取用户信息
        /// </summary>
        /// <param name="username"></param>
        /// <param name="pwd"></param>
        /// <returns></returns>
        LoginResultModel GetLoginModel(string username, string pwd);
        /// <summary>
        ///  获取帐号信息分页列表数据
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        IPagedList<ManagerModel> Search(ManagerListSearchCondition condition);

        /// <summary>
        /// 根据ID获取帐号信息
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        ManagerModel GetSingle(int id);

        /// <summary>
        /// 新增账号
        /// </summary>
        /// <param name="postmodel"></param>
        void Insert(ManagerModel postmodel);

        /// <summary>
        /// 修改账号
        /// </summary>
        /// <param name="postmodel"></param>
        void Update(ManagerModel postmodel);

        /// <summary>
        /// 根据ID删除账户信息
        /// </summary>
        /// <param name="ids"></param>
        void BatchDelete(int[] ids);
      

        #endregion
        #region 自定义方法定义


        /// <summary>
        /// 验证用户名是否存在
        /// </summary>
        /// <param name="loginname"></param>
        /// <returns></returns>
        bool ExistLoginName(string loginname);
        #endregion
    }
}
