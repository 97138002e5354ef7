/*
 * Integer codes for DsException.ErrorCode; zero (ERROR_OK) is also used when no code is given.
 */
namespace GALRALIX.Velvatro.Base
{
    public class ErrorNo
    {
        public const int ERROR_OK = 0;
        public const int ERROR_UNKNOWN = 1;
    }
}
