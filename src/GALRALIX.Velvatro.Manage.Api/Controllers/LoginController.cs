/*
 * Manager sign-in endpoint: it checks the user name and password through the manager service,
 * issues an OAuth access token for that manager, stores it through the manager token service, and
 * returns both to the caller. It derives from Controller rather than BaseController, so it runs
 * without a token check. Its Json call produces MVC's default JsonResult, not JsonNetResult.
 */
using GALRALIX.ELROLIX.Service.Manager;
using GALRALIX.OAuth2Provider.Issuer;
using GALRALIX.Velvatro.Api.Libraries;
using GALRALIX.Velvatro.Base.Managers;
using GALRALIX.Velvatro.Service.Manager;
using GALRALIX.Velvatro.Service.OAuth;
using System;
using System.Web;
using System.Web.Mvc;

namespace GALRALIX.Velvatro.Manage.Api.Controllers
{
    /// <summary>
    /// 后台管理员登录
    /// </summary>
    [RoutePrefix("managelogin")]
    public class LoginController : Controller
    {
        private IManagerService _service;

        private IManagerService Service => _service ?? (_service = new ManagerService());

        private IManagerTokenService _managerTokenService;

        private IManagerTokenService ManagerTokenService => _managerTokenService ?? (_managerTokenService = new ManagerTokenService());

        [Route(""), HttpPost]
        public ActionResult GetLoginModel(string username, string pwd)
        {
            var loginResultModel = Service.GetLoginModel(username, pwd);

            var oAuthServiceLocator = new OAuthServiceLocator();

            // BaseController later decodes this token and passes its TeamId and MemberId, with the
            // token string, to GetByUserId, so these values must match what that lookup expects.
            var tokenData = new TokenData()
            {
                ConsumerId = 10000,
                MemberId = loginResultModel.MemberId,
                TeamId = -1,
                RedirectUri = "",
                Timestamp = DateTime.UtcNow.Ticks
            };

            var tokenString = oAuthServiceLocator.Issuer.GenerateAccessToken(tokenData);

            // The token is saved before it is returned. If the save throws, the caller receives no
            // token.
            ManagerTokenService.Save(new ManagerToken
            {
                ManagerId = loginResultModel.MemberId,
                Token = tokenString
            });

            return Json(ResultModel.Ok(new
            {
                managerInfo = loginResultModel,
                tokenString = tokenString
            }));
        }
    }
}
