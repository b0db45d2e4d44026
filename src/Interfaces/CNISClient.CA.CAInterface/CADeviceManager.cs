using System;
using System.Reflection;

namespace CNISClient.CA.CAInterface.Device
{
    /// <summary>
    /// 按配置加载CA设备；类库与类名不变时一直返回同一个设备
    /// </summary>
    public static class CADeviceManager
    {
        private static CADevice device;
        private static string deviceName;

        public static CADevice GetDevice(string assemblyName, string fullClassName, string initParam)
        {
            if (string.IsNullOrWhiteSpace(assemblyName) || string.IsNullOrWhiteSpace(fullClassName))
            {
                return null;
            }
            string name = assemblyName + "/" + fullClassName;
            if (device == null || name != deviceName)
            {
                CADevice newDevice = (CADevice)Activator.CreateInstance(Assembly.Load(assemblyName).GetType(fullClassName, true));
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
