using Rendanix.Model;

namespace Rendanix.Patient.Request
{
    /// <summary>
    /// 在线租户分页请求
    /// </summary>
    public class PageOnlineTenantRequest : PageRequest { }

    /// <summary>
    /// 在线租户列表请求
    /// </summary>
    public class ListOnlineTenantRequest { }

    /// <summary>
    /// 在线租户主键请求
    /// </summary>
    public class KeyOnlineTenantRequest
    {
        /// <summary>
        /// 主键Id
        /// </summary>
        public long Id { get; set; }
    }

    /// <summary>
    /// 设置在线租户请求
    /// </summary>
    public class SetOnlineTenantRequest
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
}
