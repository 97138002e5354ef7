/*
 * Holds the user name, password and verification code submitted for a login.
 */
using GALRALIX.Velvatro.Base;

namespace GALRALIX.Velvatro.Service.Managers.Models
{
    public class LoginModel
    {
        public string UserName { get; set; }
        public string Password { get; set; }
        public string VerifyCode { get; set; }
    }
}
