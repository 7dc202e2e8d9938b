using Rendanix.UserCenter.Client;

namespace Rendanix.Patient.Response
{
    /// <summary>
    /// 病人门诊信息
    /// </summary>
    public class OutpatientResponse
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
        /// 病人年龄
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
        /// 就诊次数
        /// </summary>
        public int OutServiceNumber { get; set; }

        /// <summary>
        /// 就诊医生ID，操作员数据唯一标识
        /// </summary>
        public long DutyDoctorId { get; set; }

        /// <summary>
        /// 就诊医生名称
        /// </summary>
        public string DutyDoctorName { get; set; }

        /// <summary>
        /// 挂号时间
        /// </summary>
        public DateTime RegistrationTime { get; set; }

        /// <summary>
        /// 就诊时间
        /// </summary>
        public DateTime ClinicTime { get; set; }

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
        /// 病人类别
        /// </summary>
        public PatientType PatientType { get; set; }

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
    }

    /// <summary>
    /// 病人门诊信息列表项
    /// </summary>
    public class OutpatientItemResponse : OutpatientResponse
    {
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
