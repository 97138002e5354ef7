/*
 * Member query endpoint: a GET on the member route binds the search condition from the request and
 * returns the member service's result in a ResultModel. As a BaseController subclass, it requires
 * a valid access token.
 */
namespace GALRALIX.Velvatro.Manage.Api.Controllers.Members
{
    using GALRALIX.Velvatro.Api.Libraries.Mvc;
    using GALRALIX.Velvatro.Service.Members;
    using GALRALIX.Velvatro.Service.Members.Conditions;
    using System.Web.Mvc;

    /// <summary>
    /// 会员管理
    /// </summary>
    [RoutePrefix("member")]
    public class MemberController : BaseController
    {
        private IMemberService _service;

        private IMemberService Service => _service ?? (_service = new MemberService());

        /// <summary>
        /// 会员查询
        /// </summary>
        /// <param name="conditions"></param>
        /// <returns></returns>
        [HttpGet, Route("")]
        public ActionResult Search(MemberSearchCondition conditions)
        {
            return Ok(Service.Search(conditions));
        }
    }
}
