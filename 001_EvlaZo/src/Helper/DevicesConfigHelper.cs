/*
 * Keeps per-device settings in a JSON file, read once at construction into a dictionary keyed by a
 * configuration name, and looks devices up by serial or IMEI. GetDevice returns a matching entry
 * or creates, stores and saves a new one. Each method that changes an entry rewrites the whole
 * file from the in-memory dictionary, so entries dropped while loading disappear from disk at the
 * next save. Lookups wrap the stored model objects themselves together with their key.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using EvlaZo.Common;
using EvlaZo.Properties;
using EvlaZo.View.SettingView.Model;

namespace EvlaZo.Helper
{
    public class DevicesConfigHelper
    {
        private static DevicesConfigHelper _instance = null;
        private static readonly object LockHelper = new object();
        /// <summary>
        /// The key is a configuration name, such as "device" as created by GetDevice; the serial
        /// and IMEI live in the value.
        /// </summary>
        private Dictionary<string, MobileSettingsModel> devices;//设备序列号，配置信息
        private string filePath;

        /// <summary>
        /// Exposes the live dictionary, so changes made through it are written by the next save.
        /// </summary>
        public Dictionary<string, MobileSettingsModel> AllDevicesInfo { get { return devices;} }

        public static DevicesConfigHelper Instance
        {
            get
            {
                if (_instance != null)
                    return _instance;
                lock (LockHelper)
                {
                    _instance = _instance ?? new DevicesConfigHelper();
                }
                return _instance;
            }
        }
        public DevicesConfigHelper()
        {
            // The file is read here, once; later edits to the file on disk are not seen.
            filePath = Constants.TG_TEMP_CONFIG_DEVICES;
            devices = LoadConfigFromFile();
        }

        /// <summary>
        /// Returns a new dictionary and leaves the in-memory one untouched. A missing file is
        /// created empty. An empty file deserializes to null, and a read or parse error is caught;
        /// both give an empty set, and an unreadable file is first copied to a .bak file beside it.
        /// </summary>
        public Dictionary<string, MobileSettingsModel> LoadConfigFromFile()
        {
            if (File.Exists(filePath))
            {
                try
                {
                    string json = File.ReadAllText(filePath);
                    Dictionary<string, MobileSettingsModel> models = JsonConvert.DeserializeObject<Dictionary<string, MobileSettingsModel>>(json);

                    if (models == null)
                    {
                        models = new Dictionary<string, MobileSettingsModel>();
                    }

                    // 去除无效数据
                    if (models.Count > 0)
                    {
                        // Example: A{serial S}, B{serial S}, C{no serial, no IMEI}, with A
                        // enumerated first, loads as just A. C is dropped for having neither id,
                        // and B because S was already seen. Only non-empty serials are compared,
                        // using the set's case-sensitive default comparer, and equal IMEIs are
                        // kept.
                        HashSet<string> seenSerial = new HashSet<string>(models.Count);
                        List<string> keysToDelete = new List<string>(models.Count);

                        foreach (var kvp in models)
                        {
                            string serial = kvp.Value.Serial;
                            string imei = kvp.Value.Imei;

                            if (string.IsNullOrEmpty(serial) && string.IsNullOrEmpty(imei))
                            {
                                // 序列号和串号为空时视为无效
                                if (!keysToDelete.Contains(kvp.Key))
                                {
                                    keysToDelete.Add(kvp.Key);
                                    continue;
                                }
                            }

                            // 判断是否重复
                            if (!string.IsNullOrEmpty(serial) && seenSerial.Contains(serial))
                            {
                                // 重复时视为无效
                                keysToDelete.Add(kvp.Key);
                            }
                            else
                            {
                                seenSerial.Add(serial);
                            }
                        }

                        // 删除无效设备
                        foreach (var key in keysToDelete)
                        {
                            models.Remove(key);
                        }
                    }

                    return models;
                }
                catch (Exception ex)
                {
                    // The unreadable file is kept beside it, since the next save writes over it.
                    try { File.Copy(filePath, filePath + ".bak", true); } catch (Exception) { }
                    return new Dictionary<string, MobileSettingsModel>();
                }
            }
            else
            {
                FileOperate.WriteFile(filePath, "");
                return new Dictionary<string, MobileSettingsModel>();
            }
        }

        /// <summary>
        /// 获取设备（序列号优先）
        /// </summary>
        /// <param name="serial"></param>
        /// <param name="imei"></param>
        /// <returns></returns>
        public MobileSettingsExModel GetDevice(string serial, string imei)
        {
            // Each entry is checked on serial, then IMEI, in enumeration order. An earlier entry
            // matching by IMEI is therefore returned before a later one matching by serial.
            // Comparisons ignore case, and empty stored values never match.
            if (!string.IsNullOrEmpty(serial) || !string.IsNullOrEmpty(imei))
            {
                foreach (var item in devices)
                {
                    var exKey = item.Key;
                    var model = item.Value;

                    if (!string.IsNullOrEmpty(model.Serial))
                    {
                        if (model.Serial.Equals(serial, StringComparison.OrdinalIgnoreCase))
                        {
                            return new MobileSettingsExModel() { DevConfigName = exKey, MobileSettingsModel = model };
                        }
                    }

                    if (!string.IsNullOrEmpty(model.Imei))
                    {
                        if (model.Imei.Equals(imei, StringComparison.OrdinalIgnoreCase))
                        {
                            return new MobileSettingsExModel() { DevConfigName = exKey, MobileSettingsModel = model };
                        }
                    }
                }
            }

            // No match: the new entry is named by serial, or by IMEI when the serial is empty.
            var name = serial;
            if (string.IsNullOrEmpty(name)) name = imei;
            var key = "device";
            // The key is "device", or if taken "device_<date>", then "device_<date>_<date>", and
            // so on until it is free.
            while (devices.ContainsKey(key))
            {
                key = key + "_" + Constants.getCurrentDate();
            };

            var newModel = new MobileSettingsModel() { Serial = serial, Imei = imei, DeviceName = name };
            var newModelEx = new MobileSettingsExModel() { DevConfigName = key, MobileSettingsModel = newModel };
            devices.Add(key, newModel);
            // The new entry is written to disk before it is returned.
            Save();
            return newModelEx;
        }

        /// <summary>
        /// 判断是否有设备 (参考IMEI判断)
        /// </summary>
        /// <param name="imei"></param>
        /// <param name="excludeKey"></param>
        /// <returns></returns>
        public MobileSettingsExModel CheckHasDeviceByImei(string imei, string excludeKey)
        {
            // Returns the first entry under a different key (compared to excludeKey ignoring case)
            // with the same IMEI that also has a serial. Returns null when imei is empty or
            // nothing qualifies.
            foreach (var item in devices)
            {
                var exKey = item.Key;
                var model = item.Value;

                if (!string.IsNullOrEmpty(imei) && !string.IsNullOrEmpty(model.Imei))
                {
                    if (model.Imei.Equals(imei, StringComparison.OrdinalIgnoreCase) && !string.IsNullOrEmpty(model.Serial) && !exKey.Equals(excludeKey, StringComparison.OrdinalIgnoreCase))
                    {
                        return new MobileSettingsExModel() { DevConfigName = exKey, MobileSettingsModel = model };
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// 根据序列号判断是否有设备
        /// </summary>
        /// <param name="serial"></param>
        /// <returns></returns>
        public MobileSettingsExModel GetDeviceBySerial(string serial)
        {
            foreach (var item in devices)
            {
                var exKey = item.Key;
                var model = item.Value;

                // Static string.Equals handles nulls, so a null serial matches the first entry
                // whose serial is also null.
                if (string.Equals(model.Serial, serial, StringComparison.OrdinalIgnoreCase))
                {
                    return new MobileSettingsExModel() { DevConfigName = exKey, MobileSettingsModel = model };
                }
            }

            return null;
        }

        /// <summary>
        /// 删除设备
        /// </summary>
        /// <param name="saveName"></param>
        public void RemoveDevice(string saveName)
        {
            if (devices != null)
            {
                // Saves only when the key existed.
                if (devices.ContainsKey(saveName))
                {
                    devices.Remove(saveName);
                    Save();
                }
            }
        }

        public void Save()
        {
            string json = JsonConvert.SerializeObject(devices, Formatting.Indented);
            // Overwrites the whole file with the current dictionary.
            System.IO.File.WriteAllText(filePath, json);
        }
        public void Save(string saveName, MobileSettingsModel model)
        {
            if (devices != null)
            {
                // An unknown saveName adds nothing, but the file is still rewritten.
                if (devices.ContainsKey(saveName))
                {
                    devices[saveName] = model;
                }
            }

            string json = JsonConvert.SerializeObject(devices, Formatting.Indented);
            System.IO.File.WriteAllText(filePath, json);
        }
        public void SaveByAttribute(string saveName, string attributeName, object attributeVal)
        {
            if (devices != null)
            {
                if (devices.ContainsKey(saveName))
                {
                    var model = devices[saveName];
                    if (model != null)
                    {
                        // Looks up a public instance property by exact name, and an unknown name
                        // changes nothing. A value of the wrong type makes SetValue throw before
                        // the file is written.
                        PropertyInfo property = model.GetType().GetProperty(attributeName);
                        if (property != null)
                        {
                            property.SetValue(model, attributeVal);
                        }
                    }
                }
            }
            string json = JsonConvert.SerializeObject(devices, Formatting.Indented);
            File.WriteAllText(filePath, json);
        }
    }
}
