namespace Rendanix.Model.Request
{
    /// <summary>
    /// 同步请求
    /// </summary>
    public class SyncRequest<T>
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
        /// 是否删除
        /// </summary>
        public bool IsDeleted { get; set; }

        /// <summary>
        /// 数据
        /// </summary>
        public T Data { get; set; }

        /// <summary>
        /// 同步结果事件Id（同步成功后把结果发布到该事件）
        /// </summary>
        public string ResultEventId { get; set; }
    }
}
