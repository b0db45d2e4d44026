namespace CNISClient.CA.CAInterface.Device
{
    /// <summary>
    /// CA设备接口，由厂商的设备类库实现，按配置 CADevice.assemblyName / CADevice.fullClassName 加载
    /// </summary>
    public interface CADevice
    {
        /// <summary>
        /// 初始化设备，参数为配置 CADevice.initParam
        /// </summary>
        void Init(string initParam);

        /// <summary>
        /// 开始登录，返回登录用户
        /// </summary>
        UserInfo StartLogin();

        /// <summary>
        /// 获取印章图片（base64，可带 data URL 前缀）
        /// </summary>
        string GetUserPic(string empName, string empIdNo, string userId);

        /// <summary>
        /// 电子签名
        /// </summary>
        SignResult Signature(string data, string dataPk, string dataOwner, string dataDesc, string empName, string empIdNo, string userId);

        /// <summary>
        /// 批量电子签名
        /// </summary>
        SignResult[] Signature(string[] data, string[] dataPk, string[] dataOwner, string[] dataDesc, string empName, string empIdNo, string userId);

        /// <summary>
        /// 落款
        /// </summary>
        SignResult Timestamp(string data, string empName, string empIdNo, string userId);

        /// <summary>
        /// 批量落款
        /// </summary>
        SignResult[] Timestamp(string[] data, string empName, string empIdNo, string userId);

        /// <summary>
        /// 电子签名+落款
        /// </summary>
        SignResult SignatureAndTimestamp(string data, string dataPk, string dataOwner, string dataDesc, string empName, string empIdNo, string userId);

        /// <summary>
        /// 批量电子签名+落款
        /// </summary>
        SignResult[] SignatureAndTimestamp(string[] data, string[] dataPk, string[] dataOwner, string[] dataDesc, string empName, string empIdNo, string userId);

        /// <summary>
        /// 验证电子签名
        /// </summary>
        bool VerifySignature(string orginData, string signData, string empName, string empIdNo, string userId);

        /// <summary>
        /// 验证落款，返回签名人信息，无效时为 null
        /// </summary>
        string VerifyTimestamp(string orginData, string timestamp, string empName, string empIdNo, string userId);

        /// <summary>
        /// 关闭设备
        /// </summary>
        void Close();
    }
}
