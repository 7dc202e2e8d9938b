using Rendanix.Patient.DataEntity;

namespace Rendanix.Patient.Response
{
    /// <summary>
    /// 在线租户
    /// </summary>
    public class OnlineTenantResponse
    {
        /// <summary>
        /// 主键Id
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// 连接Id
        /// </summary>
        public string ConnectionId { get; set; }

        /// <summary>
        /// 租户Id
        /// </summary>
        public long TenantId { get; set; }

        /// <summary>
        /// 租户名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 连接时间
        /// </summary>
        public DateTime Time { get; set; }

        /// <summary>
        /// 连接IP
        /// </summary>
        public string Ip { get; set; }

        /// <summary>
        /// 浏览器
        /// </summary>
        public string Browser { get; set; }

        /// <summary>
        /// 操作系统
        /// </summary>
        public string Os { get; set; }
    }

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
