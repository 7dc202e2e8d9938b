// Stand-in for Furion (not served): the dependency markers, [MapHub], [EventSubscribe] and HttpContext.GetValue<T>,
// written from how this service calls them.
using DotNetCore.CAP;

namespace Furion.DependencyInjection
{
    /// <summary>
    /// 瞬时服务标记
    /// </summary>
    public interface ITransient { }

    /// <summary>
    /// 私有依赖标记
    /// </summary>
    public interface IPrivateDependency { }
}

namespace Furion.InstantMessaging
{
    /// <summary>
    /// 集线器路由特性
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class MapHubAttribute(string pattern) : Attribute
    {
        /// <summary>
        /// 路由模板
        /// </summary>
        public string Pattern { get; } = pattern;
    }
}

namespace Furion.EventBus
{
    /// <summary>
    /// 事件订阅特性，由 CAP 像 [CapSubscribe] 一样投递
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class EventSubscribeAttribute(string eventId) : CapSubscribeAttribute(eventId);
}

namespace Microsoft.AspNetCore.Http
{
    /// <summary>
    /// HttpContext 扩展
    /// </summary>
    public static class HttpContextValueExtensions
    {
        /// <summary>
        /// 依次从用户声明、查询字符串、请求头中取值
        /// </summary>
        public static T GetValue<T>(this HttpContext context, string key)
        {
            string value = context.User?.FindFirst(key)?.Value;
            if (string.IsNullOrEmpty(value)) value = context.Request.Query[key];
            if (string.IsNullOrEmpty(value)) value = context.Request.Headers[key];
            return string.IsNullOrEmpty(value) ? default : (T)Convert.ChangeType(value, typeof(T));
        }
    }
}
