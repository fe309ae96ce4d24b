/*
 * Holds process-wide diagnostic values as static properties that views can bind to: point strings,
 * system and .NET version text, a data path permission flag, several center state strings, and the
 * server domain, IP, connection flag, round-trip time and TTL. There are no instances; every value
 * lives in a static field shared by the whole process. Every setter stores its value and then
 * raises StaticPropertyChanged with the property's name, so any assignment from anywhere refreshes
 * bound views. Nothing here synchronizes access between threads.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using EvlaZo.Common;

namespace EvlaZo.Model
{
    public class DebugStaticList
    {
        /// <summary>
        /// This matches the static-event pattern WPF listens to for bindings on static properties.
        /// The sender is always null because no instance exists, and only the PropertyName tells
        /// handlers what changed.
        /// </summary>
        public static event EventHandler<PropertyChangedEventArgs> StaticPropertyChanged;

        // 私有字段
        private static string _multiPoint = "No value";
        /// <summary>
        /// Both point fields start as the text "No value" rather than empty, so a bound view shows
        /// that until the first reading is assigned.
        /// </summary>
        private static string _singlePoint = "No value";
        private static string _systemVer = "";
        private static string _systemFIPS = "";
        private static string _systemAuthority = "";
        /// <summary>
        /// Starts true, so permissions read as granted until some code sets it to false.
        /// </summary>
        private static bool _dataPathPermissions = true;
        private static string _netVer = "";
        /// <summary>
        /// The field is spelled _isCenterAccessibler but backs the IsCenterAccessible property;
        /// renaming either one must keep them paired.
        /// </summary>
        private static string _isCenterAccessibler = "";
        private static string _isCenterActivating = "";
        private static string _isCenterBrowserInitialized = "";
        private static string _isCenterHandleCreated = "";
        private static string _isCenterDisposed = "";
        /// <summary>
        /// The domain defaults to AppCenterConstant.WEB_SERVER_URL_CHINA and the IP to loopback
        /// until real values are assigned.
        /// </summary>
        private static string _serverDomain = AppCenterConstant.WEB_SERVER_URL_CHINA;
        private static string _serverIp = "127.0.0.1";
        private static bool _isServerConnected = false;
        /// <summary>
        /// Round-trip time is a long and TTL an int; both start at 0, which is indistinguishable
        /// from a real zero reading.
        /// </summary>
        private static long _serverRoundtripTime = 0;
        private static int _serverTTL = 0;

        /// <summary>
        /// The setter doesn't compare old and new values, so assigning the same text again still
        /// raises the event; handlers run synchronously on whichever thread does the assignment.
        /// </summary>
        public static string MultiPoint { get => _multiPoint;
            set
            {
                _multiPoint = value;
                StaticPropertyChanged?.Invoke(null,new PropertyChangedEventArgs(nameof(MultiPoint)));
            }
        }
        public static string SinglePoint { get => _singlePoint; 
            set
            {
                _singlePoint = value;
                StaticPropertyChanged?.Invoke(null, new PropertyChangedEventArgs(nameof(SinglePoint)));
            }
        }
        public static string SystemVer { get => _systemVer; 
            set
            {
                _systemVer = value;
                StaticPropertyChanged?.Invoke(null, new PropertyChangedEventArgs(nameof(SystemVer)));
            }
        }
        public static string SystemFIPS { get => _systemFIPS;
            set
            {
                _systemFIPS = value;
                StaticPropertyChanged?.Invoke(null, new PropertyChangedEventArgs(nameof(SystemFIPS)));
            }
        }
        public static string SystemAuthority { get => _systemAuthority; 
            set
            {
                _systemAuthority = value;
                StaticPropertyChanged?.Invoke(null, new PropertyChangedEventArgs(nameof(SystemAuthority)));
            }
        }
        /// <summary>
        /// Same pattern for a bool: setting false twice notifies twice.
        /// </summary>
        public static bool DataPathPermissions { get => _dataPathPermissions; 
            set
            {
                _dataPathPermissions = value;
                StaticPropertyChanged?.Invoke(null, new PropertyChangedEventArgs(nameof(DataPathPermissions)));
            }
        }
        public static string NetVer { get => _netVer; 
            set
            {
                _netVer = value;
                StaticPropertyChanged?.Invoke(null, new PropertyChangedEventArgs(nameof(NetVer)));
            }
        }
        /// <summary>
        /// nameof on the property keeps the event's name equal to the binding path even though the
        /// backing field is spelled differently.
        /// </summary>
        public static string IsCenterAccessible { get => _isCenterAccessibler; 
            set
            {
                _isCenterAccessibler = value;
                StaticPropertyChanged?.Invoke(null, new PropertyChangedEventArgs(nameof(IsCenterAccessible)));
            }
        }
        public static string IsCenterActivating { get => _isCenterActivating; 
            set
            {
                _isCenterActivating = value;
                StaticPropertyChanged?.Invoke(null, new PropertyChangedEventArgs(nameof(IsCenterActivating)));
            }
        }
        public static string IsCenterBrowserInitialized { get => _isCenterBrowserInitialized; 
            set
            {
                _isCenterBrowserInitialized = value;
                StaticPropertyChanged?.Invoke(null, new PropertyChangedEventArgs(nameof(IsCenterBrowserInitialized)));
            }
        }
        public static string IsCenterHandleCreated { get => _isCenterHandleCreated; 
            set
            {
                _isCenterHandleCreated = value;
                StaticPropertyChanged?.Invoke(null, new PropertyChangedEventArgs(nameof(IsCenterHandleCreated)));
            }
        }
        public static string IsCenterDisposed { get => _isCenterDisposed; 
            set
            {
                _isCenterDisposed = value;
                StaticPropertyChanged?.Invoke(null, new PropertyChangedEventArgs(nameof(IsCenterDisposed)));
            }
        }
        public static string ServerDomain { get => _serverDomain; 
            set
            {
                _serverDomain = value;
                StaticPropertyChanged?.Invoke(null, new PropertyChangedEventArgs(nameof(ServerDomain)));
            }
        }
        public static string ServerIp { get => _serverIp; 
            set
            {
                _serverIp = value;
                StaticPropertyChanged?.Invoke(null, new PropertyChangedEventArgs(nameof(ServerIp)));
            }
        }
        /// <summary>
        /// The connection state and ServerIp are set independently, so a view may briefly show a
        /// new IP next to the previous connection flag.
        /// </summary>
        public static bool IsServerConnected { get => _isServerConnected; 
            set
            {
                _isServerConnected = value;
                StaticPropertyChanged?.Invoke(null, new PropertyChangedEventArgs(nameof(IsServerConnected)));
            }
        }
        public static long ServerRoundtripTime { get => _serverRoundtripTime; 
            set
            {
                _serverRoundtripTime = value;
                StaticPropertyChanged?.Invoke(null, new PropertyChangedEventArgs(nameof(ServerRoundtripTime)));
            }
        }
        /// <summary>
        /// Like every setter in this class, this notifies after storing, so a handler that reads
        /// ServerTTL sees the new value.
        /// </summary>
        public static int ServerTTL { get => _serverTTL;
            set
            {
                _serverTTL = value;
                StaticPropertyChanged?.Invoke(null, new PropertyChangedEventArgs(nameof(ServerTTL)));
            }
        }
    }
}
