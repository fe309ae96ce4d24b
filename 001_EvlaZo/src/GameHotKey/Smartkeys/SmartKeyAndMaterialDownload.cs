/*
 * Runs on a background thread that reloads the current hotkey request, stamps it with the locally
 * stored script version, posts it as JSON to the smart-download URL and parses the reply. When the
 * reply has status "0" and its result object carries isNewOrUpdate 0 or 1001, it downloads the
 * listed images and writes the macroSmartKeys JSON into a folder named after the
 * package-and-resolution string. Under forced refresh these are written without any check.
 * Otherwise they are written only when no stored macro file can be read or the stored and cloud
 * versions differ. A failed image download falls back to a short-timeout web request through
 * ImageExtensions, which saves the decoded image instead.
 */
namespace EvlaZo.GameHotKey.Smartkeys
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Net;
    using System.Threading;
    using EvlaZo.Common;
    using EvlaZo.GameHotKey.Control;
    using EvlaZo.Helper;
    using EvlaZo.Statistics.Model;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// The Smartkeys script and material download.
    /// </summary>
    public class SmartKeyAndMaterialDownload
    {
        /// <summary>
        /// Supplies the request message and the package-and-resolution string that names every
        /// folder used here. It may be null: doStart checks it before calling the private helpers,
        /// which dereference it without a check.
        /// </summary>
        private GameControlMode controlMode;

        /// <summary>
        /// When true, the next reply with code 0 or 1001 writes images and macros without comparing
        /// versions. That branch then clears it, so a later doStart on the same instance compares
        /// versions.
        /// </summary>
        private bool ForceRefresh { get; set; } = false;

        /// <summary>
        /// forceRefresh defaults to false, which makes each run compare versions before writing.
        /// </summary>
        public SmartKeyAndMaterialDownload(GameControlMode controlMode, bool forceRefresh = false)
        {
            this.controlMode = controlMode;
            ForceRefresh = forceRefresh;
        }

        /// <summary>
        /// Start the action.
        /// </summary>
        public void doStart()
        {
            // The HTTP post and the image downloads run on this thread, so doStart returns at once
            // and callers get no completion signal or result.
            Thread thread = new Thread(() =>
            {
                if (controlMode != null)
                {
                    // Reload request hotkey msg.
                    controlMode.reloadRequestHotkeyMsg();

                    // A null request leaves nothing to send, so the thread ends here without
                    // logging.
                    RequestHotkeyMsg requestHotkeyMsg = controlMode.getCurrentRequestHotkeyMsg();
                    if (requestHotkeyMsg == null)
                    {
                        return;
                    }

                    // Read current smart key version.
                    requestHotkeyMsg.appKeyScriptVersion = readLocalSmartKeyVersion();

                    // Parameters.
                    string url = AppCenterConstant.smartDnUrl;
                    // The request is serialized after the version is set, so the server receives
                    // the local version, or INVALID_VERSION when no local key file could be read.
                    string dataStr = JObject.FromObject(requestHotkeyMsg).ToString();

                    // Http request.
                    string resultStr = HttpHelper.HttpPost(url, dataStr, Constants.TG_HTTP_GET_TIMEOUT);

                    // dataStr is already JSON, so serializing it again logs it as a quoted,
                    // escaped JSON string.
                    Log.SystemDebug("", GetType().Name, "", "SmartKeyAndMaterialDownload - Request the url = " + url + ",   params = " + JsonConvert.SerializeObject(dataStr));
                    Log.SystemDebug("", GetType().Name, "", "SmartKeyAndMaterialDownload - Response the reslutStr = " + resultStr);

                    // An empty body or the literal text null ends the run with nothing written and
                    // no error logged.
                    if (!StringHelper.IsNullOrEmpty(resultStr) && !"null".Equals(resultStr))
                    {
                        try
                        {
                            // A body that is malformed JSON, or valid JSON that is not an object,
                            // throws here, and the outer catch logs it.
                            JObject resultJSON = (JObject)JsonConvert.DeserializeObject(resultStr);
                            if (resultJSON != null)
                            {
                                // If status code is 0 then success.
                                if (resultJSON.ContainsKey("status") && resultJSON["status"].ToString().Equals("0"))
                                {
                                    if (resultJSON.ContainsKey("result"))
                                    {
                                        object obj = resultJSON["result"];
                                        // A JSON null result has empty text, so it is treated like
                                        // a blank or "[]" result: nothing is updated.
                                        if (obj == null || obj.ToString().Trim() == string.Empty || obj.ToString().Trim().Equals("[]"))
                                        {
                                            // Script not need to update.
                                            return;
                                        }

                                        // A non-empty result that is not a JSON object makes this
                                        // conversion throw, which the outer catch logs.
                                        JObject resultObj = JObject.FromObject(obj);
                                        if (resultObj != null)
                                        {
                                            if (resultObj.ContainsKey("isNewOrUpdate"))
                                            {
                                                try
                                                {
                                                    // getValueByKey returns an empty string for a
                                                    // missing or empty value, so Int32.Parse throws
                                                    // here, and the inner catch logs it. A non-integer
                                                    // string ends the same way.
                                                    int updateType = Int32.Parse(getValueByKey(resultObj, "isNewOrUpdate"));
                                                    // Only codes 0 and 1001 lead to any write. Every
                                                    // other code falls through, and nothing is saved.
                                                    switch (updateType)
                                                    {
                                                        case 0:
                                                        case 1001:
                                                            if (ForceRefresh)
                                                            {
                                                                JArray images = getArrayValueByKey(resultObj, "images");
                                                                if (images != null)
                                                                {
                                                                    this.saveToGame(imagesStrToMap(images));
                                                                }

                                                                // macroSmartKeys
                                                                if (resultObj.ContainsKey("macroSmartKeys"))
                                                                {
                                                                    // Serializing the token gives its JSON text. A JSON
                                                                    // null gives "null", which the save method refuses
                                                                    // to write, but it still creates the empty file.
                                                                    saveMacroSmartKeysToJsonFile(JsonConvert.SerializeObject(resultObj["macroSmartKeys"]));
                                                                }

                                                                // This is reached only when the steps above did not
                                                                // throw. If images or macros fail, the flag stays
                                                                // set and the next run forces again.
                                                                ForceRefresh = false;
                                                            }
                                                            else
                                                            {

                                                                // Both versions default to 1, so a missing version
                                                                // on either side counts as 1. For example, a local
                                                                // file without a version and a cloud object with
                                                                // version 2 compare as 1 against 2, so the cloud
                                                                // data is written.
                                                                double currentMacroSmartKeysVersion = 1;
                                                                double cloudMacroSmartKeysVersion = 1;

                                                                // Null when the package name is empty, the folder or
                                                                // file is missing, or reading or parsing fails. Then
                                                                // both images and macros are written without
                                                                // comparing versions.
                                                                JObject currentMacroSmartKeys = GetSmartWheelJson();
                                                                JObject cloudMacroSmartKeys = null;

                                                                string macroSmartKeys = string.Empty;


                                                                if (currentMacroSmartKeys != null && currentMacroSmartKeys.ContainsKey("version") && currentMacroSmartKeys["version"] != null)
                                                                {
                                                                    // double.Parse uses the current culture's number
                                                                    // format. A non-numeric version throws, and the
                                                                    // inner catch logs it before anything is written.
                                                                    currentMacroSmartKeysVersion = double.Parse(currentMacroSmartKeys["version"].ToString());
                                                                }

                                                                if (resultObj.ContainsKey("macroSmartKeys"))
                                                                {
                                                                    // ToString gives the object's JSON text. A JSON null
                                                                    // value gives an empty string, which skips both the
                                                                    // parse below and the macro write.
                                                                    macroSmartKeys = resultObj.GetValue("macroSmartKeys").ToString();
                                                                    if (!StringHelper.IsNullOrEmpty(macroSmartKeys))
                                                                    {
                                                                        // A value that is not a JSON object throws here.
                                                                        // Since this runs before the image step, the reply
                                                                        // then writes nothing.
                                                                        cloudMacroSmartKeys = JObject.Parse(macroSmartKeys);
                                                                        if (cloudMacroSmartKeys.ContainsKey("version") && cloudMacroSmartKeys["version"] != null)
                                                                        {
                                                                            cloudMacroSmartKeysVersion = double.Parse(cloudMacroSmartKeys["version"].ToString());
                                                                        }
                                                                    }
                                                                }

                                                                // Images are processed before macros, so an
                                                                // exception while mapping or downloading images also
                                                                // prevents the macro file from being written.
                                                                if (resultObj.ContainsKey("images"))
                                                                {
                                                                    JArray images = getArrayValueByKey(resultObj, "images");
                                                                    if (images != null)
                                                                    {
                                                                        if (currentMacroSmartKeys == null)
                                                                        {
                                                                            this.saveToGame(imagesStrToMap(images));
                                                                        }
                                                                        else
                                                                        {
                                                                            // The check is inequality, not greater-than. Local 3
                                                                            // with cloud 4 rewrites, local 5 with cloud 4 also
                                                                            // rewrites, and local 4 with cloud 4 leaves
                                                                            // everything as it is.
                                                                            if (currentMacroSmartKeysVersion != cloudMacroSmartKeysVersion)
                                                                            {
                                                                                this.saveToGame(imagesStrToMap(images));
                                                                            }
                                                                        }
                                                                    }
                                                                }

                                                                if (!string.IsNullOrEmpty(macroSmartKeys))
                                                                {
                                                                    if (currentMacroSmartKeys == null)
                                                                    {
                                                                        saveMacroSmartKeysToJsonFile(macroSmartKeys);
                                                                    }
                                                                    else
                                                                    {
                                                                        // The same comparison as for images, so images and
                                                                        // the macro file are replaced together or not at all
                                                                        // when the cloud sends both.
                                                                        if (currentMacroSmartKeysVersion != cloudMacroSmartKeysVersion)
                                                                        {
                                                                            saveMacroSmartKeysToJsonFile(macroSmartKeys);
                                                                        }
                                                                    }
                                                                }

                                                            }
                                                            break;
                                                    }
                                                }
                                                catch (Exception ex)
                                                {
                                                    // Logs failures from parsing the code, parsing
                                                    // versions, mapping images or writing files. Work
                                                    // already done before the failure, such as
                                                    // downloaded images, stays on disk.
                                                    Log.SystemErr("", GetType().Name, "", "SmartKeyAndMaterialDownload =" + ex);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            // Logs JSON parse and cast failures from the outer reply handling.
                            Log.SystemErr("", GetType().Name, "", "SmartKeyAndMaterialDownload =" + e);
                        }
                    }
                }
                else
                {
                    Log.SystemErr("", GetType().Name, "", "SmartKeyAndMaterialDownload - controlMode is null.");
                }
            });
            // As a background thread, it does not keep the process alive, so a download still
            // running at exit is abandoned.
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Returns the value's text only when the key exists and StringHelper.IsNullOrEmpty does
        /// not flag the value. Otherwise it returns an empty string, which callers must handle
        /// before parsing it.
        /// </summary>
        private string getValueByKey(JObject json, string key)
        {
            if (json.ContainsKey(key))
            {
                if (!StringHelper.IsNullOrEmpty(json.GetValue(key)))
                {
                    return json.GetValue(key).ToString();
                }
            }
            return "";
        }

        /// <summary>
        /// Round-trips the value through JSON text to get an independent JArray. Returns null for a
        /// missing key or a flagged value, and throws when the value is not an array, for example
        /// an object.
        /// </summary>
        public JArray getArrayValueByKey(JObject json, string key)
        {
            if (json.ContainsKey(key))
            {
                if (!StringHelper.IsNullOrEmpty(json.GetValue(key)))
                {
                    return JArray.Parse(JsonConvert.SerializeObject(json.GetValue(key)));
                }
            }
            return null;
        }

        /// <summary>
        /// Reads the stored macroSmartKeys file into a JObject. It returns null on an empty package
        /// name, a missing folder or file, or any exception, which it logs. doStart treats null as
        /// having no local copy.
        /// </summary>
        private JObject GetSmartWheelJson()
        {
            try
            {
                // Emptiness is checked on getPackName, but the path below is built from
                // GetPackageNameAndMobileResolution.
                if (StringHelper.IsNullOrEmpty(controlMode.getPackName()))
                {
                    Log.SystemWarning("", GetType().Name, "", "Smart key download get smart wheel json config the app package is empty...");
                    return null;
                }

                string root = GameHotkeyConstant.GAME_SMART_HOTKEY_SAVED_FOLDER + Path.DirectorySeparatorChar + controlMode.GetPackageNameAndMobileResolution();

                // Check whether the folder exists.
                if (!Directory.Exists(root))
                {
                    Log.SystemWarning("", GetType().Name, "", "Smart key download get smart wheel json config the folder does not exist...Folder = " + root);
                    return null;
                }

                string file2 = root + Path.DirectorySeparatorChar + SmartMatchConstant.macroSmartKeys;

                // Check whether the file exist.
                if (!File.Exists(file2))
                {
                    Log.SystemWarning("", GetType().Name, "", "Smart key download get smart wheel json config the file does not exist...File = " + file2);
                    return null;
                }

                // Stored text that is not a JSON object throws, is logged, and gives null, which
                // makes doStart rewrite the file.
                return JsonConvert.DeserializeObject<JObject>(File.ReadAllText(file2));
            }
            catch (Exception ex)
            {
                Log.SystemErr("", GetType().Name, "", "Smart key download get smart wheel json config error...Error = " + ex.Message);
            }

            return null;
        }

        /// <summary>
        /// Read local smart key version.
        /// </summary>
        /// <returns></returns>
        private int readLocalSmartKeyVersion()
        {
            // INVALID_VERSION is what the caller receives on every early return and after any
            // logged exception. Only a successful read of the version property replaces it.
            int version = SmartMatchConstant.INVALID_VERSION;
            try
            {
                // This reads the keyFileNmae property file in the same folder, which is separate
                // from the macroSmartKeys JSON file the download compares.
                string packNameAndMobile = controlMode.GetPackageNameAndMobileResolution();
                if (packNameAndMobile == null || packNameAndMobile.Trim() == string.Empty)
                {
                    return version;
                }

                // Fold
                string root = GameHotkeyConstant.GAME_SMART_HOTKEY_SAVED_FOLDER + Path.DirectorySeparatorChar + packNameAndMobile;

                // Check whether the folder exists.
                if (!Directory.Exists(root))
                {
                    return version;
                }

                // Read settings file.
                string file = root + Path.DirectorySeparatorChar + SmartMatchConstant.keyFileNmae;

                // Check whether the file exist.
                if (!File.Exists(file))
                {
                    return version;
                }
                
                // The using block disposes the property reader even when getProperty throws; the
                // outer catch then logs it.
                using (PropertyOper po = new PropertyOper(file))
                {
                    // Read version.
                    string verionStr = po.getProperty(SmartMatchConstant.appKeyScriptVersion);
                    if (!StringHelper.IsNullOrEmpty(verionStr))
                    {
                        try
                        {
                            // A parse failure is logged by the inner catch and leaves version at
                            // INVALID_VERSION.
                            version = StringHelper.ParseInt(verionStr, 0);
                        }
                        catch (Exception ex)
                        {
                            Log.SystemErr("", GetType().Name, "", "readLocalSmartKeyVersion - Format version failed.  " + ex.ToString());
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log.SystemErr("", GetType().Name, "", "readLocalSmartKeyVersion - Exception.  " + e.ToString());
            }
            return version;
        }

        /// <summary>
        /// Save smart key to file.
        /// </summary>
        /// <param name="scripts">The scripts.</param>
        private void saveSmartKeysToFile(string scripts)
        {
            string packNameAndMobile = controlMode.GetPackageNameAndMobileResolution();
            // Without a package-and-resolution string there is no folder to write to, so the
            // method returns without logging.
            if (StringHelper.IsNullOrEmpty(packNameAndMobile))
            {
                return;
            }

            // Fold
            string root = GameHotkeyConstant.GAME_SMART_HOTKEY_SAVED_FOLDER + Path.DirectorySeparatorChar + packNameAndMobile;

            // Check whether the folder exists.
            if (!Directory.Exists(root))
            {
                // The folder is created on demand, so the first save for a package or resolution
                // also creates its directory.
                Directory.CreateDirectory(root);
            }

            // Settings file.
            string file = root + Path.DirectorySeparatorChar + SmartMatchConstant.keyFileNmae;

            // Check whether the file exist.
            if (!File.Exists(file))
            {
                try
                {
                    // File.Create returns an open FileStream; closing it at once releases the file
                    // so the writer below can open it.
                    File.Create(file).Close();
                }
                catch (IOException e)
                {
                    Log.SystemErr("", GetType().Name, "", "Create SmartKeys file failed. " + e.ToString());
                }
            }

            // Empty text or the literal null keeps whatever the file already holds, which may be
            // the empty file just created.
            if (!StringHelper.IsNullOrEmpty(scripts) && !"null".Equals(scripts))
            {
                // Write script content to file.
                try
                {
                    // append is false, so the file is overwritten; WriteLine adds a trailing
                    // newline after the text.
                    StreamWriter writer = new StreamWriter(file, false);
                    writer.WriteLine(scripts);
                    writer.Close();
                }
                catch (Exception e)
                {
                    Log.SystemErr("", GetType().Name, "", "Write script error. " + e.ToString());
                }
            }
        }

        /// <summary>
        /// Save macro smart key to file.
        /// </summary>
        /// <param name="scripts">The scripts.</param>
        private void saveMacroSmartKeysToJsonFile(string scripts)
        {
            string packNameAndMobile = controlMode.GetPackageNameAndMobileResolution();
            // Same layout as the smart key file, but the target is the macroSmartKeys file that
            // GetSmartWheelJson reads back for version comparison.
            if (StringHelper.IsNullOrEmpty(packNameAndMobile))
            {
                return;
            }

            // Fold
            string root = GameHotkeyConstant.GAME_SMART_HOTKEY_SAVED_FOLDER + Path.DirectorySeparatorChar + packNameAndMobile;

            // Check whether the folder exists.
            if (!Directory.Exists(root))
            {
                Directory.CreateDirectory(root);
            }

            // Settings file.
            string file = root + Path.DirectorySeparatorChar + SmartMatchConstant.macroSmartKeys;

            // Check whether the file exist.
            if (!File.Exists(file))
            {
                try
                {
                    // Creating the file even when no text follows leaves an empty macro file,
                    // which GetSmartWheelJson later reads.
                    File.Create(file).Close();
                }
                catch (IOException e)
                {
                    Log.SystemErr("", GetType().Name, "", "Create macro smart keys file failed. " + e.ToString());
                }
            }

            // Empty text or "null", as produced by serializing a JSON null, skips the write.
            if (!StringHelper.IsNullOrEmpty(scripts) && !"null".Equals(scripts))
            {
                // Write script content to file.
                try
                {
                    // Overwrites the whole file, so the stored version becomes the cloud version
                    // written here.
                    StreamWriter writer = new StreamWriter(file, false);
                    writer.WriteLine(scripts);
                    writer.Close();
                }
                catch (Exception e)
                {
                    Log.SystemErr("", GetType().Name, "", "Write macro find image script error. " + e.ToString());
                }
            }
        }

        /// <summary>
        /// Image str to map.
        /// </summary>
        /// <param name="images">The images.</param>
        /// <returns></returns>
        private Dictionary<string, string> imagesStrToMap(JArray images)
        {
            // Returns null when StringHelper flags the array. Each entry must have img_name and
            // img_url. For example, [{"img_name":"a.png","img_url":"u1"}] maps to {"a.png": "u1"}.
            Dictionary<string, string> map = null;
            if (!StringHelper.IsNullOrEmpty(images))
            {
                map = new Dictionary<string, string>();
                for (int i = 0; i < images.Count; i++)
                {
                    JObject item = JObject.Parse(JsonConvert.SerializeObject(images[i]));
                    // A missing key makes GetValue return null, so ToString throws here. The
                    // exception reaches doStart's inner catch, and no image from this reply is
                    // downloaded.
                    string name = item.GetValue("img_name").ToString();
                    string url = item.GetValue("img_url").ToString();

                    // Dictionary.Add throws on a repeated img_name, which also aborts the whole
                    // image batch.
                    map.Add(name, url);
                }
            }
            return map;
        }

        /// <summary>
        /// Save to game.
        /// </summary>
        /// <param name="map">The map.</param>
        private void saveToGame(Dictionary<string, string> map)
        {
            string packNameAndMobile = controlMode.GetPackageNameAndMobileResolution();
            // Returns before any download when the package-and-resolution string is empty, so
            // images are then silently skipped.
            if (StringHelper.IsNullOrEmpty(packNameAndMobile))
            {
                return;
            }
            
            // Fold
            string root = GameHotkeyConstant.GAME_SMART_HOTKEY_SAVED_FOLDER + Path.DirectorySeparatorChar + packNameAndMobile;

            // Check whether the folder exists.
            if (!Directory.Exists(root))
            {
                Directory.CreateDirectory(root);
            }

            // A null or empty map, as from imagesStrToMap on a flagged array, still leaves the
            // folder created.
            if (map != null && map.Count > 0)
            {
                foreach (string key in map.Keys)
                {
                    // The image name from the reply becomes the file name, so it may contain
                    // subfolders or relative segments.
                    string localFile = root + Path.DirectorySeparatorChar + key;
                    // For example, with root saved/pkg, the name ../x.png resolves to saved/x.png,
                    // which is outside root, so it is logged and skipped without a download.
                    if (!isInsideFolder(root, localFile))
                    {
                        Log.SystemErr("", GetType().Name, "", "Game Smartkey - image name is outside the saved folder. Name = " + key);
                        continue;
                    }

                    try
                    {
                        // The file goes to the full checked path. Each download uses a new helper
                        // instance, and a failure of one image does not stop the others.
                        new WebClientHelper().DownloadFile(map[key], localFile);
                    }
                    catch (Exception e)
                    {
                        // The original download error is logged only when the fallback also
                        // returns null. If the fallback fetched the image but failed to save it,
                        // only its own log records this.
                        if (SaveOldVersionImage(localFile, map[key]) == null)
                        {
                            Log.SystemErr("", GetType().Name, "", "Game Smartkey - downloaded failure. " + e.ToString());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Normalizes both paths and gives the folder exactly one trailing separator, so saved/pk
        /// does not match saved/pkg/x. The length check rejects the folder itself. Case is ignored,
        /// and any path-resolution exception counts as outside.
        /// </summary>
        private static bool isInsideFolder(string folder, string path)
        {
            try
            {
                string fullFolder = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                string fullPath = Path.GetFullPath(path);
                return fullPath.Length > fullFolder.Length && fullPath.StartsWith(fullFolder, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Fetches the URL again with a 2000 ms timeout and saves the decoded image to localFile.
        /// It returns the image, or null when the fetch failed or threw. A save failure is logged,
        /// but the image is still returned.
        /// </summary>
        private Image SaveOldVersionImage(string localFile, string url)
        {
            Image image = null;

            try
            {
                image = new Uri(url).GetImageFromNet(
                   request => { request.Timeout = 2000; },
                   response =>
                   {
                       // Buffer the body so the image stays readable after the response is disposed.
                       MemoryStream buffer = new MemoryStream();
                       // The whole body is copied before decoding, because GetImageFromNet
                       // disposes the response as soon as this function returns.
                       response.GetResponseStream().CopyTo(buffer);
                       buffer.Position = 0;
                       return Image.FromStream(buffer);
                   }
                );
                // GetImageFromNet returns null on any request or decode failure, so null here
                // means nothing reached disk.
                if (image != null)
                {
                    image.Save(localFile);
                }
            }
            catch (Exception e)
            {
                Log.SystemErr("", GetType().Name, "", "Game Smartkey - old images write failure. " + e.ToString());
            }


            return image;

        }

    }

    public static class ImageExtensions
    {

        /// <summary>
        /// Creates the request, lets requestAction adjust it before sending, and turns the response
        /// into an Image. With no responseFunc, it decodes directly from the response stream.
        /// </summary>
        public static Image GetImageFromNet(this Uri url, Action<WebRequest> requestAction = null, Func<WebResponse, Image> responseFunc = null)
        {
            Image result;

            try
            { 
                                // Any failure from creating the request through decoding,
                                // including WebException for HTTP error statuses, falls to the
                                // bare catch and gives null.
                                WebRequest webRequest = WebRequest.Create(url);

                                if (requestAction != null)
                {
                    requestAction(webRequest);
                }

                // The response is disposed as soon as the conversion finishes, so a responseFunc
                // must copy whatever it needs before returning.
                using (WebResponse response = webRequest.GetResponse())
                {
                    if (responseFunc != null)
                    {
                        result = responseFunc(response);
                    }
                    else
                    {
                        result = Image.FromStream(response.GetResponseStream());
                    }
                }
            }
            catch
            {
                // Errors are swallowed without logging, so callers see only null and must log for
                // themselves.
                result = null;
            }

            return result;

        }
    }
}
