using System.Collections;

namespace Rendanix
{
    /// <summary>
    /// 取值判断扩展
    /// </summary>
    public static class ObjectExtensions
    {
        private static readonly DateTime MinDate = new(1753, 1, 1);

        /// <summary>
        /// 对象不为 null
        /// </summary>
        public static bool HasVal(this object value) => value != null;

        /// <summary>
        /// 字符串不为空白
        /// </summary>
        public static bool HasVal(this string value) => !string.IsNullOrWhiteSpace(value);

        /// <summary>
        /// 大于 0
        /// </summary>
        public static bool HasVal(this long value) => value > 0;

        /// <summary>
        /// 晚于 1753-01-01
        /// </summary>
        public static bool HasVal(this DateTime value) => value > MinDate;

        /// <summary>
        /// 集合不为空
        /// </summary>
        public static bool HasVal(this IEnumerable value) => value != null && value.GetEnumerator().MoveNext();
    }
}
