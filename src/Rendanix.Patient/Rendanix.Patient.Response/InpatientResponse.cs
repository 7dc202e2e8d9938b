using Rendanix.Patient.Request;
using Rendanix.UserCenter.Client;

namespace Rendanix.Patient.Response
{
    /// <summary>
    /// 病人住院信息列表项
    /// </summary>
    public class InpatientItemResponse : SetInpatientRequest
    {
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
