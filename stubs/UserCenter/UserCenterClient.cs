// Stand-in for the user center (another service of the hospital system: sign-in and master data). Its clients answer
// from the JSON data file named in appsettings (UserCenter:DataFile); the current tenant is the request's TenantId,
// since no sign-in runs here.
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using System.Text.Json;

namespace Rendanix.UserCenter.Client
{
    /// <summary>
    /// 租户
    /// </summary>
    public class TenantResponse
    {
        /// <summary>
        /// 租户Id
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// 租户名称
        /// </summary>
        public string Name { get; set; }
    }

    /// <summary>
    /// 病人（简要）
    /// </summary>
    public class PatientSimpleResponse
    {
        /// <summary>
        /// 病人Id
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// 病人姓名
        /// </summary>
        public string Name { get; set; }
    }

    /// <summary>
    /// 机构选项
    /// </summary>
    public class OrganizationOptionResponse
    {
        /// <summary>
        /// 机构Id
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// 租户Id
        /// </summary>
        public long TenantId { get; set; }

        /// <summary>
        /// 机构名称
        /// </summary>
        public string Name { get; set; }
    }

    /// <summary>
    /// 租户客户端
    /// </summary>
    public interface ITenantClient
    {
        /// <summary>
        /// 获取租户
        /// </summary>
        Task<TenantResponse> GetAsync(long tenantId, CancellationToken cancellationToken = default);
    }

    /// <summary>
    /// 病人客户端
    /// </summary>
    public interface IPatientClient
    {
        /// <summary>
        /// 获取姓名含 keyword 的病人，size 大于 0 时最多取 size 条
        /// </summary>
        Task<List<PatientSimpleResponse>> GetSimplesAsync(string keyword = "", int size = 0, CancellationToken cancellationToken = default);
    }

    /// <summary>
    /// 机构客户端
    /// </summary>
    public interface IOrganizationClient
    {
        /// <summary>
        /// 获取租户的机构，size 大于 0 时最多取 size 条
        /// </summary>
        Task<List<OrganizationOptionResponse>> GetOptionsAsync(long tenantId, int size = 0, CancellationToken cancellationToken = default);
    }

    /// <summary>
    /// 当前用户
    /// </summary>
    public interface IUserManager
    {
        /// <summary>
        /// 当前租户Id
        /// </summary>
        long TenantId { get; }
    }

    /// <summary>
    /// 用户中心客户端：数据来自 JSON 数据文件
    /// </summary>
    public class UserCenterClient : ITenantClient, IPatientClient, IOrganizationClient
    {
        private readonly UserCenterData _data;

        /// <summary>
        /// 构造函数
        /// </summary>
        public UserCenterClient(IConfiguration configuration)
        {
            var path = Path.Combine(AppContext.BaseDirectory, configuration["UserCenter:DataFile"]);
            _data = JsonSerializer.Deserialize<UserCenterData>(File.ReadAllText(path), new JsonSerializerOptions(JsonSerializerDefaults.Web));
        }

        /// <inheritdoc />
        public Task<TenantResponse> GetAsync(long tenantId, CancellationToken cancellationToken = default) =>
            Task.FromResult(_data.Tenants.FirstOrDefault(t => t.Id == tenantId));

        /// <inheritdoc />
        public Task<List<PatientSimpleResponse>> GetSimplesAsync(string keyword = "", int size = 0, CancellationToken cancellationToken = default) =>
            Task.FromResult(Limit(_data.Patients.Where(p => string.IsNullOrEmpty(keyword) || p.Name.Contains(keyword)), size));

        /// <inheritdoc />
        public Task<List<OrganizationOptionResponse>> GetOptionsAsync(long tenantId, int size = 0, CancellationToken cancellationToken = default) =>
            Task.FromResult(Limit(_data.Organizations.Where(o => o.TenantId == tenantId), size));

        private static List<T> Limit<T>(IEnumerable<T> items, int size) => (size > 0 ? items.Take(size) : items).ToList();

        private class UserCenterData
        {
            public List<TenantResponse> Tenants { get; set; } = [];

            public List<PatientSimpleResponse> Patients { get; set; } = [];

            public List<OrganizationOptionResponse> Organizations { get; set; } = [];
        }
    }

    /// <summary>
    /// 当前用户：租户取自请求的 TenantId（声明、查询字符串或请求头）
    /// </summary>
    public class UserManager(IHttpContextAccessor accessor) : IUserManager
    {
        /// <inheritdoc />
        public long TenantId => accessor.HttpContext?.GetValue<long>("TenantId") ?? 0;
    }
}
