namespace CNISClient.CA.CAInterface.Device
{
    /// <summary>
    /// 登录用户
    /// </summary>
    public class UserInfo
    {
        /// <summary>
        /// 用户编号
        /// </summary>
        public string userId { get; set; }

        /// <summary>
        /// 姓名
        /// </summary>
        public string empName { get; set; }

        /// <summary>
        /// 身份证号
        /// </summary>
        public string empIdNo { get; set; }
    }
}
