using Rendanix.UserCenter.Client;

namespace Rendanix.Patient.Response
{
    /// <summary>
    /// 病人住院信息列表项
    /// </summary>
    public class InpatientItemResponse
    {
        /// <summary>
        /// 主键Id
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// 租户Id
        /// </summary>
        public long TenantId { get; set; }

        /// <summary>
        /// 病人唯一标识
        /// </summary>
        public long PatientId { get; set; }

        /// <summary>
        /// 机构数据唯一标识
        /// </summary>
        public long OrgId { get; set; }

        /// <summary>
        /// 床位唯一标识
        /// </summary>
        public long BedId { get; set; }

        /// <summary>
        /// 床位名称
        /// </summary>
        public string BedName { get; set; }

        /// <summary>
        /// 病人年龄（1岁、3天、1岁2月）
        /// </summary>
        public string Age { get; set; }

        /// <summary>
        /// 诊断结果
        /// </summary>
        public string Diagenose { get; set; }

        /// <summary>
        /// 诊断结果编码
        /// </summary>
        public string DiagenoseCode { get; set; }

        /// <summary>
        /// 入院机构ID，机构数据唯一标识
        /// </summary>
        public long InOrgId { get; set; }

        /// <summary>
        /// 入院机构名称
        /// </summary>
        public string InOrgName { get; set; }

        /// <summary>
        /// 办理入院时间
        /// </summary>
        public DateTime InHospatilTime { get; set; }

        /// <summary>
        /// 入科时间
        /// </summary>
        public DateTime InOrgTime { get; set; }

        /// <summary>
        /// 入院类别
        /// </summary>
        public string InType { get; set; }

        /// <summary>
        /// 办理入院操作员ID，操作员数据唯一标识
        /// </summary>
        public long InUserId { get; set; }

        /// <summary>
        /// 办理入院操作员名称
        /// </summary>
        public string InUserName { get; set; }

        /// <summary>
        /// 腕带二维码号码
        /// </summary>
        public string WristbandNo { get; set; }

        /// <summary>
        /// 住院号
        /// </summary>
        public string AD { get; set; }

        /// <summary>
        /// 住院次数
        /// </summary>
        public int ADNumber { get; set; }

        /// <summary>
        /// 责任护士ID，操作员数据唯一标识
        /// </summary>
        public long DutyNurseId { get; set; }

        /// <summary>
        /// 责任护士名称
        /// </summary>
        public string DutyNurseName { get; set; }

        /// <summary>
        /// 责任医生ID，操作员数据唯一标识
        /// </summary>
        public long DutyDoctorId { get; set; }

        /// <summary>
        /// 责任医生名称
        /// </summary>
        public string DutyDoctorName { get; set; }

        /// <summary>
        /// 病人职业
        /// </summary>
        public string Job { get; set; }

        /// <summary>
        /// 病人联系电话
        /// </summary>
        public string LinkPhone { get; set; }

        /// <summary>
        /// 病人联系地址
        /// </summary>
        public string Address { get; set; }

        /// <summary>
        /// 紧急联系电话
        /// </summary>
        public string UrgencyPhone { get; set; }

        /// <summary>
        /// 护理级别（0：无；1：一级护理；2：二级护理；3：三级护理；4：特级护理）
        /// </summary>
        public NurseLevel NurseLevel { get; set; }

        /// <summary>
        /// 护理级别中文（一级护理/Ⅰ级护理；二级护理/Ⅱ级护理）
        /// </summary>
        public string NurseLevelValue { get; set; }

        /// <summary>
        /// 病情状态（0：无；1：病危；2：病重）
        /// </summary>
        public PathosisStatus PathosisStatus { get; set; }

        /// <summary>
        /// 病人类别（0：无；1：一般贫困户；2：建卡立档贫困户）
        /// </summary>
        public PatientType PatientType { get; set; }

        /// <summary>
        /// 出院机构ID，机构数据唯一标识
        /// </summary>
        public long OutOrgId { get; set; }

        /// <summary>
        /// 出院机构名称
        /// </summary>
        public string OutOrgName { get; set; }

        /// <summary>
        /// 办理出院操作员ID，操作员数据唯一标识
        /// </summary>
        public long OutUserId { get; set; }

        /// <summary>
        /// 办理出院操作员名称，操作员数据唯一标识
        /// </summary>
        public string OutUserName { get; set; }

        /// <summary>
        /// 出科时间
        /// </summary>
        public DateTime OutOrgTime { get; set; }

        /// <summary>
        /// 出院时间（办理出院结算时间）
        /// </summary>
        public DateTime OutHospatilTime { get; set; }

        /// <summary>
        /// 死亡时间
        /// </summary>
        public DateTime DieTime { get; set; }

        /// <summary>
        /// 检索码
        /// </summary>
        public string RetrievalCode { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 创建者姓名
        /// </summary>
        public string CreateUserName { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime? CreateTime { get; set; }

        /// <summary>
        /// 创建者Id
        /// </summary>
        public long CreateBy { get; set; }

        /// <summary>
        /// 修改者姓名
        /// </summary>
        public string ModifyUserName { get; set; }

        /// <summary>
        /// 修改者Id
        /// </summary>
        public long ModifyBy { get; set; }

        /// <summary>
        /// 修改时间
        /// </summary>
        public DateTime? ModifyTime { get; set; }

        /// <summary>
        /// 是否已删除
        /// </summary>
        public bool IsDeleted { get; set; }

        /// <summary>
        /// 病人
        /// </summary>
        public PatientSimpleResponse Patient { get; set; }

        /// <summary>
        /// 机构
        /// </summary>
        public OrganizationOptionResponse Organization { get; set; }
    }
}
