using System;
using System.Reflection;

namespace CNISClient.CDSS.CDSSInterface.Device
{
    /// <summary>
    /// 按配置加载临床决策支持设备；类库与类名不变时一直返回同一个设备
    /// </summary>
    public static class CDSSDeviceManager
    {
        private static CDSSDevice device;
        private static string deviceName;

        public static CDSSDevice GetDevice(string assemblyName, string fullClassName, string initParam)
        {
            if (string.IsNullOrWhiteSpace(assemblyName) || string.IsNullOrWhiteSpace(fullClassName))
            {
                return null;
            }
            string name = assemblyName + "/" + fullClassName;
            if (device == null || name != deviceName)
            {
                CDSSDevice newDevice = (CDSSDevice)Activator.CreateInstance(Assembly.Load(assemblyName).GetType(fullClassName, true));
                newDevice.Init(initParam);
                if (device != null)
                {
                    device.Close();
                }
                device = newDevice;
                deviceName = name;
            }
            return device;
        }
    }
}
