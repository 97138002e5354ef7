using GALRALIX.Velvatro.Service.Abstracts;
using GALRALIX.Velvatro.Service.Platforms.Conditions;
using GALRALIX.Velvatro.Service.Platforms.Models;

namespace GALRALIX.Velvatro.Service.Platforms
{
    /// <summary>
    /// 平台服务接口
    /// </summary>
    public interface IPlatformService
    {
        /// <summary>
        /// 搜索平台
        /// </summary>
        /// <param name="condition">查询条件</param>
        /// <returns></returns>
        IPagedList<PlatformViewModel> Search(PlatformSearchCondition condition);


        /// <summary>
        /// 新增
        /// </summary>
        /// <param name="postModel"></param>
        void Insert(PlatformPostModel postModel);

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="postModel"></param>
        void Update(PlatformPostModel postModel);

        /// <summary>
        /// 删除指定编号的平台
        /// </summary>
        /// <param name="recid">编号</param>
        void Delete(int recid);
        /// <summary>
        /// 获取指定编号的平台
        /// </summary>
        /// <param name="id">平台编号</param>
        /// <returns></returns>
        PlatformViewModel GetSingle(int id);

        /// <summary>
        /// 检测平台名称是否存在
        /// </summary>
        /// <param name="name"></param>
        /// <param name="recid"></param>
        /// <returns></returns>
        bool CheckPlatformExist(string name, int recid);
    }
}
