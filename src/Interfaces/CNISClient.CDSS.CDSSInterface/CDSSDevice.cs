using Newtonsoft.Json.Linq;

namespace CNISClient.CDSS.CDSSInterface.Device
{
    /// <summary>
    /// 临床决策支持设备接口，由厂商的类库实现，按配置 CDSSDevice.assemblyName / CDSSDevice.fullClassName 加载
    /// </summary>
    public interface CDSSDevice
    {
        /// <summary>
        /// 初始化，参数为配置 CDSSDevice.initParam
        /// </summary>
        void Init(string initParam);

        /// <summary>
        /// 切换临床决策支持页面
        /// </summary>
        void SwitchCDSSPage(string pageSource, string recordType, string recordAction, JObject patientInfo, JObject userInfo, JArray recordData);

        /// <summary>
        /// 关闭
        /// </summary>
        void Close();
    }
}
