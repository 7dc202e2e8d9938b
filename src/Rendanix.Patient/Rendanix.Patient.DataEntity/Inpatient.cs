/*
 * Defines the persisted record of one inpatient stay, with patient, bed, diagnosis, admission and
 * discharge details, care level, condition and audit fields. The attributes serve two consumers.
 * SqlSugar reads the table, column, length, default and index metadata to build and map the table.
 * Data annotations give keys, length limits and display names. Fields marked IsOnlyIgnoreUpdate
 * (TenantId and the creation fields) are written on insert and skipped by updates. CreateUser and
 * ModifyUser are loaded through SqlSugar navigation from CreateBy and ModifyBy and are left out of
 * both JSON serializers. The non-nullable time columns default to 1753-01-01 00:00:00 in the
 * database.
 */
using Rendanix.Model;
using Newtonsoft.Json;
using SqlSugar;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Text.Json.Serialization;

namespace Rendanix.Patient.DataEntity;

/// <summary>
/// SqlSugar replaces "{table}" in each index name with the table name. The indexes support patient
/// lookups by creation time, and tenant-scoped lookups by admitting organization, admission time,
/// organization, discharging organization and discharge time. The final true marks the TenantId,
/// OrgId, PatientId, InHospatilTime index as unique. For example, a second row with the same
/// tenant, organization, patient and admission time is rejected by the database.
/// </summary>
[Serializable]
[SugarTable("Inpatient", "病人住院信息表")]
[Table("Inpatient")]
[SysTable]
[SugarIndex("index_{table}_pi", nameof(PatientId), OrderByType.Asc, nameof(CreateTime), OrderByType.Asc)]
[SugarIndex("index_{table}_tio", nameof(TenantId), OrderByType.Asc, nameof(InOrgId), OrderByType.Asc, nameof(InOrgTime), OrderByType.Asc)]
[SugarIndex("index_{table}_tit", nameof(TenantId), OrderByType.Asc, nameof(InHospatilTime), OrderByType.Asc)]
[SugarIndex("index_{table}_to", nameof(TenantId), OrderByType.Asc, nameof(OrgId), OrderByType.Asc, nameof(CreateTime), OrderByType.Asc)]
[SugarIndex("index_{table}_too", nameof(TenantId), OrderByType.Asc, nameof(OutOrgId), OrderByType.Asc, nameof(OutOrgTime), OrderByType.Asc)]
[SugarIndex("index_{table}_tot", nameof(TenantId), OrderByType.Asc, nameof(OutHospatilTime), OrderByType.Asc)]
[SugarIndex("index_{table}_tpit", nameof(TenantId), OrderByType.Asc, nameof(OrgId), OrderByType.Asc, nameof(PatientId), OrderByType.Asc, nameof(InHospatilTime), OrderByType.Asc, true)]
[Description("病人住院信息数据模型实体类")]
[DisplayName("病人住院信息数据模型实体类")]
public class Inpatient : IDataEntity
{
    /// <summary>
    /// 主键Id
    /// </summary>
    [Key]
    [Required]
    [Display(Name = "主键Id"), DisplayName("主键Id")]
    [SugarColumn(ColumnDescription = "主键Id", IsPrimaryKey = true)]
    public virtual long Id { get; set; }

    /// <summary>
    /// 租户Id
    /// </summary>
    [Display(Name = "租户Id"), DisplayName("租户Id")]
    [SugarColumn(ColumnDescription = "租户Id", DefaultValue = "0", IsOnlyIgnoreUpdate = true)]
    public virtual long TenantId { get; set; }

    /// <summary>
    /// 病人唯一标识
    /// </summary>
    [Display(Name = "病人唯一标识"), DisplayName("病人唯一标识")]
    [SugarColumn(ColumnDescription = "病人唯一标识", DefaultValue = "0")]
    public virtual long PatientId { get; set; }

    /// <summary>
    /// 机构数据唯一标识
    /// </summary>
    [Display(Name = "机构数据唯一标识"), DisplayName("机构数据唯一标识")]
    [SugarColumn(ColumnDescription = "机构数据唯一标识", DefaultValue = "0")]
    public virtual long OrgId { get; set; }

    /// <summary>
    /// 床位唯一标识
    /// </summary>
    [Display(Name = "床位唯一标识"), DisplayName("床位唯一标识")]
    [SugarColumn(ColumnDescription = "床位唯一标识", DefaultValue = "0")]
    public virtual long BedId { get; set; }

    /// <summary>
    /// 床位名称
    /// </summary>
    [Display(Name = "床位名称"), DisplayName("床位名称")]
    [SugarColumn(ColumnDescription = "床位名称", DefaultValue = "", Length = 64)]
    [MaxLength(64)]
    public virtual string BedName { get; set; }

    /// <summary>
    /// 病人年龄（1岁、3天、1岁2月）
    /// </summary>
    [Display(Name = "病人年龄"), DisplayName("病人年龄")]
    [SugarColumn(ColumnDescription = "病人年龄（1岁、3天、1岁2月、32）", DefaultValue = "", Length = 16)]
    [MaxLength(16)]
    public virtual string Age { get; set; }

    /// <summary>
    /// 诊断结果
    /// </summary>
    [Display(Name = "诊断结果"), DisplayName("诊断结果")]
    [SugarColumn(ColumnDescription = "诊断结果", DefaultValue = "", Length = 1024)]
    [MaxLength(1024)]
    public virtual string Diagenose { get; set; }

    /// <summary>
    /// 诊断结果编码
    /// </summary>
    [Display(Name = "诊断结果编码"), DisplayName("诊断结果编码")]
    [SugarColumn(ColumnDescription = "诊断结果编码", DefaultValue = "", Length = 512)]
    [MaxLength(512)]
    public virtual string DiagenoseCode { get; set; }

    /// <summary>
    /// 入院机构ID，机构数据唯一标识
    /// </summary>
    [Display(Name = "入院机构ID，机构数据唯一标识"), DisplayName("入院机构ID，机构数据唯一标识")]
    [SugarColumn(ColumnDescription = "入院机构ID，机构数据唯一标识", DefaultValue = "0")]
    public virtual long InOrgId { get; set; }

    /// <summary>
    /// 入院机构名称
    /// </summary>
    [Display(Name = "入院机构名称"), DisplayName("入院机构名称")]
    [SugarColumn(ColumnDescription = "入院机构名称", DefaultValue = "", Length = 64)]
    [MaxLength(64)]
    public virtual string InOrgName { get; set; }

    /// <summary>
    /// 办理入院时间
    /// </summary>
    [Display(Name = "办理入院时间"), DisplayName("办理入院时间")]
    [SugarColumn(ColumnDescription = "办理入院时间（大厅入院时间）", DefaultValue = "1753-01-01 00:00:00")]
    public virtual DateTime InHospatilTime { get; set; }

    /// <summary>
    /// 入科时间
    /// </summary>
    [Display(Name = "入科时间"), DisplayName("入科时间")]
    [SugarColumn(ColumnDescription = "入科时间", DefaultValue = "1753-01-01 00:00:00")]
    public virtual DateTime InOrgTime { get; set; }

    /// <summary>
    /// 入院类别
    /// </summary>
    [Display(Name = "入院类别"), DisplayName("入院类别")]
    [SugarColumn(ColumnDescription = "入院类别（His有值，一定提供，比如：急诊入院、门诊入院 等）", DefaultValue = "", Length = 64)]
    [MaxLength(64)]
    public virtual string InType { get; set; }

    /// <summary>
    /// 办理入院操作员ID，操作员数据唯一标识
    /// </summary>
    [Display(Name = "办理入院操作员ID，操作员数据唯一标识"), DisplayName("办理入院操作员ID，操作员数据唯一标识")]
    [SugarColumn(ColumnDescription = "办理入院操作员ID，操作员数据唯一标识", DefaultValue = "0")]
    public virtual long InUserId { get; set; }

    /// <summary>
    /// 办理入院操作员名称
    /// </summary>
    [Display(Name = "办理入院操作员名称"), DisplayName("办理入院操作员名称")]
    [SugarColumn(ColumnDescription = "办理入院操作员名称", DefaultValue = "", Length = 64)]
    [MaxLength(64)]
    public virtual string InUserName { get; set; }

    /// <summary>
    /// 腕带二维码号码
    /// </summary>
    [Display(Name = "腕带二维码号码"), DisplayName("腕带二维码号码")]
    [SugarColumn(ColumnDescription = "腕带二维码号码", DefaultValue = "", Length = 64)]
    [MaxLength(64)]
    public virtual string WristbandNo { get; set; }

    /// <summary>
    /// 住院号
    /// </summary>
    [Display(Name = "住院号"), DisplayName("住院号")]
    [SugarColumn(ColumnDescription = "住院号", DefaultValue = "", Length = 64)]
    [MaxLength(64)]
    public virtual string AD { get; set; }

    /// <summary>
    /// 住院次数
    /// </summary>
    [Display(Name = "住院次数"), DisplayName("住院次数")]
    [SugarColumn(ColumnDescription = "住院次数", DefaultValue = "1")]
    public virtual int ADNumber { get; set; }

    /// <summary>
    /// 责任护士ID，操作员数据唯一标识
    /// </summary>
    [Display(Name = "责任护士ID，操作员数据唯一标识"), DisplayName("责任护士ID，操作员数据唯一标识")]
    [SugarColumn(ColumnDescription = "责任护士ID，操作员数据唯一标识", DefaultValue = "0")]
    public virtual long DutyNurseId { get; set; }

    /// <summary>
    /// 责任护士名称
    /// </summary>
    [Display(Name = "责任护士名称"), DisplayName("责任护士名称")]
    [SugarColumn(ColumnDescription = "责任护士名称", DefaultValue = "", Length = 64)]
    [MaxLength(64)]
    public virtual string DutyNurseName { get; set; }

    /// <summary>
    /// 责任医生ID，操作员数据唯一标识
    /// </summary>
    [Display(Name = "责任医生ID，操作员数据唯一标识"), DisplayName("责任医生ID，操作员数据唯一标识")]
    [SugarColumn(ColumnDescription = "责任医生ID，操作员数据唯一标识", DefaultValue = "0")]
    public virtual long DutyDoctorId { get; set; }

    /// <summary>
    /// 责任医生名称
    /// </summary>
    [Display(Name = "责任医生名称"), DisplayName("责任医生名称")]
    [SugarColumn(ColumnDescription = "责任医生名称", DefaultValue = "", Length = 64)]
    [MaxLength(64)]
    public virtual string DutyDoctorName { get; set; }

    /// <summary>
    /// 病人职业
    /// </summary>
    [Display(Name = "病人职业"), DisplayName("病人职业")]
    [SugarColumn(ColumnDescription = "病人职业", DefaultValue = "", Length = 128)]
    [MaxLength(128)]
    public virtual string Job { get; set; }

    /// <summary>
    /// 病人联系电话
    /// </summary>
    [Display(Name = "病人联系电话"), DisplayName("病人联系电话")]
    [SugarColumn(ColumnDescription = "病人联系电话", DefaultValue = "", Length = 32)]
    [MaxLength(32)]
    public virtual string LinkPhone { get; set; }

    /// <summary>
    /// 病人联系地址
    /// </summary>
    [Display(Name = "病人联系地址"), DisplayName("病人联系地址")]
    [SugarColumn(ColumnDescription = "病人联系地址", DefaultValue = "", Length = 256)]
    [MaxLength(256)]
    public virtual string Address { get; set; }

    /// <summary>
    /// 紧急联系电话
    /// </summary>
    [Display(Name = "紧急联系电话"), DisplayName("紧急联系电话")]
    [SugarColumn(ColumnDescription = "紧急联系电话", DefaultValue = "", Length = 32)]
    [MaxLength(32)]
    public virtual string UrgencyPhone { get; set; }

    /// <summary>
    /// 护理级别（0：无；1：一级护理；2：二级护理；3：三级护理；4：特级护理）
    /// </summary>
    [Display(Name = "护理级别"), DisplayName("护理级别")]
    [SugarColumn(ColumnDescription = "护理级别（0：无；1：一级护理；2：二级护理；3：三级护理；4：特级护理）", DefaultValue = "0")]
    public virtual NurseLevel NurseLevel { get; set; }

    /// <summary>
    /// 护理级别中文（一级护理/Ⅰ级护理；二级护理/Ⅱ级护理）
    /// </summary>
    [Display(Name = "护理级别中文"), DisplayName("护理级别中文")]
    [SugarColumn(ColumnDescription = "护理级别中文（一级护理/Ⅰ级护理；二级护理/Ⅱ级护理）", DefaultValue = "", Length = 16)]
    [MaxLength(16)]
    public virtual string NurseLevelValue { get; set; }

    /// <summary>
    /// 病情状态（0：无；1：病危；2：病重）
    /// </summary>
    [Display(Name = "病情状态"), DisplayName("病情状态")]
    [SugarColumn(ColumnDescription = "病情状态（0：无；1：病危；2：病重）", DefaultValue = "0")]
    public virtual PathosisStatus PathosisStatus { get; set; }

    /// <summary>
    /// 病人类别（0：无；1：一般贫困户；2：建卡立档贫困户）
    /// </summary>
    [Display(Name = "病人类别"), DisplayName("病人类别")]
    [SugarColumn(ColumnDescription = "病人类别（0：无；1：一般贫困户；2：建卡立档贫困户）", DefaultValue = "0")]
    public virtual PatientType PatientType { get; set; }

    /// <summary>
    /// 出院机构ID，机构数据唯一标识
    /// </summary>
    [Display(Name = "出院机构ID，机构数据唯一标识"), DisplayName("出院机构ID，机构数据唯一标识")]
    [SugarColumn(ColumnDescription = "出院机构ID，机构数据唯一标识", DefaultValue = "0")]
    public virtual long OutOrgId { get; set; }

    /// <summary>
    /// 出院机构名称
    /// </summary>
    [Display(Name = "出院机构名称"), DisplayName("出院机构名称")]
    [SugarColumn(ColumnDescription = "出院机构名称", DefaultValue = "", Length = 64)]
    [MaxLength(64)]
    public virtual string OutOrgName { get; set; }

    /// <summary>
    /// 办理出院操作员ID，操作员数据唯一标识
    /// </summary>
    [Display(Name = "办理出院操作员ID，操作员数据唯一标识"), DisplayName("办理出院操作员ID，操作员数据唯一标识")]
    [SugarColumn(ColumnDescription = "办理出院操作员ID，操作员数据唯一标识", DefaultValue = "0")]
    public virtual long OutUserId { get; set; }

    /// <summary>
    /// 办理出院操作员名称，操作员数据唯一标识
    /// </summary>
    [Display(Name = "办理出院操作员名称，操作员数据唯一标识"), DisplayName("办理出院操作员名称，操作员数据唯一标识")]
    [SugarColumn(ColumnDescription = "办理出院操作员名称，操作员数据唯一标识", DefaultValue = "", Length = 64)]
    [MaxLength(64)]
    public virtual string OutUserName { get; set; }

    /// <summary>
    /// 出科时间
    /// </summary>
    [Display(Name = "出科时间"), DisplayName("出科时间")]
    [SugarColumn(ColumnDescription = "出科时间", DefaultValue = "1753-01-01 00:00:00")]
    public virtual DateTime OutOrgTime { get; set; }

    /// <summary>
    /// 出院时间（办理出院结算时间）
    /// </summary>
    [Display(Name = "出院时间"), DisplayName("出院时间")]
    [SugarColumn(ColumnDescription = "出院时间（办理出院结算时间）", DefaultValue = "1753-01-01 00:00:00")]
    public virtual DateTime OutHospatilTime { get; set; }

    /// <summary>
    /// 死亡时间
    /// </summary>
    [Display(Name = "死亡时间"), DisplayName("死亡时间")]
    [SugarColumn(ColumnDescription = "死亡时间", DefaultValue = "1753-01-01 00:00:00")]
    public virtual DateTime DieTime { get; set; }

    /// <summary>
    /// 检索码
    /// </summary>
    [Display(Name = "检索码"), DisplayName("检索码")]
    [SugarColumn(ColumnDescription = "检索码", DefaultValue = "", Length = 16)]
    [MaxLength(16)]
    public virtual string RetrievalCode { get; set; }

    /// <summary>
    /// 备注
    /// </summary>
    [Display(Name = "备注"), DisplayName("备注")]
    [SugarColumn(ColumnDescription = "备注", DefaultValue = "", Length = 1024)]
    [MaxLength(1024)]
    public virtual string Remark { get; set; }

    /// <summary>
    /// 创建者姓名
    /// </summary>
    [Display(Name = "创建者姓名"), DisplayName("创建者姓名")]
    [SugarColumn(ColumnDescription = "创建者姓名", DefaultValue = "", Length = 64, IsOnlyIgnoreUpdate = true)]
    [MaxLength(64)]
    public virtual string CreateUserName { get; set; }

    /// <summary>
    /// 创建时间
    /// </summary>
    [Display(Name = "创建时间"), DisplayName("创建时间")]
    [SugarColumn(ColumnDescription = "创建时间", IsOnlyIgnoreUpdate = true)]
    public virtual DateTime? CreateTime { get; set; }

    /// <summary>
    /// 创建者Id
    /// </summary>
    [Display(Name = "创建者Id"), DisplayName("创建者Id")]
    [SugarColumn(ColumnDescription = "创建者Id", DefaultValue = "0", IsOnlyIgnoreUpdate = true)]
    public virtual long CreateBy { get; set; }

    /// <summary>
    /// 创建者
    /// </summary>
    [Display(Name = "创建者"), DisplayName("创建者")]
    [Newtonsoft.Json.JsonIgnore]
    [System.Text.Json.Serialization.JsonIgnore]
    [SqlSugar.Navigate(NavigateType.OneToOne, nameof(CreateBy))]
    public virtual User? CreateUser { get; set; }

    /// <summary>
    /// 修改者姓名
    /// </summary>
    [Display(Name = "修改者姓名"), DisplayName("修改者姓名")]
    [SugarColumn(ColumnDescription = "修改者姓名", DefaultValue = "", Length = 64)]
    [MaxLength(64)]
    public virtual string ModifyUserName { get; set; }

    /// <summary>
    /// 修改者Id
    /// </summary>
    [Display(Name = "修改者Id"), DisplayName("修改者Id")]
    [SugarColumn(ColumnDescription = "修改者Id", DefaultValue = "0")]
    public virtual long ModifyBy { get; set; }

    /// <summary>
    /// 修改者
    /// </summary>
    [Display(Name = "修改者"), DisplayName("修改者")]
    [Newtonsoft.Json.JsonIgnore]
    [System.Text.Json.Serialization.JsonIgnore]
    [SqlSugar.Navigate(NavigateType.OneToOne, nameof(ModifyBy))]
    public virtual User? ModifyUser { get; set; }

    /// <summary>
    /// 修改时间
    /// </summary>
    [Display(Name = "修改时间"), DisplayName("修改时间")]
    [SugarColumn(ColumnDescription = "修改时间")]
    public virtual DateTime? ModifyTime { get; set; }

    /// <summary>
    /// 是否已删除
    /// </summary>
    [Display(Name = "是否已删除"), DisplayName("是否已删除")]
    [SugarColumn(ColumnDescription = "是否已删除", DefaultValue = "0")]
    public virtual bool IsDeleted { get; set; }
}
