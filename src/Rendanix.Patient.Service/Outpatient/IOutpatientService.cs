using Furion.DynamicApiController;
using Rendanix.Model.Request;
using Rendanix.Patient.Request;

namespace Rendanix.Patient.Service
{
    /// <summary>
    /// 病人门诊信息服务
    /// </summary>
    public interface IOutpatientService : IDynamicApiController
    {
        /// <summary>
        /// 设置病人门诊信息
        /// </summary>
        Task<bool> SetAsync(SetOutpatientRequest request, CancellationToken cancellationToken = default);

        /// <summary>
        /// 设置病人门诊信息贫困户类别
        /// </summary>
        Task<bool> SetPatientTypeAsync(SetPatientTypeRequest request, CancellationToken cancellationToken = default);

        /// <summary>
        /// 同步病人门诊信息
        /// </summary>
        Task<bool> SyncAsync(SyncRequest<SetOutpatientRequest> request, CancellationToken cancellationToken = default);

        /// <summary>
        /// 删除病人门诊信息
        /// </summary>
        Task<bool> DeleteAsync(KeyOutpatientRequest request, CancellationToken cancellationToken = default);
    }

    /// <summary>
    /// 病人门诊信息订阅服务
    /// </summary>
    public interface IOutpatientSubscriberService { }
}
