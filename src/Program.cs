/*
 * Configures and starts the patient web service. It registers MVC with the dynamic API
 * controllers, SignalR, caching, the EF Core context over PostgreSQL, the generic repository, the
 * user-center clients, the patient services, and CAP messaging that stores and transports through
 * the same database. Once built, it creates any missing tables and then maps the controllers and
 * the patient hub.
 */
using DotNetCore.CAP;
using Furion.DynamicApiController;
using Furion.InstantMessaging;
using Microsoft.EntityFrameworkCore;
using Rendanix.Caching;
using Rendanix.DataAccess.SqlSugar;
using Rendanix.Patient.Service;
using Rendanix.Patient.Service.Hub;
using Rendanix.UserCenter.Client;
using System.Reflection;

// 实体中的本地时间直接存入 timestamp 列
AppContext.SetSwitch("Npgsql.EnableLegacyTimestampBehavior", true);

var builder = WebApplication.CreateBuilder(args);
// The one "Patient" connection string feeds the EF Core context, CAP's PostgreSQL storage and the
// NOTIFY transport.
var connectionString = builder.Configuration.GetConnectionString("Patient");

builder.Services.AddControllers().AddDynamicApiControllers();
builder.Services.AddSignalR();
builder.Services.AddMemoryCache();
builder.Services.AddHttpContextAccessor();
// AddDbContext registers the context as scoped, so every repository resolved within one request
// shares one context and its change tracker.
builder.Services.AddDbContext<SqlSugarDbContext>(options => options.UseNpgsql(connectionString));
builder.Services.AddScoped(typeof(ISqlSugarRepository<>), typeof(SqlSugarRepository<>));
builder.Services.AddSingleton<ICacheService, CacheService>();
builder.Services.AddSingleton<UserCenterClient>();
// The three client interfaces resolve to the single UserCenterClient instance rather than each
// getting its own.
builder.Services.AddSingleton<ITenantClient>(provider => provider.GetRequiredService<UserCenterClient>());
builder.Services.AddSingleton<IPatientClient>(provider => provider.GetRequiredService<UserCenterClient>());
builder.Services.AddSingleton<IOrganizationClient>(provider => provider.GetRequiredService<UserCenterClient>());
builder.Services.AddScoped<IUserManager, UserManager>();
builder.Services.AddTransient<IOnlineTenantService, OnlineTenantService>();
builder.Services.AddTransient<IOutpatientService, OutpatientService>();
builder.Services.AddTransient<IInpatientService, InpatientService>();
builder.Services.AddTransient<IOnlineTenantSubscriberService, OnlineTenantSubscriberService>();
builder.Services.AddTransient<IOutpatientSubscriberService, OutpatientSubscriberService>();
builder.Services.AddTransient<IInpatientSubscriberService, InpatientSubscriberService>();
builder.Services.AddCap(options =>
{
    options.UsePostgreSql(connectionString);
    options.UsePgNotify(connectionString);
});

var app = builder.Build();

// The scoped context cannot come from the root provider, so a temporary scope is opened, and
// tables exist before the app serves requests.
using (var scope = app.Services.CreateScope())
{
    scope.ServiceProvider.GetRequiredService<SqlSugarDbContext>().CreateTables();
}

app.MapControllers();
// The hub path comes from PatientHub's MapHub attribute; without that attribute GetCustomAttribute
// returns null and startup throws.
app.MapHub<PatientHub>(typeof(PatientHub).GetCustomAttribute<MapHubAttribute>().Pattern);
app.Run();
