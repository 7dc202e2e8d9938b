namespace Rendanix.Model
{
    /// <summary>
    /// 同步状态
    /// </summary>
    public enum SyncStatus
    {
        /// <summary>
        /// 失败
        /// </summary>
        Fail,

        /// <summary>
        /// 成功
        /// </summary>
        Success
    }

    /// <summary>
    /// 同步结果
    /// </summary>
    public class SyncResult
    {
        /// <summary>
        /// 表名
        /// </summary>
        public string TableName { get; set; }

        /// <summary>
        /// 来源数据Id
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// 本服务数据Id
        /// </summary>
        public long BusinessId { get; set; }

        /// <summary>
        /// 同步状态
        /// </summary>
        public SyncStatus SyncStatus { get; set; }

        /// <summary>
        /// 成功
        /// </summary>
        public static SyncResult Success(string tableName, long id, long businessId) => new() { TableName = tableName, Id = id, BusinessId = businessId, SyncStatus = SyncStatus.Success };

        /// <summary>
        /// 失败
        /// </summary>
        public static SyncResult Fail(string tableName, long id, long businessId) => new() { TableName = tableName, Id = id, BusinessId = businessId, SyncStatus = SyncStatus.Fail };
    }
}
