/*
 * Holds one device's diagnostic settings as fifteen private strings behind get/set properties, and
 * flattens them into a single comma-separated key:value line. Values come either from the
 * fourteen-argument constructor or from the property setters. The device name can be set only
 * through its setter, because the constructor takes no such argument. Nothing is validated or
 * converted, so every field keeps exactly the string it was given, null included.
 */
using System;

namespace EvlaZo.DeviceManagerDeviceDiagnosisInfo
{
    class DeviceDiagnosisInfo
    {
        private String graphicsCardModel;//显卡型号
        private String deviceModel; //设备型号
        private String deviceName; //设备名称
        private String screening;//筛选
        private String sportQulity;// 运动质量
        private String screenshotMode;//截图方式
        private String codeMode;//编码方式
        private String decodeMode;//解码方式
        private String renderMode;//渲染方式
        private String imageQuality;//图像质量
        private String resolution;//分辨率
        private String simulatedClick;//鼠标按键
        private String adbPath;//ADBPATH
        private String version;//版本
        /// <summary>
        /// Kept as text like the other fields; the constructor fills it from its last argument.
        /// </summary>
        private String connectionType;

        /// <summary>
        /// Leaves every field null; toString then prints each key followed by nothing.
        /// </summary>
        public DeviceDiagnosisInfo()
        {
        }

        /// <summary>
        /// Arguments map to fields by name, not by position among the fields. deviceName has no
        /// parameter, so after this constructor it is still null until DeviceName is assigned.
        /// </summary>
        public DeviceDiagnosisInfo(String graphicsCardModel, String deviceModel, String screening, String sportQulity, String screenshotMode, String codeMode, String decodeMode, String renderMode, String imageQuality, String resolution, String simulatedClick, String adbPath, String version, String connectionType)
        {
            this.graphicsCardModel = graphicsCardModel;
            this.deviceModel = deviceModel;
            this.decodeMode = decodeMode;
            this.screening = screening;
            this.sportQulity = sportQulity;
            this.screenshotMode = screenshotMode;
            this.codeMode = codeMode;
            this.decodeMode = decodeMode;//解码方式
            this.renderMode = renderMode;
            this.imageQuality = imageQuality;
            this.resolution = resolution;
            this.simulatedClick = simulatedClick;
            this.adbPath = adbPath;//ADBPATH
            this.version = version;//版本
            this.connectionType = connectionType;
        }
        /// <summary>
        /// Each property below is a plain pass-through to its backing field with no checks, so
        /// assigning null is accepted and shows up as empty text in toString.
        /// </summary>
        public string GraphicsCardModel
        {
            get
            {
                return graphicsCardModel;
            }

            set
            {
                graphicsCardModel = value;
            }
        }

        public string DeviceModel
        {
            get
            {
                return deviceModel;
            }

            set
            {
                deviceModel = value;
            }
        }

        public string DeviceName
        {
            get
            {
                return deviceName;
            }

            set
            {
                this.deviceName = value;
            }
        }

        public string Screening
        {
            get
            {
                return screening;
            }

            set
            {
                screening = value;
            }
        }

        public string SportQulity
        {
            get
            {
                return sportQulity;
            }
            set
            {
                sportQulity = value;
            }
        }
        public string ScreenshotMode
        {
            get
            {
                return screenshotMode;
            }

            set
            {
                screenshotMode = value;
            }
        }

        public string CodeMode
        {
            get
            {
                return codeMode;
            }

            set
            {
                codeMode = value;
            }
        }

        public string DecodeMode
        {
            get
            {
                return decodeMode;
            }
            set
            {
                decodeMode = value;
            }
        }
        public string RenderMode
        {
            get
            {
                return renderMode;
            }

            set
            {
                renderMode = value;
            }
        }

        public string ImageQuality
        {
            get
            {
                return imageQuality;
            }

            set
            {
                imageQuality = value;
            }
        }

        public string Resolution
        {
            get
            {
                return resolution;
            }

            set
            {
                resolution = value;
            }
        }

        public string SimulatedClick
        {
            get
            {
                return simulatedClick;
            }

            set
            {
                simulatedClick = value;
            }
        }

        public string AdbPath
        {
            get
            {
                return adbPath;
            }

            set
            {
                adbPath = value;
            }
        }

        public string Version
        {
            // Reads and writes through Version1, so Version and Version1 are two names for the
            // same version field; a value set through one is seen by the other.
            get { return Version1; }
            set { Version1 = value; }
        }

        public string ConnectionType
        {
            get
            {
                return connectionType;
            }
            set
            {
                connectionType = value;
            }
        }

        /// <summary>
        /// Expression-bodied accessors over the version field; this is the target of Version above.
        /// </summary>
        public string Version1 { get => version; set => version = value; }

        /// <summary>
        /// Named toString in lower case, so it does not override object.ToString. Calling
        /// ToString() on an instance, concatenating it or formatting it will not use this method;
        /// only direct calls to toString do.
        /// </summary>
        public string toString()
        {
            // Null fields concatenate as empty text, so with deviceName null the output contains
            // ",deviceName:,screening:" followed by the screening value. Values that contain
            // commas or colons are inserted as is.
            return "graphicsCardModel:" + graphicsCardModel + ",deviceModel:" + deviceModel + ",deviceName:" + deviceName
                     + ",screening:" + screening + ",sportQulity:" + sportQulity + ",screenshotMode:" + screenshotMode + ",codeMode:" + codeMode
                     + ",decodeMode:" + decodeMode + ",renderMode:" + renderMode
                     + ",imageQuality:" + imageQuality + ",resolution:" + resolution
                     + ",simulatedClick:" + simulatedClick + ",adbPath:" + adbPath + ",version:" + version + ",connectionType:" + connectionType;
        }
    }
}
