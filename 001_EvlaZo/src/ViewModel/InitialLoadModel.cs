/*
 * Static start-up steps for the temporary data folder and the environment. One step syncs the
 * settings file from the install folder into the temporary resource folder. Another reads a
 * user-level TEST_LEVEL environment variable and passes it to the App Center and HTTP URL setup. A
 * third reads the edition from global settings and adjusts the information-collection default, and
 * the last keeps a stored device ID in a flag file. The steps share only static Constants values.
 */
using System;
using System.IO;
using EvlaZo.Common;

namespace EvlaZo.ViewModel
{
    public class InitialLoadModel
    {
        public static void SynInsllDatumToTempFloder()
        {
            try
            {
                string tmpResourcePath = Constants.TG_TEMP_PATH + Path.DirectorySeparatorChar + "resource";
                // SETTING_FILE is the whole temporary path, which GlobalSettingValue reads; the
                // installed file sits at the same place under the program's own resource folder.
                string app_stting_file = Constants.SETTING_FILE;
                // Example: if TG_TEMP_RESOURCE_PATH is T\resource and SETTING_FILE is
                // T\resource\app.properties, the tail \app.properties is appended after
                // APP_RUN_PATH() and "resource". A SETTING_FILE shorter than TG_TEMP_RESOURCE_PATH
                // makes Substring throw, and the catch below logs it.
                string inst_setting_file = Constants.APP_RUN_PATH() + "resource" + Constants.SETTING_FILE.Substring(Constants.TG_TEMP_RESOURCE_PATH.Length);
                // On the first run the whole installed file is copied. If there is no installed
                // file, the temporary folder is still created but no settings file appears.
                if (!File.Exists(app_stting_file))
                {
                    if (!Directory.Exists(tmpResourcePath))
                        Directory.CreateDirectory(tmpResourcePath);
                    if (File.Exists(inst_setting_file))
                    {
                        FileOperate.FileCoppy(inst_setting_file, app_stting_file);
                    }
                }
                else
                {
                    // On later runs the user's temporary settings are kept, and only the
                    // INTERNATIONAL value is refreshed from the installed file, added when it is
                    // absent.
                    using (PropertyOper instPropertyOper = new PropertyOper(inst_setting_file))
                    {
                        if (instPropertyOper.ContainsKey("INTERNATIONAL"))
                        {
                            using (PropertyOper tmpPropertyOper = new PropertyOper(app_stting_file))
                            {
                                if (tmpPropertyOper.ContainsKey("INTERNATIONAL"))
                                {
                                    tmpPropertyOper.Update("INTERNATIONAL", instPropertyOper["INTERNATIONAL"]);
                                }
                                else
                                {
                                    tmpPropertyOper.Add("INTERNATIONAL", instPropertyOper["INTERNATIONAL"]);
                                }
                                tmpPropertyOper.Save();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged and swallowed, so start-up continues with whatever
                // settings file is already in place.
                Log.SystemErr("", typeof(InitialLoadModel).Name, "", "Syn system file error. " + ex.ToString());
            }
        }

        /// <summary>
        /// TEST_LEVEL is assigned first because both URL updates are passed it, and
        /// initAppCenterUrl is called only after updateUrl has been given the level.
        /// </summary>
        public static void initEnvParam()
        {
            //修改测试等级
            Constants.TEST_LEVEL = StringHelper.ParseInt(Environment.GetEnvironmentVariable("TEST_LEVEL", EnvironmentVariableTarget.User), Constants.DEFAULT_TEST_LEVEL);

            //根据测试等级，修改App-center观测url
            AppCenterConstant.updateUrl(Constants.TEST_LEVEL);
            AppCenterConstant.initAppCenterUrl();

            //根据测试等级，修改http连接url
            EvlaZo.Http.Client.HttpClientUrl.UpdateUrl(Constants.TEST_LEVEL);
            Log.UserInfo("", typeof(InitialLoadModel).Name, "", "the checkupdate testLevel is [" + Constants.TEST_LEVEL + "]");
        }

        public static bool handleInternationalState()
        {
            //true 国内  ，false 国际
            bool softwareNature = GlobalSettingValue.getInstance().getSoftwareNature();
            // Only the international edition changes COLLECT_INFORMATION, and only to true. In the
            // domestic edition the existing value is left as it is.
            if (!softwareNature)
            {
                //国际版， 修改不采集用户信息的默认值
                Constants.COLLECT_INFORMATION = true;
            }

            return softwareNature;

        }

        public static void StoreComputerID()
        {
            string flagInfoFile = Constants.TG_TEMP_PATH + Path.DirectorySeparatorChar + "flag" + Path.DirectorySeparatorChar + Constants.PROPERTY_FLAG_FILE_INFO;
            FileInfo fileInfo = new FileInfo(flagInfoFile);
            // A flag file last written before a fixed cutoff is deleted so that it is rebuilt
            // below. If the delete fails, the error is logged and the old file goes through the
            // existing-file branch.
            if (File.Exists(flagInfoFile) && fileInfo.LastWriteTime < new DateTime(2023, 6, 1))
            {
                try
                {
                    File.Delete(flagInfoFile);
                    Log.UserWarning("", typeof(InitialLoadModel).Name, "", "There is a problem with the file encoding format, it will be recreated.");
                }
                catch (Exception ex)
                {
                    Log.SystemErr("", typeof(InitialLoadModel).Name, "", "An exception occurred when deleting a file with an abnormal encoding." + ex.ToString());
                }
            }

            // For a new file, the parent folder is created if needed, then an empty file is made
            // and the device ID is added as its only key.
            if (!File.Exists(flagInfoFile))
            {
                if (!Directory.GetParent(flagInfoFile).Exists)
                {
                    Directory.CreateDirectory(Directory.GetParent(flagInfoFile).FullName);
                }
                string computerIdValue = DeviceIdentifier.Value();
                Log.UserInfo("", typeof(InitialLoadModel).Name, "", "File.NotExists - Store computer Add id " + computerIdValue + ".");
                // File.Create returns an open stream, and closing it at once releases the handle
                // before PropertyOper opens the same path.
                File.Create(flagInfoFile).Close();
                using (PropertyOper tmpPropertyOper = new PropertyOper(flagInfoFile))
                {
                    tmpPropertyOper.Add(Constants.PROPERTY_FLAG_FILE_INFO_KEY_COMPUTER_ID, computerIdValue);
                    tmpPropertyOper.Save();
                }
            }
            else
            {
                // For an existing file, a non-empty stored ID is kept unchanged. DeviceIdentifier
                // is asked for a value only when the key is missing or empty, so the ID stays
                // stable across runs.
                using (PropertyOper tmpPropertyOper = new PropertyOper(flagInfoFile))
                {
                    if (tmpPropertyOper.ContainsKey(Constants.PROPERTY_FLAG_FILE_INFO_KEY_COMPUTER_ID))
                    {
                        if (StringHelper.IsNullOrEmpty(tmpPropertyOper[Constants.PROPERTY_FLAG_FILE_INFO_KEY_COMPUTER_ID]))
                        {
                            string computerIdValue = DeviceIdentifier.Value();
                            Log.UserInfo("", typeof(InitialLoadModel).Name, "", "File.Exists - Store computer Update id " + computerIdValue + ".");
                            tmpPropertyOper.Update(Constants.PROPERTY_FLAG_FILE_INFO_KEY_COMPUTER_ID, computerIdValue);
                            tmpPropertyOper.Save();
                        }
                    }
                    else
                    {
                        string computerIdValue = DeviceIdentifier.Value();
                        Log.UserInfo("", typeof(InitialLoadModel).Name, "", "File.Exists - Store computer Add id " + computerIdValue + ".");
                        tmpPropertyOper.Add(Constants.PROPERTY_FLAG_FILE_INFO_KEY_COMPUTER_ID, computerIdValue);
                        tmpPropertyOper.Save();
                    }
                }
            }

        }
    }
}
