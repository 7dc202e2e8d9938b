using Rendanix.Model;

namespace Rendanix.Patient.Request
{
    /// <summary>
    /// 病人门诊信息分页请求
    /// </summary>
    public class PageOutpatientRequest : PageRequest
    {
        /// <summary>
        /// 挂号日期
        /// </summary>
        public DateTime RegistrationDate { get; set; }
    }

    /// <summary>
    /// 病人门诊信息列表请求
    /// </summary>
    public class ListOutpatientRequest { }

    /// <summary>
    /// 病人门诊信息主键请求
    /// </summary>
    public class KeyOutpatientRequest
    {
        /// <summary>
        /// 主键Id
        /// </summary>
        public long Id { get; set; }
    }

    /// <summary>
    /// 设置病人门诊信息请求
    /// </summary>
    public class SetOutpatientRequest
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
    }

    /// <summary>
    /// 设置病人类别请求
    /// </summary>
    public class SetPatientTypeRequest
    {
        /// <summary>
        /// 主键Id
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// 病人类别
        /// </summary>
        public PatientType PatientType { get; set; }
    }
}
