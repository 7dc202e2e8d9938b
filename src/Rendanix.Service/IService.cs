/*
 * Declares a marker interface for business services and a CAP subscriber base whose ExecuteAsync
 * resolves TService in a fresh scope per call and disposes that scope once the action finishes.
 */
using DotNetCore.CAP;
using Microsoft.Extensions.DependencyInjection;

namespace Rendanix.Service
{
    /// <summary>
    /// 业务服务标记
    /// </summary>
    public interface IService { }

    /// <summary>
    /// 消息订阅基类：每条消息在新的作用域中解析并执行服务
    /// </summary>
    public abstract class BaseCapSubscribe<TService>(IServiceScopeFactory scopeFactory) : ICapSubscribe
    {
        /// <summary>
        /// 在新的作用域中执行服务
        /// </summary>
        protected async Task ExecuteAsync(Func<TService, Task> action)
        {
            using var scope = scopeFactory.CreateScope();
            await action(scope.ServiceProvider.GetRequiredService<TService>());
        }
    }
}
