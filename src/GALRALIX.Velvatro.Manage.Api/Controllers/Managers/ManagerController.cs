/*
 * Manager administration endpoints under the manager route prefix: search, create, update, fetch
 * one, batch delete and a login-name check. Each passes its bound arguments straight to the
 * manager service and wraps the outcome in a ResultModel. The controller derives from
 * BaseController and no action carries AllowAnonymous, so every call needs a valid access token
 * first.
 */
namespace GALRALIX.Velvatro.Manage.Api.Controllers.Managers
{
    using GALRALIX.Velvatro.Api.Libraries.Mvc;
    using GALRALIX.Velvatro.Service.Manager;
    using GALRALIX.Velvatro.Service.Manager.Conditions;
    using GALRALIX.Velvatro.Service.Manager.Models;
    using System.Web.Mvc;

    /// <summary>
    /// 后台管理员管理
    /// </summary>
    [RoutePrefix("manager")]
    public class ManagerController : BaseController
    {
        private IManagerService _service;

        private IManagerService Service => _service ?? (_service = new ManagerService());

        /// <summary>
        /// 管理员列表
        /// </summary>
        /// <returns></returns>
        [HttpGet, Route("")]
        public ActionResult Search(ManagerListSearchCondition condition)
        {
            // The condition is bound from the request's query values, and the service result
            // becomes Data in the ResultModel.
            return Ok(Service.Search(condition));
        }
        /// <summary>
        /// 管理员添加
        /// </summary>
        /// <returns></returns>
        [HttpPost, Route("")]
        public JsonResult Create(ManagerModel postmodel)
        {
            Service.Insert(postmodel);

            // Success returns an empty string as Data. An exception from the service reaches
            // HandleApiError and comes back as an error result.
            return Ok("");
        }
        /// <summary>
        /// 管理员修改
        /// </summary>
        /// <returns></returns>
        [HttpPost, Route("{id:int}")]
        public JsonResult Update(ManagerModel postmodel)
        {
            // The route's id segment is not a parameter here; the posted model decides which
            // record is changed.
            Service.Update(postmodel);

            return Ok("");
        }
        /// <summary>
        /// 管理员获取
        /// </summary>
        /// <returns></returns>
        [HttpGet, Route("{id:int}")]
        public JsonResult GetSingle(int id)
        {
            // The int constraint keeps the literal exist and batchdel segments from matching this
            // route.
            return Ok(Service.GetSingle(id));
        }
        /// <summary>
        /// 管理员删除
        /// </summary>
        /// <returns></returns>
        [HttpPost, Route("batchdel")]
        public JsonResult BatchDelete(int[] ids)
        {
            // The ids array is bound from the posted values and handed to the service unchanged.
            Service.BatchDelete(ids);

            return Ok("");
        }
        /// <summary>
        /// 登录账户是否存在
        /// </summary>
        /// <returns></returns>
        [HttpGet, Route("exist")]
        public JsonResult ExistLoginName(string loginname)
        {
            return Ok(Service.ExistLoginName(loginname));
        }
    }
}
