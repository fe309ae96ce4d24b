/*
 * Keeps per-package play-time records in a thread-safe dictionary, saves them AES-encrypted to a
 * local cache file, and uploads that file to a remote endpoint. LauchProgamCheck first asks the
 * server whether collection is enabled, which sets IsOpenChecked. Then, while _sendOneTime is set,
 * it posts the cached file. DataSaving writes the current in-memory records back to the file. The
 * controller adds and updates records through AddNewData, CheckContainsByName and GetDataByName.
 * DataSaving and RequestPostData do nothing while IsOpenChecked is false. A successful upload
 * truncates the file and empties the cache; a failed one loads the file's records into memory so
 * the next save writes them again.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using EvlaZo.AppCenter;
using EvlaZo.Common;
using EvlaZo.Helper.Encrypt.Utils;

namespace EvlaZo.Control.Others.PopularStatistics
{
    /// <summary>
    /// 统计游戏启动热度
    /// </summary>
    public  class GamePopularStatisticsSingleton
    {
        private readonly string DATA_CACHE_FILE = Constants.PGPST_CACHE_FILE;
        private readonly string DATA_CACHE_FILE_PATH = Constants.PGPST_CACHE_FILE_PATH;
        private readonly static object LockHelper = new object();
        private readonly object _lock;
        /// <summary>
        /// Key and IV passed to AesTool both for the cache file and for decrypting the switch
        /// payload in RequestGetOpenState.
        /// </summary>
        private readonly string KEY = "<AES_KEY>";
        private readonly string IV = "<AES_IV>";
        private static GamePopularStatisticsSingleton _instance = null;
        /// <summary>
        /// Gates the upload in LauchProgamCheck and is cleared after one upload attempt.
        /// </summary>
        private bool _sendOneTime; // 启动的时候发送一次
        /// <summary>
        /// Keyed by package name; RequestPostData replaces the whole dictionary when it loads the
        /// file or hits an exception, rather than only clearing it.
        /// </summary>
        private ConcurrentDictionary<string, GamePopularStatisticsModel> _dataCache = new ConcurrentDictionary<string, GamePopularStatisticsModel>();

        /// <summary>
        /// 功能是否开启
        /// </summary>
        public bool IsOpenChecked { get; set; }

        #region Public
        /// <summary>
        /// Created lazily on first access; the second null check inside LockHelper stops two
        /// threads that both saw null from building two instances.
        /// </summary>
        public static GamePopularStatisticsSingleton Instance
        {
            get
            {
                if (_instance != null)
                {
                    return _instance;
                }
                else
                {
                    lock (LockHelper)
                    {
                        if (_instance == null)
                        {
                            _instance = new GamePopularStatisticsSingleton();
                        }
                    }
                    return _instance;
                }
            }
        }

        /// <summary>
        /// Makes sure the directory and file exist, then overwrites the file with the encrypted
        /// cache; with an empty cache the file keeps its old contents. IO and encryption errors are
        /// logged and swallowed.
        /// </summary>
        public void DataSaving()
        {
            if (!IsOpenChecked) return;
            try
            {
                if (!Directory.Exists(DATA_CACHE_FILE_PATH)) Directory.CreateDirectory(DATA_CACHE_FILE_PATH);
                if (!File.Exists(DATA_CACHE_FILE)) File.Create(DATA_CACHE_FILE).Dispose();
                Log.SystemInfo("", GetType().Name, "-DataSaving", "susscus...");
                EncryptData(DATA_CACHE_FILE);
            }
            catch (Exception ex)
            {
                Log.SystemErr("", GetType().Name, "-DataSaving", "err. " + ex.Message);
            }
        }

        /// <summary>
        /// TryAdd keeps the existing record when the name is already present and discards the new
        /// one.
        /// </summary>
        public void AddNewData(string name, GamePopularStatisticsModel data)
        {
            _dataCache.TryAdd(name, data);
        }

        public void RemoveDataByName(string name)
        {
            GamePopularStatisticsModel data;
            _dataCache.TryRemove(name, out data);
        }

        /// <summary>
        /// Returns null for a name that is not cached.
        /// </summary>
        public GamePopularStatisticsModel GetDataByName(string name)
        {
            GamePopularStatisticsModel data;
            if (_dataCache.TryGetValue(name, out data))
            {
                return data;
            }
            return null;
        }


        public bool CheckContainsByName(string name)
        {
            return _dataCache.ContainsKey(name);
        }

        /// <summary>
        /// Because it is async void, callers cannot await it, and it returns to them at its first
        /// await. The switch request completes before the upload, so the upload sees the fresh
        /// IsOpenChecked.
        /// </summary>
        public async  void LauchProgamCheck()
        {
            await RequestGetOpenState();
            if (_sendOneTime)
            {
                await RequestPostData();
                _sendOneTime = false;
            }
        }

        #endregion

        #region Private
        /// <summary>
        /// Unwraps three layers: a JSON reply whose status must be "0"; its result string parsed as
        /// JSON with an encrypted data field; and the decrypted JSON, whose enable value must parse
        /// as an integer. Example: enable 1 sets IsOpenChecked true, while 0 or 2 set it false. Any
        /// failed step returns early and leaves the flag unchanged, and exceptions are logged.
        /// </summary>
        protected async Task RequestGetOpenState()
        {
            try
            {
                JObject param = new JObject();
                param.Add("account", TGWebUserHandler.Instance.getAccount());
                param.Add("deviceId", AppCenterConstant.getDeviceId());
                param.Add("version", AppCenterConstant.getTGVersion());
                param.Add("international", Constants.International.ToString().ToLower());
                param.Add("productId", AppCenterConstant.getProductId());
                param.Add("language", LanguageUtil.getCurrentLanguage());
                param.Add("sessionId", TGWebUserHandler.Instance.SessionClientId);
                string reslutStr = await HttpHelper.HttpPostAsync(AppCenterConstant.TG_GET_POPULAR_SWITCH, param.ToString(), 5000);
                if (StringHelper.IsNullOrEmpty(reslutStr))
                {
                    Log.UserDebug("", GetType().Name, "-GetOpenState", "failed...req");
                    return;
                }
                var json = (JObject)JsonConvert.DeserializeObject(reslutStr);
                if (json == null || !json.ContainsKey("status") || json.GetValue("status").ToString() != "0")
                {
                    Log.UserDebug("", GetType().Name, "-GetOpenState", "failed...req ret");
                    return;
                }

                string result = json.GetValue("result")?.ToString();
                if(string.IsNullOrEmpty(result))
                {
                    Log.UserDebug("", GetType().Name, "-GetOpenState", "failed...get ret");
                    return;
                }

                var jsonData = (JObject)JsonConvert.DeserializeObject(result);
                if (!jsonData.ContainsKey("data"))
                {
                    Log.UserDebug("", GetType().Name, "-GetOpenState", "failed...cov json");
                    return;
                }

                string data = DecryptData(jsonData["data"].ToString());
                if (string.IsNullOrEmpty(data))
                {
                    Log.UserDebug("", GetType().Name, "-GetOpenState", "failed...ded data...");
                    return;
                }

                var jsonEnable = (JObject)JsonConvert.DeserializeObject(data);
                if (!jsonEnable.ContainsKey("enable") || !Int32.TryParse(jsonEnable["enable"].ToString(), out int enableValue))
                {
                    Log.UserDebug("", GetType().Name, "-GetOpenState", "failed...ded data covjson");
                    return;
                }
                IsOpenChecked = enableValue == 1;
                Log.UserDebug("", GetType().Name, "-GetOpenState", string.Format("successed...isOpen:{0}", IsOpenChecked));
            }
            catch (Exception ex)
            {
                Log.SystemErr("", GetType().Name, "-GetOpenState", "error..." + ex.Message);
            }
        }

        /// <summary>
        /// Uploads the file's text still encrypted, exactly as EncryptData wrote it, so the server
        /// receives the ciphertext rather than the JSON.
        /// </summary>
        protected async Task RequestPostData()
        {
            try
            {
                if (IsOpenChecked)
                {
                    string data = string.Empty;
                    if (!Directory.Exists(DATA_CACHE_FILE_PATH)) Directory.CreateDirectory(DATA_CACHE_FILE_PATH);
                    if (File.Exists(DATA_CACHE_FILE))
                    {
                        // Opened ReadWrite so the same stream can truncate the file after a
                        // successful upload.
                        using (FileStream fileStream = new FileStream(DATA_CACHE_FILE, FileMode.Open, FileAccess.ReadWrite))
                        using (StreamReader reader = new StreamReader(fileStream))
                        {
                            // 读取整个文件的内容
                            data = await reader.ReadToEndAsync();
                            if (!string.IsNullOrEmpty(data))
                            {
                                // 先尝试进行上传
                                if (await UpLoading(data))
                                {
                                    //清空缓存文件数据，以此达到避免重复上传数据
                                    fileStream.SetLength(0L);
                                    //清空缓存区，因为缓存的是本地数据封装，上传失败可继续缓存数据，所以没有将_dataCache设为null
                                    _dataCache.Clear();
                                    return;
                                }
                                //上传失败，以缓存本地数据继续发送
                                data = DecryptData(data);
                                if (!string.IsNullOrEmpty(data))
                                {
                                    // After a failed upload the decrypted records replace the
                                    // in-memory dictionary, so a later DataSaving writes them back
                                    // to the file.
                                    _dataCache = JsonConvert.DeserializeObject<ConcurrentDictionary<string, GamePopularStatisticsModel>>(data);
                                }
                            }
                        }
                    }
                    else
                    {
                        // A missing file is created empty, so the next DataSaving and upload find
                        // it in place.
                        File.Create(DATA_CACHE_FILE).Dispose();
                    };
                }
            }
            catch (Exception ex)
            {
                Log.SystemErr("", GetType().Name, "-RequestPostData", "err. " + ex.Message);
                // Any exception, including a failed decrypt or a bad JSON payload, leaves a fresh
                // empty cache.
                _dataCache = new ConcurrentDictionary<string, GamePopularStatisticsModel>();
            }
        }

        /// <summary>
        /// Null or empty input is returned unchanged, without calling AesTool.
        /// </summary>
        protected string DecryptData(string data)
        {
            if (!string.IsNullOrEmpty(data))
            {
                data = AesTool.Decrypt(data, KEY, IV);
            }
            return data;
        }

        /// <summary>
        /// Serializes the whole dictionary as indented JSON keyed by package name, encrypts it to
        /// text and writes it as UTF-8 bytes. A null or empty cache writes nothing.
        /// </summary>
        protected void EncryptData(string filePath)
        {
            if (_dataCache != null && _dataCache.Count > 0)
            {
                var data  = JsonConvert.SerializeObject(_dataCache, Formatting.Indented) ;
                data = AesTool.Encrypt(data, KEY, IV);
                // Create truncates the file, so no old trailing bytes remain after the payload.
                using (FileStream fileStream = new FileStream(filePath, FileMode.Create, FileAccess.Write))
                {
                    // 将加密后的数据转换为字节数组
                    byte[] encryptedBytes = System.Text.Encoding.UTF8.GetBytes(data);
                    // 将加密后的数据写入文件
                    fileStream.Write(encryptedBytes, 0, encryptedBytes.Length);
                }
            }

        }

        /// <summary>
        /// Posts the same identity fields as RequestGetOpenState plus the data text. Returns true
        /// only for a non-empty reply whose status is "0". Empty replies, other statuses and
        /// exceptions return false, which makes RequestPostData keep the file.
        /// </summary>
        protected async Task<bool> UpLoading(string data)
        {
            try
            {
                JObject param = new JObject();
                param.Add("account", TGWebUserHandler.Instance.getAccount());
                param.Add("deviceId", AppCenterConstant.getDeviceId());
                param.Add("version", AppCenterConstant.getTGVersion());
                param.Add("international", Constants.International.ToString().ToLower());
                param.Add("productId", AppCenterConstant.getProductId());
                param.Add("language", LanguageUtil.getCurrentLanguage());
                param.Add("sessionId", TGWebUserHandler.Instance.SessionClientId);
                param.Add("data", data);
                string reslutStr = await HttpHelper.HttpPostAsync(AppCenterConstant.TG_POST_POPULAR_DATA, param.ToString(), 5000);
                if (!StringHelper.IsNullOrEmpty(reslutStr))
                {
                    var json = (JObject)JsonConvert.DeserializeObject(reslutStr);
                    if (!StringHelper.IsNullOrEmpty(json) && json.ContainsKey("status") && json.GetValue("status").ToString().Equals("0"))
                    {
                        Log.UserDebug("", GetType().Name, "-UpLoading", "successed...");
                        return true;
                    }
                }
                Log.UserDebug("", GetType().Name, "-UpLoading", "failed...");
                return false;
            }
            catch (Exception ex)
            {
                Log.SystemErr("", GetType().Name, "-UpLoading", "error..." + ex.Message);
                return false;
            }
        }
        #endregion
    }
}
