using Rendanix.Patient.DataEntity;
using Rendanix.Patient.Request;

namespace Rendanix.Patient.Response
{
    /// <summary>
    /// 在线租户
    /// </summary>
    public class OnlineTenantResponse : SetOnlineTenantRequest { }

    /// <summary>
    /// 在线租户列表项
    /// </summary>
    public class OnlineTenantItemResponse : OnlineTenantResponse { }

    /// <summary>
    /// 在线租户变化通知
    /// </summary>
    public class ChangeOnlineTenantResponse
    {
        /// <summary>
        /// 租户名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 是否上线
        /// </summary>
        public bool IsOnline { get; set; }

        /// <summary>
        /// 租户的在线连接
        /// </summary>
        public List<OnlineTenant> Tenants { get; set; }
    }
}
