using Rendanix.Model;
using Newtonsoft.Json;
using SqlSugar;
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Text.Json.Serialization;

namespace Rendanix.Patient.DataEntity
{
    /// <summary>
    /// 病人门诊信息数据模型实体类
    /// </summary>
    [Serializable, SqlSugar.SugarTable("Outpatient", "病人门诊信息表"), Table("Outpatient"), SysTable]
    [SugarIndex("index_{table}_prt", nameof(PatientId), OrderByType.Asc, nameof(RegistrationTime), OrderByType.Asc, false)] //病人挂号记录索引
    [SugarIndex("index_{table}_to", nameof(TenantId), OrderByType.Asc, nameof(OrgId), OrderByType.Asc, nameof(CreateTime), OrderByType.Asc, false)] //机构（租户成员）记录索引
    [SugarIndex("index_{table}_trt", nameof(TenantId), OrderByType.Asc, nameof(RegistrationTime), OrderByType.Asc, false)] //挂号记录索引
    [SugarIndex("index_{table}_pi", nameof(PatientId), OrderByType.Asc, nameof(CreateTime), OrderByType.Asc, false)] //病人记录索引
    [SugarIndex("index_{table}_tprt", nameof(TenantId), OrderByType.Asc, nameof(OrgId), OrderByType.Asc, nameof(PatientId), OrderByType.Asc, nameof(RegistrationTime), OrderByType.Asc, true)] //机构（租户成员）病人挂号记录唯一索引
    [SugarIndex("index_{table}_pct", nameof(PatientId), OrderByType.Asc, nameof(ClinicTime), OrderByType.Asc, false)] //病人就诊记录索引
    [SugarIndex("index_{table}_tct", nameof(TenantId), OrderByType.Asc, nameof(ClinicTime), OrderByType.Asc, false)] //就诊记录索引
    [Description("病人门诊信息数据模型实体类"), DisplayName("病人门诊信息数据模型实体类")]
    public class Outpatient : IDataEntity, IFakeDeleteUser, IFakeDelete, IBaseId, IModifyTime, IDeleted, IModifyUserId, IRetrieval, IPatientType, IRemark, IOrgId, ITenantId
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
        /// 租户Id
        /// </summary>
        [Display(Name = "租户Id")]
        [DisplayName("租户Id")]
        [SugarColumn(ColumnDescription = "租户Id", DefaultValue = "0", IsOnlyIgnoreUpdate = true)]
        public virtual long TenantId { get; set; }

        /// <summary>
        /// 病人唯一标识
        /// </summary>
        [Display(Name = "病人唯一标识")]
        [DisplayName("病人唯一标识")]
        [SugarColumn(ColumnDescription = "病人唯一标识", DefaultValue = "0")]
        public virtual long PatientId { get; set; }

        /// <summary>
        /// 机构数据唯一标识
        /// </summary>
        [Display(Name = "机构数据唯一标识")]
        [DisplayName("机构数据唯一标识")]
        [SugarColumn(ColumnDescription = "机构数据唯一标识", DefaultValue = "0")]
        public virtual long OrgId { get; set; }

        /// <summary>
        /// 病人年龄
        /// </summary>
        [Display(Name = "病人年龄")]
        [DisplayName("病人年龄")]
        [SugarColumn(ColumnDescription = "病人年龄（1岁、3天、1岁2月、32）", DefaultValue = "", Length = 16)]
        [MaxLength(16)]
        public virtual string Age { get; set; }

        /// <summary>
        /// 诊断结果
        /// </summary>
        [Display(Name = "诊断结果")]
        [DisplayName("诊断结果")]
        [SugarColumn(ColumnDescription = "诊断结果", DefaultValue = "", Length = 1024)]
        [MaxLength(1024)]
        public virtual string Diagenose { get; set; }

        /// <summary>
        /// 诊断结果编码
        /// </summary>
        [Display(Name = "诊断结果编码")]
        [DisplayName("诊断结果编码")]
        [SugarColumn(ColumnDescription = "诊断结果编码", DefaultValue = "", Length = 512)]
        [MaxLength(512)]
        public virtual string DiagenoseCode { get; set; }

        /// <summary>
        /// 就诊次数
        /// </summary>
        [Display(Name = "就诊次数")]
        [DisplayName("就诊次数")]
        [SugarColumn(ColumnDescription = "就诊次数", DefaultValue = "1")]
        public virtual int OutServiceNumber { get; set; }

        /// <summary>
        /// 就诊医生ID，操作员数据唯一标识
        /// </summary>
        [Display(Name = "就诊医生ID，操作员数据唯一标识")]
        [DisplayName("就诊医生ID，操作员数据唯一标识")]
        [SugarColumn(ColumnDescription = "就诊医生ID，操作员数据唯一标识", DefaultValue = "0")]
        public virtual long DutyDoctorId { get; set; }

        /// <summary>
        /// 就诊医生名称
        /// </summary>
        [Display(Name = "就诊医生名称")]
        [DisplayName("就诊医生名称")]
        [SugarColumn(ColumnDescription = "就诊医生名称", DefaultValue = "", Length = 64)]
        [MaxLength(64)]
        public virtual string DutyDoctorName { get; set; }

        /// <summary>
        /// 挂号时间
        /// </summary>
        [Display(Name = "挂号时间")]
        [DisplayName("挂号时间")]
        [SugarColumn(ColumnDescription = "挂号时间", DefaultValue = "1753-01-01 00:00:00")]
        public virtual DateTime RegistrationTime { get; set; }

        /// <summary>
        /// 就诊时间
        /// </summary>
        [Display(Name = "就诊时间")]
        [DisplayName("就诊时间")]
        [SugarColumn(ColumnDescription = "就诊时间", DefaultValue = "1753-01-01 00:00:00")]
        public virtual DateTime ClinicTime { get; set; }

        /// <summary>
        /// 病人职业
        /// </summary>
        [Display(Name = "病人职业")]
        [DisplayName("病人职业")]
        [SugarColumn(ColumnDescription = "病人职业", DefaultValue = "", Length = 128)]
        [MaxLength(128)]
        public virtual string Job { get; set; }

        /// <summary>
        /// 病人联系电话
        /// </summary>
        [Display(Name = "病人联系电话")]
        [DisplayName("病人联系电话")]
        [SugarColumn(ColumnDescription = "病人联系电话", DefaultValue = "", Length = 32)]
        [MaxLength(32)]
        public virtual string LinkPhone { get; set; }

        /// <summary>
        /// 病人联系地址
        /// </summary>
        [Display(Name = "病人联系地址")]
        [DisplayName("病人联系地址")]
        [SugarColumn(ColumnDescription = "病人联系地址", DefaultValue = "", Length = 256)]
        [MaxLength(256)]
        public virtual string Address { get; set; }

        /// <summary>
        /// 紧急联系电话
        /// </summary>
        [Display(Name = "紧急联系电话")]
        [DisplayName("紧急联系电话")]
        [SugarColumn(ColumnDescription = "紧急联系电话", DefaultValue = "", Length = 32)]
        [MaxLength(32)]
        public virtual string UrgencyPhone { get; set; }

        /// <summary>
        /// 病人类别
        /// </summary>
        [Display(Name = "病人类别")]
        [DisplayName("病人类别")]
        [SugarColumn(ColumnDescription = "病人类别（0：无；1：一般贫困户；2：建卡立档贫困户）", DefaultValue = "0")]
        public virtual PatientType PatientType { get; set; }

        /// <summary>
        /// 检索码
        /// </summary>
        [Display(Name = "检索码")]
        [DisplayName("检索码")]
        [SugarColumn(ColumnDescription = "检索码", DefaultValue = "", Length = 16)]
        [MaxLength(16)]
        public virtual string RetrievalCode { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        [Display(Name = "备注")]
        [DisplayName("备注")]
        [SugarColumn(ColumnDescription = "备注", DefaultValue = "", Length = 1024)]
        [MaxLength(1024)]
        public virtual string Remark { get; set; }

        /// <summary>
        /// 创建者姓名
        /// </summary>
        [Display(Name = "创建者姓名")]
        [DisplayName("创建者姓名")]
        [SugarColumn(ColumnDescription = "创建者姓名", DefaultValue = "", Length = 64, IsOnlyIgnoreUpdate = true)]
        [MaxLength(64)]
        public virtual string CreateUserName { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        [Display(Name = "创建时间")]
        [DisplayName("创建时间")]
        [SugarColumn(ColumnDescription = "创建时间", IsOnlyIgnoreUpdate = true)]
        public virtual DateTime? CreateTime { get; set; }

        /// <summary>
        /// 创建者Id
        /// </summary>
        [Display(Name = "创建者Id")]
        [DisplayName("创建者Id")]
        [SugarColumn(ColumnDescription = "创建者Id", DefaultValue = "0", IsOnlyIgnoreUpdate = true)]
        public virtual long CreateBy { get; set; }

        /// <summary>
        /// 创建者
        /// </summary>
        [Display(Name = "创建者")]
        [DisplayName("创建者")]
        [System.Text.Json.Serialization.JsonIgnore]
        [Newtonsoft.Json.JsonIgnore]
        [Navigate(NavigateType.OneToOne, nameof(CreateBy))]
        public virtual User CreateUser { get; set; }

        /// <summary>
        /// 修改者姓名
        /// </summary>
        [Display(Name = "修改者姓名")]
        [DisplayName("修改者姓名")]
        [SugarColumn(ColumnDescription = "修改者姓名", DefaultValue = "", Length = 64)]
        [MaxLength(64)]
        public virtual string ModifyUserName { get; set; }

        /// <summary>
        /// 修改者Id
        /// </summary>
        [Display(Name = "修改者Id")]
        [DisplayName("修改者Id")]
        [SugarColumn(ColumnDescription = "修改者Id", DefaultValue = "0")]
        public virtual long ModifyBy { get; set; }

        /// <summary>
        /// 修改者
        /// </summary>
        [Display(Name = "修改者")]
        [DisplayName("修改者")]
        [System.Text.Json.Serialization.JsonIgnore]
        [Newtonsoft.Json.JsonIgnore]
        [Navigate(NavigateType.OneToOne, nameof(ModifyBy))]
        public virtual User ModifyUser { get; set; }

        /// <summary>
        /// 修改时间
        /// </summary>
        [Display(Name = "修改时间")]
        [DisplayName("修改时间")]
        [SugarColumn(ColumnDescription = "修改时间")]
        public virtual DateTime? ModifyTime { get; set; }

        /// <summary>
        /// 是否已删除
        /// </summary>
        [Display(Name = "是否已删除")]
        [DisplayName("是否已删除")]
        [SugarColumn(ColumnDescription = "是否已删除", DefaultValue = "0")]
        public virtual bool IsDeleted { get; set; }

        #endregion 字段
    }
}
