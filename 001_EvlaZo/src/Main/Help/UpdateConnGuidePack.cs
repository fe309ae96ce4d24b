/*
 * Keeps a local cache of HTML help pages for connection errors under Constants.TG_TEMP_PATH\help
 * and turns an error code plus vid/pid into a page URL. A JSON config file (html.cfg or
 * html_international.cfg, picked by Constants.International) records, per language, the subfolder
 * in use, its time and its version, and map.json inside that subfolder maps error keys to pages.
 * UnzipHelpPackage fills the cache from zip packages bundled with the install. Update downloads a
 * newer package from the server, checks its MD5, unpacks it and rewrites the config entry.
 * loadMapping turns map.json into the static mapping dictionary that getErrUrl reads, and
 * connHelpSubfolder, shared by all of them, is the folder that relative page names resolve
 * against.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using QRCoder;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using EvlaZo.Common;
using EvlaZo.InitEnviroment;
using EvlaZo.QRCoderControler;
using EvlaZo.Http.Client;
using EvlaZo.Pages.ConncetPages;
using EvlaZo.Util;

namespace EvlaZo.Main.Help
{
    /// <summary>
    /// Every member is static, so the subfolder and the mapping are process-wide. Only
    /// UnzipHelpPackage takes a lock; the other methods read and replace connHelpSubfolder and
    /// mapping without one.
    /// </summary>
    public class UpdateConnGuidePack
    {
        /// <summary>
        /// Per-edition config file names. Constants.International decides which one every method
        /// reads and writes, and CheckZipFileMatch deletes the help folder when the other edition's
        /// file is found there.
        /// </summary>
        public const string CONCFIG_FILE_HELP_GUIDE = "html.cfg";
        public const string CONCFIG_FILE_HELP_GUIDE_INTERNATIONAL = "html_international.cfg";
        /// <summary>
        /// Refreshes state in a fixed order: the subfolder is resolved first, then UnzipHelpPackage
        /// makes sure the bundled package is unpacked (it may delete and rebuild the help folder),
        /// and only then is map.json loaded. If the subfolder still does not exist on disk, an
        /// update thread is started from the manager's window; with a null manager that step is
        /// skipped.
        /// </summary>
        public static void ReloadMapping(ConnectPagesManager connectPagesManager)
        {
            //load data from install package
            connHelpSubfolder = getLastHtmlSubfolder(LanguageUtil.getCurrentLanguage());
            UnzipHelpPackage(false);
            // connHelpSubfolder is already set, so loadMapping does not look it up again. It only
            // switches it to backslashes and reads map.json from it, leaving mapping null if that
            // file is absent.
            loadMapping(LanguageUtil.getCurrentLanguage());
            // A failure value such as "-1" from getLastHtmlSubfolder is not an existing directory
            // either, so it also leads to the update thread.
            if ((!Directory.Exists(connHelpSubfolder)) && (connectPagesManager != null))
            {
                //help-guide html path not exist, run the stockpile service to upgrade
                new Initialization(connectPagesManager.ConnectManagerWnd).RunThreadOfUpdateCuideHtml();
            }
        }
        /// <summary>
        /// Finds the help page for an error. A vid that is null or "0" and a pid equal to "0"
        /// become the wildcard "*". The dictionary is then probed from most to least specific:
        /// code_vid_pid, code_vid_*, code_*_*, and finally *_*_*. Example: errCode "E7", vid "0",
        /// pid "12" gives "E7_*_12", then "E7_*_*" (twice), then "*_*_*", and the first key present
        /// wins. Null comes back when no key matches or no mapping could be loaded.
        /// </summary>
        public static string getErrUrl(string errCode, string vid, string pid)
        {

            if (vid == null || StringHelper.EqualsIgnoreCase("0", vid))
            {
                vid = "*";
            }
            // pid is dereferenced without a null check, so callers pass a non-null pid; only vid
            // accepts null.
            if (pid.Equals("0"))
            {
                pid = "*";
            }


            // Lazy load. mapping is null whenever map.json was missing or unreadable, so every
            // call in that state retries both the subfolder lookup and the file read.
            if ((mapping == null) || StringHelper.IsNullOrEmpty(connHelpSubfolder))
            {
                //reload mapping
                connHelpSubfolder = getLastHtmlSubfolder(LanguageUtil.getCurrentLanguage());
                loadMapping(LanguageUtil.getCurrentLanguage());
            }
            string resultUrl = null;
            if (mapping != null)
            {
                if (mapping.ContainsKey(errCode + "_" + vid + "_" + pid))
                {
                    resultUrl = mapping[errCode + "_" + vid + "_" + pid];
                }
                else if (mapping.ContainsKey(errCode + "_" + vid + "_*"))
                {
                    resultUrl = mapping[errCode + "_" + vid + "_*"];
                }
                else if (mapping.ContainsKey(errCode + "_*_*"))
                {
                    resultUrl = mapping[errCode + "_*_*"];
                }
                else if (mapping.ContainsKey("*_*_*"))
                {
                    resultUrl = mapping["*_*_*"];
                }
            }
            if (resultUrl == null)
            {
                return null;
            }
            // Values that start with http (in any case) are returned as they are. Anything else is
            // a path relative to the help subfolder. It is appended directly to connHelpSubfolder
            // with no separator inserted, so that folder string must end in one. Backslashes then
            // become forward slashes: "T\help\g3\g3\" plus "e7.html" gives "T/help/g3/g3/e7.html".
            // The second Replace matches the literal two characters "/+", not a pattern.
            if (!resultUrl.ToUpper().StartsWith("HTTP"))
            {
                resultUrl = connHelpSubfolder + resultUrl;
                resultUrl = resultUrl.Replace("\\", "/").Replace("/+", "/");
            }
            return resultUrl;
        }

        /// <summary>
        /// Folder the current help pages come from, as read from the config; loadMapping stores it
        /// with backslashes. It can also hold "-1", "-2" or "0" returned by getLastHtmlSubfolder,
        /// and then map.json is not found and mapping becomes null.
        /// </summary>
        private static string connHelpSubfolder = null;
        /// <summary>
        /// Temporary list used only inside loadMapping; it is set back to null once the dictionary
        /// is built.
        /// </summary>
        private static List<ProblemUrl> lstProblemUrl = null;
        /// <summary>
        /// Maps "code_vid_pid" keys, with "*" as wildcard, to page URLs or relative page paths.
        /// getErrUrl reads it, and loadMapping rebuilds it or sets it to null.
        /// </summary>
        private static Dictionary<string, string> mapping = null;
        /// <summary>
        /// Rebuilds mapping from map.json in connHelpSubfolder. The language argument is used only
        /// when connHelpSubfolder is empty; otherwise the current value stays. A missing file or
        /// any exception sets mapping to null. Dictionary.Add throws on a repeated code_vid_pid
        /// key, so one duplicate entry in map.json ends in the catch and drops the whole mapping. A
        /// top level that is not an array fails the cast the same way. An empty array leaves the
        /// previous mapping untouched.
        /// </summary>
        private static void loadMapping(string langauge)
        {
            if (StringHelper.IsNullOrEmpty(connHelpSubfolder))
            {
                connHelpSubfolder = getLastHtmlSubfolder(langauge);
            }

            // Update compares against this backslash form when it decides whether a new package
            // would land in the folder in use.
            connHelpSubfolder = connHelpSubfolder.Replace("/", "\\");
            Log.UserInfo("", typeof(UpdateConnGuidePack).Name, "", "Help Guide subfolder " + connHelpSubfolder.ToString());
            string mapJsonFile = connHelpSubfolder + "map.json";

            try
            {
                if (File.Exists(mapJsonFile))
                {
                    using (StreamReader sr = File.OpenText(mapJsonFile))
                    {
                        using (JsonTextReader reader = new JsonTextReader(sr))
                        {
                            JArray jArray = (JArray)JToken.ReadFrom(reader);
                            if (!StringHelper.IsNullOrEmpty(jArray))
                            {
                                // The JArray is turned back into a JSON string so ConvertJson can
                                // bind it to ProblemUrl objects. Each key joins code, vid and pid
                                // with underscores, the same format getErrUrl probes.
                                lstProblemUrl = ConvertJson.DeserializeJsonToList<ProblemUrl>(JsonConvert.SerializeObject(jArray));
                                mapping = new Dictionary<string, string>();
                                foreach (ProblemUrl problemUrl in lstProblemUrl)
                                {
                                    mapping.Add(problemUrl.getCode() + "_" + problemUrl.getVid() + "_" + problemUrl.getPid(), problemUrl.getUrl());
                                }

                                lstProblemUrl = null;
                                jArray = null;
                            }
                        }
                    }
                }
                else
                {
                    lstProblemUrl = null;
                    mapping = null;
                }
            }
            catch (Exception e)
            {
                Log.UserErr("", typeof(UpdateConnGuidePack).Name, "", "Exception occurs while parsing file, Exception: " + e.ToString());
                lstProblemUrl = null;
                mapping = null;
            }
        }
        /// <summary>
        /// Returns the configured subfolder for a language from the temp-folder config. If the
        /// config file is missing, it is created with defaults and the bare help directory is
        /// returned, without a trailing separator. "-1" is returned when that creation fails, "-2"
        /// when no entry has the language, and "0" when reading or parsing throws. Matching on lang
        /// is exact and case-sensitive.
        /// </summary>
        public static string getLastHtmlSubfolder(string langauge)
        {
            // This dirPath has no trailing separator, unlike the help paths built in the other
            // methods.
            string dirPath = Constants.TG_TEMP_PATH + Path.DirectorySeparatorChar + "help";
            Log.UserInfo("", typeof(UpdateConnGuidePack).Name, "", "Config path is [ " + dirPath + " ]");
            string cfgFile;
            if (Constants.International)
            {
                cfgFile = dirPath + Path.DirectorySeparatorChar + CONCFIG_FILE_HELP_GUIDE_INTERNATIONAL;
            }
            else
            {
                cfgFile = dirPath + Path.DirectorySeparatorChar + CONCFIG_FILE_HELP_GUIDE;
            }
            // A config created here is not read back, so the caller gets the help directory itself
            // rather than a language entry.
            if (!File.Exists(cfgFile))
            {
                if (!initCfgFile())
                {
                    Log.UserErr("", typeof(UpdateConnGuidePack).Name, "", "Failed to initialize.  " + cfgFile);
                    return "-1";
                }
                return dirPath;
            }
            else
            {
                try
                {
                    List<HtmlCfgInfo> lstHtmlCfgInfo = new List<HtmlCfgInfo>();
                    using (StreamReader sr = File.OpenText(cfgFile))
                    {
                        using (JsonTextReader reader = new JsonTextReader(sr))
                        {
                            JArray jArray = (JArray)JToken.ReadFrom(reader);
                            if (!StringHelper.IsNullOrEmpty(jArray))
                            {
                                lstHtmlCfgInfo = ConvertJson.DeserializeJsonToList<HtmlCfgInfo>(JsonConvert.SerializeObject(jArray));
                                jArray = null;
                            }
                        }
                    }

                    //find the latest subfolder that correspond to system-language
                    foreach (HtmlCfgInfo htmlCfgInfo in lstHtmlCfgInfo)
                    {
                        // The first matching entry wins here, whereas UnzipHelpPackage keeps the
                        // last match when a language appears more than once.
                        if (langauge.Equals(htmlCfgInfo.getLang()))
                        {
                            return htmlCfgInfo.getLastHtmlSubfolder();
                        }
                    }
                    return "-2";
                }
                catch (Exception e)
                {
                    Log.UserErr("", typeof(UpdateConnGuidePack).Name, "", "Exception occurs while parsing file, Exception: " + e.ToString());
                    return "0";
                }
            }
        }
        private static bool initCfgFile()
        {
            string dirPath = Constants.TG_TEMP_PATH + Path.DirectorySeparatorChar + "help" + Path.DirectorySeparatorChar;
            string cfgFile;
            if (Constants.International)
            {
                cfgFile = dirPath + Path.DirectorySeparatorChar + CONCFIG_FILE_HELP_GUIDE_INTERNATIONAL;
            }
            else
            {
                cfgFile = dirPath + Path.DirectorySeparatorChar + CONCFIG_FILE_HELP_GUIDE;
            }
            if (!File.Exists(cfgFile))
            {
                try
                {
                    if (!Directory.Exists(dirPath))
                    {
                        Directory.CreateDirectory(dirPath);
                    }
                    //create the config file
                    File.Create(cfgFile).Close();
                    //write the default content in the config file with utf-8
                    List<HtmlCfgInfo> lstHtmlCfgInfo = new List<HtmlCfgInfo>();
                    HtmlCfgInfo htmlCfgInfoDefaultEn = new HtmlCfgInfo("en", "0", dirPath, "1.0.0.1");
                    HtmlCfgInfo htmlCfgInfoDefaultZh = new HtmlCfgInfo("zh", "0", dirPath, "1.0.0.1");
                    HtmlCfgInfo htmlCfgInfoDefaultJa = new HtmlCfgInfo("ja", "0", dirPath, "1.0.0.1");
                    HtmlCfgInfo htmlCfgInfoDefaultKo = new HtmlCfgInfo("ko", "0", dirPath, "1.0.0.1");
                    lstHtmlCfgInfo.Add(htmlCfgInfoDefaultEn);
                    lstHtmlCfgInfo.Add(htmlCfgInfoDefaultZh);
                    lstHtmlCfgInfo.Add(htmlCfgInfoDefaultJa);
                    lstHtmlCfgInfo.Add(htmlCfgInfoDefaultKo);
                    string jsonArray = listToJsonArray(lstHtmlCfgInfo);
                    // The file was just created empty, so opening it in append mode writes the
                    // JSON as its whole content.
                    StreamWriter sw = new StreamWriter(cfgFile, true, Encoding.UTF8);
                    sw.Write(jsonArray);
                    sw.Flush();
                    sw.Close();

                    string newPath2 = dirPath + Path.DirectorySeparatorChar + "img";
                    if (!File.Exists(newPath2))
                    {
                        File.Create(newPath2).Close();
                    }
                }
                catch (Exception e)
                {
                    Log.UserErr("", typeof(UpdateConnGuidePack).Name, "", "Exception occurs while creating file, Exception: " + e.ToString());
                    return false;
                }
                return true;
            }
            return true;
        }
        /// <summary>
        /// Serializes entries to the config format with keys lang, time, lastHtmlSubfolder and
        /// version. Subfolders are stored with forward slashes, and the readers switch them back to
        /// backslashes before use. Returns null if any entry throws, for example on a null
        /// subfolder.
        /// </summary>
        private static string listToJsonArray(List<HtmlCfgInfo> lstCfgInfo)
        {
            try
            {
                JArray jArray = new JArray();
                JObject jObject = null;
                foreach (HtmlCfgInfo htmlCfgInfo in lstCfgInfo)
                {
                    jObject = new JObject();
                    jObject.Add("lang", htmlCfgInfo.getLang());
                    jObject.Add("time", htmlCfgInfo.getTime());
                    jObject.Add("lastHtmlSubfolder", htmlCfgInfo.getLastHtmlSubfolder().Replace("\\", "/").Replace("/+", "/"));
                    jObject.Add("version", htmlCfgInfo.getVersion());
                    jArray.Add(jObject);
                    jObject = null;
                }
                return JsonConvert.SerializeObject(jArray);
            }
            catch (Exception e)
            {
                Log.UserErr("", typeof(UpdateConnGuidePack).Name, "", "listToJsonArray error.  " + e.ToString());
                return null;
            }
        }
        /// <summary>
        /// Makes sure TG_TEMP_PATH\help\zip exists, then copies into it every file from the
        /// install's help\international or help\china folder (by edition) that is not already
        /// there. Existing copies are never overwritten; UnzipHelpPackage deletes one zip and then
        /// calls this method to get a fresh copy. A missing source folder is only logged, and an
        /// IOException on one file is logged while the loop goes on.
        /// </summary>
        public static void CheckZipFilesExist()
        {
            string zipPath = Constants.TG_TEMP_PATH + Path.DirectorySeparatorChar + "help" + Path.DirectorySeparatorChar + "zip";
            try
            {
                if (!Directory.Exists(zipPath))
                {
                    Directory.CreateDirectory(zipPath);
                }
            }
            catch (Exception e)
            {
                Log.UserErr("", typeof(UpdateConnGuidePack).Name, "", "Create the zip foloder error.  " + e.ToString());
                return;
            }
            string zipPathString;
            if (Constants.International)
            {
                zipPathString = Constants.APP_RUN_PATH() + "help" + Path.DirectorySeparatorChar + "international";
            }
            else
            {
                zipPathString = Constants.APP_RUN_PATH() + "help" + Path.DirectorySeparatorChar + "china";
            }

            if (!Directory.Exists(zipPathString))
            {
                Log.UserErr("", typeof(UpdateConnGuidePack).Name, "", "zipPathString: " + zipPathString + " is not exist!");
            }
            else
            {
                Log.UserInfo("", typeof(UpdateConnGuidePack).Name, "", "zipPathString: " + zipPathString);
                DirectoryInfo thisDirectory = new DirectoryInfo(zipPathString);
                foreach (FileInfo fileinfo in thisDirectory.GetFiles("*.*"))
                {
                    string newFile = zipPath + Path.DirectorySeparatorChar + fileinfo.Name;
                    if (!File.Exists(newFile))
                    {
                        try
                        {
                            FileOperate.FileCoppy(fileinfo.FullName, newFile);
                            Log.UserInfo("", typeof(UpdateConnGuidePack).Name, "", "copy file[ " + fileinfo.FullName + " ] into [ " + newFile + " ].");
                        }
                        catch (IOException e)
                        {
                            Log.UserErr("", typeof(UpdateConnGuidePack).Name, "", "copy file Exception.  " + e.ToString());
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Lock object for UnzipHelpPackage, so calls from different threads run one at a time. It
        /// is a public static field, so any other code that locks on it joins the same exclusion.
        /// </summary>
        public static byte[] LOCK_UPDATE = new byte[1];

        /// <summary>
        /// Makes sure the bundled help package for the current language is unpacked. The order
        /// matters: wrong-edition data is removed, then an older cached config causes the whole
        /// help folder to be deleted, then zips are recopied, and only then is the config checked.
        /// With no cached config, the install copy is copied in and its package always unpacked.
        /// With one, unpacking happens only when the configured folder is missing or isEnforce is
        /// true. Returns false on failures, and true both on success and when the needed zip is
        /// absent.
        /// </summary>
        public static bool UnzipHelpPackage(bool isEnforce = false)
        {
            lock (LOCK_UPDATE)
            {
                CheckZipFileMatch();
                string dirPath = Constants.TG_TEMP_PATH + Path.DirectorySeparatorChar + "help" + Path.DirectorySeparatorChar;
                string resourcePath = Constants.APP_RUN_PATH() + "resource" + Path.DirectorySeparatorChar;
                string cfgFileTmp;
                string cfgFileInstall;
                if (Constants.International)
                {
                    cfgFileTmp = dirPath + CONCFIG_FILE_HELP_GUIDE_INTERNATIONAL;
                    cfgFileInstall = resourcePath + CONCFIG_FILE_HELP_GUIDE_INTERNATIONAL;
                }
                else
                {
                    cfgFileTmp = dirPath + CONCFIG_FILE_HELP_GUIDE;
                    cfgFileInstall = resourcePath + CONCFIG_FILE_HELP_GUIDE;
                }

                if (File.Exists(cfgFileTmp) && File.Exists(cfgFileInstall))
                {
                    HtmlCfgInfo htmlCfgInfoTmp = GetGuideAttribute(cfgFileTmp);
                    HtmlCfgInfo htmlCfgInfoInstall = GetGuideAttribute(cfgFileInstall);
                    if (htmlCfgInfoTmp != null && htmlCfgInfoInstall != null)
                    {
                        Version tmpVersion = new Version(htmlCfgInfoTmp.getVersion());
                        Version installVersion = new Version(htmlCfgInfoInstall.getVersion());
                        Log.UserInfo("", typeof(UpdateConnGuidePack).Name, "", "htmlCfgInfoTmp version: " + tmpVersion);
                        Log.UserInfo("", typeof(UpdateConnGuidePack).Name, "", "htmlCfgInfoInstall version: " + installVersion);
                        if (installVersion > tmpVersion) {
                            Log.UserInfo("", typeof(UpdateConnGuidePack).Name, "", "help-guide html in install version is greater than in appdata path, delete help-guide html in appdata path.");
                            FileOperate.DeleteFolder(Constants.TG_TEMP_PATH + Path.DirectorySeparatorChar + "help");
                        }
                    }
                    else if (htmlCfgInfoTmp == null)
                    {
                        // A cached config without an entry for the current language is deleted on
                        // its own, which also sends control into the fresh-config branch below.
                        Log.UserErr("", typeof(UpdateConnGuidePack).Name, "", "not found html attribute with Language " + LanguageUtil.getCurrentLanguage() + " in appdata path, delete file " + cfgFileTmp);
                        File.Delete(cfgFileTmp);
                    }
                    else
                    {
                        Log.UserErr("", typeof(UpdateConnGuidePack).Name, "", "not found html attribute with Language " + LanguageUtil.getCurrentLanguage() + " in install path.");
                    }


                }
                else
                {
                    // When either file is missing, the version check is skipped and only logged.
                    if (!File.Exists(cfgFileTmp))
                    {
                        Log.UserInfo("", typeof(UpdateConnGuidePack).Name, "", "file of cfgFileTm(" + cfgFileTmp + ") not exist.");
                    }
                    else
                    {
                        Log.UserInfo("", typeof(UpdateConnGuidePack).Name, "", "file of cfgFileInstall(" + cfgFileInstall + ") not exist.");
                    }

                }

                // Runs after any deletion above, so the zip folder is filled again before a zip is
                // looked up.
                CheckZipFilesExist();
                string unZipFilePath = Constants.TG_TEMP_PATH + Path.DirectorySeparatorChar + "help" + Path.DirectorySeparatorChar;
                if (!Directory.Exists(unZipFilePath))
                {
                    try
                    {
                        Directory.CreateDirectory(unZipFilePath);
                    }
                    catch (Exception e)
                    {
                        Log.UserErr("", typeof(UpdateConnGuidePack).Name, "", "unzipHelpPackage - mkdirs failed.  " + e.ToString());
                        return false;
                    }
                }
                string cfgFile;
                if (Constants.International)
                {
                    cfgFile = unZipFilePath + CONCFIG_FILE_HELP_GUIDE_INTERNATIONAL;
                }
                else
                {
                    cfgFile = unZipFilePath + CONCFIG_FILE_HELP_GUIDE;
                }

                // Fresh-config branch: the install config is copied over and its package is
                // unpacked from the bundled zip.
                if (!File.Exists(cfgFile))
                {
                    string language = LanguageUtil.getCurrentLanguage();
                    Log.UserInfo("", typeof(UpdateConnGuidePack).Name, "", "Unpack help guide path: " + unZipFilePath + " and langauge is " + language);
                    string cfgFilePattern = Constants.APP_RUN_PATH() + "resource";
                    string cfgFilePatternFile;
                    if (Constants.International)
                    {
                        cfgFilePatternFile = cfgFilePattern + Path.DirectorySeparatorChar + CONCFIG_FILE_HELP_GUIDE_INTERNATIONAL;
                    }
                    else
                    {
                        cfgFilePatternFile = cfgFilePattern + Path.DirectorySeparatorChar + CONCFIG_FILE_HELP_GUIDE;
                    }
                    try
                    {
                        FileOperate.FileCoppy(cfgFilePatternFile, cfgFile);
                        //after copy HtmlCfg File, get latest subfolder to init ubnzip pack

                        List<HtmlCfgInfo> lstHtmlCfgInfo = new List<HtmlCfgInfo>();
                        using (StreamReader sr = File.OpenText(cfgFile))
                        {
                            using (JsonTextReader reader = new JsonTextReader(sr))
                            {
                                JArray jArray = (JArray)JToken.ReadFrom(reader);
                                if (!StringHelper.IsNullOrEmpty(jArray))
                                {
                                    lstHtmlCfgInfo = ConvertJson.DeserializeJsonToList<HtmlCfgInfo>(JsonConvert.SerializeObject(jArray));
                                    jArray = null;
                                }
                            }
                        }

                        //find the latest subfolder that corresponds to system-language
                        string subfolderFound = null;
                        // Unlike getLastHtmlSubfolder, the loop does not stop, so the last entry
                        // for the language wins.
                        foreach (HtmlCfgInfo htmlCfgInfo in lstHtmlCfgInfo)
                        {
                            if (language.Equals(htmlCfgInfo.getLang()))
                            {
                                subfolderFound = htmlCfgInfo.getLastHtmlSubfolder();
                            }
                        }
                        if (StringHelper.IsNullOrEmpty(subfolderFound))
                        {
                            Log.SystemErr("", typeof(UpdateConnGuidePack).Name, "", "Found unzip file is null.");
                            return false;
                        }
                        // Splitting on Path.DirectorySeparatorChar after switching to backslashes
                        // relies on that separator being a backslash. For "T/help/g3/g3/" the
                        // parts end in "g3", "g3", "". The one before last names the zip "g3.zip",
                        // and cutting "g3" plus one separator off the end leaves "T\help\g3\", to
                        // which one more separator is appended. The archive is unpacked into that
                        // parent, the layout Update produces, where the archive holds a folder of
                        // the same name.
                        subfolderFound = subfolderFound.Replace("/", "\\");
                        string[] localSubfolders = subfolderFound.Split(Path.DirectorySeparatorChar);
                        string localZipName = localSubfolders[localSubfolders.Length - 2] + ".zip";
                        string localZipPath = unZipFilePath + "zip" + Path.DirectorySeparatorChar + localZipName;
                        subfolderFound = subfolderFound.Substring(0, subfolderFound.Length - localSubfolders[localSubfolders.Length - 2].Length - 1) + Path.DirectorySeparatorChar;

                        // The cached zip is deleted and at once recopied from the install folder,
                        // so the package unpacked here is the bundled one and not an earlier
                        // download with the same name.
                        FileOperate.FileDel(localZipPath);

                        CheckZipFilesExist();

                        // A missing zip is logged but reported as success, so callers do not treat
                        // it as a failure.
                        if (!File.Exists(localZipPath))
                        {
                            Log.UserErr("", typeof(UpdateConnGuidePack).Name, "", "The zip package: { " + localZipPath + " } does not exist!.");
                            return true;
                        }
                        try
                        {
                            SharpZip.UnpackFiles(localZipPath, subfolderFound);
                        }
                        catch (Exception e)
                        {
                            Log.UserErr("", typeof(UpdateConnGuidePack).Name, "", "Exception occurs while UnpackFiles.  " + e.ToString());
                            return false;
                        }

                        // QR codes are created again from all local IP addresses once new pages
                        // are on disk.
                        QRCoderEncoder.CreateAllQRCoder(Initialization.GetAllIpAddress());

                        return true;
                    }
                    catch (Exception e)
                    {
                        Log.UserErr("", typeof(UpdateConnGuidePack).Name, "", "unzipHelpPackage error.  " + e.ToString());
                        return false;
                    }
                }
                else
                {
                    //not need to copy the help package, just get the subfolder
                    try
                    {
                        // Cached-config branch: the existing config is read again to find the
                        // current language's subfolder.
                        List<HtmlCfgInfo> lstHtmlCfgInfo = new List<HtmlCfgInfo>();
                        using (StreamReader sr = File.OpenText(cfgFile))
                        {
                            using (JsonTextReader reader = new JsonTextReader(sr))
                            {
                                JArray jArray = (JArray)JToken.ReadFrom(reader);
                                if (!StringHelper.IsNullOrEmpty(jArray))
                                {
                                    lstHtmlCfgInfo = ConvertJson.DeserializeJsonToList<HtmlCfgInfo>(JsonConvert.SerializeObject(jArray));
                                }
                            }
                        }

                        //find the latest subfolder that corresponds to system-language
                        string subfolderFound = null;
                        string language = LanguageUtil.getCurrentLanguage();
                        foreach (HtmlCfgInfo htmlCfgInfo in lstHtmlCfgInfo)
                        {
                            if (language.Equals(htmlCfgInfo.getLang()))
                            {
                                subfolderFound = htmlCfgInfo.getLastHtmlSubfolder();
                            }
                        }
                        // If no entry has the current language, the method fails without unpacking
                        // anything.
                        if (subfolderFound == null)
                        {
                            Log.UserErr("", typeof(UpdateConnGuidePack).Name, "", "Not found unzip path!");
                            return false;
                        }

                        subfolderFound = subfolderFound.Replace("/", "\\");
                        // Usual fast path: the folder exists, so nothing is unpacked and only the
                        // QR codes are refreshed on a background task. isEnforce true skips this
                        // and unpacks again over the existing folder.
                        if (!isEnforce && Directory.Exists(subfolderFound))
                        {
                            //background refresh now.
                            UpdateQRCorder();
                            return true;
                        }

                        Log.UserInfo("", typeof(UpdateConnGuidePack).Name, "", "Unpack help guide path: " + unZipFilePath + " and langauge is " + language);
                        subfolderFound = subfolderFound.Replace("/", "\\");
                        // Same path parsing as in the branch above. Here the zip is not deleted
                        // and recopied first, so whatever file in the zip folder has that name is
                        // used, and that may be a downloaded package.
                        string[] localSubfolders = subfolderFound.Split(Path.DirectorySeparatorChar);
                        string localZipName = localSubfolders[localSubfolders.Length - 2] + ".zip";
                        string localZipPath = unZipFilePath + "zip" + Path.DirectorySeparatorChar + localZipName;
                        subfolderFound = subfolderFound.Substring(0, subfolderFound.Length - localSubfolders[localSubfolders.Length - 2].Length - 1) + Path.DirectorySeparatorChar;

                        if (!File.Exists(localZipPath))
                        {
                            Log.UserErr("", typeof(UpdateConnGuidePack).Name, "", "The zip package: " + localZipPath + " does not exist!.");
                            return true;
                        }
                        try
                        {
                            SharpZip.UnpackFiles(localZipPath, subfolderFound);
                        }
                        catch (Exception e)
                        {
                            Log.UserErr("", typeof(UpdateConnGuidePack).Name, "", "Exception occurs while UnpackFiles(" + localZipPath + "): " + e.ToString());
                            return false;
                        }

                        QRCoderEncoder.CreateAllQRCoder(Initialization.GetAllIpAddress());

                        return true;
                    }
                    catch (Exception e)
                    {
                        Log.UserErr("", typeof(UpdateConnGuidePack).Name, "", "unzipHelpPackage error.  " + e.ToString());
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// The task is started and never awaited. UnzipHelpPackage returns, and releases its lock,
        /// while the refresh may still be running, and an exception inside it does not reach any
        /// caller.
        /// </summary>
        private static void UpdateQRCorder()
        {
            Task tsk = new Task(() =>
            {
                Log.UserInfo("", typeof(UpdateConnGuidePack).Name, "", "Update QRCoder.");
                QRCoderEncoder.RefreshAllQRCoder(Initialization.GetAllIpAddress());
            });
            tsk.Start();
        }

        /// <summary>
        /// Only one edition's config should be in the temp help folder. Finding the other edition's
        /// file deletes the whole help folder, so UnzipHelpPackage, which calls this first,
        /// rebuilds everything for the current edition.
        /// </summary>
        public static void CheckZipFileMatch()
        {
            string cfgFile;
            if (Constants.International)
            {
                cfgFile = Constants.TG_TEMP_PATH + Path.DirectorySeparatorChar + "help" + Path.DirectorySeparatorChar + CONCFIG_FILE_HELP_GUIDE;
                if (File.Exists(cfgFile))
                {
                    Log.UserWarning("", typeof(UpdateConnGuidePack).Name, "", cfgFile + "Currently client version is international, but file[" + cfgFile + "] is not international!");
                    FileOperate.DeleteFolder(Constants.TG_TEMP_PATH + Path.DirectorySeparatorChar + "help");
                }
            }
            else
            {
                cfgFile = Constants.TG_TEMP_PATH + Path.DirectorySeparatorChar + "help" + Path.DirectorySeparatorChar + CONCFIG_FILE_HELP_GUIDE_INTERNATIONAL;
                if (File.Exists(cfgFile))
                {
                    Log.UserWarning("", typeof(UpdateConnGuidePack).Name, "", cfgFile + "Currently client version is china, but file[" + cfgFile + "] is not china!");
                    FileOperate.DeleteFolder(Constants.TG_TEMP_PATH + Path.DirectorySeparatorChar + "help");
                }
            }

        }
        /// <summary>
        /// Asks the server for a newer help package and installs it. Returns true when nothing
        /// needs updating or the new package was unpacked and recorded. Returns false on a server
        /// or download failure, an offline result, a bad name or MD5, an unpack error, or when the
        /// expected folder is not in the archive.
        /// </summary>
        public static bool Update(string productId, string language, string productVersion, string proxyIP, int porxyPort)
        {
            string dirPath = Constants.TG_TEMP_PATH + Path.DirectorySeparatorChar + "help" + Path.DirectorySeparatorChar;
            string cfgFile;

            if (Constants.International)
            {
                cfgFile = dirPath + CONCFIG_FILE_HELP_GUIDE_INTERNATIONAL;
            }
            else
            {
                cfgFile = dirPath + CONCFIG_FILE_HELP_GUIDE;
            }

            // GetGuideAttribute picks its entry by LanguageUtil's current language, not by the
            // language parameter, so the skip check below compares against the UI language's
            // entry.
            HtmlCfgInfo htmlCfgInfo = GetGuideAttribute(cfgFile);
            ConnGuidePackInfo connGuidePackInfo;
            try
            {
                // The server takes "cn" for Chinese, while the local config uses "zh"; other codes
                // pass through unchanged.
                connGuidePackInfo = HttpClient.NeedUpdate(productId, language.Equals("zh") ? "cn" : language, productVersion, proxyIP, porxyPort);
            }
            catch (Exception e)
            {
                Log.UserErr("", typeof(UpdateConnGuidePack).Name, "", "NeedUpdate: " + e.Message);
                return false;
            }
            string attributeLangeage;
            if ("cn".Equals(language))
            {
                attributeLangeage = "zh";
            }
            else
            {
                attributeLangeage = language;
            }
            // Reloads mapping from the folder in use before anything is downloaded, and leaves
            // connHelpSubfolder in backslash form for the comparison below. Its language argument
            // only matters when connHelpSubfolder is empty.
            loadMapping(attributeLangeage);
            if (connGuidePackInfo == null || !connGuidePackInfo.online)
            {
                Log.UserErr("", typeof(UpdateConnGuidePack).Name, "", "Failed to get Connect Guide Package Infomation!");
                connHelpSubfolder = getLastHtmlSubfolder(attributeLangeage);
                return false;
            }
            // Skips only when all three hold: an entry exists, its folder is on disk, and the
            // trimmed server time equals the stored time exactly. A default entry with time "0" or
            // a deleted folder therefore leads to a download.
            if ((htmlCfgInfo != null) && Directory.Exists(htmlCfgInfo.getLastHtmlSubfolder())
                && (connGuidePackInfo.getTime().Trim().Equals(htmlCfgInfo.getTime())))
            {
                //not need update
                return true;
            }
            Log.UserInfo("", typeof(UpdateConnGuidePack).Name, "", "Check help guide html content: url " + connGuidePackInfo.getUrl()
                + ", version " + connGuidePackInfo.getVersion()
                + ", time " + connGuidePackInfo.getTime()
                + ", online " + connGuidePackInfo.isOnline().ToString()
                + ", update language " + language + ", local language " + attributeLangeage + ".");
            //start down load help package and help-guide html
            string rootPath = Constants.TG_TEMP_PATH + Path.DirectorySeparatorChar + "help" + Path.DirectorySeparatorChar;
            string htmlZipDir = rootPath + "zip";
            // Derives the package name from the URL: the text after the last "/" with every ".zip"
            // removed, so a URL ending in "/g3.zip" gives "g3". The archive is unpacked into
            // help\g3\ and must produce help\g3\g3\, which is the subfolder recorded in the
            // config.
            string url = connGuidePackInfo.getUrl().Trim();
            url = url.Substring(url.LastIndexOf("/") + 1);
            url = url.Replace(".zip", "");
            if (!IsPlainFileName(url))
            {
                Log.UserErr("", typeof(UpdateConnGuidePack).Name, "", "Invalid help package name in url: " + connGuidePackInfo.getUrl());
                return false;
            }
            string subpackUnzipDir = rootPath + url + Path.DirectorySeparatorChar;
            string subfolderName = rootPath + url + Path.DirectorySeparatorChar + url + Path.DirectorySeparatorChar;
            subfolderName = subfolderName.Replace("\\", "/");
            // If the server package has the same name as the folder now in use, it goes to a ".1"
            // sibling folder. This keeps the pages being shown from being deleted and overwritten
            // while they are open. connHelpSubfolder holds backslashes (loadMapping above).
            if (subfolderName.Replace("/", "\\").Equals(connHelpSubfolder))
            {
                subpackUnzipDir = rootPath + url + ".1" + Path.DirectorySeparatorChar;
                subfolderName = rootPath + url + ".1" + Path.DirectorySeparatorChar + url + Path.DirectorySeparatorChar;
            }
            if (!Directory.Exists(htmlZipDir))
            {
                Directory.CreateDirectory(htmlZipDir);
            }

            string fileName;
            try
            {
                Log.UserInfo("", typeof(UpdateConnGuidePack).Name, "", "Download help url: " + connGuidePackInfo.getUrl()
                + ", htmlZipDir: " + htmlZipDir
                + ", attributeLangeage " + attributeLangeage + ".");
                // Only the folder is passed to DownloadFile; the hash step below opens the file
                // under the URL's last path segment.
                HttpClient.DownloadFile(connGuidePackInfo.getUrl(), htmlZipDir, proxyIP, porxyPort);
                string md5Server = connGuidePackInfo.getMd5();

                string wholeUrl = connGuidePackInfo.getUrl();
                fileName = wholeUrl.Substring(wholeUrl.LastIndexOf("/") + 1);
                if (!IsPlainFileName(fileName))
                {
                    Log.UserErr("", typeof(UpdateConnGuidePack).Name, "", "Invalid help package file name in url: " + wholeUrl);
                    return false;
                }
                string md5File = Md5Helper.GetMD5HashFromFile(htmlZipDir + Path.DirectorySeparatorChar + fileName);
                // Both hashes must be present, and they are compared after trimming and
                // lowercasing, so hex case does not matter. A mismatch returns false before the
                // unpack folder is touched.
                if (StringHelper.IsNullOrEmpty(md5Server) || StringHelper.IsNullOrEmpty(md5File))
                {
                    Log.UserErr("", typeof(UpdateConnGuidePack).Name, "", "Download file(" + htmlZipDir + Path.DirectorySeparatorChar + fileName + ") md5 missing: download file md5 " + md5File + ", server file md5 " + md5Server);
                    return false;
                }
                md5Server = md5Server.Trim().ToLower();
                md5File = md5File.Trim().ToLower();
                if (!md5Server.Equals(md5File))
                {
                    Log.UserErr("", typeof(UpdateConnGuidePack).Name, "", "Download file(" + htmlZipDir + Path.DirectorySeparatorChar + fileName + ") md5 error: download file md5 " + md5File + ", server file md5 " + md5Server);
                    return false;
                }
            }
            catch (Exception e)
            {
                Log.UserErr("", typeof(UpdateConnGuidePack).Name, "", "Download file(" + connGuidePackInfo.getUrl() + ") error:" + e.Message);
                return false;
            }
            try
            {
                // The old contents are removed first, so files absent from the new archive do not
                // stay behind.
                if (Directory.Exists(subpackUnzipDir))
                {
                    Directory.Delete(subpackUnzipDir, true);
                }
                SharpZip.UnpackFiles(htmlZipDir + Path.DirectorySeparatorChar + fileName, subpackUnzipDir);
            }
            catch (Exception e)
            {
                Log.UserErr("", typeof(UpdateConnGuidePack).Name, "", "Unpack file(" + htmlZipDir + Path.DirectorySeparatorChar + fileName + ") error:" + e.Message);
                return false;
            }
            //update cfg
            if (Directory.Exists(subfolderName))
            {
                // The config changes only if the archive produced the expected nested folder;
                // otherwise false is returned and the config still points at the old folder. After
                // the write, QR codes are created again and the help pages reloaded.
                // connHelpSubfolder and mapping are not changed here.
                UpdateHtmlCfg(attributeLangeage, connGuidePackInfo.time, subfolderName, connGuidePackInfo.version);
                QRCoderEncoder.CreateAllQRCoder(Initialization.GetAllIpAddress());
                ConnectHelp.Instance.ReloadHelpPages();
                return true;
            }

            return false;
        }
        /// <summary>
        /// Accepts a single file or folder name. It must be non-empty, must not be only dots and
        /// spaces (so "." and ".." fail), and must contain no character from
        /// Path.GetInvalidFileNameChars. Example: "g3" passes, ".." fails.
        /// </summary>
        private static bool IsPlainFileName(string name)
        {
            return !string.IsNullOrEmpty(name)
                && name.Trim('.', ' ').Length > 0
                && name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0;
        }

        /// <summary>
        /// Sets time, subfolder and version on every entry whose lang equals the argument. The
        /// whole file is read, changed in memory and written back as UTF-8 without a byte order
        /// mark. When no entry has that language, the file is rewritten with the same entries.
        /// Returns false if reading, parsing or writing throws.
        /// </summary>
        private static bool UpdateHtmlCfg(string langauge, string ttime, string subfolder, string version)
        {

            string dirPath = Constants.TG_TEMP_PATH + Path.DirectorySeparatorChar + "help" + Path.DirectorySeparatorChar;
            string cfgFile;
            if (Constants.International)
            {
                cfgFile = dirPath + CONCFIG_FILE_HELP_GUIDE_INTERNATIONAL;
            }
            else
            {
                cfgFile = dirPath + CONCFIG_FILE_HELP_GUIDE;
            }

            try
            {
                //read the object array from the config file
                List<HtmlCfgInfo> lstHtmlCfgInfo = new List<HtmlCfgInfo>();
                using (StreamReader sr = File.OpenText(cfgFile))
                {
                    using (JsonTextReader reader = new JsonTextReader(sr))
                    {
                        JArray jArray = (JArray)JToken.ReadFrom(reader);
                        if (!StringHelper.IsNullOrEmpty(jArray))
                        {
                            lstHtmlCfgInfo = ConvertJson.DeserializeJsonToList<HtmlCfgInfo>(JsonConvert.SerializeObject(jArray));
                        }
                    }
                }
                //modify config info
                foreach (HtmlCfgInfo htmlCfgInfo in lstHtmlCfgInfo)
                {
                    if (langauge.Equals(htmlCfgInfo.getLang()))
                    {
                        htmlCfgInfo.setTime(ttime);
                        htmlCfgInfo.setLastHtmlSubfolder(subfolder);
                        htmlCfgInfo.setVersion(version);
                    }
                }

                string jsonArray = listToJsonArray(lstHtmlCfgInfo);
                string currentLanguage = LanguageUtil.getCurrentLanguage();
                Log.UserInfo("", typeof(UpdateConnGuidePack).Name, "", "Update html-cfg content: " + jsonArray
                    + ", currently langauge: " + currentLanguage
                    + ", update attribute langauge: " + langauge + ".");
                // The file is truncated first and then written by a non-appending writer, so the
                // new JSON replaces the old content entirely.
                File.WriteAllText(cfgFile, string.Empty, new UTF8Encoding(false));
                StreamWriter sw = new StreamWriter(cfgFile, false, new UTF8Encoding(false));
                sw.Write(jsonArray);
                sw.Flush();
                sw.Close();
            }
            catch (Exception e)
            {
                Log.UserErr("", typeof(UpdateConnGuidePack).Name, "", "Exception occurs while creating file(" + cfgFile + "):" + e.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns the config entry for the current UI language, or null when the file is missing,
        /// has no such entry, or cannot be parsed. A missing file is created with defaults by
        /// initCfgFile, but that call still returns null, so callers treat a first run as having no
        /// local info.
        /// </summary>
        private static HtmlCfgInfo GetGuideAttribute(string cfgFile)
        {
            if (!File.Exists(cfgFile))
            {
                if (!initCfgFile())
                {
                    Log.UserErr("", typeof(UpdateConnGuidePack).Name, "", "Failed to initialize " + cfgFile + "!");
                    return null;
                }
                return null;
            }
            try
            {
                List<HtmlCfgInfo> lstHtmlCfgInfo = new List<HtmlCfgInfo>();
                using (StreamReader sr = File.OpenText(cfgFile))
                {
                    using (JsonTextReader reader = new JsonTextReader(sr))
                    {
                        JArray jArray = (JArray)JToken.ReadFrom(reader);
                        if (!StringHelper.IsNullOrEmpty(jArray))
                        {
                            lstHtmlCfgInfo = ConvertJson.DeserializeJsonToList<HtmlCfgInfo>(JsonConvert.SerializeObject(jArray));
                        }
                    }
                }
                string language = LanguageUtil.getCurrentLanguage();
                foreach (HtmlCfgInfo htmlCfgInfo in lstHtmlCfgInfo)
                {
                    if (language.Equals(htmlCfgInfo.getLang()))
                    {
                        return htmlCfgInfo;
                    }
                }
                return null;
            }
            catch (Exception e)
            {
                Log.UserErr("", typeof(UpdateConnGuidePack).Name, "", "Get guide attribute from file(" + cfgFile + "): " + e.Message);
                return null;
            }
        }
    }

}
