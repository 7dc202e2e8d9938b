using Rendanix.Model;
using SqlSugar;
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Rendanix.Patient.DataEntity
{
    /// <summary>
    /// 在线租户数据模型实体类
    /// </summary>
    [Serializable, SqlSugar.SugarTable("OnlineTenant", "在线租户表"), Table("OnlineTenant"), SysTable]
    [SugarIndex("index_{table}_tc", nameof(TenantId), OrderByType.Asc, nameof(ConnectionId), OrderByType.Asc, true)]
    [Description("在线租户数据模型实体类"), DisplayName("在线租户数据模型实体类")]
    public class OnlineTenant : IDataEntity, IBaseId, IName, ITenantId
    {
        #region 字段

        /// <summary>
        /// 主键Id
        /// </summary>
        [Key]
        [Required]
        [Display(Name = "主键Id")]
        [DisplayName("主键Id")]
        [SugarColumn(ColumnDescription = "主键Id", IsPrimaryKey = true)]
        public virtual long Id { get; set; }

        /// <summary>
        /// 连接Id
        /// </summary>
        [Display(Name = "连接Id")]
        [DisplayName("连接Id")]
        [SugarColumn(ColumnDescription = "连接Id", DefaultValue = "", Length = 255)]
        [MaxLength(255)]
        public virtual string ConnectionId { get; set; }

        /// <summary>
        /// 租户Id
        /// </summary>
        [Display(Name = "租户Id")]
        [DisplayName("租户Id")]
        [SugarColumn(ColumnDescription = "租户Id", DefaultValue = "0", IsOnlyIgnoreUpdate = true)]
        public virtual long TenantId { get; set; }

        /// <summary>
        /// 租户名称
        /// </summary>
        [Display(Name = "租户名称")]
        [DisplayName("租户名称")]
        [SugarColumn(ColumnDescription = "租户名称", DefaultValue = "", Length = 64)]
        [MaxLength(64)]
        public virtual string Name { get; set; }

        /// <summary>
        /// 连接时间
        /// </summary>
        [Display(Name = "连接时间")]
        [DisplayName("连接时间")]
        [SugarColumn(ColumnDescription = "连接时间", DefaultValue = "1753-01-01 00:00:00")]
        public virtual DateTime Time { get; set; }

        /// <summary>
        /// 连接IP
        /// </summary>
        [Display(Name = "连接IP")]
        [DisplayName("连接IP")]
        [SugarColumn(ColumnDescription = "连接IP", DefaultValue = "", Length = 256)]
        [MaxLength(256)]
        public virtual string Ip { get; set; }

        /// <summary>
        /// 浏览器
        /// </summary>
        [Display(Name = "浏览器")]
        [DisplayName("浏览器")]
        [SugarColumn(ColumnDescription = "浏览器", DefaultValue = "", Length = 128)]
        [MaxLength(128)]
        public virtual string Browser { get; set; }

        /// <summary>
        /// 操作系统
        /// </summary>
        [Display(Name = "操作系统")]
        [DisplayName("操作系统")]
        [SugarColumn(ColumnDescription = "操作系统", DefaultValue = "", Length = 128)]
        [MaxLength(128)]
        public virtual string Os { get; set; }

        #endregion 字段
    }
}
