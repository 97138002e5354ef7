/*
 * Holds what a login returns: member id and name, face picture, token, and whether the member is a
 * system manager (false by default).
 */
using GALRALIX.Velvatro.Base;

namespace GALRALIX.Velvatro.Service.Managers.Models
{
    public class LoginResultModel
    {
        public int MemberId { get; set; }

        public string MemberName { get; set; }
        /// <summary>
        /// 人脸头像
        /// </summary>
        public string FacePic { get; set; }
        public string Token { get; set; }
        public bool IsSystemManager { get; set; } = false;
    }
}
