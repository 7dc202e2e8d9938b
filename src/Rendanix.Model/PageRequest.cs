namespace Rendanix.Model
{
    /// <summary>
    /// 分页请求
    /// </summary>
    public class PageRequest
    {
        /// <summary>
        /// 页码（从 1 开始）
        /// </summary>
        public int Page { get; set; } = 1;

        /// <summary>
        /// 每页条数
        /// </summary>
        public int Size { get; set; } = 10;

        /// <summary>
        /// 排序字段
        /// </summary>
        public string Field { get; set; }

        /// <summary>
        /// 排序方式（asc / desc）
        /// </summary>
        public string Order { get; set; }
    }

    /// <summary>
    /// 分页列表
    /// </summary>
    public interface IPagedList<T>
    {
        /// <summary>
        /// 页码
        /// </summary>
        int Page { get; }

        /// <summary>
        /// 每页条数
        /// </summary>
        int Size { get; }

        /// <summary>
        /// 总条数
        /// </summary>
        int Total { get; }

        /// <summary>
        /// 当前页数据
        /// </summary>
        IEnumerable<T> Items { get; }
    }

    /// <summary>
    /// 分页列表
    /// </summary>
    public class PagedList<T> : IPagedList<T>
    {
        /// <inheritdoc />
        public int Page { get; set; }

        /// <inheritdoc />
        public int Size { get; set; }

        /// <inheritdoc />
        public int Total { get; set; }

        /// <inheritdoc />
        public IEnumerable<T> Items { get; set; }
    }
}
