using System.Text.Json;
using DotNetCore.CAP;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.DependencyInjection;
using Npgsql;
using Rendanix.Model.Request;
using Rendanix.Patient.DataEntity;
using Rendanix.Patient.Enums;
using Rendanix.Patient.Request;
using Xunit;
using static Rendanix.Patient.Tests.ServiceFixture;

namespace Rendanix.Patient.Tests;

[Collection("service")]
public class MessageTests(ServiceFixture service)
{
    private Task PublishAsync<T>(string name, T message) => service.Services.GetRequiredService<ICapPublisher>().PublishAsync(name, message);

    /// <summary>
    /// The body of the first message on a channel, as another service listening for a SyncResult gets it.
    /// </summary>
    private static async Task<Task<JsonElement>> ListenAsync(string channel)
    {
        var connection = new NpgsqlConnection(ConnectionString);
        await connection.OpenAsync();
        var received = new TaskCompletionSource<JsonElement>();
        connection.Notification += (_, e) => received.TrySetResult(JsonDocument.Parse(e.Payload).RootElement.GetProperty("body"));
        await new NpgsqlCommand($"LISTEN \"{channel}\"", connection).ExecuteNonQueryAsync();
        _ = Task.Run(async () =>
        {
            await using (connection)
                for (var i = 0; i < 30 && !received.Task.IsCompleted; i++) await connection.WaitAsync(TimeSpan.FromSeconds(1));
        });
        return received.Task;
    }

    private static void AssertSucceeded(JsonElement result, long id, long businessId) =>
        Assert.Equal((1, id, businessId), (result.GetProperty("SyncStatus").GetInt32(), result.GetProperty("Id").GetInt64(), result.GetProperty("BusinessId").GetInt64()));

    [Fact]
    public async Task OnlineTenantMessages_SetSyncDelete()
    {
        var tenantId = NewTenantId();
        await PublishAsync("Rendanix.Patient.OnlineTenant:Set", new SetOnlineTenantRequest { TenantId = tenantId, ConnectionId = "m1", Name = "M" });
        await EventuallyAsync(async () => (await service.RowsAsync<OnlineTenant>(x => x.TenantId == tenantId)).Count == 1);

        var channel = $"test.sync.{Guid.NewGuid():N}";
        var result = await ListenAsync(channel);
        await PublishAsync("Rendanix.Patient.OnlineTenant:Sync", new SyncRequest<SetOnlineTenantRequest> { TableName = "his", Id = 5, Data = new() { TenantId = tenantId, ConnectionId = "m2" }, ResultEventId = channel });
        AssertSucceeded(await WithinAsync(result), 5, (await service.RowsAsync<OnlineTenant>(x => x.TenantId == tenantId && x.ConnectionId == "m2")).Single().Id);

        var id = (await service.RowsAsync<OnlineTenant>(x => x.TenantId == tenantId && x.ConnectionId == "m1")).Single().Id;
        await PublishAsync("Rendanix.Patient.OnlineTenant:Delete", new KeyOnlineTenantRequest { Id = id });
        await EventuallyAsync(async () => (await service.RowsAsync<OnlineTenant>(x => x.Id == id)).Count == 0);
    }

    [Fact]
    public async Task OutpatientMessages_SetSetPatientTypeSyncDelete()
    {
        var tenantId = NewTenantId();
        var registered = DateTime.Today.AddHours(10);
        await PublishAsync("Rendanix.Patient.Outpatient:Set", new SetOutpatientRequest { TenantId = tenantId, OrgId = 11, PatientId = 101, RegistrationTime = registered });
        await EventuallyAsync(async () => (await service.RowsAsync<Outpatient>(x => x.TenantId == tenantId)).Count == 1);
        var id = (await service.RowsAsync<Outpatient>(x => x.TenantId == tenantId))[0].Id;

        await PublishAsync("Rendanix.Patient.Outpatient:SetPatientType", new SetPatientTypeRequest { Id = id, PatientType = PatientType.Poor });
        await EventuallyAsync(async () => (await service.RowsAsync<Outpatient>(x => x.Id == id))[0].PatientType == PatientType.Poor);

        var channel = $"test.sync.{Guid.NewGuid():N}";
        var result = await ListenAsync(channel);
        await PublishAsync("Rendanix.Patient.Outpatient:Sync", new SyncRequest<SetOutpatientRequest> { TableName = "his", Id = 7, Data = new() { TenantId = tenantId, OrgId = 11, PatientId = 101, RegistrationTime = registered, Diagenose = "同步" }, ResultEventId = channel });
        AssertSucceeded(await WithinAsync(result), 7, id);
        Assert.Equal("同步", (await service.RowsAsync<Outpatient>(x => x.TenantId == tenantId)).Single().Diagenose);

        await PublishAsync("Rendanix.Patient.Outpatient:Delete", new KeyOutpatientRequest { Id = id });
        await EventuallyAsync(async () => (await service.RowsAsync<Outpatient>(x => x.Id == id))[0].IsDeleted);
    }

    [Fact]
    public async Task InpatientMessages_SetPushesTheNotice_SettersSyncDelete_UndefinedPatientTypeIsRejected()
    {
        var tenantId = NewTenantId();
        var notice = new TaskCompletionSource<JsonElement>();
        await using var hub = await service.ConnectAsync($"?TenantId={tenantId}", c => c.On<JsonElement>("NoticeAsync", r => notice.TrySetResult(r)));
        await PublishAsync("Rendanix.Patient.Inpatient:Set", new SetInpatientRequest { TenantId = tenantId, OrgId = 11, PatientId = 102, InHospatilTime = DateTime.Today.AddHours(7), BedName = "3床" });
        Assert.Equal(1, (await WithinAsync(notice.Task)).GetProperty("inNumber").GetInt32());
        var id = (await service.RowsAsync<Inpatient>(x => x.TenantId == tenantId)).Single().Id;

        await PublishAsync("Rendanix.Patient.Inpatient:SetNurseLevel", new SetNurseLevelRequest { Id = id, NurseLevel = NurseLevel.Special, NurseLevelValue = "特级护理" });
        await PublishAsync("Rendanix.Patient.Inpatient:SetPathosisStatus", new SetPathosisStatusRequest { Id = id, PathosisStatus = PathosisStatus.Critical });
        await EventuallyAsync(async () => (await service.RowsAsync<Inpatient>(x => x.Id == id && x.NurseLevelValue == "特级护理" && x.PathosisStatus == PathosisStatus.Critical)).Count == 1);

        await PublishAsync("Rendanix.Patient.Inpatient:SetPatientType", new SetPatientTypeRequest { Id = id, PatientType = (PatientType)9 });
        await EventuallyAsync(async () => (long)await service.ScalarAsync($"SELECT count(*) FROM cap.received WHERE \"Name\" = 'Rendanix.Patient.Inpatient:SetPatientType' AND \"StatusName\" = 'Failed' AND \"Content\" LIKE '%{id}%'") == 1);
        Assert.Equal(PatientType.None, (await service.RowsAsync<Inpatient>(x => x.Id == id))[0].PatientType);

        var channel = $"test.sync.{Guid.NewGuid():N}";
        var result = await ListenAsync(channel);
        await PublishAsync("Rendanix.Patient.Inpatient:Sync", new SyncRequest<SetInpatientRequest> { TableName = "his", Id = 9, Data = new() { TenantId = tenantId, OrgId = 11, PatientId = 103, InHospatilTime = DateTime.Today.AddHours(8) }, ResultEventId = channel });
        AssertSucceeded(await WithinAsync(result), 9, (await service.RowsAsync<Inpatient>(x => x.TenantId == tenantId && x.PatientId == 103)).Single().Id);

        await PublishAsync("Rendanix.Patient.Inpatient:Delete", new KeyInpatientRequest { Id = id });
        await EventuallyAsync(async () => (await service.RowsAsync<Inpatient>(x => x.Id == id))[0].IsDeleted);
    }
}
