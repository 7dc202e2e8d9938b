namespace Rendanix.Patient.Enums
{
    /// <summary>
    /// 病人类别（0：无；1：一般贫困户；2：建卡立档贫困户）
    /// </summary>
    public enum PatientType
    {
        /// <summary>
        /// 无
        /// </summary>
        None = 0,

        /// <summary>
        /// 一般贫困户
        /// </summary>
        Poor = 1,

        /// <summary>
        /// 建卡立档贫困户
        /// </summary>
        RegisteredPoor = 2
    }

    /// <summary>
    /// 护理级别（0：无；1：一级护理；2：二级护理；3：三级护理；4：特级护理）
    /// </summary>
    public enum NurseLevel
    {
        /// <summary>
        /// 无
        /// </summary>
        None = 0,

        /// <summary>
        /// 一级护理
        /// </summary>
        First = 1,

        /// <summary>
        /// 二级护理
        /// </summary>
        Second = 2,

        /// <summary>
        /// 三级护理
        /// </summary>
        Third = 3,

        /// <summary>
        /// 特级护理
        /// </summary>
        Special = 4
    }

    /// <summary>
    /// 病情状态（0：无；1：病危；2：病重）
    /// </summary>
    public enum PathosisStatus
    {
        /// <summary>
        /// 无
        /// </summary>
        None = 0,

        /// <summary>
        /// 病危
        /// </summary>
        Critical = 1,

        /// <summary>
        /// 病重
        /// </summary>
        Serious = 2
    }
}
