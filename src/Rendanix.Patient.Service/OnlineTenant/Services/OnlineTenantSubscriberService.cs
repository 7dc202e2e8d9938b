/*
 * Receives CAP messages on the "Rendanix.Patient.OnlineTenant:" topics and forwards each payload
 * to the matching IOnlineTenantService method. Like the other subscribers, it holds no state and
 * passes the scope factory to BaseCapSubscribe. Each handler sends one delegate through
 * ExecuteAsync, so the service call and the handler's completion share a single task.
 */
using Rendanix.Model.Request;
using Rendanix.Patient.Request;
using Rendanix.Service;
using DotNetCore.CAP;
using Furion.EventBus;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using System.ComponentModel;

namespace Rendanix.Patient.Service
{
    /// <summary>
    /// 在线租户服务
    /// </summary>
    [Description("在线租户订阅服务类")]
    [DisplayName("在线租户订阅服务类")]
    public class OnlineTenantSubscriberService : BaseCapSubscribe<IOnlineTenantService>, IOnlineTenantSubscriberService
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="scopeFactory"></param>
        public OnlineTenantSubscriberService(IServiceScopeFactory scopeFactory) : base(scopeFactory)
        {
        }

        /// <summary>
        /// 设置在线租户
        /// </summary>
        /// <param name="request"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        [Description("设置在线租户")]
        [CapSubscribe("Rendanix.Patient.OnlineTenant:Set", isPartial: false)]
        [Produces(typeof(SetOnlineTenantRequest))]
        public virtual Task SetAsync(SetOnlineTenantRequest request, CancellationToken cancellationToken = default)
        {
            // The set payload is passed through unchanged; deciding between insert and update is
            // left to the service.
            return ExecuteAsync(service => service.SetAsync(request, cancellationToken));
        }

        /// <summary>
        /// 同步在线租户
        /// </summary>
        /// <param name="request"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        [DisplayName("同步在线租户")]
        [CapSubscribe("Rendanix.Patient.OnlineTenant:Sync")]
        [Produces(typeof(SyncRequest<SetOnlineTenantRequest>))]
        public virtual Task SyncAsync(SyncRequest<SetOnlineTenantRequest> request, CancellationToken cancellationToken = default)
        {
            // The SyncRequest wrapper is passed whole, so fields such as the deletion flag and the
            // result event id reach the service unchanged.
            return ExecuteAsync(service => service.SyncAsync(request, cancellationToken));
        }

        /// <summary>
        /// 删除在线租户
        /// </summary>
        /// <param name="request"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        [Description("删除在线租户")]
        [CapSubscribe("Rendanix.Patient.OnlineTenant:Delete")]
        [Produces(typeof(KeyOnlineTenantRequest))]
        public virtual Task DeleteAsync(KeyOnlineTenantRequest request, CancellationToken cancellationToken = default)
        {
            // The handler's task reflects whatever ExecuteAsync does when the service call fails,
            // for example on an unknown key.
            return ExecuteAsync(service => service.DeleteAsync(request, cancellationToken));
        }
    }

}
