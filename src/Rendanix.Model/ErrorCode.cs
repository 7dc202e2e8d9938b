using System.ComponentModel;

namespace Rendanix.Model
{
    /// <summary>
    /// 错误码
    /// </summary>
    public enum ErrorCode
    {
        /// <summary>
        /// 请求参数为空
        /// </summary>
        [Description("请求参数为空")]
        D1002,

        /// <summary>
        /// 数据已存在
        /// </summary>
        [Description("数据已存在")]
        D1009,

        /// <summary>
        /// 数据不存在
        /// </summary>
        [Description("记录不存在")]
        D1013,

        /// <summary>
        /// 请求参数未通过验证
        /// </summary>
        [Description("请求参数为空，未通过验证")]
        unvalidated,

        /// <summary>
        /// 类别值未定义
        /// </summary>
        [Description("类别值未定义")]
        y1003,

        /// <summary>
        /// 数据不存在或已删除
        /// </summary>
        [Description("数据不存在或已删除")]
        s1003,
    }
}
