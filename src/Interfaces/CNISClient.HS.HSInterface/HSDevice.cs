using CNISClient.CA.CAInterface.Device;
using System.Drawing;

namespace CNISClient.HS.HSInterface.Device
{
    /// <summary>
    /// 手签设备接口，由厂商的设备类库实现，按配置 HSDevice.assemblyName / HSDevice.fullClassName 加载
    /// </summary>
    public interface HSDevice
    {
        /// <summary>
        /// 初始化设备，参数为配置 HSDevice.initParam
        /// </summary>
        void Init(string initParam);

        /// <summary>
        /// 结束正在进行的签名
        /// </summary>
        void Finish();

        /// <summary>
        /// 是否支持签名时预览报表
        /// </summary>
        bool IsSupportHandSignPreview();

        /// <summary>
        /// 签名预览窗口在屏幕上的位置
        /// </summary>
        Point GetHandSignScreenPos();

        /// <summary>
        /// 手签
        /// </summary>
        /// <param name="data">待签数据</param>
        /// <param name="dataPk">待签数据主键</param>
        /// <param name="dataOwner">待签数据的签名单位</param>
        /// <param name="dataDesc">待签数据描述</param>
        /// <param name="signerName">签名人姓名</param>
        /// <param name="signerIdType">签名人证件类型</param>
        /// <param name="signerIdNo">签名人证件号</param>
        /// <param name="reportFile">预览中的报表本地文件</param>
        /// <param name="reportPage">预览中的页码（从0开始）</param>
        /// <param name="reportUrl">报表地址</param>
        /// <param name="dataUrl">报表数据地址</param>
        /// <param name="reportType">报表类型：pdf、gridpp</param>
        SignResult HandSign(string data, string dataPk, string dataOwner, string dataDesc, string signerName, string signerIdType, string signerIdNo, string reportFile, int reportPage, string reportUrl, string dataUrl, string reportType);

        /// <summary>
        /// 关闭设备
        /// </summary>
        void Close();
    }
}
