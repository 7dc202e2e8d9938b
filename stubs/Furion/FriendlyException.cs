// Stand-in for Furion's friendly exceptions (not served): Oops.Oh(code) and the MVC filter that answers them with 400.
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using System.ComponentModel;
using System.Reflection;

namespace Furion.FriendlyException
{
    /// <summary>
    /// 友好异常，携带错误码及其消息
    /// </summary>
    public class FriendlyException(Enum errorCode, string message) : Exception(message)
    {
        /// <summary>
        /// 错误码
        /// </summary>
        public Enum ErrorCode { get; } = errorCode;
    }

    /// <summary>
    /// 抛异常静态类
    /// </summary>
    public static class Oops
    {
        /// <summary>
        /// 由错误码创建友好异常，消息取自错误码的 [Description]
        /// </summary>
        public static FriendlyException Oh(Enum errorCode) =>
            new(errorCode, errorCode.GetType().GetField(errorCode.ToString())?.GetCustomAttribute<DescriptionAttribute>()?.Description ?? errorCode.ToString());
    }

    /// <summary>
    /// 把友好异常转为 400 响应
    /// </summary>
    public class FriendlyExceptionFilter : IExceptionFilter
    {
        /// <inheritdoc />
        public void OnException(ExceptionContext context)
        {
            if (context.Exception is not FriendlyException exception) return;
            context.Result = new ObjectResult(new { code = exception.ErrorCode.ToString(), message = exception.Message }) { StatusCode = 400 };
            context.ExceptionHandled = true;
        }
    }
}
