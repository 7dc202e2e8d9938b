// Stand-in for SqlSugar's mapping attributes and SqlFunc (SqlSugar is not served); the tables are mapped by EF Core.
using System.Linq.Expressions;

namespace SqlSugar
{
    /// <summary>
    /// 排序方式
    /// </summary>
    public enum OrderByType
    {
        /// <summary>
        /// 升序
        /// </summary>
        Asc,

        /// <summary>
        /// 降序
        /// </summary>
        Desc
    }

    /// <summary>
    /// 导航类型
    /// </summary>
    public enum NavigateType
    {
        /// <summary>
        /// 一对一
        /// </summary>
        OneToOne
    }

    /// <summary>
    /// 表特性
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class SugarTable(string tableName, string tableDescription) : Attribute
    {
        /// <summary>
        /// 表名
        /// </summary>
        public string TableName { get; } = tableName;

        /// <summary>
        /// 表描述
        /// </summary>
        public string TableDescription { get; } = tableDescription;
    }

    /// <summary>
    /// 索引特性：索引名（{table} 为表名），再交替给出字段名与排序，最后可给出是否唯一
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class SugarIndexAttribute(string indexName, params object[] fieldsAndOrders) : Attribute
    {
        /// <summary>
        /// 索引名
        /// </summary>
        public string IndexName { get; } = indexName;

        /// <summary>
        /// 字段
        /// </summary>
        public string[] Fields { get; } = fieldsAndOrders.OfType<string>().ToArray();

        /// <summary>
        /// 是否唯一
        /// </summary>
        public bool IsUnique { get; } = fieldsAndOrders.OfType<bool>().FirstOrDefault();
    }

    /// <summary>
    /// 列特性
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class SugarColumn : Attribute
    {
        /// <summary>
        /// 列描述
        /// </summary>
        public string ColumnDescription { get; set; }

        /// <summary>
        /// 是否主键
        /// </summary>
        public bool IsPrimaryKey { get; set; }

        /// <summary>
        /// 默认值
        /// </summary>
        public string DefaultValue { get; set; }

        /// <summary>
        /// 长度
        /// </summary>
        public int Length { get; set; }

        /// <summary>
        /// 更新时忽略该列
        /// </summary>
        public bool IsOnlyIgnoreUpdate { get; set; }
    }

    /// <summary>
    /// 导航属性特性（导航属性不映射）
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class Navigate(NavigateType navigateType, string name) : Attribute
    {
        /// <summary>
        /// 导航类型
        /// </summary>
        public NavigateType NavigateType { get; } = navigateType;

        /// <summary>
        /// 外键属性名
        /// </summary>
        public string Name { get; } = name;
    }

    /// <summary>
    /// 查询函数
    /// </summary>
    public static class SqlFunc
    {
        /// <summary>
        /// 是否同一天
        /// </summary>
        public static bool DateIsSame(DateTime date1, DateTime date2) => date1.Date == date2.Date;

        /// <summary>
        /// 把表达式中的 DateIsSame(a, b) 改写为 a.Date == b.Date，以便 EF Core 翻译
        /// </summary>
        internal static Expression<T> Rewrite<T>(Expression<T> expression) => (Expression<T>)new DateIsSameRewriter().Visit(expression);

        private class DateIsSameRewriter : ExpressionVisitor
        {
            /// <summary>
            /// Only DateIsSame calls are rewritten. This stub's DateIsSame also runs as plain C#,
            /// unlike SqlSugar, where SqlFunc methods throw when called outside a query expression.
            /// </summary>
            protected override Expression VisitMethodCall(MethodCallExpression node) =>
                node.Method.DeclaringType == typeof(SqlFunc) && node.Method.Name == nameof(DateIsSame)
                    ? Expression.Equal(Expression.Property(Visit(node.Arguments[0]), nameof(DateTime.Date)), Expression.Property(Visit(node.Arguments[1]), nameof(DateTime.Date)))
                    : base.VisitMethodCall(node);
        }
    }
}
