/*
 * Lets the user review and edit a shared hotkey's app name, title and description, optionally
 * attach a picture, and publish it. The constructor fills the boxes from a JSON string. The OK
 * button then takes one of two paths. With a picture, it compresses the picture, posts it as
 * multipart form data, and then posts the key JSON with the returned image fields. Without one, it
 * posts the key JSON alone. Server status codes pick which tip window opens, and every failed key
 * post after an image upload asks the server to delete that image. A 200 ms DispatcherTimer shows
 * the description length hint once typing pauses, and CloseWnd stops it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Collections.Specialized;
using System.Net;
using System.IO;
using System.Collections.Generic;
using System.Text;
using EvlaZo.Common;
using EvlaZo.BaseWindow;
using EvlaZo.Helper;
using EvlaZo.AppCenter;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Text.RegularExpressions;
using System.Windows.Threading;

namespace EvlaZo.GameHotKey.CustomCenter
{
    /// <summary>
    /// ShareKeyWnd.xaml 的互动逻辑
    /// </summary>
    public partial class ShareKeyWnd : SimpleBaseWindow
    {
        /// <summary>
        /// The JSON handed in by the parent. InitShowData reads it for display, and
        /// UploadKeyToServer parses it again as the base of the share request, so fields not edited
        /// here are sent back unchanged.
        /// </summary>
        private string jsonResultStr = null;
        private GameHotKeyDragDlg dragDlg = null;
        private ShareKeySuccessTip successTip = null;
        /// <summary>
        /// Shared by the success, failure and session-failure results. Each Show method closes
        /// whatever instance is held here before creating the next, so only one result window is
        /// tracked at a time.
        /// </summary>
        private ShareKeySuccessWnd successWnd = null;
        private ShareKeyViolationTip violationTip = null;
        private NeedBindMobileTip needBindMobileTip = null;
        private ShareKeyExceedLimitTip shareKeyExceedLimitTip = null;
        public GameHotKeyDragDlg DragDlg { get => dragDlg; set => dragDlg = value; }
        /// <summary>
        /// Folder the picture chooser opens in. It starts at the documents path and is replaced by
        /// the folder of each chosen file.
        /// </summary>
        private string openFloder = Constants.MYDOCUMENTS_PATH;

        private string inputLimitLabel = CommonHelper.GetLanguageStr("tg.hotkey.setting.share.local.key.desc.input.limit.tip");
        /// <summary>
        /// Format string whose {0} receives the current description length in
        /// KeyDescBox_TextChanged.
        /// </summary>
        private string inputCurrentLimitLabel = CommonHelper.GetLanguageStr("tg.hotkey.setting.share.local.key.desc.input.limit.current.tip");
        /// <summary>
        /// Debounce timer for the length hint. It is created in InitShowTimer, restarted by
        /// DoResetTimer and discarded by CloseShowTimer.
        /// </summary>
        private DispatcherTimer showTimer = null;

        /// <summary>
        /// jsonResultStr may be null or empty, in which case every box starts blank.
        /// </summary>
        public ShareKeyWnd(GameHotKeyDragDlg parentWnd, string jsonResultStr) : base(parentWnd)
        {
            this.jsonResultStr = jsonResultStr;
            DragDlg = parentWnd;
            InitShowTimer();
            InitializeComponent();
            this.ShowInTaskbar = false;
            this.Owner = parentWnd;
            this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            // InitShowData runs only after InitializeComponent because it writes into the named
            // text boxes that the XAML creates.
            InitShowData();
        }

        public void ShowWnd()
        {
            this.Show();
        }

        private void InitShowData()
        {
            try
            {
                // A parse error is only logged, so the window still opens with whatever boxes were
                // filled before the error.
                if (!StringHelper.IsNullOrEmpty(jsonResultStr))
                {
                    JObject jObject = JObject.Parse(jsonResultStr);
                    // Appending "" turns a missing key, for which GetValue gives null, into an
                    // empty string instead of throwing.
                    this.appNameBox.Text = jObject.GetValue("appName") + "";
                    this.keyNameBox.Text = jObject.GetValue("title") + "";
                    this.keyDescBox.Text = jObject.GetValue("desc") + "";
                    // The nickname is preferred. When it is empty, the account is shown through
                    // StringToAsterisk instead.
                    if (!StringHelper.IsNullOrEmpty((jObject.GetValue("nickName") + "")))
                    {
                        this.accountBox.Text = jObject.GetValue("nickName") + "";
                    } else {
                        this.accountBox.Text = StringHelper.StringToAsterisk(jObject.GetValue("account") + "");
                    }
                    this.deviceModelBox.Text = jObject.GetValue("model") + "";
                    this.deviceResolutionBox.Text = jObject.GetValue("resolution") + "";
                }
            }
            catch (System.Exception e)
            {
                Log.SystemErr("", this.GetType().Name, "", "Show error. " + e.ToString());
            }
        }

        public void CloseWnd()
        {
            // Stopping the timer first keeps its Tick handler from firing after the window has
            // closed.
            this.CloseShowTimer();
            this.Close();
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.CloseWnd();
        }

        private void ShareKeyWnd_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Nothing is sent unless the app name, key name and account are all non-empty. A picture
        /// in keyImageShow then decides between the two upload paths. Both run synchronously inside
        /// this handler, so the final log line follows the whole request chain.
        /// </summary>
        private void OkBtn_Click(object sender, RoutedEventArgs e)
        {
            if (StringHelper.IsNullOrEmpty(this.appNameBox.Text))
            {
            }
            else
            {
                if (StringHelper.IsNullOrEmpty(this.keyNameBox.Text))
                {
                    return;
                }

                if (StringHelper.IsNullOrEmpty(this.accountBox.Text))
                {
                    return;
                }

                // A chosen picture is detected only by the image control having a source.
                // DelImageBtn_Click clears it, which sends the share down the key-only path.
                if (!StringHelper.IsNullOrEmpty(this.keyImageShow.Source))
                {
                    Log.UserInfo("", this.GetType().Name, "", @"###start upload image and keys.");
                    this.UploadImageAndKeyToServer();
                } else {
                    Log.UserInfo("", this.GetType().Name, "", @"###start only upload keys.");
                    this.UploadKeyToServer(null);
                }
                Log.UserInfo("", this.GetType().Name, "", @"###end upload operation.");
            }
        }

        private void UploadImageAndKeyToServer()
        {
            string imageSavePath = null;
            try
            {
                // The original path is recovered from the UriSource that GetBitmapImage kept on
                // the bitmap.
                string originalImgPath = (this.keyImageShow.Source as System.Windows.Media.Imaging.BitmapImage).UriSource.OriginalString;
                string folderPath = GameHotkeyConstant.GAME_DOWNLOAD_HOTKEY_SAVED_FOLDER;
                // Example: for "D:\pics\map.jpg" picked at time T in milliseconds, the encoded
                // form of "map" followed by T, plus ".jpg", becomes the saved name. Repeated
                // shares of the same picture therefore get distinct names.
                string encodeImgName = Base64Helper.Base64Encode(Path.GetFileNameWithoutExtension(originalImgPath) + Constants.getCurrentTimeMillis() + "");
                string extension = Path.GetExtension(originalImgPath);
                string imgName = string.Format("{0}{1}", encodeImgName, extension);
                imageSavePath = Path.Combine(folderPath, imgName);

                if (!Directory.Exists(folderPath))
                {
                    Directory.CreateDirectory(folderPath);
                }

                // Only a true result continues to the upload. StartUpload then owns the saved
                // copy, and the upload code deletes it itself on both success and failure.
                bool processingResults = ImageHelper.CompressImageWidthTo(originalImgPath, imageSavePath, 100, true);
                Log.UserInfo("", this.GetType().Name, "", "image processing results: " + processingResults + ", path: " + imageSavePath);
                if (processingResults)
                {
                    Log.UserInfo("", this.GetType().Name, "", "start upload image.");
                    this.StartUpload(imageSavePath);
                    return;
                }
            }
            catch (System.Exception e)
            {
                Log.UserErr("", this.GetType().Name, "", "upload image and key Exception.  " + e.ToString());
            }

            // Reached on a false compression result or on any exception. The copy is removed if it
            // was written.
            this.ShowFailedWnd(CommonHelper.GetLanguageStr("tg.hotkey.setting.share.local.key.image.processing.failed.tip"));
            if(!StringHelper.IsNullOrEmpty(imageSavePath) && File.Exists(imageSavePath))
            {
                FileOperate.FileDel(imageSavePath);
            }
        }

        /// <summary>
        /// Posts the edited key JSON. imgJson is null on the key-only path, or else the result
        /// object of the image upload. Status 0 shows the success windows and closes this one, and
        /// -3001 to -3004 each open their own tip. Any other status, an unreadable reply or an
        /// empty jsonResultStr falls through to the generic failure window. Every non-success path
        /// asks the server to drop the uploaded image.
        /// </summary>
        private void UploadKeyToServer(JObject imgJson)
        {
            string message = "";
            if (!StringHelper.IsNullOrEmpty(jsonResultStr))
            {
                JObject jObject = JObject.Parse(jsonResultStr);
                jObject["appName"] = this.appNameBox.Text;
                jObject["title"] = this.keyNameBox.Text;
                jObject["desc"] = this.keyDescBox.Text;

                try
                {
                    // The key name is also written into the script text as its SCRIPT_DESCRIPTION
                    // value. A failure here is only logged, and the request still goes out with
                    // the old script.
                    jObject["script"] = setScriptProperty(jObject.GetValue("script") + "", "SCRIPT_DESCRIPTION", this.keyNameBox.Text);
                }
                catch (System.Exception e) {
                    Log.UserErr("", this.GetType().Name, "", "Share key set script title error.  " + e.ToString());
                }

                // Upload result names map onto request names: file_name to imgName, url to imgUrl,
                // file_md5 to imgMd5 and file_size to imgSize, each sent as a string.
                if (!StringHelper.IsNullOrEmpty(imgJson))
                {
                    try
                    {
                        Log.UserDebug("", this.GetType().Name, "", "find the image params: " + imgJson.ToString());
                        jObject["imgName"] = imgJson.GetValue("file_name") + "";
                        jObject["imgUrl"] = imgJson.GetValue("url") + "";
                        jObject["imgMd5"] = imgJson.GetValue("file_md5") + "";
                        jObject["imgSize"] = imgJson.GetValue("file_size") + "";
                    }
                    catch (Exception e)
                    {
                        Log.UserErr("", this.GetType().Name, "", "image set valus error. " + e.ToString());
                        this.ShowFailedWnd("");
                        DeleteServerKeyImage(imgJson);
                        return;
                    }
                }

                string url = AppCenterConstant.tgKeymapShareUrl;
                // Blocking post of the whole JSON. The reply is read as an envelope with status,
                // message and result.
                string response = HttpHelper.HttpPost(url,
                jObject.ToString(), Constants.TG_HTTP_GET_TIMEOUT);
                Log.UserDebug("", this.GetType().Name, "", "ShareKey - Request the url=" + url + ",   param=" + jObject.ToString());
                Log.UserDebug("", this.GetType().Name, "", "ShareKey - Response the reslutStr=" + response);

                //{"result":null,"message":"Success","status":0}
                if (!StringHelper.IsNullOrEmpty(response) && !("null".Equals(response)))
                {
                    try
                    {
                        // A reply that is valid JSON but not an object makes this cast throw,
                        // which the catch below logs before the generic failure.
                        jObject = (JObject)JsonConvert.DeserializeObject(response);

                        if (jObject != null)
                        {
                            if (jObject.ContainsKey("status"))
                            {
                                int status = StringHelper.ParseInt(jObject.GetValue("status") + "", 0);
                                switch (status)
                                {
                                    case 0:
                                        // The success windows belong to the parent dialog, so they
                                        // stay up after CloseWnd closes this one.
                                        this.ShowSuccessWnd();
                                        this.CloseWnd();
                                        return;
                                    case -3002:
                                        this.ShowViolationTip();
                                        DeleteServerKeyImage(imgJson);
                                        return;
                                    case -3003:
                                        try
                                        {
                                            // Default shown when the reply has no usable result. A
                                            // null or "[]" result keeps 30, while a result object
                                            // with maximum replaces it; for example,
                                            // {"maximum":"20"} shows 20.
                                            int limitCount = 30;
                                            object returnObject = jObject["result"];
                                            if (StringHelper.IsNullOrEmpty(returnObject) || returnObject.ToString().Trim().Equals("[]"))
                                            {
                                                Log.UserInfo("", this.GetType().Name, "", "Get the limit count request - no data. " + response);
                                            }
                                            else
                                            {
                                                JObject jData = JObject.FromObject(returnObject);
                                                if (!StringHelper.IsNullOrEmpty(jData))
                                                {
                                                    if (jData.ContainsKey("maximum"))
                                                    {
                                                        limitCount = StringHelper.ParseInt(jData.GetValue("maximum") + "", 0);
                                                    }
                                                }
                                            }
                                            this.ShowKeyExceedLimitTip(limitCount);
                                        }
                                        catch (System.Exception e)
                                        {
                                            Log.SystemErr("", this.GetType().Name, "", "Get the limit count response data - Exception. " + e.ToString());
                                        }
                                        // Runs even if building the tip threw, so the image is
                                        // still dropped.
                                        DeleteServerKeyImage(imgJson);
                                        return;
                                    case -3004:
                                        this.ShowNeedBindMobileTip();
                                        DeleteServerKeyImage(imgJson);
                                        return;
                                    case -3001:
                                        this.ShowSessionFailedWnd();
                                        DeleteServerKeyImage(imgJson);
                                        return;
                                }

                                // For a status the switch does not handle, the server message
                                // becomes the text of the failure window below.
                                if (jObject.ContainsKey("message"))
                                {
                                    message = jObject.GetValue("message") + "";
                                }
                                Log.UserErr("", this.GetType().Name, "", "shareHotkeys - error. status = " + status);
                            }
                        }
                        else
                        {
                            Log.UserErr("", this.GetType().Name, "", "shareHotkeys - return json is null.");
                        }
                    }
                    catch (Exception e)
                    {
                        Log.UserErr("", this.GetType().Name, "", "shareHotkeys Exception.  " + e.ToString());
                    }
                }
            }
            // Also reached for an empty jsonResultStr, an empty or "null" reply, or an exception
            // while reading the reply; message is then empty.
            this.ShowFailedWnd(message);
            DeleteServerKeyImage(imgJson);
        }

        /// <summary>
        /// Sets key=value inside newline-separated script text. If "key=" occurs, every run of text
        /// after "key=" up to the next "\n" is replaced; for example,
        /// "A=1\nSCRIPT_DESCRIPTION=old\n" becomes "A=1\nSCRIPT_DESCRIPTION=Jump\n". Otherwise
        /// "SCRIPT_DESCRIPTION=Jump\n" is appended. An empty key returns the text unchanged.
        /// </summary>
        private string setScriptProperty(string scpt, string key, string value)
        {
            if (!StringHelper.IsNullOrEmpty(key))
            {
                key = key + "=";
                if (scpt.Contains(key))
                {
                    // The lookbehind and lookahead keep "key=" and the newline out of the match,
                    // so only the value is swapped. A value on a final line with no trailing "\n"
                    // has no match and stays as it was.
                    Regex rx = new System.Text.RegularExpressions.Regex(@"(?<=" + key + ").*?(?=\n)", RegexOptions.IgnoreCase);
                    scpt = rx.Replace(scpt, value);
                }
                else
                {
                    scpt = scpt + key + value + "\n";
                }
            }
            return scpt;
        }

        /// <summary>
        /// Sends the compressed image to UploadFiles, with the session id as a form field.
        /// UploadFiles then takes over closing the stream and deleting the file.
        /// </summary>
        public void StartUpload(string imgPath)
        {
            string sid = TGWebUserHandler.Instance.SessionClientId;
            string tgKeymapShareUploadImageUrl = AppCenterConstant.tgKeymapShareUploadImageUrl;
            // The file is opened here and stays open until UploadFiles closes it. It is deleted
            // only after that.
            var file = new UploadKeyImage
            {
                Uploadname = "file_name",
                FilePath = imgPath,
                Filename = Path.GetFileName(imgPath),
                ContentType = "image/png",
                Stream = File.Open(imgPath, FileMode.Open),
            };

            var values = new NameValueCollection
            {
                {"session_id", sid}
            };

            Log.UserDebug("", this.GetType().Name, "", "Request the url=" + tgKeymapShareUploadImageUrl);
            UploadFiles(tgKeymapShareUploadImageUrl, file, values);
        }

        /// <summary>
        /// Builds a multipart/form-data body by hand: one part per entry of values, then the file
        /// part, then the closing delimiter. The upload succeeds only on a status 0 reply whose
        /// file_md5 matches the local file's MD5, ignoring case. Success deletes the local copy and
        /// continues with UploadKeyToServer. Every other outcome shows the upload-failed window and
        /// deletes the local copy, including an HTTP error status, which GetResponse throws.
        /// </summary>
        private void UploadFiles(string address, UploadKeyImage file, NameValueCollection values)
        {
            try
            {
                var request = WebRequest.Create(address);
                request.Method = "POST";
                // The Content-Type header carries the bare boundary, made unique per request from
                // the current tick count in hex. Parts in the body are separated by "--" plus that
                // boundary, which is why the variable is prefixed right after.
                var boundary = "---------------------------" + DateTime.Now.Ticks.ToString("x", System.Globalization.NumberFormatInfo.InvariantInfo);
                request.ContentType = "multipart/form-data; boundary=" + boundary;
                boundary = "--" + boundary;

                using (var requestStream = request.GetRequestStream())
                {
                    // Write the values
                    foreach (string name in values.Keys)
                    {
                        // Each field part is a delimiter line, a Content-Disposition line, a blank
                        // line, and then the UTF-8 value ending in a newline.
                        var buffer = Encoding.ASCII.GetBytes(boundary + Environment.NewLine);
                        requestStream.Write(buffer, 0, buffer.Length);
                        buffer = Encoding.ASCII.GetBytes(string.Format("Content-Disposition: form-data; name=\"{0}\"{1}{1}", name, Environment.NewLine));
                        requestStream.Write(buffer, 0, buffer.Length);
                        buffer = Encoding.UTF8.GetBytes(values[name] + Environment.NewLine);
                        requestStream.Write(buffer, 0, buffer.Length);
                    }

                    // Write the file
                    var buff = Encoding.ASCII.GetBytes(boundary + Environment.NewLine);
                    requestStream.Write(buff, 0, buff.Length);
                    // The file part also names the file, and this header is encoded as UTF-8 so
                    // non-ASCII file names pass through.
                    buff = Encoding.UTF8.GetBytes(string.Format("Content-Disposition: form-data; name=\"{0}\"; filename=\"{1}\"{2}", file.Uploadname, file.Filename, Environment.NewLine));
                    requestStream.Write(buff, 0, buff.Length);
                    buff = Encoding.ASCII.GetBytes(string.Format("Content-Type: {0}{1}{1}", file.ContentType, Environment.NewLine));
                    requestStream.Write(buff, 0, buff.Length);
                    // The whole file is copied from the freshly opened stream, followed by the
                    // newline that ends the part.
                    file.Stream.CopyTo(requestStream);
                    buff = Encoding.ASCII.GetBytes(Environment.NewLine);
                    requestStream.Write(buff, 0, buff.Length);

                    // The closing delimiter is the boundary with "--" appended, marking the end of
                    // the body.
                    var boundaryBuffer = Encoding.ASCII.GetBytes(boundary + "--");
                    requestStream.Write(boundaryBuffer, 0, boundaryBuffer.Length);
                    requestStream.Close();
                    // Closing the file stream here, before the response is read, lets the success
                    // path delete the file.
                    file.Stream.Close();
                }

                using (var response = request.GetResponse())
                {
                    using (var stream = response.GetResponseStream())
                    {
                        using (var ms = new MemoryStream())
                        {
                            StreamReader read = new StreamReader(stream, Encoding.UTF8);
                            string reslutStr = read.ReadToEnd();
                            Log.UserDebug("", this.GetType().Name, "", "Response the reslutStr = " + reslutStr);

                            if (!StringHelper.IsNullOrEmpty(reslutStr))
                            {
                                if (!StringHelper.IsNullOrEmpty(reslutStr) && !("null".Equals(reslutStr)))
                                {
                                    try
                                    {
                                        JObject jobj = (JObject)JsonConvert.DeserializeObject(reslutStr);
                                        if (!StringHelper.IsNullOrEmpty(jobj))
                                        {
                                            int status = StringHelper.ParseInt(jobj.GetValue("status") + "", 0);
                                            if (status == 0)
                                            {
                                                Log.UserInfo("", this.GetType().Name, "", "upload image ok.");
                                                JObject jData = JObject.FromObject(jobj.GetValue("result"));
                                                if (!StringHelper.IsNullOrEmpty(jData))
                                                {
                                                    string serverFileMd5Str = jData.GetValue("file_md5") + "";
                                                    // Only on a match is the local copy deleted and the
                                                    // image result object passed on to
                                                    // UploadKeyToServer.
                                                    if (StringHelper.EqualsIgnoreCase(Md5Helper.GetMD5HashFromFile(file.FilePath), serverFileMd5Str))
                                                    {
                                                        FileOperate.FileDel(file.FilePath);
                                                        this.UploadKeyToServer(jData);

                                                        if (stream != null)
                                                            stream.Close();

                                                        if (ms != null)
                                                            ms.Close();

                                                        return;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        Log.UserErr("", this.GetType().Name, "", "upload image Exception.  " + e.ToString());
                                    }
                                }
                            }
                            // Reached for an empty or "null" reply, a non-zero status, a missing
                            // result or an MD5 mismatch.
                            Log.UserWarning("", this.GetType().Name, "", "upload image failed.");

                            if (stream != null)
                                stream.Close();

                            if (ms != null)
                                ms.Close();

                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                Log.SystemErr("", this.GetType().Name, "", "Upload server Image error. " + e.ToString());
            }

            // Also reached after an exception anywhere above. The stream is closed again before
            // the file is deleted.
            this.ShowFailedWnd(CommonHelper.GetLanguageStr("tg.file.upload.error.1"));
            if (file.Stream != null)
                file.Stream.Close();
            FileOperate.FileDel(file.FilePath);
        }

        /// <summary>
        /// Asks the server to remove an image uploaded earlier, identified by the url from the
        /// upload result, along with device, version, product, language and session fields. It
        /// returns at once when imgJson is null, as on the key-only path. Success requires status
        /// "0". Any other reply or exception is only logged, so the caller's failure handling goes
        /// on either way.
        /// </summary>
        private void DeleteServerKeyImage(JObject imgJson)
        {
            if (StringHelper.IsNullOrEmpty(imgJson))
            {
                return;
            }

            try
            {
                string language = LanguageUtil.getCurrentLanguage();
                JObject jobject = new JObject();
                jobject.Add("deviceId", AppCenterConstant.getDeviceId());// 设备唯一标识
                jobject.Add("version", AppCenterConstant.getTGVersion());// 客户端的"主版本号.子版本号.修复版本号" 如：“2.2.3” 比如：2.2.1
                jobject.Add("international", Constants.International.ToString().ToLower());
                jobject.Add("productId", AppCenterConstant.getProductId());
                jobject.Add("language", language);
                jobject.Add("session_id", TGWebUserHandler.Instance.SessionClientId);
                jobject.Add("img_url", imgJson.GetValue("url") + "");
                string reslutStr = HttpHelper.HttpPost(AppCenterConstant.tgKeymapShareDeleteImageUrl,
                    jobject.ToString(), Constants.TG_HTTP_GET_TIMEOUT);
                Log.UserDebug("", this.GetType().Name, "", "Response the reslutStr=" + reslutStr);
                //{"result":null,"message":"Success","status":0}
                if (!StringHelper.IsNullOrEmpty(reslutStr) && !("null".Equals(reslutStr)))
                {
                    try
                    {
                        JObject jObject = (JObject)JsonConvert.DeserializeObject(reslutStr);

                        if (!StringHelper.IsNullOrEmpty(jObject))
                        {
                            if (jObject.ContainsKey("status") && (jObject.GetValue("status") + "").Equals("0"))
                            {
                                Log.UserDebug("", this.GetType().Name, "", "delete image success.");
                                return;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        Log.SystemErr("", this.GetType().Name, "", "delete image - Exception. " + e.ToString());
                    }
                }
                Log.SystemWarning("", this.GetType().Name, "", "delete image failed.");
            }
            catch (Exception e)
            {
                Log.SystemErr("", this.GetType().Name, "", "delete image - The url is not valid. " + e.ToString());
            }
        }

        /// <summary>
        /// All four tip helpers follow the same pattern: close and forget the tip held in the
        /// field, then create and show a new one. Repeated errors therefore never stack windows of
        /// one kind.
        /// </summary>
        private void ShowKeyExceedLimitTip(int count)
        {
            if (shareKeyExceedLimitTip != null)
            {
                shareKeyExceedLimitTip.CloseWnd();
                this.shareKeyExceedLimitTip = null;
            }
            this.shareKeyExceedLimitTip = new ShareKeyExceedLimitTip(this, count);
            this.shareKeyExceedLimitTip.ShowWnd();
        }

        private void ShowViolationTip()
        {
            if (this.violationTip != null)
            {
                this.violationTip.CloseWnd();
                this.violationTip = null;
            }
            this.violationTip = new ShareKeyViolationTip(this);
            this.violationTip.ShowWnd();
        }

        private void ShowNeedBindMobileTip()
        {
            if (this.needBindMobileTip != null)
            {
                this.needBindMobileTip.CloseWnd();
                this.needBindMobileTip = null;
            }
            this.needBindMobileTip = new NeedBindMobileTip(this);
            this.needBindMobileTip.ShowWnd();
        }

        /// <summary>
        /// The success tip and success window are created with the parent dialog rather than this
        /// window, because UploadKeyToServer closes this window right after. The second argument to
        /// ShareKeySuccessWnd is true exactly when a picture is set.
        /// </summary>
        private void ShowSuccessWnd()
        {
            if (this.successTip != null)
            {
                this.successTip.CloseWnd();
                this.successTip = null;
            }
            this.successTip = new ShareKeySuccessTip(this.DragDlg);
            this.successTip.ShowWnd();

            if (this.successWnd != null)
            {
                this.successWnd.CloseWnd();
                this.successWnd = null;
            }
            if (StringHelper.IsNullOrEmpty(this.keyImageShow.Source))
            {
                this.successWnd = new ShareKeySuccessWnd(this.DragDlg, false);
            }
            else
            {
                this.successWnd = new ShareKeySuccessWnd(this.DragDlg, true);
            }
            this.successWnd.ShowSuccessWnd();
        }

        /// <summary>
        /// Failure windows are created with this window, which stays open after a failure. The
        /// message may be empty.
        /// </summary>
        private void ShowFailedWnd(string errMsg)
        {
            if (this.successWnd != null)
            {
                this.successWnd.CloseWnd();
                this.successWnd = null;
            }
            this.successWnd = new ShareKeySuccessWnd(this);
            this.successWnd.ShowFailedWnd(errMsg);
        }

        private void ShowSessionFailedWnd()
        {
            if (this.successWnd != null)
            {
                this.successWnd.CloseWnd();
                this.successWnd = null;
            }
            this.successWnd = new ShareKeySuccessWnd(this);
            this.successWnd.ShowSessionFailedWnd();
        }

        /// <summary>
        /// Shows a file chooser filtered by the localized filter string. Cancelling or an empty
        /// name leaves the current picture as it is. A chosen file hides the placeholder notice,
        /// its folder is remembered for the next chooser, and it becomes the preview.
        /// </summary>
        private void UploadImage_MouseDown(object sender, RoutedEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(delegate
            {
                try
                {
                    System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog();
                    dialog.Title = CommonHelper.GetLanguageStr("tg.hotkey.setting.share.local.key.label.keyimage.upload.select.title");
                    dialog.Filter = CommonHelper.GetLanguageStr("tg.hotkey.setting.share.local.key.select.file.filter");
                    dialog.InitialDirectory = openFloder;
                    if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        if (string.IsNullOrEmpty(dialog.FileName))
                        {
                            return;
                        }
                        this.openFloder = Path.GetDirectoryName(dialog.FileName);
                        this.keImageLabelNotice.Visibility = System.Windows.Visibility.Hidden;
                        this.keyImageShow.Source = GetBitmapImage(dialog.FileName);
                    }
                }
                catch (Exception ex)
                {
                    Log.SystemErr("", this.GetType().Name, "", "Upload Image error. " + ex.ToString());
                }
            }));
        }

        /// <summary>
        /// Loads the file fully into memory and freezes the bitmap, so the file is not held open
        /// and the image can be used from any thread. Decoding is limited to 800 pixels wide.
        /// UriSource keeps the original path, which UploadImageAndKeyToServer and the preview click
        /// read back. A missing file yields an uninitialized BitmapImage.
        /// </summary>
        private System.Windows.Media.Imaging.BitmapImage GetBitmapImage(string imagePath)
        {
            System.Windows.Media.Imaging.BitmapImage source = new System.Windows.Media.Imaging.BitmapImage();
            if (File.Exists(imagePath))
            {
                source.BeginInit();
                source.UriSource = new Uri(imagePath);
                source.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;
                source.DecodePixelWidth = 800;
                using (var ms = new MemoryStream(File.ReadAllBytes(imagePath)))
                {
                    source.StreamSource = ms;
                    source.EndInit();
                    source.Freeze();
                }
            }
            return source;
        }

        private void DelImageBtn_Click(object sender, RoutedEventArgs e)
        {
            this.keyImageShow.Source = null;
            this.keImageLabelNotice.Visibility = System.Windows.Visibility.Visible;
        }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        /// <summary>
        /// Opens the full-size file at the path kept in UriSource.
        /// </summary>
        private void KeyImageShow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            string imagePath = (this.keyImageShow.Source as System.Windows.Media.Imaging.BitmapImage).UriSource.OriginalString;
            if (!StringHelper.IsNullOrEmpty(imagePath))
            {
                ImageHelper.ViewOrignalImage(imagePath);
            }
        }

        /// <summary>
        /// Tick handler of showTimer. It does not stop the timer, so it keeps setting the hint
        /// visible every 200 ms until CloseShowTimer stops it.
        /// </summary>
        private void SetLimitWordLabelShow(object sender, EventArgs e)
        {
            this.limitWordShow.Visibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// Errors while stopping are ignored so that closing the window always goes ahead.
        /// </summary>
        private void CloseShowTimer()
        {
            try
            {
                if (this.showTimer != null)
                {
                    showTimer.Stop();
                    showTimer = null;
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Creates the timer only once; calling again while it exists does nothing.
        /// </summary>
        private void InitShowTimer()
        {
            if (showTimer == null)
            {
                showTimer = new DispatcherTimer();
                // The hint reappears once typing has paused for this 200 ms interval.
                showTimer.Interval = new TimeSpan(0, 0, 0, 0, 200);
                showTimer.Tick += new EventHandler(SetLimitWordLabelShow);
            }
        }

        /// <summary>
        /// Stopping before Start restarts the 200 ms countdown, so each keystroke pushes the hint's
        /// return further out. If anything throws, the hint is shown at once instead.
        /// </summary>
        private void DoResetTimer()
        {
            try
            {
                InitShowTimer();
                if (showTimer.IsEnabled)
                {
                    showTimer.Stop();
                }
                showTimer.Start();
            }
            catch (Exception)
            {
                this.limitWordShow.Visibility = System.Windows.Visibility.Visible;
            }
        }

        /// <summary>
        /// Each change hides the hint and restarts the countdown. An empty box shows the plain
        /// limit text. Otherwise the current length fills the format; for example, typing "abc"
        /// puts 3 into inputCurrentLimitLabel.
        /// </summary>
        private void KeyDescBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            this.limitWordShow.Visibility = System.Windows.Visibility.Hidden;
            DoResetTimer();
            if (this.keyDescBox.Text.Length == 0)
            {
                this.limitWordShow.Text = inputLimitLabel;
            }
            else
            {
                this.limitWordShow.Text = string.Format(inputCurrentLimitLabel, this.keyDescBox.Text.Length);
            }
        }
    }


    /// <summary>
    /// Describes the file part for UploadFiles. Uploadname is the form field name and Filename the
    /// name sent in the part header. FilePath is the local file used for the MD5 check and
    /// deletion, and Stream is the open content that UploadFiles closes.
    /// </summary>
    internal class UploadKeyImage
    {
        public UploadKeyImage()
        {
            // Default content type. StartUpload sets the same value explicitly.
            this.ContentType = "image/png";
        }
        public string Uploadname { get; set; }
        public string FilePath { get; set; }
        public string Filename { get; set; }
        public string ContentType { get; set; }
        public Stream Stream { get; set; }
    }
}
