/*
 * Platform administration endpoints under the Platform prefix: list, create, update, delete, fetch
 * one and a name-existence check. Each forwards to the platform service and wraps the outcome in a
 * ResultModel. The controller inherits BaseController and no action has AllowAnonymous, so every
 * call is authorized first.
 */
namespace GALRALIX.Velvatro.Manage.Api.Controllers.Platforms
{
    using GALRALIX.Velvatro.Api.Libraries.Mvc;
    using GALRALIX.Velvatro.Service.Platforms;
    using GALRALIX.Velvatro.Service.Platforms.Conditions;
    using GALRALIX.Velvatro.Service.Platforms.Models;
    using System.Web.Mvc;

    /// <summary>
    /// 平台
    /// </summary>
    [RoutePrefix("Platform")]
    public class PlatformController : BaseController
    {
        private IPlatformService _service;

        private IPlatformService Service => _service ?? (_service = new PlatformService());

        /// <summary>
        /// 获取平台列表
        /// </summary>
        /// <returns></returns>
        [HttpGet, Route("")]
        public ActionResult Search(PlatformSearchCondition condition)
        {
            return Ok(Service.Search(condition));
        }
        /// <summary>
        /// 添加平台
        /// </summary>
        /// <returns></returns>
        [HttpPost, Route("")]
        public JsonResult Create(PlatformPostModel postModel)
        {
            Service.Insert(postModel);

            // An empty string is returned as Data on success. Service exceptions become error
            // results through HandleApiError.
            return Ok("");
        }
        /// <summary>
        /// 修改平台
        /// </summary>
        /// <returns></returns>
        [HttpPost, Route("{id:int}")]
        public JsonResult Update(PlatformPostModel postModel)
        {
            // The route's id segment is not bound to a parameter; the posted model decides which
            // platform is updated.
            Service.Update(postModel);

            return Ok("");
        }
        /// <summary>
        /// 删除平台
        /// </summary>
        /// <returns></returns>
        [HttpPost, Route("delete/{recid:int}")]
        public JsonResult Delete(int recid)
        {
            // Deletion uses POST on a delete/ path, not the HTTP DELETE method.
            Service.Delete(recid);

            return Ok("");
        }
        /// <summary>
        /// 单个平台获取
        /// </summary>
        /// <returns></returns>
        [HttpGet, Route("{recid:int}")]
        public JsonResult GetSingle(int recid)
        {
            // The int constraint on recid keeps the literal exist segment from matching this
            // route.
            return Ok(Service.GetSingle(recid));
        }

        /// <summary>
        /// 检测平台名称是否存在
        /// </summary>
        /// <param name="name"></param>
        /// <param name="recid"></param>
        /// <returns></returns>
        [HttpGet, Route("exist")]
        public JsonResult CheckPlatformExist(string name,int recid)
        {
            // recid is a non-nullable int, so a request without it fails MVC parameter binding and
            // reaches HandleApiError as an error result.
            return Ok(Service.CheckPlatformExist(name, recid));
        }
    }
}
