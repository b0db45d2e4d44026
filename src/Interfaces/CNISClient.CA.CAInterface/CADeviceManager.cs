/*
 * Loads the CA device class named in configuration by reflection and caches one instance under the
 * key "assembly/class". A new name builds and initialises the new device before the old one is
 * closed, so if Load, the type check or Init throws, the previous device stays cached. Blank names
 * return null and leave the cache alone.
 */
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
            // Only the name is compared, so a call with the same assembly and class but a
            // different initParam returns the existing device without calling Init again.
            if (device == null || name != deviceName)
            {
                // 类库按名称从程序目录加载；只实例化CA设备类，配置给出的其它类不会被创建
                Type type = Assembly.Load(assemblyName).GetType(fullClassName, true);
                CADevice newDevice = typeof(CADevice).IsAssignableFrom(type) ? (CADevice)Activator.CreateInstance(type) : throw new InvalidCastException(fullClassName + " 不是CA设备类");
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
