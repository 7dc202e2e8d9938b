using Rendanix.Model.Request;
using Rendanix.Patient.Request;

namespace Rendanix.Patient.Service
{
    /// <summary>
    /// 在线租户服务
    /// </summary>
    public interface IOnlineTenantService
    {
        /// <summary>
        /// 获取通知信息
        /// </summary>
        Task<PatientNoticeRequest> GetNoticeAsync(long tenantId, CancellationToken cancellationToken = default);

        /// <summary>
        /// 设置在线租户
        /// </summary>
        Task<bool> SetAsync(SetOnlineTenantRequest request, CancellationToken cancellationToken = default);

        /// <summary>
        /// 同步在线租户
        /// </summary>
        Task<bool> SyncAsync(SyncRequest<SetOnlineTenantRequest> request, CancellationToken cancellationToken = default);

        /// <summary>
        /// 删除在线租户
        /// </summary>
        Task<bool> DeleteAsync(KeyOnlineTenantRequest request, CancellationToken cancellationToken = default);
    }

    /// <summary>
    /// 在线租户订阅服务
    /// </summary>
    public interface IOnlineTenantSubscriberService { }
}
