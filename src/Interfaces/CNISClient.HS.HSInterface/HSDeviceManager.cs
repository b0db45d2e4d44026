using System;
using System.Reflection;

namespace CNISClient.HS.HSInterface.Device
{
    /// <summary>
    /// 按配置加载手签设备；类库与类名不变时一直返回同一个设备
    /// </summary>
    public static class HSDeviceManager
    {
        private static HSDevice device;
        private static string deviceName;

        public static HSDevice GetDevice(string assemblyName, string fullClassName, string initParam)
        {
            if (string.IsNullOrWhiteSpace(assemblyName) || string.IsNullOrWhiteSpace(fullClassName))
            {
                return null;
            }
            string name = assemblyName + "/" + fullClassName;
            if (device == null || name != deviceName)
            {
                HSDevice newDevice = (HSDevice)Activator.CreateInstance(Assembly.Load(assemblyName).GetType(fullClassName, true));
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
