using Microsoft.AspNetCore.SignalR.Client;
using Rendanix.Patient.DataEntity;
using Rendanix.Patient.Request;
using System.Text.Json;
using Rendanix.Patient.Response;
using Rendanix.Patient.Service;
using Microsoft.Extensions.DependencyInjection;
using Xunit;
using static Rendanix.Patient.Tests.ServiceFixture;

namespace Rendanix.Patient.Tests;

[Collection("service")]
public class HubTests(ServiceFixture service)
{
    [Fact]
    public async Task Start_CreatesTheTablesAndCapStorage()
    {
        Assert.Equal(5L, await service.ScalarAsync("SELECT count(*) FROM information_schema.tables WHERE table_name IN ('OnlineTenant', 'Outpatient', 'Inpatient', 'published', 'received')"));
    }

    [Fact]
    public async Task Connect_RecordsTheTenantAndTellsItsGroup_Disconnect_RemovesIt()
    {
        var online = new TaskCompletionSource<ChangeOnlineTenantResponse>();
        var first = await service.ConnectAsync("?TenantId=2", c => c.On<ChangeOnlineTenantResponse>("OnlineAsync", r => online.TrySetResult(r)));
        var message = await WithinAsync(online.Task);
        Assert.True(message.IsOnline);
        Assert.Equal("仁达中医院", message.Name);
        var row = Assert.Single(await service.RowsAsync<OnlineTenant>(x => x.ConnectionId == first.ConnectionId));
        Assert.Equal((2L, "仁达中医院", "Chrome120", "Windows10"), (row.TenantId, row.Name, row.Browser, row.Os));
        Assert.Contains(message.Tenants, t => t.ConnectionId == first.ConnectionId);

        var offline = new TaskCompletionSource<ChangeOnlineTenantResponse>();
        var second = await service.ConnectAsync("?TenantId=2", c => c.On<ChangeOnlineTenantResponse>("OnlineAsync", r => { if (!r.IsOnline) offline.TrySetResult(r); }));
        await first.DisposeAsync();
        Assert.DoesNotContain((await WithinAsync(offline.Task)).Tenants, t => t.ConnectionId == first.ConnectionId);
        Assert.Empty(await service.RowsAsync<OnlineTenant>(x => x.ConnectionId == first.ConnectionId));
        await second.DisposeAsync();
    }

    [Fact]
    public async Task Connect_WithoutTenantId_RecordsNothing()
    {
        await using var connection = await service.ConnectAsync("");
        Assert.Empty(await service.RowsAsync<OnlineTenant>(x => x.ConnectionId == connection.ConnectionId));
    }

    [Fact]
    public async Task NoticeAsync_SendsTheGroupTodaysCounts()
    {
        var tenantId = NewTenantId();
        using (var scope = service.Services.CreateScope())
            await scope.ServiceProvider.GetRequiredService<IOutpatientService>().SetAsync(new SetOutpatientRequest { TenantId = tenantId, OrgId = 11, PatientId = 101, RegistrationTime = DateTime.Now });
        var notice = new TaskCompletionSource<JsonElement>();
        await using var connection = await service.ConnectAsync($"?TenantId={tenantId}", c => c.On<JsonElement>("NoticeAsync", r => notice.TrySetResult(r)));

        await connection.InvokeAsync("NoticeAsync", tenantId);

        var message = await WithinAsync(notice.Task);
        Assert.Equal((0, 1), (message.GetProperty("inNumber").GetInt32(), message.GetProperty("outNumber").GetInt32()));
        Assert.Equal("张三", message.GetProperty("outPages").GetProperty("items")[0].GetProperty("patient").GetProperty("name").GetString());
    }
}
