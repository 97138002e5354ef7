/*
 * Defines a severity scale and an exception carrying an integer code and a severity beside the
 * usual message and inner exception. Overloads that omit a level use ExceptionLevel.Error, and the
 * parameterless one leaves ErrorCode at 0 and Level at Error, the enum's zero value.
 */
using System;

namespace GALRALIX.Velvatro.Base
{
    /// <summary>
    /// Implicit values: Error is 0, Warn 1, Fatal 2.
    /// </summary>
    public enum ExceptionLevel
    {
        Error,
        Warn,
        Fatal,
    }
    [Serializable]
    public class DsException : Exception
    {
        public int ErrorCode { get; set; }

        /// <summary>
        /// Protected setter: after construction only a subclass can change the level.
        /// </summary>
        public ExceptionLevel Level { get; protected set; }

        public DsException()
        {
        }

        public DsException(string message)
            : this(message, ExceptionLevel.Error)
        {

        }

        public DsException(string message, Exception innerException)
            : this(message, innerException, ExceptionLevel.Error)
        {
        }

        public DsException(string message, ExceptionLevel level)
            : this(message, null, level)
        {

        }

        /// <summary>
        /// Because the code is fixed at ERROR_OK here, an ErrorCode of 0 cannot tell these
        /// exceptions apart from one given an explicit zero code.
        /// </summary>
        public DsException(string message, Exception innerException, ExceptionLevel level)
            :
            this(ErrorNo.ERROR_OK, message, innerException, level)
        {
        }
        /// <summary>
        /// Every other constructor except the parameterless one ends here; those without a code
        /// pass ErrorNo.ERROR_OK (0).
        /// </summary>
        public DsException(int errorCode, string message, Exception innerException, ExceptionLevel level)
            : base(message, innerException)
        {
            this.Level = level;
            ErrorCode = errorCode;
        }

        /// <summary>
        /// Code-first overloads always use level Error.
        /// </summary>
        public DsException(int errorCode)
            : this(errorCode, "", null, ExceptionLevel.Error)
        {
        }

        public DsException(int errorCode, string message)
            : this(errorCode, message, null, ExceptionLevel.Error)
        {
        }

        public DsException(int errorCode, string message, Exception innerException)
            : this(errorCode, message, innerException, ExceptionLevel.Error)
        {
        }
    }
}
