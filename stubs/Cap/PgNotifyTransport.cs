// Stand-in for a CAP transport (no CAP transport package is served): CAP messages travel as PostgreSQL NOTIFY payloads.
// Send = pg_notify(<message name>, {"headers": {...}, "body": <message JSON>}); a consumer client LISTENs on each
// subscribed topic, adds the group header and hands the message to CAP. stubs/publish.sh sends one from a shell.
using DotNetCore.CAP.Messages;
using DotNetCore.CAP.Transport;
using Microsoft.Extensions.DependencyInjection;
using Npgsql;
using System.Text;
using System.Text.Json;

namespace DotNetCore.CAP
{
    /// <summary>
    /// CAP 选项扩展
    /// </summary>
    public static class PgNotifyCapOptionsExtensions
    {
        /// <summary>
        /// 使用 PostgreSQL LISTEN/NOTIFY 作为消息传输
        /// </summary>
        public static CapOptions UsePgNotify(this CapOptions options, string connectionString)
        {
            options.RegisterExtension(new PgNotifyOptionsExtension(connectionString));
            return options;
        }
    }

    internal class PgNotifyOptionsExtension(string connectionString) : ICapOptionsExtension
    {
        public void AddServices(IServiceCollection services)
        {
            services.AddSingleton(new CapMessageQueueMakerService("PostgreSQL NOTIFY"));
            services.AddSingleton<ITransport>(new PgNotifyTransport(connectionString));
            services.AddSingleton<IConsumerClientFactory>(new PgNotifyConsumerClientFactory(connectionString));
        }
    }

    internal static class PgNotify
    {
        public static BrokerAddress Address(string connectionString) => new("PostgreSQL NOTIFY", new NpgsqlConnectionStringBuilder(connectionString).Host);

        public static string Serialize(TransportMessage message) =>
            $"{{\"headers\":{JsonSerializer.Serialize(message.Headers)},\"body\":{(message.Body.IsEmpty ? "null" : Encoding.UTF8.GetString(message.Body.Span))}}}";

        public static TransportMessage Deserialize(string payload, string groupName)
        {
            using var document = JsonDocument.Parse(payload);
            var headers = document.RootElement.GetProperty("headers").Deserialize<Dictionary<string, string>>();
            headers[Headers.Group] = groupName;
            var body = document.RootElement.GetProperty("body");
            return new TransportMessage(headers, body.ValueKind == JsonValueKind.Null ? null : Encoding.UTF8.GetBytes(body.GetRawText()));
        }
    }

    internal class PgNotifyTransport(string connectionString) : ITransport
    {
        public BrokerAddress BrokerAddress => PgNotify.Address(connectionString);

        public async Task<OperateResult> SendAsync(TransportMessage message)
        {
            try
            {
                await using var connection = new NpgsqlConnection(connectionString);
                await connection.OpenAsync();
                await using var command = new NpgsqlCommand("SELECT pg_notify(@channel, @payload)", connection);
                command.Parameters.AddWithValue("channel", message.GetName());
                command.Parameters.AddWithValue("payload", PgNotify.Serialize(message));
                await command.ExecuteNonQueryAsync();
                return OperateResult.Success;
            }
            catch (Exception exception)
            {
                return OperateResult.Failed(exception);
            }
        }
    }

    internal class PgNotifyConsumerClientFactory(string connectionString) : IConsumerClientFactory
    {
        public Task<IConsumerClient> CreateAsync(string groupName, byte groupConcurrent) =>
            Task.FromResult<IConsumerClient>(new PgNotifyConsumerClient(connectionString, groupName));
    }

    internal class PgNotifyConsumerClient(string connectionString, string groupName) : IConsumerClient
    {
        private readonly Queue<string> _received = new();
        private NpgsqlConnection _connection;

        public BrokerAddress BrokerAddress => PgNotify.Address(connectionString);

        public Func<TransportMessage, object, Task> OnMessageCallback { get; set; }

        public Action<LogMessageEventArgs> OnLogCallback { get; set; }

        public async Task SubscribeAsync(IEnumerable<string> topics)
        {
            _connection = new NpgsqlConnection(connectionString);
            await _connection.OpenAsync();
            _connection.Notification += (_, e) => _received.Enqueue(e.Payload);
            foreach (var topic in topics)
            {
                await using var command = new NpgsqlCommand($"LISTEN \"{topic.Replace("\"", "\"\"")}\"", _connection);
                await command.ExecuteNonQueryAsync();
            }
        }

        public async Task ListeningAsync(TimeSpan timeout, CancellationToken cancellationToken)
        {
            while (!cancellationToken.IsCancellationRequested)
            {
                await _connection.WaitAsync(cancellationToken);
                while (_received.TryDequeue(out var payload))
                {
                    await OnMessageCallback(PgNotify.Deserialize(payload, groupName), null);
                }
            }
        }

        /// <summary>
        /// Commit and reject do nothing here, so no delivery is acknowledged or requeued, unlike
        /// CAP's RabbitMQ transport, which acks on commit and rejects with requeue.
        /// </summary>
        public Task CommitAsync(object sender) => Task.CompletedTask;

        public Task RejectAsync(object sender) => Task.CompletedTask;

        public async ValueTask DisposeAsync()
        {
            if (_connection != null) await _connection.DisposeAsync();
        }
    }
}
