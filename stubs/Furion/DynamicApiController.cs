// Stand-in for Furion's dynamic API controllers (not served): every public IDynamicApiController class is an MVC controller
// routed api/{Module}/{class name less "Service", kebab-case}/{action}.
using Furion.FriendlyException;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ActionConstraints;
using Microsoft.AspNetCore.Mvc.ApplicationModels;
using Microsoft.AspNetCore.Mvc.Controllers;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.Extensions.DependencyInjection;
using System.Reflection;
using System.Text.RegularExpressions;

namespace Microsoft.AspNetCore.Mvc
{
    /// <summary>
    /// 接口描述设置
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Method)]
    public class ApiDescriptionSettingsAttribute(params string[] groups) : Attribute
    {
        /// <summary>
        /// 分组
        /// </summary>
        public string[] Groups { get; } = groups;

        /// <summary>
        /// 模块（路由前缀）
        /// </summary>
        public string Module { get; set; }

        /// <summary>
        /// 排序
        /// </summary>
        public int Order { get; set; }

        /// <summary>
        /// 名称（路由中的动作名）
        /// </summary>
        public string Name { get; set; }
    }
}

namespace Furion.DynamicApiController
{
    /// <summary>
    /// 动态 API 控制器标记
    /// </summary>
    public interface IDynamicApiController { }

    /// <summary>
    /// 把动态 API 类型当作控制器
    /// </summary>
    public class DynamicApiControllerFeatureProvider : ControllerFeatureProvider
    {
        /// <inheritdoc />
        protected override bool IsController(TypeInfo typeInfo) => base.IsController(typeInfo)
            || (typeInfo.IsClass && typeInfo.IsPublic && !typeInfo.IsAbstract && !typeInfo.ContainsGenericParameters && typeof(IDynamicApiController).IsAssignableFrom(typeInfo));
    }

    /// <summary>
    /// 动态 API 路由、谓词与参数绑定约定
    /// </summary>
    public class DynamicApiConvention : IApplicationModelConvention
    {
        /// <inheritdoc />
        public void Apply(ApplicationModel application)
        {
            foreach (var controller in application.Controllers.Where(c => typeof(IDynamicApiController).IsAssignableFrom(c.ControllerType)))
            {
                var module = controller.ControllerType.GetCustomAttribute<ApiDescriptionSettingsAttribute>()?.Module;
                var name = Kebab(Regex.Replace(controller.ControllerType.Name, "Service$", ""));
                foreach (var action in controller.Actions)
                {
                    var method = action.ActionMethod;
                    // Only a leading Get and a trailing Async are stripped here, whereas Furion
                    // also strips other verb prefixes such as Add or Delete.
                    var actionName = Kebab(method.GetCustomAttribute<ApiDescriptionSettingsAttribute>()?.Name ?? Regex.Replace(method.Name, "^Get|Async$", ""));
                    var verbs = method.GetCustomAttributes().OfType<Microsoft.AspNetCore.Mvc.Routing.IActionHttpMethodProvider>().SelectMany(a => a.HttpMethods).ToList();
                    // Only a Get prefix yields GET and other unattributed methods become POST, so
                    // DeleteAsync is POST here; Furion also maps prefixes such as Update to PUT
                    // and Delete to DELETE.
                    if (verbs.Count == 0) verbs.Add(method.Name.StartsWith("Get") ? "GET" : "POST");
                    foreach (var selector in action.Selectors)
                    {
                        selector.AttributeRouteModel = new AttributeRouteModel(new RouteAttribute($"api/{module}/{name}/{actionName}"));
                        if (!selector.ActionConstraints.OfType<HttpMethodActionConstraint>().Any())
                            selector.ActionConstraints.Add(new HttpMethodActionConstraint(verbs));
                    }
                    if (!verbs.Contains("POST")) continue;
                    foreach (var parameter in action.Parameters.Where(p => p.BindingInfo?.BindingSource == null && p.ParameterType.IsClass && p.ParameterType != typeof(string)))
                        parameter.BindingInfo = BindingInfo.GetBindingInfo([new FromBodyAttribute()]);
                }
            }
        }

        private static string Kebab(string name) => Regex.Replace(name, "(?<!^)([A-Z])", "-$1").ToLowerInvariant();
    }

    /// <summary>
    /// 注册扩展
    /// </summary>
    public static class DynamicApiControllerExtensions
    {
        /// <summary>
        /// 注册动态 API 控制器及友好异常过滤器
        /// </summary>
        public static IMvcBuilder AddDynamicApiControllers(this IMvcBuilder builder) => builder
            .ConfigureApplicationPartManager(m => m.FeatureProviders.Add(new DynamicApiControllerFeatureProvider()))
            .AddMvcOptions(o =>
            {
                o.Conventions.Add(new DynamicApiConvention());
                o.Filters.Add<FriendlyExceptionFilter>();
            });
    }
}
