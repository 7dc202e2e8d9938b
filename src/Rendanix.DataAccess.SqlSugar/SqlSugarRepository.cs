/*
 * Implements a SqlSugar-style repository on top of EF Core. Queries are wrapped in SugarQueryable
 * with tracking off and, for entities implementing IDeleted, a filter that hides soft-deleted
 * rows. Insert and update stamp ModifyTime when the entity has it, insert assigns a time-based Id
 * when the Id is 0, and soft delete sets IsDeleted and then goes through the update path. The
 * context maps each SysTable-marked type of its assembly and never lets the database generate Ids,
 * so keys come from the caller or from NewId.
 */
using Microsoft.EntityFrameworkCore;
using Rendanix.Model;
using SqlSugar;
using System.Linq.Expressions;
using System.Reflection;
using System.Text.RegularExpressions;

namespace Rendanix.DataAccess.SqlSugar
{
    /// <summary>
    /// 仓储
    /// </summary>
    public interface ISqlSugarRepository<T> where T : class
    {
        /// <summary>
        /// 查询（IDeleted 实体默认不含已删除数据，ClearFilter() 后包含）
        /// </summary>
        ISugarQueryable<T> AsQueryable();

        /// <summary>
        /// 新增，Id 为 0 时生成新 Id
        /// </summary>
        Task<bool> InsertAsync(T entity, CancellationToken cancellationToken = default);

        /// <summary>
        /// 按条件删除
        /// </summary>
        Task<bool> DeleteAsync(Expression<Func<T, bool>> whereExpression, CancellationToken cancellationToken = default);

        /// <summary>
        /// 是否存在
        /// </summary>
        Task<bool> IsAnyAsync(Expression<Func<T, bool>> whereExpression, CancellationToken cancellationToken = default);

        /// <summary>
        /// 条数
        /// </summary>
        Task<int> CountAsync(Expression<Func<T, bool>> whereExpression, CancellationToken cancellationToken = default);

        /// <summary>
        /// 更新
        /// </summary>
        IUpdateable<T> AsUpdateable(T entity);

        /// <summary>
        /// 假删除：置为已删除并更新
        /// </summary>
        Task<int> FakeDeleteUserAsync(T entity, CancellationToken cancellationToken = default);
    }

    /// <summary>
    /// 基于 EF Core 的仓储
    /// </summary>
    public class SqlSugarRepository<T>(SqlSugarDbContext context) : ISqlSugarRepository<T> where T : class
    {
        /// <summary>
        /// A static field in a generic class exists once per closed type, so each entity type T has
        /// its own counter, shared by all repository instances in the process.
        /// </summary>
        private static long _lastId;

        /// <summary>
        /// Built once per T; it is null when T does not implement IDeleted, so such queries carry
        /// no filter.
        /// </summary>
        private static readonly Expression<Func<T, bool>> NotDeleted = typeof(IDeleted).IsAssignableFrom(typeof(T)) ? NotDeletedExpression() : null;

        /// <inheritdoc />
        public ISugarQueryable<T> AsQueryable() => new SugarQueryable<T>(context.Set<T>().AsNoTracking(), NotDeleted);

        /// <inheritdoc />
        public async Task<bool> InsertAsync(T entity, CancellationToken cancellationToken = default)
        {
            if (entity is IModifyTime modify) modify.ModifyTime = DateTime.Now;
            // Add starts tracking the entity as Added; Property("Id") throws if the entity type
            // has no Id property.
            var id = context.Add(entity).Property("Id");
            // Only a long Id equal to 0 gets a generated key, and any nonzero Id supplied by the
            // caller is inserted as it is.
            if (Equals(id.CurrentValue, 0L)) id.CurrentValue = NewId();
            try
            {
                return await context.SaveChangesAsync(cancellationToken) > 0;
            }
            finally
            {
                // Clearing in finally, even when SaveChanges throws, stops the request-scoped
                // context from keeping this instance, so a later update of the same key in that
                // request does not collide with a tracked copy.
                context.ChangeTracker.Clear();
            }
        }

        /// <inheritdoc />
        public async Task<bool> DeleteAsync(Expression<Func<T, bool>> whereExpression, CancellationToken cancellationToken = default) =>
            await context.Set<T>().Where(whereExpression).ExecuteDeleteAsync(cancellationToken) > 0;

        /// <inheritdoc />
        public Task<bool> IsAnyAsync(Expression<Func<T, bool>> whereExpression, CancellationToken cancellationToken = default) =>
            AsQueryable().Where(whereExpression).AnyAsync(cancellationToken);

        /// <inheritdoc />
        public Task<int> CountAsync(Expression<Func<T, bool>> whereExpression, CancellationToken cancellationToken = default) =>
            AsQueryable().Where(whereExpression).CountAsync(cancellationToken);

        /// <inheritdoc />
        public IUpdateable<T> AsUpdateable(T entity)
        {
            // ModifyTime is set on the caller's own object before the update is built, so the
            // caller sees the new time.
            if (entity is IModifyTime modify) modify.ModifyTime = DateTime.Now;
            return new Updateable<T>(context, entity);
        }

        /// <inheritdoc />
        public Task<int> FakeDeleteUserAsync(T entity, CancellationToken cancellationToken = default)
        {
            // For types without IDeleted this is just a plain update of the entity.
            if (entity is IDeleted deleted) deleted.IsDeleted = true;
            return AsUpdateable(entity).ExecuteCommandAsync(cancellationToken);
        }

        /// <summary>
        /// 新 Id：毫秒时间戳 × 1000 起递增，小于 2^53
        /// </summary>
        private static long NewId()
        {
            long last, id;
            do
            {
                last = Interlocked.Read(ref _lastId);
                // Example: at 1,700,000,000,000 ms the candidate is 1,700,000,000,000,000, and a
                // second call within the same millisecond gets last + 1, so ids keep increasing
                // even if the clock stalls or steps back.
                id = Math.Max(last + 1, DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() * 1000);
            }
            while (Interlocked.CompareExchange(ref _lastId, id, last) != last);
            return id;
        }

        private static Expression<Func<T, bool>> NotDeletedExpression()
        {
            var x = Expression.Parameter(typeof(T), "x");
            // Builds x => !x.IsDeleted by property name, because T is known to have IsDeleted only
            // through the runtime type check on NotDeleted.
            return Expression.Lambda<Func<T, bool>>(Expression.Not(Expression.Property(x, nameof(IDeleted.IsDeleted))), x);
        }
    }

    /// <summary>
    /// 数据上下文：映射所有 [SysTable] 实体，导航属性不映射
    /// </summary>
    public class SqlSugarDbContext(DbContextOptions<SqlSugarDbContext> options) : DbContext(options)
    {
        /// <inheritdoc />
        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // Only the assembly that declares this context is scanned, and each SysTable type
            // becomes an entity even without a DbSet.
            foreach (var type in typeof(SqlSugarDbContext).Assembly.GetTypes().Where(t => t.IsDefined(typeof(SysTableAttribute))))
            {
                var entity = modelBuilder.Entity(type);
                // Matches InsertAsync, which assigns keys itself.
                entity.Property("Id").ValueGeneratedNever();
                // Navigate-marked properties are ignored so that EF does not try to infer
                // relationships from them.
                foreach (var property in type.GetProperties().Where(p => p.IsDefined(typeof(Navigate))))
                    entity.Ignore(property.Name);
                // A {table} placeholder in an index name becomes the CLR type name, e.g.
                // "IX_{table}_Code" on Inpatient gives "IX_Inpatient_Code".
                foreach (var index in type.GetCustomAttributes<SugarIndexAttribute>())
                    entity.HasIndex(index.Fields).IsUnique(index.IsUnique).HasDatabaseName(index.IndexName.Replace("{table}", type.Name));
            }
        }

        /// <summary>
        /// 建表（已存在的表和索引跳过）
        /// </summary>
        public void CreateTables() =>
            Database.ExecuteSqlRaw(Regex.Replace(Database.GenerateCreateScript(), @"CREATE (UNIQUE )?(TABLE|INDEX) ", "CREATE $1$2 IF NOT EXISTS "));
    }
}
