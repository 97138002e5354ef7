using System;
using System.Web;

namespace GALRALIX.Velvatro.Api.Libraries
{
    /// <summary>
    /// 返回对象类型
    /// </summary>
    public class ResultModel<T>
    {
        /// <summary>
        /// 返回Model
        /// </summary>
        public T Data { get; set; }

        /// <summary>
        /// 额外数据
        /// </summary>
        public Object Extra { get; set; }

        /// <summary>
        /// 有错误
        /// </summary>
        public Boolean IsError { get; set; }

        /// <summary>
        /// 错误信息
        /// </summary>
        public String Msg { get; set; }

        /// <summary>
        /// 错误编码
        /// </summary>
        public Int32 ErrorCode { get; set; }
    }

    /// <summary>
    /// Non-generic form with Data typed as object. Its factories return either this type or
    /// ResultModel&lt;T&gt;.
    /// </summary>
    public class ResultModel : ResultModel<Object>
    {
        /// <summary>
        /// 没有错误
        /// </summary>
        /// <returns></returns>
        public static ResultModel Ok()
        {
            // Data, Msg and Extra stay null, and ErrorCode stays 0.
            return new ResultModel() { IsError = false };
        }

        /// <summary>
        ///     回复Model数据
        /// </summary>
        /// <param name="data">需要回复的Model</param>
        /// <param name="errorMsg">需要回复的错误信息，如果没错误信息，则保持为空</param>
        /// <param name="errorNo">错误编码</param>
        /// <param name="extra"></param>
        /// <returns></returns>
        public static ResultModel<T> Ok<T>(T data, string errorMsg = null, object extra = null, int errorNo = 0)
        {
            // A success can still carry a message and code. For example, Ok(list, "partial", null,
            // 3) gives IsError false, Msg "partial" and ErrorCode 3.
            return new ResultModel<T>() { IsError = false, Data = data, Msg = errorMsg, Extra = extra, ErrorCode = errorNo };
        }

        /// <summary>
        /// 有错误
        /// </summary>
        /// <param name="errorMsg">错误信息</param>
        /// <param name="errorNo">错误编码</param>
        /// <param name="extra"></param>
        /// <returns></returns>
        public static ResultModel NewError(string errorMsg, int errorNo = 0, object extra = null)
        {
            // Data stays null; errorNo defaults to 0 when the caller has no specific code.
            return new ResultModel() { IsError = true, Msg = errorMsg, ErrorCode = errorNo, Extra = extra };
        }

        /// <summary>
        /// 有错误
        /// </summary>
        /// <param name="errorMsg">错误信息</param>
        /// <param name="errorNo">错误编码</param>
        /// <param name="extra"></param>
        /// <returns></returns>
        public static ResultModel<T> NewError<T>(string errorMsg, int errorNo = 0, object extra = null)
        {
            // Typed variant, so an error reply can share the declared type of a success reply;
            // Data stays default(T).
            return new ResultModel<T>() { IsError = true, Msg = errorMsg, ErrorCode = errorNo, Extra = extra };
        }
    }
}
