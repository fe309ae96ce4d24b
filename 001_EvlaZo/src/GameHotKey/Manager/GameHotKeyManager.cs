/*
 * Manages hotkey configuration files through a lazily created shared instance. Each
 * PropertiesTools is cached by file path. Reads create or reuse the cached object and always
 * reload it from disk. Saves write only paths that are already cached. Deletes drop the cache
 * entry and remove the file. It also decides whether a file name is a variant of a base
 * configuration name, and it resolves which folder holds official, user and cloud hotkey files.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using EvlaZo.Common;
using EvlaZo.GameHotKey.Model;
using EvlaZo.GameHotKey.Tools;

namespace EvlaZo.GameHotKey.Manager
{
    public class GameHotKeyManager :IDisposable
    {
        private static GameHotKeyManager _instance;
        private static readonly object LockHelper = new object();
        /// <summary>
        /// Keyed by the full file path, so two file info models with the same path share one
        /// PropertiesTools.
        /// </summary>
        private ConcurrentDictionary<string, PropertiesTools> _hotKeyGlobalCache;

        /// <summary>
        /// Double-checked creation. The null check runs first without the lock, and then again
        /// inside it, so concurrent first calls create only one instance.
        /// </summary>
        public static GameHotKeyManager Instance
        {
            get
            {
                if (_instance != null)
                {
                    return _instance;
                }

                lock (LockHelper)
                {
                    _instance = _instance ?? new GameHotKeyManager();
                }

                return _instance;
            }
        }

        public GameHotKeyManager()
        {
            _hotKeyGlobalCache = new ConcurrentDictionary<string, PropertiesTools>();
        }

        /// <summary>
        /// 读取当前热键配置信息
        /// </summary>
        public PropertiesTools ReadCurHotKey(HotKeyFileInfoModel hotKeyFileInfo)
        {
            // A null model returns null without touching the cache.
            if(hotKeyFileInfo!=null)
            {
                return ReadCurHotKey(hotKeyFileInfo.FileName, hotKeyFileInfo.FileFullName, hotKeyFileInfo.FilePath);
            }
            return null;
        }
        
        /// <summary>
        /// 读取当前热键配置信息
        /// </summary>
        private PropertiesTools ReadCurHotKey(string hotKeyFileName, string hotKeyFileFullName, string hotKeyPath)
        {
            // The new entry is added before it is loaded, so it is cached even if loading fails.
            // Cache hits reload too, so callers always see the current file contents.
            if (!_hotKeyGlobalCache.ContainsKey(hotKeyPath))
            {
                var info = new PropertiesTools(hotKeyFileName, hotKeyFileFullName, hotKeyPath);
                _hotKeyGlobalCache.TryAdd(hotKeyPath, info);

                info.LoadProperties();
                return info;
            }
            else
            {
                var loadPro = _hotKeyGlobalCache[hotKeyPath];
                loadPro.LoadProperties();

                return loadPro;
            }
        }

        /// <summary>
        /// 保存当前热键配置信息
        /// </summary>
        public async Task SaveCurHotKey(string hotKeyPath)
        {
            // A path that was never read through ReadCurHotKey is not cached, so nothing is saved
            // for it.
            if (_hotKeyGlobalCache.ContainsKey(hotKeyPath))
            {
                var loadPro = _hotKeyGlobalCache[hotKeyPath];
                await loadPro.SavePropertiesAsync();
            }
        }

        /// <summary>
        /// 删除当前热键配置信息
        /// </summary>
        public void DeleteCurHotKey(string hotKeyPath)
        {
            // The cache entry is removed only when the file exists on disk. A cached path whose
            // file is already gone keeps its entry.
            if (!string.IsNullOrEmpty(hotKeyPath) && File.Exists(hotKeyPath))
            {
                if (_hotKeyGlobalCache.ContainsKey(hotKeyPath))
                {
                    _hotKeyGlobalCache.TryRemove(hotKeyPath, out var _);
                }
                File.Delete(hotKeyPath);
            }
        }

        /// <summary>
        /// 检查是否为相似热键配置文件
        /// </summary>
        public bool CheckSimilarHotKeyFile(string sourceName, string targetName)
        {
            // An exact match ignores case. Source "Alpha" matches target "ALPHA" followed by the
            // upper-cased file suffix.
            if (targetName.ToUpper().Equals((sourceName + GameHotkeyConstant.HOTKEY_FILE_SUFFIX).ToUpper()))
            {
                return true;
            }

            // The pattern is not anchored, and it needs at least one character other than ')'
            // after "source(". With source "Alpha", the target "Alpha(2)" matches, and so does
            // "MyAlpha(x)". The target "Alpha()" does not match. A null source is escaped as an
            // empty string.
            return Regex.IsMatch(targetName, "(?<=" + Regex.Escape(sourceName ?? string.Empty) + "\\()[^\\)]+");
        }

        /// <summary>
        /// Selects the main folder for the flag. Any flag other than OFFICIAL, USER or CLOUD
        /// returns null.
        /// </summary>
        public string ReadHotKeyFloder(GameHotkeyConstant.KEYS_FLAG flag, string serialID)
        {
            switch(flag)
            {
                case GameHotkeyConstant.KEYS_FLAG.OFFICIAL:
                    return ReadHotKeyFloder(flag, GameHotkeyConstant.GAME_OFFICIAL_HOTKEY_SAVED_FOLDER, serialID);
                case GameHotkeyConstant.KEYS_FLAG.USER:
                    return ReadHotKeyFloder(flag, GameHotkeyConstant.GAME_CUSTOM_HOTKEY_SAVED_FOLDER, serialID);
                case GameHotkeyConstant.KEYS_FLAG.CLOUD:
                    return ReadHotKeyFloder(flag, GameHotkeyConstant.GAME_CLOUD_HOTKEY_SAVED_FOLDER, serialID);
                default:
                    return null;
            }
        }

        /// <summary>
        /// For USER with a serial, returns the serial subfolder, creating it if needed; otherwise
        /// returns mainFolder.
        /// </summary>
        private string ReadHotKeyFloder(GameHotkeyConstant.KEYS_FLAG flag, string mainFolder, string serialID)
        {
            // An empty or null serial returns the main folder unchanged, whatever the flag.
            if (!string.IsNullOrEmpty(serialID))
            {
                string realHotKeyPath = mainFolder + Path.DirectorySeparatorChar + serialID;
                switch (flag)
                {
                    // Only USER uses a per-serial subfolder. OFFICIAL and CLOUD fall through to
                    // return mainFolder, even when a serial is given.
                    case GameHotkeyConstant.KEYS_FLAG.USER:
                        //新增系列号配置文件夹，自动复制默认配置到其中
                        if (!Directory.Exists(realHotKeyPath))
                        {
                            //先创建文件夹
                            Directory.CreateDirectory(realHotKeyPath);
                            //判断是否需要进行复制
                            if (Directory.Exists(GameHotkeyConstant.GAME_CUSTOM_HOTKEY_SAVED_FOLDER)
                              && Directory.GetFiles(GameHotkeyConstant.GAME_CUSTOM_HOTKEY_SAVED_FOLDER).Length != 0)
                            {
                                //拷贝文件
                                foreach (string file in Directory.GetFiles(GameHotkeyConstant.GAME_CUSTOM_HOTKEY_SAVED_FOLDER))
                                {
                                    // Copying runs only when the subfolder is first created.
                                    // GetFiles lists top-level files only, so earlier serial
                                    // subfolders are not copied into the new one.
                                    if(File.Exists(file)) FileOperate.FileCoppy(file, realHotKeyPath + Path.DirectorySeparatorChar + new FileInfo(file).Name);

                                }
                            }
                        }
                        return realHotKeyPath;
                }
            }
            return mainFolder;
        }
        /// <summary>
        /// Disposes each cached PropertiesTools but leaves the entries in the dictionary.
        /// </summary>
        public void Dispose()
        {
            if(_hotKeyGlobalCache != null)
            {
                foreach(var pro in _hotKeyGlobalCache.Values)
                {
                    pro.Dispose();
                }
            }
        }
    }
}
