/*
 * Holds HDMI device records parsed from JSON and keeps one shared cache of them keyed by IP
 * address. HdmiDevice turns a JSON string into its properties and can write them back out as a
 * JObject or as its text. HdmiDeviceManager.Instance owns a ConcurrentDictionary of these records.
 * Each time a new address is added, the cache's values are pushed to
 * ConnectHelp.Instance.SetHDMIBroadcastData, and RemoveAllDevices pushes null after clearing.
 * Adds, refreshes and list reads take one private lock, while lookup and clearing read the
 * dictionary without it.
 */
using Microsoft.ML.OnnxRuntime.Tensors;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace EvlaZo.BackgroundListener {
    /// <summary>
    /// Hdmi设备类。
    /// </summary>
    public class HdmiDevice {
        /// <summary>
        /// Apk版本
        /// </summary>
        public string ApkVersion {
            get; set;
        }
        /// <summary>
        /// 网络名称
        /// </summary>
        public string NetworkName {
            get; set;
        }
        /// <summary>
        /// 移动端模型
        /// </summary>
        public string MobileModel {
            get; set;
        }
        /// <summary>
        /// IP地址
        /// </summary>
        public string IpAdddress {
            get; set;
        }
        /// <summary>
        /// 更新时间
        /// </summary>

        public long UpdateTime {
            get; set;
        }

        public string SerialNumber {
            get; set;
        }

        public string Imei {
            get; set;
        }

        /// <summary>
        /// 构造hdmi 设备信息。
        /// </summary>
        public HdmiDevice(string jsonString) {
            // JObject.Parse throws on text that is not a JSON object, so a malformed report fails
            // the whole construction and no device is created.
            JObject json = JObject.Parse(jsonString);
            // Each key is read only if present, so an absent key leaves its property null, or 0
            // for UpdateTime. CamelCase keys are read first and snake_case keys after them, so
            // when a report carries both the snake_case value wins:
            // {"apkVersion":"1","apk_version":"2"} yields ApkVersion "2".
            if (json.ContainsKey("apkVersion"))
                ApkVersion = json.GetValue("apkVersion").ToString();
            // long.Parse on the token's text throws FormatException when updateTime is not a whole
            // number, such as 1.5 or a word.
            if (json.ContainsKey("updateTime"))
                UpdateTime = long.Parse(json.GetValue("updateTime").ToString());
            if (json.ContainsKey("networkName"))
                NetworkName = json.GetValue("networkName").ToString();
            if (json.ContainsKey("mobileModel"))
                MobileModel = json.GetValue("mobileModel").ToString();
            // The camelCase key is spelled with three d's like the property, while the snake_case
            // form below is ip_address.
            if (json.ContainsKey("ipAdddress"))
                IpAdddress = json.GetValue("ipAdddress").ToString();
            if (json.ContainsKey("serialNumber"))
                SerialNumber = json.GetValue("serialNumber").ToString();
            if (json.ContainsKey("apk_version"))
                ApkVersion = json.GetValue("apk_version").ToString();
            if (json.ContainsKey("update_time"))
                UpdateTime = long.Parse(json.GetValue("update_time").ToString());
            if (json.ContainsKey("network_name"))
                NetworkName = json.GetValue("network_name").ToString();
            if (json.ContainsKey("mobile_model"))
                MobileModel = json.GetValue("mobile_model").ToString();
            if (json.ContainsKey("ip_address"))
                IpAdddress = json.GetValue("ip_address").ToString();
            if (json.ContainsKey("serial_number"))
                SerialNumber = json.GetValue("serial_number").ToString();
            // imei is read under a single lowercase spelling only.
            if (json.ContainsKey("imei"))
                Imei = json.GetValue("imei").ToString();
        }

        public override string ToString() {
            // Fields are joined by single spaces and a null property becomes empty text, so a
            // device without NetworkName prints two spaces in a row.
            return IpAdddress + " " + NetworkName + " " + MobileModel + " " + UpdateTime.ToString() + " " + ApkVersion;
        }

        /// <summary>
        /// 转对象
        /// </summary>
        /// <returns></returns>
        public string ToJsonString() {
            // Builds the same seven keys as ToJson and returns JObject.ToString(), which
            // Newtonsoft formats with indentation. Five keys use the camelCase spellings the
            // constructor reads first, and serial_number uses the snake_case one.
            JObject jObject = new JObject();
            jObject.Add("mobileModel", MobileModel);
            jObject.Add("ipAdddress", IpAdddress);
            jObject.Add("apkVersion", ApkVersion);
            jObject.Add("networkName", NetworkName);
            // UpdateTime is written as a JSON integer, which the constructor's long.Parse accepts
            // back through ToString().
            jObject.Add("updateTime", UpdateTime);
            jObject.Add("serial_number", SerialNumber);
            jObject.Add("Imei", Imei);
            return jObject.ToString();
        }

        /// <summary>
        /// Same content as ToJsonString, returned as an object instead of text.
        /// </summary>
        public JObject ToJson() {
            JObject jObject = new JObject();
            jObject.Add("mobileModel", MobileModel);
            jObject.Add("ipAdddress", IpAdddress);
            jObject.Add("apkVersion", ApkVersion);
            jObject.Add("networkName", NetworkName);
            jObject.Add("updateTime", UpdateTime);
            jObject.Add("serial_number", SerialNumber);
            jObject.Add("Imei", Imei);
            return jObject;
        }
    }

    /// <summary>
    /// Hdmi设备维护管理类。
    /// </summary>
    class HdmiDeviceManager {
        /// <summary>
        /// 设备缓存列表
        /// </summary>
        public ConcurrentDictionary<string, HdmiDevice> _deviceCache;
        /// <summary>
        /// 本对象维护锁。
        /// </summary>
        private object lockObject;

        /// <summary>
        /// Guards only the first creation of the shared instance.
        /// </summary>
        private static readonly object LockHelper = new object();
        private static HdmiDeviceManager _instance;

        /// <summary>
        /// Double-checked creation: after the first call the unlocked read returns at once, and the
        /// ?? inside the lock stops two threads that both saw null from making two managers.
        /// </summary>
        public static HdmiDeviceManager Instance {
            get {
                if (_instance != null)
                    return _instance;
                lock (LockHelper) {
                    _instance = _instance ?? new HdmiDeviceManager();
                }
                return _instance;
            }
        }

        /// <summary>
        /// The lock and the cache both exist before any add can run.
        /// </summary>
        public HdmiDeviceManager() {
            lockObject = new object();
            _deviceCache = new ConcurrentDictionary<string, HdmiDevice>();
        }

        /// <summary>
        /// 添加一个设备INFO。
        /// </summary>
        /// <param name="hdmiDevice"></param>
        public void AddUpdateDevice(HdmiDevice hdmiDevice) {
            // The lock makes the contains-check and the add one step, so two reports for the same
            // address cannot both log and push. An address already cached keeps its stored entry
            // and nothing is pushed. IpAdddress must not be null, because ConcurrentDictionary
            // rejects a null key.
            lock (lockObject) {
                if (!_deviceCache.ContainsKey(hdmiDevice.IpAdddress)) {
                    _deviceCache.TryAdd(hdmiDevice.IpAdddress, hdmiDevice);
                    Log.UserInfo("", GetType().Name, "", "add hdmi-device: " + hdmiDevice.IpAdddress);

                    // The values passed here already include the device just added.
                    EvlaZo.Main.Help.ConnectHelp.Instance.SetHDMIBroadcastData(_deviceCache.Values);
                }
            }
        }

        /// <summary>
        /// 添加一个设备INFO。
        /// </summary>
        /// <param name="ipAddr"></param>
        /// <param name="jsonData"></param>
        public void AddUpdateDevice(string ipAddr, string jsonData) {
            // Keys on the ipAddr argument, not on the address inside jsonData. The JSON is parsed
            // only when that key is new, so a repeated report skips parsing.
            lock (lockObject) {
                if (!_deviceCache.ContainsKey(ipAddr)) {
                    HdmiDevice hdmiDevice = new HdmiDevice(jsonData);
                    // Replaces any updateTime from the JSON with the local clock, so the entry
                    // records when this program first stored the device.
                    hdmiDevice.UpdateTime = GetCurrentTime();
                    _deviceCache.TryAdd(ipAddr, hdmiDevice);
                    Log.UserInfo("", GetType().Name, "", "add hdmi-device: " + hdmiDevice.ToString());
                    EvlaZo.Main.Help.ConnectHelp.Instance.SetHDMIBroadcastData(_deviceCache.Values);
                }
            }
        }

        /**
         * 通过ip地址获取一个设备
         */
        public HdmiDevice GetHdmiDevices(string addr) {
            // Reads without lockObject and returns null for an address never added or already
            // cleared.
            if (_deviceCache.ContainsKey(addr)) {
                return _deviceCache[addr];
            } else return null;
        }


        /**
         * 清空设备列表
         */
        public void RemoveAllDevices() {
            // Clears without taking lockObject, then pushes null rather than an empty collection
            // to ConnectHelp.
            if (_deviceCache != null) {
                _deviceCache.Clear();
            }
            EvlaZo.Main.Help.ConnectHelp.Instance.SetHDMIBroadcastData(null);
        }


        /// <summary>
        /// 刷新设备。
        /// </summary>
        public void RefreshDevices() {
            // Re-sends the current cache unchanged.
            lock (lockObject) {
                EvlaZo.Main.Help.ConnectHelp.Instance.SetHDMIBroadcastData(_deviceCache.Values);
            }
        }

        public ICollection<HdmiDevice> GetDeviceList() {
            lock (lockObject) {
                // The lock covers only reading Values, not the caller's later use of the returned
                // collection.
                return _deviceCache.Values;
            }
        }

        /// <summary>
        /// 获取当前时间相对于1970/1/1零时的毫秒数
        /// </summary>
        /// <returns></returns>
        public static long GetCurrentTime() {
            // The cast drops the fraction, so 1500.9 elapsed milliseconds become 1500.
            return (long)DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1)).TotalMilliseconds;
        }

    }
}
