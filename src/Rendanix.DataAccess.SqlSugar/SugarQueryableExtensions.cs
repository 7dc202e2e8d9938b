/*
 * Adds sorting and paging to SugarQueryable. OrderBuilder turns a property name from a PageRequest
 * into a typed OrderBy. GetPageListAsync filters, sorts and counts all matching rows, then fetches
 * one page, mapping rows either through a projection or by column name.
 */
using Rendanix.Model;
using SqlSugar;
using System.Linq.Expressions;
using System.Reflection;

namespace Rendanix.DataAccess.SqlSugar
{
    /// <summary>
    /// 查询扩展：排序与分页
    /// </summary>
    public static class SugarQueryableExtensions
    {
        /// <summary>
        /// 按请求的排序字段排序（Order 以 desc 开头为降序），未给出时按 defaultSortField 排序
        /// </summary>
        public static ISugarQueryable<T> OrderBuilder<T>(this ISugarQueryable<T> query, PageRequest request, string prefix = "", string defaultSortField = "Id", bool descSort = true)
        {
            // A null request or a blank Field falls back to defaultSortField in the descSort
            // direction.
            var byRequest = !string.IsNullOrWhiteSpace(request?.Field);
            var property = typeof(T).GetProperty(byRequest ? request.Field : defaultSortField, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
            // The name is matched case-insensitively among public instance properties, and an
            // unknown name leaves the query unsorted instead of throwing.
            if (property == null) return query;
            // For a requested field only Order counts: "desc" or "Descending" sorts descending,
            // while null or anything else sorts ascending and descSort is ignored.
            var desc = byRequest ? request.Order?.StartsWith("desc", StringComparison.OrdinalIgnoreCase) == true : descSort;
            var x = Expression.Parameter(typeof(T), "x");
            // Convert boxes value-type properties so one Func<T, object> lambda fits any property
            // type.
            return query.OrderBy(Expression.Lambda<Func<T, object>>(Expression.Convert(Expression.Property(x, property), typeof(object)), x), desc ? OrderByType.Desc : OrderByType.Asc);
        }

        /// <summary>
        /// 分页，按同名列映射到 TResult
        /// </summary>
        public static Task<IPagedList<TResult>> ToPagedListAsync<TEntity, TResult>(this ISugarQueryable<TEntity> query, PageRequest request, CancellationToken cancellationToken = default) =>
            query.GetPageListAsync<TEntity, TResult>(request, null, null, null, OrderByType.Asc, cancellationToken);

        /// <summary>
        /// 按条件、排序分页；selectExpression 为 null 时按同名列映射到 TResult
        /// </summary>
        public static async Task<IPagedList<TResult>> GetPageListAsync<TEntity, TResult>(this ISugarQueryable<TEntity> query, PageRequest request, Expression<Func<TEntity, bool>> whereExpression,
            Expression<Func<TEntity, TResult>> selectExpression, Expression<Func<TEntity, object>> orderByExpression, OrderByType orderByType, CancellationToken cancellationToken = default)
        {
            query = query.WhereIF(whereExpression != null, whereExpression);
            if (orderByExpression != null) query = query.OrderBy(orderByExpression, orderByType);
            // Total counts every matching row before Skip and Take are applied.
            var total = await query.CountAsync(cancellationToken);
            // Page is 1-based: Page 3 with Size 20 skips 40 rows and takes 20.
            var page = query.Skip((request.Page - 1) * request.Size).Take(request.Size);
            // With no projection, rows map by column name onto TResult, which is the path
            // ToPagedListAsync always takes.
            var items = await (selectExpression == null ? page.Select<TResult>() : page.Select(selectExpression)).ToListAsync(cancellationToken);
            return new PagedList<TResult> { Page = request.Page, Size = request.Size, Total = total, Items = items };
        }
    }
}
