using Microsoft.Extensions.Caching.Memory;

namespace Rendanix.Caching
{
    /// <summary>
    /// 缓存服务
    /// </summary>
    public interface ICacheService
    {
        /// <summary>
        /// 设置缓存
        /// </summary>
        void Set<T>(string key, T value);

        /// <summary>
        /// 移除缓存
        /// </summary>
        void Remove(string key);
    }

    /// <summary>
    /// 内存缓存服务
    /// </summary>
    public class CacheService(IMemoryCache cache) : ICacheService
    {
        /// <inheritdoc />
        public void Set<T>(string key, T value) => cache.Set(key, value);

        /// <inheritdoc />
        public void Remove(string key) => cache.Remove(key);
    }
}
