/*
 * Wraps the outcome of a service call as a success flag, a message, one or two data values, an
 * optional extra object and an integer error code. There are three shapes: a two-value result, a
 * one-value result, and a non-generic result that is a one-value result over object and also
 * carries generic factory methods. The constructors are internal, so code outside this assembly
 * builds results only through the static CreateSuccess and CreateError factories. IsSuccess,
 * Message and the data values are fixed at construction, while Extra and ErrorCode can still be
 * set afterwards.
 */
namespace GALRALIX.Velvatro.Service
{
    /// <summary>
    /// Result carrying two typed values; every constructor below ends in the six-argument one, so
    /// each property is assigned in one place.
    /// </summary>
    public class CallResult<T1, T2>
    {
        /// <summary>
        /// 是否操作成功
        /// </summary>
        public bool IsSuccess { get; }

        /// <summary>
        /// 返回消息
        /// </summary>
        public string Message { get; }

        /// <summary>
        /// 第一个返回的数据
        /// </summary>
        public T1 Data1 { get; }

        /// <summary>
        /// 第二个返回的数据
        /// </summary>
        public T2 Data2 { get; }

        /// <summary>
        /// 额外的数据
        /// </summary>
        public object Extra { get; set; }

        /// <summary>
        /// 错误代码
        /// </summary>
        public int ErrorCode { get; set; }

        #region Constructor
        /// <summary>
        /// Leaves every property at its default, so IsSuccess is false and Message and both data
        /// values are default.
        /// </summary>
        internal CallResult()
        {
        }

        /// <summary>
        /// Used by CreateError, which sets both data values to default(T1) and default(T2), for
        /// example null for reference types and 0 for int.
        /// </summary>
        internal CallResult(bool isSuccess, string message, object extra = null, int errorCode = 0)
            : this(isSuccess, message, default(T1), default(T2), extra, errorCode)
        {
        }

        internal CallResult(bool isSuccess, string message, T1 data1, object extra = null, int errorCode = 0)
            : this(isSuccess, message, data1, default(T2), extra, errorCode)
        {
        }

        internal CallResult(bool isSuccess, string message, T1 data1, T2 data2, object extra = null, int errorCode = 0)
        {
            this.IsSuccess = isSuccess;
            this.Message = message;
            this.Data1 = data1;
            this.Data2 = data2;
            this.Extra = extra;
            this.ErrorCode = errorCode;
        }
        #endregion

        #region Create
        /// <summary>
        /// Success without a message, so Message stays null; errorCode defaults to 0 but can be set
        /// even on success.
        /// </summary>
        public static CallResult<T1, T2> CreateSuccess(T1 data1, T2 data2, object extra = null, int errorCode = 0)
        {
            return new CallResult<T1, T2>(true, null, data1, data2, extra, errorCode);
        }

        /// <summary>
        /// Both data values are optional here, so CreateSuccess("done") gives a success with a
        /// message and no data.
        /// </summary>
        public static CallResult<T1, T2> CreateSuccess(string message, T1 data1 = default(T1), T2 data2 = default(T2), object extra = null, int errorCode = 0)
        {
            return new CallResult<T1, T2>(true, message, data1, data2, extra, errorCode);
        }
        /// <summary>
        /// In this shape a failure always carries default data; no overload returns data together
        /// with an error.
        /// </summary>
        public static CallResult<T1, T2> CreateError(string message, object extra = null, int errorCode = 0)
        {
            return new CallResult<T1, T2>(false, message, extra, errorCode);
        }
        #endregion
    }

    /// <summary>
    /// 调用结果类通用模型
    /// </summary>
    public class CallResult<T>
    {
        /// <summary>
        /// 是否操作成功
        /// </summary>
        public bool IsSuccess { get; }

        /// <summary>
        /// 返回消息
        /// </summary>
        public string Message { get; }

        /// <summary>
        /// 返回的数据
        /// </summary>
        public T Data { get; }

        /// <summary>
        /// 额外的数据
        /// </summary>
        public object Extra { get; set; }

        /// <summary>
        /// 错误代码
        /// </summary>
        public int ErrorCode { get; set; }

        #region Constructor
        internal CallResult()
        {
        }

        /// <summary>
        /// Passes default(T) as Data, which the error factories without data rely on.
        /// </summary>
        internal CallResult(bool isSuccess, string message, object extra = null, int errorCode = 0)
            : this(isSuccess, message, default(T), extra, errorCode)
        {
        }

        internal CallResult(bool isSuccess, string message, T data, object extra = null, int errorCode = 0)
        {
            this.IsSuccess = isSuccess;
            this.Message = message;
            this.Data = data;
            this.Extra = extra;
            this.ErrorCode = errorCode;
        }
        #endregion

        #region Create
        public static CallResult<T> CreateSuccess(T data, object extra = null, int errorCode = 0)
        {
            return new CallResult<T>(true, null, data, extra, errorCode);
        }
        public static CallResult<T> CreateSuccess(string message, T data, object extra = null, int errorCode = 0)
        {
            return new CallResult<T>(true, message, data, extra, errorCode);
        }
        public static CallResult<T> CreateError(string message, object extra = null, int errorCode = 0)
        {
            return new CallResult<T>(false, message, extra, errorCode);
        }
        /// <summary>
        /// Failure that still carries a Data value; IsSuccess is false whatever data holds.
        /// </summary>
        public static CallResult<T> CreateError(string message, T data, object extra = null, int errorCode = 0)
        {
            return new CallResult<T>(false, message, data, extra, errorCode);
        }
        #endregion
    }


    /// <summary>
    /// 调用结果类
    /// </summary>
    public class CallResult : CallResult<object>
    {
        internal CallResult()
        {
        }

        internal CallResult(bool isSuccess, string message, object extra = null, int errorCode = 0)
            : base(isSuccess, message, extra, errorCode)
        {
        }

        /// <summary>
        /// The data parameter is typed object, so value types are stored boxed.
        /// </summary>
        internal CallResult(bool isSuccess, string message, object data, object extra = null, int errorCode = 0)
            : base(isSuccess, message, data, extra, errorCode)
        {
        }


        #region Create

        /// <summary>
        /// Generic factories on the non-generic class let callers write CallResult.CreateSuccess(x)
        /// with T inferred from x; the returned object is a CallResult&lt;T&gt;, not a CallResult.
        /// </summary>
        public static CallResult<T> CreateSuccess<T>(T data, object extra = null, int errorCode = 0)
        {
            return new CallResult<T>(true, null, data, extra, errorCode);
        }
        public static CallResult<T> CreateSuccess<T>(string message, T data, object extra = null, int errorCode = 0)
        {
            return new CallResult<T>(true, message, data, extra, errorCode);
        }
        /// <summary>
        /// T cannot be inferred from these arguments, so callers must name it, as in
        /// CallResult.CreateError&lt;int&gt;("msg"); without a type argument the non-generic
        /// CreateError below is chosen.
        /// </summary>
        public static CallResult<T> CreateError<T>(string message, object extra = null, int errorCode = 0)
        {
            return new CallResult<T>(false, message, extra, errorCode);
        }
        public static CallResult<T> CreateError<T>(string message, T data, object extra = null, int errorCode = 0)
        {
            return new CallResult<T>(false, message, data, extra, errorCode);
        }


        /// <summary>
        /// When data has a static type other than object, overload resolution prefers the generic
        /// CreateSuccess&lt;T&gt; above, so these non-generic factories are reached mainly when
        /// data is typed object or is null.
        /// </summary>
        public static CallResult CreateSuccess(object data, object extra = null, int errorCode = 0)
        {
            return new CallResult(true, null, data, extra, errorCode);
        }
        public static CallResult CreateSuccess(string message, object data, object extra = null, int errorCode = 0)
        {
            return new CallResult(true, message, data, extra, errorCode);
        }
        public static CallResult CreateError(string message, object extra = null, int errorCode = 0)
        {
            // Returns the non-generic CallResult with Data null.
            return new CallResult(false, message, extra, errorCode);
        }
        #endregion
    }

}
