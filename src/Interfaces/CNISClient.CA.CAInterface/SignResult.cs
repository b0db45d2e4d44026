namespace CNISClient.CA.CAInterface.Device
{
    /// <summary>
    /// 签名结果，CA签名与手签共用
    /// </summary>
    public class SignResult
    {
        /// <summary>
        /// 签名串，验证签名时作为 signData 传回
        /// </summary>
        public string signData { get; set; }

        /// <summary>
        /// 落款数据，验证落款时作为 timestamp 传回
        /// </summary>
        public string timestamp { get; set; }

        /// <summary>
        /// 手签图片（base64 PNG）
        /// </summary>
        public string signPic { get; set; }
    }
}
