/*
 * Receives CAP messages on the "Rendanix.Patient.Inpatient:" topics and forwards each payload to
 * the method of the same name on IInpatientService. The subscriber holds no state of its own; its
 * constructor only passes the IServiceScopeFactory to BaseCapSubscribe. Each handler hands
 * ExecuteAsync a delegate that is given an IInpatientService instance and calls one method with
 * the message payload and the cancellation token. The handlers do not depend on one another, so
 * topics can arrive in any order.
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
    /// 病人住院信息服务
    /// </summary>
    [Description("病人住院信息订阅服务类")]
    [DisplayName("病人住院信息订阅服务类")]
    public class InpatientSubscriberService : BaseCapSubscribe<IInpatientService>, IInpatientSubscriberService
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="scopeFactory"></param>
        public InpatientSubscriberService(IServiceScopeFactory scopeFactory) : base(scopeFactory)
        {
        }

        /// <summary>
        /// 设置病人住院信息
        /// </summary>
        /// <param name="request"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        [Description("设置病人住院信息")]
        [CapSubscribe("Rendanix.Patient.Inpatient:Set", isPartial: false)]
        [Produces(typeof(SetInpatientRequest))]
        public virtual Task SetAsync(SetInpatientRequest request, CancellationToken cancellationToken = default)
        {
            // The lambda captures both the payload and the token, so the service call runs with
            // the message exactly as CAP deserialized it. The task from ExecuteAsync is returned
            // unchanged, so this handler finishes when that task does.
            return ExecuteAsync(service => service.SetAsync(request, cancellationToken));
        }

        /// <summary>
        /// 设置病人住院信息护理级别
        /// </summary>
        /// <param name="request"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        [Description("设置病人住院信息护理级别")]
        [CapSubscribe("Rendanix.Patient.Inpatient:SetNurseLevel")]
        [Produces(typeof(SetNurseLevelRequest))]
        public virtual Task SetNurseLevelAsync(SetNurseLevelRequest request, CancellationToken cancellationToken = default)
        {
            // The nurse-level change goes to its own service method and does not pass through
            // SetAsync.
            return ExecuteAsync(service => service.SetNurseLevelAsync(request, cancellationToken));
        }

        /// <summary>
        /// 设置病人住院信息病情状态
        /// </summary>
        /// <param name="request"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        [Description("设置病人住院信息病情状态")]
        [CapSubscribe("Rendanix.Patient.Inpatient:SetPathosisStatus")]
        [Produces(typeof(SetPathosisStatusRequest))]
        public virtual Task SetPathosisStatusAsync(SetPathosisStatusRequest request, CancellationToken cancellationToken = default)
        {
            // Only the illness status carried in SetPathosisStatusRequest is forwarded; the other
            // inpatient fields are not part of this message.
            return ExecuteAsync(service => service.SetPathosisStatusAsync(request, cancellationToken));
        }

        /// <summary>
        /// 设置病人住院信息贫困户类别
        /// </summary>
        /// <param name="request"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        [Description("设置病人住院信息贫困户类别")]
        [CapSubscribe("Rendanix.Patient.Inpatient:SetPatientType")]
        [Produces(typeof(SetPatientTypeRequest))]
        public virtual Task SetPatientTypeAsync(SetPatientTypeRequest request, CancellationToken cancellationToken = default)
        {
            // The patient type is forwarded as it arrives; any check on its value happens inside
            // the service method.
            return ExecuteAsync(service => service.SetPatientTypeAsync(request, cancellationToken));
        }

        /// <summary>
        /// 同步病人住院信息
        /// </summary>
        /// <param name="request"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        [DisplayName("同步病人住院信息")]
        [CapSubscribe("Rendanix.Patient.Inpatient:Sync")]
        [Produces(typeof(SyncRequest<SetInpatientRequest>))]
        public virtual Task SyncAsync(SyncRequest<SetInpatientRequest> request, CancellationToken cancellationToken = default)
        {
            // The whole SyncRequest is forwarded, including its table name, ids and any result
            // event id, so the service can build and publish its own outcome.
            return ExecuteAsync(service => service.SyncAsync(request, cancellationToken));
        }

        /// <summary>
        /// 删除病人住院信息
        /// </summary>
        /// <param name="request"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        [Description("删除病人住院信息")]
        [CapSubscribe("Rendanix.Patient.Inpatient:Delete")]
        [Produces(typeof(KeyInpatientRequest))]
        public virtual Task DeleteAsync(KeyInpatientRequest request, CancellationToken cancellationToken = default)
        {
            // KeyInpatientRequest carries only the key, so the service decides what happens when
            // no record matches it.
            return ExecuteAsync(service => service.DeleteAsync(request, cancellationToken));
        }
    }
}
