using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using Microsoft.AspNetCore.SignalR.Client;
using Rendanix.Patient.DataEntity;
using Rendanix.Patient.Enums;
using Xunit;
using static Rendanix.Patient.Tests.ServiceFixture;

namespace Rendanix.Patient.Tests;

[Collection("service")]
public class ApiTests(ServiceFixture service)
{
    private const string Api = "api/patient/";
    private readonly HttpClient _http = service.CreateClient();

    private Task<JsonElement> GetAsync(string url) => _http.GetFromJsonAsync<JsonElement>(Api + url);

    private async Task<JsonElement> PostAsync(string url, object body)
    {
        var response = await _http.PostAsJsonAsync(Api + url, body);
        response.EnsureSuccessStatusCode();
        return await response.Content.ReadFromJsonAsync<JsonElement>();
    }

    private static async Task AssertErrorAsync(string code, HttpResponseMessage response)
    {
        Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
        Assert.Equal(code, (await response.Content.ReadFromJsonAsync<JsonElement>()).GetProperty("code").GetString());
    }

    private static object Outpatient(long tenantId, DateTime registrationTime, string diagenose = "感冒") =>
        new { tenantId, orgId = 11, patientId = 101, registrationTime, diagenose };

    [Fact]
    public async Task Notice_CountsOnlyTodaysRegistrationsOfTheTenant()
    {
        var tenantId = NewTenantId();
        await PostAsync("outpatient/set", Outpatient(tenantId, DateTime.Today.AddHours(8)));
        await PostAsync("outpatient/set", Outpatient(tenantId, DateTime.Today.AddDays(-1)));
        await PostAsync("outpatient/set", Outpatient(tenantId + 1, DateTime.Today.AddHours(8)));

        var notice = await GetAsync($"online-tenant/notice?tenantId={tenantId}");

        Assert.Equal((0, 1), (notice.GetProperty("inNumber").GetInt32(), notice.GetProperty("outNumber").GetInt32()));
        var item = Assert.Single(notice.GetProperty("outPages").GetProperty("items").EnumerateArray());
        Assert.Equal("张三", item.GetProperty("patient").GetProperty("name").GetString());
    }

    [Fact]
    public async Task OnlineTenantApi_SetAddsThenUpdatesTheSameTenantConnection_DeleteRemovesIt()
    {
        var tenantId = NewTenantId();
        Assert.True((await PostAsync("online-tenant/set", new { tenantId, connectionId = "a", name = "A" })).GetBoolean());
        Assert.True((await PostAsync("online-tenant/set", new { tenantId, connectionId = "a", name = "B" })).GetBoolean());

        var row = Assert.Single((await GetAsync("online-tenant/list")).EnumerateArray(), t => t.GetProperty("tenantId").GetInt64() == tenantId);
        var id = row.GetProperty("id").GetInt64();
        Assert.Equal("B", row.GetProperty("name").GetString());
        Assert.Equal("B", (await GetAsync($"online-tenant/get?id={id}")).GetProperty("name").GetString());
        Assert.Contains((await GetAsync("online-tenant/page?size=1000&field=tenantId&order=desc")).GetProperty("items").EnumerateArray(), t => t.GetProperty("id").GetInt64() == id);

        Assert.True((await (await _http.DeleteAsync(Api + $"online-tenant/delete?id={id}")).Content.ReadFromJsonAsync<JsonElement>()).GetBoolean());
        Assert.Empty(await service.RowsAsync<OnlineTenant>(x => x.Id == id));
        await AssertErrorAsync("D1013", await _http.DeleteAsync(Api + $"online-tenant/delete?id={id}"));
    }

    [Fact]
    public async Task OnlineTenantApi_UpdateOntoAnotherRowsConnection_IsD1009()
    {
        var tenantId = NewTenantId();
        await PostAsync("online-tenant/set", new { tenantId, connectionId = "a" });
        await PostAsync("online-tenant/set", new { tenantId, connectionId = "b" });
        var id = (await service.RowsAsync<OnlineTenant>(x => x.TenantId == tenantId && x.ConnectionId == "a"))[0].Id;

        await AssertErrorAsync("D1009", await _http.PostAsJsonAsync(Api + "online-tenant/set", new { id, tenantId, connectionId = "b" }));
    }

    [Fact]
    public async Task OutpatientApi_SetPushesTheNotice_SetAgainUpdatesTheSameRow_PageListsTheTenantsDay()
    {
        var tenantId = NewTenantId();
        var notice = new TaskCompletionSource<JsonElement>();
        await using var hub = await service.ConnectAsync($"?TenantId={tenantId}", c => c.On<JsonElement>("NoticeAsync", r => notice.TrySetResult(r)));
        var registered = DateTime.Today.AddHours(9);

        Assert.True((await PostAsync("outpatient/set", new { tenantId, orgId = 11, patientId = 101, registrationTime = registered, age = "30" })).GetBoolean());
        Assert.Equal(1, (await WithinAsync(notice.Task)).GetProperty("outNumber").GetInt32());
        await PostAsync("outpatient/set", Outpatient(tenantId, registered, "肺炎"));
        await PostAsync("outpatient/set", Outpatient(tenantId, registered.AddDays(-1)));
        await PostAsync("outpatient/set", Outpatient(tenantId + 1, registered));

        var page = await GetAsync($"outpatient/page?TenantId={tenantId}&registrationDate={registered:yyyy-MM-dd}");
        Assert.Equal(1, page.GetProperty("total").GetInt32());
        var item = page.GetProperty("items")[0];
        Assert.Equal(("肺炎", "30", "张三"), (item.GetProperty("diagenose").GetString(), item.GetProperty("age").GetString(), item.GetProperty("patient").GetProperty("name").GetString()));
        var id = item.GetProperty("id").GetInt64();
        Assert.Equal("肺炎", (await GetAsync($"outpatient/get?id={id}")).GetProperty("diagenose").GetString());
        Assert.Contains((await GetAsync("outpatient/list")).EnumerateArray(), o => o.GetProperty("id").GetInt64() == id);
    }

    [Fact]
    public async Task OutpatientApi_SetPatientType_SetsADefinedType_RejectsAnUndefinedOne()
    {
        var tenantId = NewTenantId();
        await PostAsync("outpatient/set", Outpatient(tenantId, DateTime.Today));
        var id = (await service.RowsAsync<Outpatient>(x => x.TenantId == tenantId))[0].Id;

        Assert.True((await PostAsync("outpatient/set-patient-type", new { id, patientType = 2 })).GetBoolean());
        await AssertErrorAsync("y1003", await _http.PostAsJsonAsync(Api + "outpatient/set-patient-type", new { id, patientType = 9 }));

        Assert.Equal(PatientType.RegisteredPoor, (await service.RowsAsync<Outpatient>(x => x.Id == id))[0].PatientType);
    }

    [Fact]
    public async Task OutpatientApi_Delete_IsSoftAndHidesTheRow_MissingIsS1003()
    {
        var tenantId = NewTenantId();
        await PostAsync("outpatient/set", Outpatient(tenantId, DateTime.Today));
        var id = (await service.RowsAsync<Outpatient>(x => x.TenantId == tenantId))[0].Id;

        Assert.True((await (await _http.DeleteAsync(Api + $"outpatient/delete?id={id}")).Content.ReadFromJsonAsync<JsonElement>()).GetBoolean());

        Assert.True((await service.RowsAsync<Outpatient>(x => x.Id == id))[0].IsDeleted);
        Assert.Equal(0, (await GetAsync($"outpatient/page?TenantId={tenantId}")).GetProperty("total").GetInt32());
        Assert.DoesNotContain((await GetAsync("outpatient/list")).EnumerateArray(), o => o.GetProperty("id").GetInt64() == id);
        Assert.Equal(HttpStatusCode.NoContent, (await _http.GetAsync(Api + $"outpatient/get?id={id}")).StatusCode);
        await AssertErrorAsync("s1003", await _http.DeleteAsync(Api + $"outpatient/delete?id={id}"));
    }
}
