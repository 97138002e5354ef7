using GALRALIX.Velvatro.Service.Abstracts;

using GALRALIX.Velvatro.Service.Members.Conditions;
using GALRALIX.Velvatro.Service.Members.Models;

namespace GALRALIX.Velvatro.Service.Members
{
   
    /// <summary>
    ///  学员服务接口
    /// </summary>
    public interface IMemberService
    {
       
        /// <summary>
        /// 搜索会员
        /// </summary>
        /// <param name="conditions"></param>
        /// <returns></returns>
        IPagedList<MemberViewModel> Search(MemberSearchCondition conditions);
        
    }
}
