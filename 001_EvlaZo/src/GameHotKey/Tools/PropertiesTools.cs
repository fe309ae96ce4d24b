/*
 * Loads a key=value properties file into a GameHotKeyConfigModel and writes the model back in the
 * same form. LoadProperties reads the file only when CheckUpdate sees a new last write time and
 * collects each line into a dictionary. PropertiesToGameHotKey then converts each value with
 * HotKeyPropertiesConverter and maps the results onto the model through a JSON round trip.
 * SavePropertiesAsync goes the other way: it reads the model's properties by reflection, converts
 * each back to text and rewrites the whole file. Lines starting with "#" are kept as keys in both
 * directions.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Reflection;
using System.Text;
using System.Timers;
using System.Windows;
using EvlaZo.GameHotKey.Converter;
using EvlaZo.GameHotKey.Model.HotKeyVal;
using Timer = System.Timers.Timer;

namespace EvlaZo.GameHotKey.Tools
{
    /// <summary>
    /// 配置文件解析工具
    /// </summary>
    public class PropertiesTools : IDisposable
    {
        #region Property

        /// <summary>
        /// Reused buffer for the file text; it is cleared before each save builds it again.
        /// </summary>
        private StringBuilder _stringBuilder;

        private HotKeyPropertiesConverter _converter;

        /// <summary>
        /// 解析后后替换之后新的扩展热键配置
        /// </summary>
        public GameHotKeyConfigModel HotKeyConfigExModel { get; set; }

        /// <summary>
        /// 文件名
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// 文件路径
        /// </summary>
        public string FileFullName { get; set; }

        /// <summary>
        /// 路径
        /// </summary>
        public string FilePath { get; set; }

        #endregion

        public PropertiesTools(string fileName, string fileFullName, string filePath)
        {
            FileName = fileName;
            FileFullName = fileFullName;
            FilePath = filePath;
            _converter = new HotKeyPropertiesConverter();
            _stringBuilder = new StringBuilder();
        }

        #region Private Func

        /// <summary>
        /// 上次文件修改时间
        /// </summary>
        private DateTime _lastWriteTime = DateTime.Now;

        /// <summary>
        /// 检查文件是否修改
        /// </summary>
        /// <returns></returns>
        public bool CheckUpdate()
        {
            // Only FilePath is checked and read; FileName and FileFullName are stored but not used
            // by these methods.
            if (!File.Exists(FilePath))
            {
                Log.SystemErr("", GetType().Name, "", "Check file path is empty..." + FilePath);
                return false;
            }
            // _lastWriteTime starts at construction time, so the first check reports a change
            // unless the file was written at that exact instant; later, only a different write
            // time counts.
            DateTime lastWriteTime = File.GetLastWriteTime(FilePath);
            //相同就是没修改
            if (lastWriteTime == _lastWriteTime)
            {
                return false;
            }
            else
            {
                // Recorded before the file is read, so a repeated call with no file change skips
                // the reload.
                _lastWriteTime = lastWriteTime;
                return true;
            }
        }

        /// <summary>
        /// 加载配置文件
        /// </summary>
        public void LoadProperties()
        {
            try
            {
                if (!CheckUpdate())
                    return;

                //加载原本的配置
                ConcurrentDictionary<string,object> dataCache = new ConcurrentDictionary<string,object>();
                using (var reader = new StreamReader(FilePath))
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)//将文本文件里的内容每次读取一行，直到文件结束的时候返回null
                    {
                        if (string.IsNullOrEmpty(line))
                        {
                            continue;
                        }
                        // Comment lines become keys with an empty value, so they pass through the
                        // converter like any other entry.
                        if (line.StartsWith("#"))
                        {
                            dataCache.TryAdd(line, string.Empty);
                            continue;
                        }
                        // Splits at the first '=': "a = b=c" gives key "a" and value "b=c". TryAdd
                        // keeps the first value for a repeated key.
                        var equal = line.IndexOf('=');
                        if (equal == -1)
                        {
                            continue;
                        }
                        dataCache.TryAdd( line.Substring(0, equal).Trim(), line.Substring(equal+1).Trim());
                    }
                }

                //将原本的属性名、属性、注释转换成新的Json格式
                PropertiesToGameHotKey(dataCache);
            }
            catch (Exception ex)
            {
                // The next CheckUpdate compares the file's time with this moment instead, so
                // unless they happen to match, the next LoadProperties reads the file again.
                _lastWriteTime = DateTime.Now;//出异常的话也等于更新
                Log.SystemErr("",GetType().Name,"", "Load properties file error..."+ex.Message);
            }
        }
        
        /// <summary>
        /// 保存修改内容到配置文件
        /// </summary>
        public async System.Threading.Tasks.Task SavePropertiesAsync()
        {
            try
            {
                if (HotKeyConfigExModel == null)
                {
                    Log.SystemErr("", GetType().Name, "", "Save properties fail cache dict is empty...");
                }

                //当前的配置的Lines
                _stringBuilder.Clear();

                //获得要重新写入的属性的类型
                var modelProp = HotKeyConfigExModel.GetType().GetProperties();
                if (modelProp == null)
                {
                    Log.SystemErr("", GetType().Name, "", "Save properties fail cache prop is empty...");
                }
                if (modelProp.Length == 0)
                {
                    Log.SystemErr("", GetType().Name, "", "Save properties fail cache length is empty...");
                }

                // Each model property becomes one line. Names starting with "#" are written alone;
                // others are written as name=value when the converted text is not empty.
                // Properties whose value is null are left out.
                foreach (var item in modelProp)
                {
                    string key = item.Name;
                    object ret = item.GetValue(HotKeyConfigExModel);
                    if (ret == null)
                    {
                        continue;
                    }

                    string val = _converter.ConvertBack(key, typeof(object), ret, null).ToString();

                    if (key.StartsWith("#"))
                    {
                        _stringBuilder.Append(key).Append(Environment.NewLine);
                    }
                    else if (!string.IsNullOrEmpty(val))
                    {
                        _stringBuilder.Append(key).Append("=").Append(val).Append(Environment.NewLine);
                    }
                }

                // The file is overwritten with the rebuilt text; its new write time differs from
                // _lastWriteTime, so the next LoadProperties reads the saved file back.
                using (var writer = new StreamWriter(FilePath))
                {
                    await writer.WriteAsync(_stringBuilder.ToString());
                }
            }
            catch (Exception e)
            {
                Log.SystemErr("",GetType().Name,"", "Save properties file error is " + e.Message);
            }
        }

        #endregion

        #region Change

        /// <summary>
        /// 数据转换
        /// </summary>
        /// <param name="dataCache"></param>
        private void PropertiesToGameHotKey(ConcurrentDictionary<string,object> dataCache)
        {
            ConcurrentDictionary<string, object> hotKeyDataCache = new ConcurrentDictionary<string, object>();

            //属性转换
            foreach (var item in dataCache)
            {
                string key = item.Key;
                object val = item.Value;

                if (val == null)
                    continue;

                // Entries the converter maps to null are dropped, so the matching model property
                // keeps its default after deserialization.
                object res = _converter.Convert(key, typeof(object), val, null);
                if (res == null)
                {
                    continue;
                }
                hotKeyDataCache.TryAdd(key, res);
            }

            //类型转换
            var cap = JsonConvert.SerializeObject(hotKeyDataCache);

            if (string.IsNullOrEmpty(cap))
            {
                Log.SystemErr("", GetType().Name, "", "Properties to game hot key cover json is empty...");
            }
            else
            {
                // Json.NET matches each dictionary key to the model property with the same name
                // and by default ignores keys with no match; both caches are emptied afterwards.
                HotKeyConfigExModel = JsonConvert.DeserializeObject<GameHotKeyConfigModel>(cap);
                hotKeyDataCache.Clear();
                dataCache.Clear();
            }
        }

        #endregion

        /// <summary>
        /// 释放
        /// </summary>
        public void Dispose()
        {
            // Drops the text buffer, disposes the loaded model and clears both references.
            _stringBuilder?.Clear();
            _stringBuilder = null;
            HotKeyConfigExModel?.Dispose();
            HotKeyConfigExModel = null;
        }
    }
}
