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
            // initParam is not part of the key; changing it alone does not create a new device or
            // call Init again.
            if (device == null || name != deviceName)
            {
                // 类库按名称从程序目录加载；只实例化临床决策支持设备类，配置给出的其它类不会被创建
                Type type = Assembly.Load(assemblyName).GetType(fullClassName, true);
                CDSSDevice newDevice = typeof(CDSSDevice).IsAssignableFrom(type) ? (CDSSDevice)Activator.CreateInstance(type) : throw new InvalidCastException(fullClassName + " 不是临床决策支持设备类");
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
