using Rendanix.Patient.Request;
using Rendanix.Patient.Response;

namespace Rendanix.Patient.Hub
{
    /// <summary>
    /// 病人动态模块客户端方法
    /// </summary>
    public interface IPatientHub
    {
        /// <summary>
        /// 租户上线、离线通知
        /// </summary>
        Task OnlineAsync(ChangeOnlineTenantResponse response, CancellationToken cancellationToken = default);

        /// <summary>
        /// 今日入院、挂号通知
        /// </summary>
        Task NoticeAsync(PatientNoticeRequest request, CancellationToken cancellationToken = default);
    }
}
