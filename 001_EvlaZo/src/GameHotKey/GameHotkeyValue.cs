using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using EvlaZo.Common;
using EvlaZo.GameHotKey.Model;
using EvlaZo.GameHotKey.Widget;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace EvlaZo.GameHotKey
{
    /// <summary>
    /// One key mapping file of the user keys folder ("KEY=value" lines, see PropertyOper): what the
    /// editor saves and loads, what the lists read, and what the running mapping asks for its
    /// circles and points. name is the file name without its suffix; for the mapping in use that is
    /// the one GameControlMode.checkWhetherOfficialOrPrivateBeingUsed names for the package.
    /// </summary>
    public class GameHotkeyValue : IDisposable
    {
        /// <summary>
        /// The version of a mapping that never came from the server.
        /// </summary>
        public const int INVALID_VERSION = -1;

        private readonly DevicesMainWindow mainForm;
        private readonly string name;
        private string keyboardFileName;
        private PropertyOper oper;

        public GameHotkeyValue(DevicesMainWindow mainForm, string name, bool isReadSystemConfigForAimMode = false)
        {
            this.mainForm = mainForm;
            // A caller may hand in a whole path; the file is always looked up in the keys folder.
            // Package names hold dots, so only the mapping suffix is taken off.
            name = Path.GetFileName(name ?? string.Empty);
            if (name.EndsWith(GameHotkeyConstant.HOTKEY_FILE_SUFFIX, StringComparison.OrdinalIgnoreCase))
            {
                name = name.Substring(0, name.Length - GameHotkeyConstant.HOTKEY_FILE_SUFFIX.Length);
            }
            this.name = name;
            this.keyboardFileName = this.name + GameHotkeyConstant.HOTKEY_FILE_SUFFIX;
            this.oper = new PropertyOper(GetKeyFilePath());
        }

        /// <summary>
        /// The user keys folder of the connected device, or the shared one; the downloaded file in
        /// use stays in the downloaded keys folder it was picked from (as ReadHotKeyFileInfo finds it).
        /// </summary>
        private string GetKeysFolder()
        {
            if (mainForm != null && mainForm.MobileSettingValue.isOnKeyDownloadMode() && name.Equals(mainForm.MobileSettingValue.getUseDownloadKeyFile())
                && !GameHotkeyConstant.USE_DOWNLOAD_KEY_FOLDER_USER.Equals(mainForm.MobileSettingValue.getUseDownloadKeyFolder()))
            {
                return GameHotkeyConstant.GAME_DOWNLOAD_HOTKEY_SAVED_FOLDER;
            }
            return GetUserKeysFolder();
        }

        private string GetUserKeysFolder()
        {
            string serial = string.Empty;
            if (mainForm != null && mainForm.IsDeviceConnected())
            {
                serial = mainForm.DevViewModel?.DevModel?.DevSerial?.Replace(".", "_").Replace(":", "_") ?? string.Empty;
            }
            return GameHotkeyConstant.GetKeysPath(mainForm?.ConnectMain, GameHotkeyConstant.KEYS_FLAG.USER, serial);
        }

        private string GetKeyFilePath()
        {
            return GetKeysFolder() + Path.DirectorySeparatorChar + keyboardFileName;
        }

        public string getKeyboardFileName()
        {
            return keyboardFileName;
        }

        /// <summary>
        /// Points this object at another file of the folder, after the caller renamed the file.
        /// </summary>
        public void setKeyboardFileName(string fileName)
        {
            keyboardFileName = fileName;
            oper.setFilePath(GetKeyFilePath());
        }

        public bool checkHotkeyFileExists()
        {
            return File.Exists(GetKeyFilePath());
        }

        /// <summary>
        /// A mapping is usable once its file holds at least one entry.
        /// </summary>
        public bool isValid()
        {
            return checkHotkeyFileExists() && oper.Count > 0;
        }

        /// <summary>
        /// Every entry of the file, key to value text.
        /// </summary>
        public ConcurrentDictionary<string, object> getAllHotkeys()
        {
            var result = new ConcurrentDictionary<string, object>();
            foreach (object key in oper.Keys)
            {
                result[key.ToString()] = oper[key];
            }
            return result;
        }

        /// <summary>
        /// Writes the whole mapping: the file then holds exactly these entries, in this order.
        /// </summary>
        public void save(Dictionary<string, object> data)
        {
            var newOper = new PropertyOper();
            newOper.setFilePath(GetKeyFilePath());
            foreach (var entry in data)
            {
                newOper.addProperty(entry.Key, entry.Value?.ToString() ?? string.Empty);
            }
            Directory.CreateDirectory(GetKeysFolder());
            newOper.Save();
            oper.Dispose();
            oper = newOper;
        }

        /// <summary>
        /// Sets one entry and writes the file.
        /// </summary>
        public void SaveKeyValueToFile(string key, string value)
        {
            oper.addProperty(key, value ?? string.Empty);
            Directory.CreateDirectory(GetKeysFolder());
            oper.Save();
        }

        /// <summary>
        /// Keeps the official mapping just opened as the package's official file, so the list
        /// can tell the server which version it holds.
        /// </summary>
        public void saveToOfficial(ConcurrentDictionary<string, object> hotKey)
        {
            if (hotKey == null)
            {
                return;
            }
            string folder = GameHotkeyConstant.GAME_OFFICIAL_HOTKEY_SAVED_FOLDER;
            Directory.CreateDirectory(folder);
            var official = new PropertyOper();
            string version = hotKey.TryGetValue("appKeyScriptVersion", out object v) && v != null ? v.ToString() : INVALID_VERSION.ToString();
            official.setFilePath(folder + Path.DirectorySeparatorChar + name + GameHotkeyConstant.SCRIPT_OFFICIAL_GROUP_SEPARATOR + version + GameHotkeyConstant.HOTKEY_FILE_SUFFIX);
            foreach (var entry in hotKey)
            {
                official.addProperty(entry.Key, entry.Value?.ToString() ?? string.Empty);
            }
            official.Save();
            official.Dispose();
        }

        /// <summary>
        /// The server version the mapping was taken from, or INVALID_VERSION.
        /// </summary>
        public int getHotkeyVersion()
        {
            object val = oper["appKeyScriptVersion"];
            return val != null && int.TryParse(val.ToString().Trim(), out int version) ? version : INVALID_VERSION;
        }

        /// <summary>
        /// Deletes a mapping file: the given one ("download" names the downloaded keys folder),
        /// or this object's file when no name is given.
        /// </summary>
        public void deleteCurFile(string fileName, string folder = "")
        {
            if (string.IsNullOrEmpty(fileName))
            {
                fileName = keyboardFileName;
            }
            if (!fileName.EndsWith(GameHotkeyConstant.HOTKEY_FILE_SUFFIX, StringComparison.OrdinalIgnoreCase))
            {
                fileName += GameHotkeyConstant.HOTKEY_FILE_SUFFIX;
            }
            string dir = "download".Equals(folder) ? GameHotkeyConstant.GAME_DOWNLOAD_HOTKEY_SAVED_FOLDER : GetUserKeysFolder();
            string path = dir + Path.DirectorySeparatorChar + fileName;
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }

        /// <summary>
        /// Deletes an official mapping file the server no longer offers.
        /// </summary>
        public void deleteSystemFile(string fileName)
        {
            string path = GameHotkeyConstant.GAME_OFFICIAL_HOTKEY_SAVED_FOLDER + Path.DirectorySeparatorChar + fileName + GameHotkeyConstant.HOTKEY_FILE_SUFFIX;
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }

        /// <summary>
        /// The official mappings kept for this package: script id to file name, the group
        /// separator and the version.
        /// </summary>
        public Dictionary<string, string> readAllSimilarOfficialile()
        {
            var result = new Dictionary<string, string>();
            foreach (string file in GetSimilarFiles(GameHotkeyConstant.GAME_OFFICIAL_HOTKEY_SAVED_FOLDER))
            {
                using (var fileOper = new PropertyOper(file))
                {
                    string id = fileOper["ID"]?.ToString();
                    if (string.IsNullOrEmpty(id))
                    {
                        continue;
                    }
                    string version = fileOper["appKeyScriptVersion"]?.ToString() ?? INVALID_VERSION.ToString();
                    result[id] = Path.GetFileNameWithoutExtension(file) + GameHotkeyConstant.SCRIPT_OFFICIAL_GROUP_SEPARATOR + version;
                }
            }
            return result;
        }

        /// <summary>
        /// The package's mappings in the user keys folder, as rows for the local list.
        /// </summary>
        public JArray readAllSimilarLocalFile()
        {
            var rows = new JArray();
            foreach (string file in GetSimilarFiles(GetKeysFolder()))
            {
                GamehotkeySetNormalBean bean = readFileContent(file, true);
                if (bean != null)
                {
                    JObject row = JObject.FromObject(bean);
                    row["folder"] = "user";
                    rows.Add(row);
                }
            }
            return rows;
        }

        private IEnumerable<string> GetSimilarFiles(string folder)
        {
            if (string.IsNullOrEmpty(name) || !Directory.Exists(folder))
            {
                return Enumerable.Empty<string>();
            }
            // The package's files are the package name itself, or it followed by "(n)" for a
            // copy or "_..." for the official, new and in-use marks; "com.a.b" is not "com.a.bc".
            return Directory.GetFiles(folder)
                .Where(f => f.EndsWith(GameHotkeyConstant.HOTKEY_FILE_SUFFIX, StringComparison.OrdinalIgnoreCase))
                .Where(f =>
                {
                    string fileName = Path.GetFileNameWithoutExtension(f);
                    return fileName.Equals(name, StringComparison.OrdinalIgnoreCase)
                        || fileName.StartsWith(name + "(", StringComparison.OrdinalIgnoreCase)
                        || fileName.StartsWith(name + "_", StringComparison.OrdinalIgnoreCase);
                })
                .OrderBy(f => f, StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Reads a mapping file into a row bean; with withScript the bean carries the file's
        /// lines too. Null when the file is missing.
        /// </summary>
        public GamehotkeySetNormalBean readFileContent(string filePath, bool withScript)
        {
            if (!File.Exists(filePath))
            {
                return null;
            }
            using (var fileOper = new PropertyOper(filePath))
            {
                var script = new StringBuilder();
                if (withScript)
                {
                    foreach (object key in fileOper.Keys)
                    {
                        script.Append(key).Append('=').Append(fileOper[key]).Append('\n');
                    }
                }
                var bean = new GamehotkeySetNormalBean(
                    StringHelper.UnicodeToString(fileOper["SCRIPT_DESCRIPTION"]?.ToString() ?? string.Empty),
                    StringHelper.UnicodeToString(fileOper["SCRIPT_EXPLAIN"]?.ToString() ?? string.Empty),
                    script.ToString(),
                    Path.GetFileNameWithoutExtension(filePath));
                bean.id = fileOper["ID"]?.ToString() ?? "0";
                bean.isVip = "true".Equals(fileOper["SCRIPT_V"]?.ToString(), StringComparison.OrdinalIgnoreCase) ? "1" : "-1";
                return bean;
            }
        }

        /// <summary>
        /// Radius of the direction pad, in panel units: half the pad's width.
        /// </summary>
        public int getDirectionCircle()
        {
            return GetCircle(GameHotkeyConstant.DIRECTION);
        }

        /// <summary>
        /// Radius of the slide pad, in panel units: half the pad's width.
        /// </summary>
        public int getSlideCircle()
        {
            return GetCircle(GameHotkeyConstant.SLIDE);
        }

        /// <summary>
        /// A pad is saved as records "keycode,KEY,x,y,left,top,width,height" split by ';', x and y
        /// being the centre in device pixels and the rest the pad in panel units. 0 when absent.
        /// </summary>
        private int GetCircle(string key)
        {
            string[] fields = FirstRecord(key);
            return fields != null && fields.Length > 6 && double.TryParse(fields[6], out double width) ? (int)(width / 2) : 0;
        }

        /// <summary>
        /// Where the view slide starts: the centre of the view slide pad in device pixels.
        /// </summary>
        public System.Drawing.Point getSlidePerspectivePoint()
        {
            string[] fields = FirstRecord(GameHotkeyConstant.SLIDE_PERSPECTIVEL);
            if (fields != null && fields.Length > 3 && int.TryParse(fields[2], out int x) && int.TryParse(fields[3], out int y))
            {
                return new System.Drawing.Point(x, y);
            }
            return new System.Drawing.Point(0, 0);
        }

        /// <summary>
        /// The direction auto set: the file is read anew, the game's preset becomes the direction
        /// pad's data, on the UP record where the editor keeps it (the first record when no key is
        /// UP), and the preset's random threshold the mapping's. False when the mapping has no
        /// direction key or the file doesn't hold the change afterwards.
        /// </summary>
        public bool ChangeDirectionAndRandomParms()
        {
            oper.reload();
            string[] records = (oper[GameHotkeyConstant.DIRECTION]?.ToString() ?? string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            int at = Array.FindIndex(records, r => r.Split(',').Length > 7 && r.Split(',')[1] == GameHotkeyConstant.KEY.UP.ToString());
            at = at < 0 ? Array.FindIndex(records, r => r.Split(',').Length > 7) : at;
            if (at < 0)
            {
                return false;
            }
            GameDirectionData data = GameDirectionData.ForPackage(mainForm?.getGameControlMode()?.getPackName() ?? name, out int randomThreshold);
            records[at] = string.Join(",", records[at].Split(',').Take(8)) + "," + JsonConvert.SerializeObject(data);
            string value = string.Join(";", records) + ";";
            oper.addProperty(GameHotkeyConstant.GAME_CONTROL_RANDOM_THRESHOLD, randomThreshold.ToString());
            SaveKeyValueToFile(GameHotkeyConstant.DIRECTION, value);
            oper.reload();
            return value.Equals(oper[GameHotkeyConstant.DIRECTION]?.ToString());
        }

        private string[] FirstRecord(string key)
        {
            string value = oper[key]?.ToString();
            if (string.IsNullOrEmpty(value))
            {
                return null;
            }
            string record = value.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).FirstOrDefault(r => r.Contains(","));
            return record?.Split(',');
        }

        public void Dispose()
        {
            oper?.Dispose();
        }
    }
}
