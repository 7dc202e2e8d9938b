/*
 * Tracks which hub connections belong to each tenant and pushes changes to that tenant's group. On
 * connect, a positive tenant id leads to these steps in order: store an OnlineTenant row, cache
 * it, join the group, then broadcast up to ten of the tenant's rows. On disconnect, the row found
 * by connection id is deleted, the cache entry is removed, the connection leaves the group, and
 * the remaining list is broadcast. The cache is keyed only by tenant id, so each new connection of
 * a tenant replaces the cached entry. NoticeAsync uses the same group name to push a notice.
 */
using Rendanix.Caching;
using Rendanix.DataAccess.SqlSugar;
using Rendanix.Patient.DataEntity;
using Rendanix.Patient.Enums;
using Rendanix.Patient.Hub;
using Rendanix.Patient.Response;
using Rendanix.UserCenter.Client;
using Furion.InstantMessaging;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.SignalR;
using UAParser;

namespace Rendanix.Patient.Service.Hub;

/// <summary>
/// 病人动态模块服务端集线器
/// </summary>
[MapHub("/hubs/patient")]
public class PatientHub(IOnlineTenantService service, ISqlSugarRepository<OnlineTenant> repository, ITenantClient tenantClient, ICacheService cacheService, IHubContext<PatientHub, IPatientHub> context) : Hub<IPatientHub>
{

    /// <summary>
    /// 连接事件
    /// </summary>
    /// <returns></returns>
    public override async Task OnConnectedAsync()
    {
        // The HTTP context can be absent, so each lookup is null-conditional and the tenant id
        // falls back to 0.
        var httpContext = Context.GetHttpContext();
        var userAgent = httpContext?.Request?.Headers["User-Agent"];
        var ip = httpContext?.Connection?.RemoteIpAddress?.ToString()?.Trim();
        var tenantId = httpContext?.GetValue<long>("TenantId") ?? 0;

        // Browser and Os join family and major version, for example "Chrome" and "120" give
        // "Chrome120".
        var client = string.IsNullOrWhiteSpace(userAgent) ? null : Parser.GetDefault().Parse(userAgent);

        // Connections without a positive tenant id are not stored, grouped or announced.
        if (tenantId > 0)
        {
            var cancellationToken = Context.ConnectionAborted;
            // If the lookup yields no value, the stored name is empty.
            var tenantResponse = await tenantClient.GetAsync(tenantId, cancellationToken);

            var tenant = new OnlineTenant
            {
                ConnectionId = Context.ConnectionId,
                TenantId = tenantId,
                Name = tenantResponse.HasVal() ? tenantResponse.Name : string.Empty,
                Time = DateTime.Now,
                Ip = string.IsNullOrWhiteSpace(ip) ? string.Empty : ip,
                Browser = client != null ? client.UA.Family + client.UA.Major : string.Empty,
                Os = client != null ? client.OS.Family + client.OS.Major : string.Empty,
            };
            // The row is inserted first so that the list query below includes this connection.
            await repository.InsertAsync(tenant, cancellationToken);
            cacheService.Set(KeyTenantOnline + tenant.TenantId.ToString(), tenant);

            // For tenant 42 this gives "TENANT_GROUP_ONLINE_42", which must match the name built
            // on disconnect and in NoticeAsync.
            string groupName = $"{GROUP_ONLINE}{tenant.TenantId}";
            await context.Groups.AddToGroupAsync(Context.ConnectionId, groupName, cancellationToken);

            // ClearFilter drops global query filters, and Take(10) caps the list at ten rows in no
            // set order.
            var tenantList = await repository.AsQueryable().ClearFilter().Where(u => u.TenantId == tenant.TenantId)
                                            .Take(10).Select<OnlineTenant>()
                                            .ToListAsync(cancellationToken);

            await context.Clients.Groups(groupName).OnlineAsync(new ChangeOnlineTenantResponse
            {
                Name = tenant.Name,
                IsOnline = true,
                Tenants = tenantList
            }, cancellationToken);
        }
    }

    /// <summary>
    /// 离线
    /// </summary>
    /// <param name="exception"></param>
    /// <returns></returns>
    public override async Task OnDisconnectedAsync(Exception exception)
    {
        // ConnectionAborted is already signalled while a connection closes, so it would cancel
        // this cleanup.
        var cancellationToken = CancellationToken.None;

        if (string.IsNullOrWhiteSpace(Context.ConnectionId))
        {
            return;
        }

        // Connections that stored no row, such as those with tenant id 0, find nothing and leave
        // early.
        var tenant = await repository.AsQueryable().ClearFilter().Where(u => u.ConnectionId == Context.ConnectionId)
                                    .FirstAsync(cancellationToken);
        if (tenant == null)
        {
            return;
        }
        await repository.DeleteAsync(u => u.Id == tenant.Id, cancellationToken);
        cacheService.Remove(KeyTenantOnline + tenant.TenantId.ToString());

        string groupName = $"{GROUP_ONLINE}{tenant.TenantId}";
        await context.Groups.RemoveFromGroupAsync(Context.ConnectionId, groupName, cancellationToken);

        // This query runs after the delete, so the departing connection is not in the list.
        var tenantList = await repository.AsQueryable().ClearFilter().Where(u => u.TenantId == tenant.TenantId)
                                            .Take(10).Select<OnlineTenant>()
                                            .ToListAsync(cancellationToken);

        await context.Clients.Groups(groupName).OnlineAsync(new ChangeOnlineTenantResponse
        {
            Name = tenant.Name,
            IsOnline = false,
            Tenants = tenantList
        }, cancellationToken);

        await base.OnDisconnectedAsync(exception);
    }

    /// <summary>
    /// 公告通知
    /// </summary>
    /// <returns></returns>
    public async Task NoticeAsync(long tenantId)
    {
        var cancellationToken = Context.ConnectionAborted;
        var groupName = $"{GROUP_ONLINE}{tenantId}";
        // The notice is built for the tenant id passed by the caller and sent to every connection
        // in that tenant's group.
        var request = await service.GetNoticeAsync(tenantId, cancellationToken);
        await context.Clients.Groups(groupName).NoticeAsync(request, cancellationToken);
    }

    public const string GROUP_ONLINE = "TENANT_GROUP_ONLINE_";
    /// <summary>
    /// This prefix forms the cache key, for example "sys_tenant_online:42".
    /// </summary>
    private const string KeyTenantOnline = "sys_tenant_online:";
}
