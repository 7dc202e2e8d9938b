/*
 * Receives CAP messages on the "Rendanix.Patient.Outpatient:" topics and passes each one to the
 * matching IOutpatientService method through ExecuteAsync in BaseCapSubscribe. It holds no state;
 * each handler only captures the payload and the token in a delegate. With OutpatientService as
 * the implementation, the Set topic upserts using the natural-key match, and the Sync topic also
 * publishes its outcome to the message's result event. The Delete topic raises an error for
 * unknown ids.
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
    /// 病人门诊信息服务
    /// </summary>
    [Description("病人门诊信息订阅服务类")]
    [DisplayName("病人门诊信息订阅服务类")]
    public class OutpatientSubscriberService : BaseCapSubscribe<IOutpatientService>, IOutpatientSubscriberService
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="scopeFactory"></param>
        public OutpatientSubscriberService(IServiceScopeFactory scopeFactory) : base(scopeFactory)
        {
        }

        /// <summary>
        /// 设置病人门诊信息
        /// </summary>
        /// <param name="request"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        [Description("设置病人门诊信息")]
        [CapSubscribe("Rendanix.Patient.Outpatient:Set", isPartial: false)]
        [Produces(typeof(SetOutpatientRequest))]
        public virtual Task SetAsync(SetOutpatientRequest request, CancellationToken cancellationToken = default)
        {
            // OutpatientService.SetAsync may replace an Id of 0 with the id of a row whose tenant,
            // organization, patient and registration time match, so a repeated message updates
            // that row instead of adding another.
            return ExecuteAsync(service => service.SetAsync(request, cancellationToken));
        }

        /// <summary>
        /// 设置病人门诊信息贫困户类别
        /// </summary>
        /// <param name="request"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        [Description("设置病人门诊信息贫困户类别")]
        [CapSubscribe("Rendanix.Patient.Outpatient:SetPatientType")]
        [Produces(typeof(SetPatientTypeRequest))]
        public virtual Task SetPatientTypeAsync(SetPatientTypeRequest request, CancellationToken cancellationToken = default)
        {
            // In OutpatientService, an undefined patient-type value throws y1003, and an unknown
            // Id is treated as success without any write.
            return ExecuteAsync(service => service.SetPatientTypeAsync(request, cancellationToken));
        }

        /// <summary>
        /// 同步病人门诊信息
        /// </summary>
        /// <param name="request"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        [DisplayName("同步病人门诊信息")]
        [CapSubscribe("Rendanix.Patient.Outpatient:Sync")]
        [Produces(typeof(SyncRequest<SetOutpatientRequest>))]
        public virtual Task SyncAsync(SyncRequest<SetOutpatientRequest> request, CancellationToken cancellationToken = default)
        {
            // The wrapper is forwarded unchanged. OutpatientService reports success only through a
            // publish to ResultEventId; failures are not published anywhere.
            return ExecuteAsync(service => service.SyncAsync(request, cancellationToken));
        }

        /// <summary>
        /// 删除病人门诊信息
        /// </summary>
        /// <param name="request"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        [Description("删除病人门诊信息")]
        [CapSubscribe("Rendanix.Patient.Outpatient:Delete")]
        [Produces(typeof(KeyOutpatientRequest))]
        public virtual Task DeleteAsync(KeyOutpatientRequest request, CancellationToken cancellationToken = default)
        {
            // OutpatientService.DeleteAsync throws s1003 when the Id matches no row, so that
            // outcome appears on the task returned through ExecuteAsync.
            return ExecuteAsync(service => service.DeleteAsync(request, cancellationToken));
        }
    }
}
