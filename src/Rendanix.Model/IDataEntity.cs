namespace Rendanix.Model
{
    /// <summary>
    /// 数据实体
    /// </summary>
    public interface IDataEntity { }

    /// <summary>
    /// 带主键Id
    /// </summary>
    public interface IBaseId { }

    /// <summary>
    /// 带名称
    /// </summary>
    public interface IName { }

    /// <summary>
    /// 带租户Id
    /// </summary>
    public interface ITenantId { }

    /// <summary>
    /// 带机构Id
    /// </summary>
    public interface IOrgId { }

    /// <summary>
    /// 带病人类别
    /// </summary>
    public interface IPatientType { }

    /// <summary>
    /// 带检索码
    /// </summary>
    public interface IRetrieval { }

    /// <summary>
    /// 带备注
    /// </summary>
    public interface IRemark { }

    /// <summary>
    /// 带修改者Id
    /// </summary>
    public interface IModifyUserId { }

    /// <summary>
    /// 假删除
    /// </summary>
    public interface IFakeDelete { }

    /// <summary>
    /// 记录删除者的假删除
    /// </summary>
    public interface IFakeDeleteUser { }

    /// <summary>
    /// 带是否已删除：查询默认不含已删除的数据
    /// </summary>
    public interface IDeleted
    {
        /// <summary>
        /// 是否已删除
        /// </summary>
        bool IsDeleted { get; set; }
    }

    /// <summary>
    /// 带修改时间：新增、更新时记录
    /// </summary>
    public interface IModifyTime
    {
        /// <summary>
        /// 修改时间
        /// </summary>
        DateTime? ModifyTime { get; set; }
    }

    /// <summary>
    /// 系统表：启动时建表
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class SysTableAttribute : Attribute { }

    /// <summary>
    /// 用户（导航属性，不映射）
    /// </summary>
    public class User { }
}
