// Stand-in for SqlSugar's ISugarQueryable<T> and IUpdateable<T> (SqlSugar is not served): the same calls, run by EF Core.
using Mapster;
using Microsoft.EntityFrameworkCore;
using System.Linq.Expressions;
using System.Reflection;

namespace SqlSugar
{
    /// <summary>
    /// 查询对象
    /// </summary>
    public interface ISugarQueryable<T>
    {
        /// <summary>
        /// 去掉全局过滤器（软删除）
        /// </summary>
        ISugarQueryable<T> ClearFilter();

        /// <summary>
        /// 条件
        /// </summary>
        ISugarQueryable<T> Where(Expression<Func<T, bool>> expression);

        /// <summary>
        /// 满足 isWhere 时加条件
        /// </summary>
        ISugarQueryable<T> WhereIF(bool isWhere, Expression<Func<T, bool>> expression);

        /// <summary>
        /// 排序
        /// </summary>
        ISugarQueryable<T> OrderBy(Expression<Func<T, object>> expression, OrderByType type = OrderByType.Asc);

        /// <summary>
        /// 降序
        /// </summary>
        ISugarQueryable<T> OrderByDescending(Expression<Func<T, object>> expression);

        /// <summary>
        /// 跳过
        /// </summary>
        ISugarQueryable<T> Skip(int count);

        /// <summary>
        /// 取前 count 条
        /// </summary>
        ISugarQueryable<T> Take(int count);

        /// <summary>
        /// 按同名列映射到 TResult
        /// </summary>
        ISugarQueryable<TResult> Select<TResult>();

        /// <summary>
        /// 投影
        /// </summary>
        ISugarQueryable<TResult> Select<TResult>(Expression<Func<T, TResult>> expression);

        /// <summary>
        /// 列表
        /// </summary>
        Task<List<T>> ToListAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// 第一条，无则为默认值
        /// </summary>
        Task<T> FirstAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// 满足条件的第一条，无则为默认值
        /// </summary>
        Task<T> FirstAsync(Expression<Func<T, bool>> expression, CancellationToken cancellationToken = default);

        /// <summary>
        /// 条数
        /// </summary>
        Task<int> CountAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// 是否存在
        /// </summary>
        Task<bool> AnyAsync(CancellationToken cancellationToken = default);
    }

    /// <summary>
    /// 基于 EF Core IQueryable 的查询对象；过滤器在其它操作之前生效
    /// </summary>
    public class SugarQueryable<T>(IQueryable<T> source, Expression<Func<T, bool>> filter = null, Func<IQueryable<T>, IQueryable<T>> build = null) : ISugarQueryable<T>
    {
        private readonly Func<IQueryable<T>, IQueryable<T>> _build = build ?? (q => q);

        private IQueryable<T> Query => _build(filter == null ? source : source.Where(filter));

        private SugarQueryable<T> Then(Func<IQueryable<T>, IQueryable<T>> next) => new(source, filter, q => next(_build(q)));

        /// <inheritdoc />
        public ISugarQueryable<T> ClearFilter() => new SugarQueryable<T>(source, null, _build);

        /// <inheritdoc />
        public ISugarQueryable<T> Where(Expression<Func<T, bool>> expression) => Then(q => q.Where(SqlFunc.Rewrite(expression)));

        /// <inheritdoc />
        public ISugarQueryable<T> WhereIF(bool isWhere, Expression<Func<T, bool>> expression) => isWhere ? Where(expression) : this;

        /// <inheritdoc />
        public ISugarQueryable<T> OrderBy(Expression<Func<T, object>> expression, OrderByType type = OrderByType.Asc) =>
            Then(q => type == OrderByType.Desc ? q.OrderByDescending(expression) : q.OrderBy(expression));

        /// <inheritdoc />
        public ISugarQueryable<T> OrderByDescending(Expression<Func<T, object>> expression) => OrderBy(expression, OrderByType.Desc);

        /// <inheritdoc />
        public ISugarQueryable<T> Skip(int count) => Then(q => q.Skip(count));

        /// <inheritdoc />
        public ISugarQueryable<T> Take(int count) => Then(q => q.Take(count));

        /// <inheritdoc />
        public ISugarQueryable<TResult> Select<TResult>() => new SugarQueryable<TResult>(Query.ProjectToType<TResult>());

        /// <inheritdoc />
        public ISugarQueryable<TResult> Select<TResult>(Expression<Func<T, TResult>> expression) => new SugarQueryable<TResult>(Query.Select(expression));

        /// <inheritdoc />
        public Task<List<T>> ToListAsync(CancellationToken cancellationToken = default) => EntityFrameworkQueryableExtensions.ToListAsync(Query, cancellationToken);

        /// <inheritdoc />
        public Task<T> FirstAsync(CancellationToken cancellationToken = default) => Query.FirstOrDefaultAsync(cancellationToken);

        /// <inheritdoc />
        public Task<T> FirstAsync(Expression<Func<T, bool>> expression, CancellationToken cancellationToken = default) => Where(expression).FirstAsync(cancellationToken);

        /// <inheritdoc />
        public Task<int> CountAsync(CancellationToken cancellationToken = default) => Query.CountAsync(cancellationToken);

        /// <inheritdoc />
        public Task<bool> AnyAsync(CancellationToken cancellationToken = default) => Query.AnyAsync(cancellationToken);
    }

    /// <summary>
    /// 更新对象
    /// </summary>
    public interface IUpdateable<T>
    {
        /// <summary>
        /// 忽略列：ignoreAllNullColumns 时值为 null 的列不更新
        /// </summary>
        IUpdateable<T> IgnoreColumns(bool ignoreAllNullColumns, bool isOffIdentity = false, bool ignoreAllDefaultValue = false);

        /// <summary>
        /// 更新前改写实体的值
        /// </summary>
        IUpdateable<T> ReSetValue(Action<T> setValue);

        /// <summary>
        /// 执行更新，返回受影响行数
        /// </summary>
        Task<int> ExecuteCommandAsync(CancellationToken cancellationToken = default);
    }

    /// <summary>
    /// 基于 EF Core 的更新对象：按主键更新，[SugarColumn(IsOnlyIgnoreUpdate = true)] 的列不变
    /// </summary>
    public class Updateable<T>(DbContext context, T entity) : IUpdateable<T> where T : class
    {
        private bool _ignoreNullColumns;

        /// <inheritdoc />
        public IUpdateable<T> IgnoreColumns(bool ignoreAllNullColumns, bool isOffIdentity = false, bool ignoreAllDefaultValue = false)
        {
            // Only ignoreAllNullColumns is kept; isOffIdentity and ignoreAllDefaultValue are
            // ignored in this stub, unlike SqlSugar, where ignoreAllDefaultValue also leaves
            // columns holding their type's default value out of the update.
            _ignoreNullColumns = ignoreAllNullColumns;
            return this;
        }

        /// <inheritdoc />
        public IUpdateable<T> ReSetValue(Action<T> setValue)
        {
            setValue(entity);
            return this;
        }

        /// <inheritdoc />
        public async Task<int> ExecuteCommandAsync(CancellationToken cancellationToken = default)
        {
            var entry = context.Attach(entity);
            foreach (var property in entry.Properties.Where(p => !p.Metadata.IsPrimaryKey()))
            {
                property.IsModified = !(_ignoreNullColumns && property.CurrentValue == null)
                    && property.Metadata.PropertyInfo?.GetCustomAttribute<SugarColumn>()?.IsOnlyIgnoreUpdate != true;
            }
            try
            {
                return await context.SaveChangesAsync(cancellationToken);
            }
            finally
            {
                // Clear detaches every entity the shared DbContext tracks, not just this one, so
                // entities other code attached to the same context are dropped too, whether the
                // save succeeds or throws.
                context.ChangeTracker.Clear();
            }
        }
    }
}
