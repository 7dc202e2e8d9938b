using Rendanix.Model;
using Rendanix.Patient.Response;

namespace Rendanix.Patient.Request
{
    /// <summary>
    /// 病人通知信息（今日入院、挂号）
    /// </summary>
    public class PatientNoticeRequest
    {
        /// <summary>
        /// 今日入院人数
        /// </summary>
        public int InNumber { get; set; }

        /// <summary>
        /// 今日挂号人数
        /// </summary>
        public int OutNumber { get; set; }

        /// <summary>
        /// 今日入院（第一页）
        /// </summary>
        public IPagedList<InpatientItemResponse> InPages { get; set; }

        /// <summary>
        /// 今日挂号（第一页）
        /// </summary>
        public IPagedList<OutpatientItemResponse> OutPages { get; set; }
    }
}
