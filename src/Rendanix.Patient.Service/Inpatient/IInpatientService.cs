using Rendanix.Model.Request;
using Rendanix.Patient.Request;

namespace Rendanix.Patient.Service
{
    /// <summary>
    /// 病人住院信息服务
    /// </summary>
    public interface IInpatientService
    {
        /// <summary>
        /// 设置病人住院信息
        /// </summary>
        Task<bool> SetAsync(SetInpatientRequest request, CancellationToken cancellationToken = default);

        /// <summary>
        /// 设置病人住院信息护理级别
        /// </summary>
        Task<bool> SetNurseLevelAsync(SetNurseLevelRequest request, CancellationToken cancellationToken = default);

        /// <summary>
        /// 设置病人住院信息病情状态
        /// </summary>
        Task<bool> SetPathosisStatusAsync(SetPathosisStatusRequest request, CancellationToken cancellationToken = default);

        /// <summary>
        /// 设置病人住院信息贫困户类别
        /// </summary>
        Task<bool> SetPatientTypeAsync(SetPatientTypeRequest request, CancellationToken cancellationToken = default);

        /// <summary>
        /// 同步病人住院信息
        /// </summary>
        Task<bool> SyncAsync(SyncRequest<SetInpatientRequest> request, CancellationToken cancellationToken = default);

        /// <summary>
        /// 删除病人住院信息
        /// </summary>
        Task<bool> DeleteAsync(KeyInpatientRequest request, CancellationToken cancellationToken = default);
    }

    /// <summary>
    /// 病人住院信息订阅服务
    /// </summary>
    public interface IInpatientSubscriberService { }
}
