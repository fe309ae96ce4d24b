/*
 * Manages the stored hotkey setting files. It copies an imported file into the download folder,
 * renames a file by rewriting its SCRIPT_DESCRIPTION property, deletes a file, and reads every
 * setting file from the download folder and the per-device user folder into one JArray sorted
 * newest first. readFileContent is the shared parser for rename and listing: it turns one property
 * file into a GamehotkeySetDownloadBean, or returns null when the file is missing or cannot be
 * read. GetNewPathForDupes keeps imports and downloads from overwriting an existing file by adding
 * a counter to the name. Import, rename, delete and listing catch their own exceptions, log them,
 * and report failure through false, null or by doing nothing.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using EvlaZo.BaseWindow;
using EvlaZo.Common;
using EvlaZo.GameHotKey.Model;
using EvlaZo.Helper;

namespace EvlaZo.GameHotKey.CustomCenter
{
    public class CustomCenterUtil
    {
        /// <summary>
        /// 导入全局设置到本地
        /// </summary>
        /// <param name="oldPath"></param>
        /// <returns></returns>
        public static bool ImportGlobalFile(string oldPath)
        {
            try
            {
                // A missing source is logged and reported as false before any folder is created or
                // any file is touched.
                if (!File.Exists(oldPath))
                {
                    Log.UserErr("", typeof(CustomCenterUtil).Name, "", "ImportGlobalFile - file not found. {" + oldPath + "}.");
                    return false;
                }
                string ext = Path.GetExtension(oldPath);
                // Files whose extension is not found in the hotkey suffix are rejected without
                // copying.
                if (!GameHotkeyConstant.HOTKEY_FILE_SUFFIX.Contains(ext))
                {
                    Log.UserErr("", typeof(CustomCenterUtil).Name, "", "ImportGlobalFile - extension error. {" + ext + "}.");
                    return false;
                }
                // Creating the folder here lets the first import succeed even before any download
                // has created it.
                if (!Directory.Exists(GameHotkeyConstant.GAME_DOWNLOAD_HOTKEY_SAVED_FOLDER))//创建目录
                {
                    Directory.CreateDirectory(GameHotkeyConstant.GAME_DOWNLOAD_HOTKEY_SAVED_FOLDER);
                }
                string fileName = Path.GetFileNameWithoutExtension(oldPath);
                // The copy keeps only the source's base name and always takes the standard suffix,
                // whatever accepted extension the source had.
                string saveFilePath = GameHotkeyConstant.GAME_DOWNLOAD_HOTKEY_SAVED_FOLDER + Path.DirectorySeparatorChar + fileName + GameHotkeyConstant.HOTKEY_FILE_SUFFIX;// 保存路径
                // Routing the target through GetNewPathForDupes keeps an existing setting with the
                // same name, so the import lands as name(1), name(2) and so on.
                FileOperate.FileCoppy(oldPath, GetNewPathForDupes(saveFilePath));
                return true;
            }
            catch (Exception e)
            {
                Log.UserErr("", typeof(CustomCenterUtil).Name, "", "ImportGlobalFile - error. " + e.ToString());
                return false;
            }
        }

        /// <summary>
        /// 重命名全局设置
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="newName"></param>
        public static void RenameGlobalFile(string fileName, string newName)
        {
            try
            {
                // Here fileName is the base name without extension, because the standard suffix is
                // appended; DelGlobalFile appends nothing.
                string path = GameHotkeyConstant.GAME_DOWNLOAD_HOTKEY_SAVED_FOLDER + Path.DirectorySeparatorChar + fileName + GameHotkeyConstant.HOTKEY_FILE_SUFFIX;
                if (!File.Exists(path))
                {
                    Log.UserErr("", typeof(CustomCenterUtil).Name, "", "RenameGlobalFile - file not found. {" + fileName + "}.");
                    return;
                }
                // The rename goes ahead only when the file parses into a bean, so a file that
                // readFileContent cannot read is left unchanged.
                GamehotkeySetDownloadBean fileContent = readFileContent(path);
                if (fileContent != null)
                {
                    // The new description is written back into the same file; every other
                    // property stays as it is.
                    using (PropertyOper oper = new PropertyOper(path))
                    {
                        oper.addProperty("SCRIPT_DESCRIPTION", newName);
                        oper.Save();
                    }
                }
            }
            catch (Exception e)
            {
                Log.UserErr("", typeof(CustomCenterUtil).Name, "", "RenameGlobalFile - error. " + e.ToString());
            }
        }

        /// <summary>
        /// 删除全局设置
        /// </summary>
        /// <param name="fileName"></param>
        public static void DelGlobalFile(string fileName)
        {
            try
            {
                // fileName must already carry its extension because nothing is appended here; a
                // file that does not exist is ignored without a log entry.
                string path = GameHotkeyConstant.GAME_DOWNLOAD_HOTKEY_SAVED_FOLDER + Path.DirectorySeparatorChar + fileName;
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
            }
            catch (Exception e)
            {
                Log.UserErr("", typeof(CustomCenterUtil).Name, "", "DelGlobalFile - error. " + e.ToString());
            }
        }

        /// <summary>
        /// 获取所有全局设置
        /// </summary>
        /// <returns></returns>
        public static JArray ReadAllGlobalDatum(DevicesMainWindow mainForm)
        {
            JArray ja = null;
            try
            {
                string downloadDir = GameHotkeyConstant.GAME_DOWNLOAD_HOTKEY_SAVED_FOLDER;
                string dirName = GameHotkeyConstant.GetKeysPath(mainForm.ConnectMain, GameHotkeyConstant.KEYS_FLAG.USER, mainForm.IsDeviceConnected() && !string.IsNullOrEmpty(mainForm?.DevViewModel?.DevModel?.DevSerial) ? (mainForm?.DevViewModel?.DevModel?.DevSerial?.Replace(".", "_").Replace(":", "_")) : ""); //本地用户设置目录
                var globalDatum = new List<GamehotkeySetDownloadBean>();
                DirectoryInfo directory = new DirectoryInfo(downloadDir);
                string globalDefName = CommonHelper.GetLanguageStr("tg.hotkey.setting.download.global.defname");
                GamehotkeySetDownloadBean tmp = null;
                string ext = null;
                // num counts the unnamed files within one folder so that each gets a distinct
                // default name; it is reset before the user folder is read.
                int num = 0;
                if (Directory.Exists(downloadDir))
                {
                    foreach (FileInfo file in directory.GetFiles())
                    {
                        ext = Path.GetExtension(file.FullName);
                        if (!GameHotkeyConstant.HOTKEY_FILE_SUFFIX.Contains(ext))
                        {
                            continue;
                        }
                        tmp = readFileContent(file.FullName);
                        if (tmp != null)
                        {
                            tmp.FloderDownload();
                            if (string.IsNullOrEmpty(tmp.scriptDescription))
                            {
                                // Unnamed files are numbered in the order GetFiles returns them.
                                // The first gets the plain default name and later ones get (1),
                                // (2), and so on, so three unnamed files become D, D(1), D(2).
                                if (num > 0)
                                {
                                    tmp.scriptDescription = globalDefName + "(" + num + ")";
                                }
                                else
                                {
                                    tmp.scriptDescription = globalDefName;
                                }
                                num++;
                            }
                            globalDatum.Add(tmp);
                        }
                    }
                }
                if (Directory.Exists(dirName))
                {
                    num = 0;
                    directory = new DirectoryInfo(dirName);
                    // User-folder files use their own default name and a fresh count, so their
                    // numbering starts again at the plain name.
                    globalDefName = CommonHelper.GetLanguageStr("tg.hotkey.setting.download.local.defname");
                    foreach (FileInfo file in directory.GetFiles())
                    {
                        ext = Path.GetExtension(file.FullName);
                        if (!GameHotkeyConstant.HOTKEY_FILE_SUFFIX.Contains(ext))
                        {
                            continue;
                        }
                        tmp = readFileContent(file.FullName);
                        if (tmp != null)
                        {
                            // Beans from the user folder get FloderUser, while beans from the
                            // download folder get FloderDownload.
                            tmp.FloderUser();
                            if (tmp.scriptDescription == null || StringHelper.IsNullOrEmpty(tmp.scriptDescription))
                            {
                                if (num > 0)
                                {
                                    tmp.scriptDescription = globalDefName + "(" + num + ")";
                                }
                                else
                                {
                                    tmp.scriptDescription = globalDefName;
                                }
                                num++;
                            }
                            globalDatum.Add(tmp);
                        }
                    }
                }
                if (globalDatum != null && globalDatum.Count > 0)
                {
                    // lastModified holds the file's write time as a Windows file time, so a
                    // descending sort puts the most recently written file first across both
                    // folders.
                    globalDatum = globalDatum.OrderByDescending(s => s.lastModified).ToList();
                }
                // An empty list still yields an empty JArray. null is returned only when something
                // above throws, for example when mainForm is null.
                ja = JArray.FromObject(globalDatum);
            }
            catch (Exception e)
            {
                Log.UserErr(mainForm?.DevViewModel?.DevModel?.DevSerial, typeof(CustomCenterUtil).Name, "", "ReadAllGlobalDatum - error. " + e.ToString());
            }
            return ja;
        }

        /// <summary>
        /// 读取文件
        /// </summary>
        /// <param name="readFile"></param>
        /// <returns></returns>
        public static GamehotkeySetDownloadBean readFileContent(string readFile)
        {
            // Stays null when the file does not exist or loading throws; the listing loops skip
            // such files.
            GamehotkeySetDownloadBean result = null;
            if (File.Exists(readFile))
            {
                try
                {
                    using (PropertyOper oper = new PropertyOper(readFile))
                    {
                        // ID defaults to "0" when it is absent, and the text fields pass through
                        // StringHelper.UnicodeToString before they are used.
                        string id = oper.getProperty("ID", "0");
                        string description = StringHelper.UnicodeToString(oper.getProperty("SCRIPT_DESCRIPTION", ""));
                        string explain = StringHelper.UnicodeToString(oper.getProperty("SCRIPT_EXPLAIN", ""));
                        string image = StringHelper.UnicodeToString(oper.getProperty("SCRIPT_IMAGE", ""));
                        string isFuncKeyPanelScript = StringHelper.UnicodeToString(oper.getProperty("SCRIPT_V", ""));
                        // The whole property set is also kept as raw text, one key=value per line
                        // joined with \n, in the order oper.Keys yields the keys.
                        StringBuilder sb = new StringBuilder();
                        foreach (string key in oper.Keys)
                        {
                            sb.Append(string.Format("{0}={1}\n", key, oper[key]));
                        }
                        FileInfo fileInfo = new FileInfo(readFile);
                        string gameHotkeyName = Path.GetFileNameWithoutExtension(readFile);
                        result = new GamehotkeySetDownloadBean(description, explain, sb.ToString(), gameHotkeyName, image);
                        result.id = id;
                        // appKeyScriptVersion defaults to "-1" when the file has none.
                        result.appKeyScriptVersion = oper.getProperty("appKeyScriptVersion", "-1");
                        result.lastModified = fileInfo.LastWriteTime.ToFileTime();
                        // A SCRIPT_V of "true" in any letter case sets isVip to "2"; any other
                        // value leaves isVip as the constructor set it.
                        if (!StringHelper.IsNullOrEmpty(isFuncKeyPanelScript) && StringHelper.EqualsIgnoreCase(isFuncKeyPanelScript, "true"))
                        {
                            result.isVip = "2";
                        }
                    }
                }
                catch (Exception e)
                {
                    Log.UserErr("", typeof(CustomCenterUtil).Name, "", "readFileContent - Load file failed. " + e.ToString());
                }
            }
            return result;
        }

        /// <summary>
        /// 脚本名称重名，添加(***)
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static string GetNewPathForDupes(string path)
        {
            // A free path is returned trimmed. Otherwise a counter is placed before the extension
            // and raised until no file has that name: with a.ext and a(1).ext present, the result
            // is a(2).ext.
            string newPath = path.Trim();
            // 如果文件存在
            if (File.Exists(path))
            {
                string p = Path.GetDirectoryName(path);
                string fileName = Path.GetFileNameWithoutExtension(path);
                string ext = Path.GetExtension(path);
                int i = 1;
                do
                {
                    // The counter is always added to the original base name, so the result is
                    // a(2).ext rather than a(1)(1).ext; the loop has no upper bound.
                    string tempPath = string.Format("{0}({1}){2}", fileName, i, ext);
                    newPath = Path.Combine(p, tempPath);
                    i++;
                }
                while (File.Exists(newPath));
            }
            return newPath;
        }

    }
}
