/*
 * Wraps two native client libraries behind one object: a control library reached through a device
 * handle, and a screen library reached through screen, audio and recording handles. A caller first
 * builds the control session with CreateDevice and then ConnectDevice. After that it drives the
 * session through the ctr_ methods, which forward to a DllImport entry point once their guard
 * finds a handle. Screen mirroring, audio, recording and stream pushing work the same way on their
 * own handles, which the scr_ start and register methods set and the stop and logout methods
 * clear. Native results come back as plain ints, and a missing handle is reported as
 * ErrorCodes.DESTROY_ERROR.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Forms;


namespace EvlaZo
{
    /// <summary>
    /// Each instance owns its own set of native handles, so two instances hold two independent
    /// sessions, while every extern declaration is static and shared. No member takes a lock; the
    /// handle fields are plain fields read and written directly. Return values mix native results
    /// passed through unchanged with ErrorCodes values cast to int, so one int can carry either
    /// kind of result.
    /// </summary>
    public class ConnectAPI
    {
        /// <summary>
        /// Module name for the control library. The runtime resolves it through the normal Windows
        /// DLL search the first time any extern bound to it is called, so a missing file surfaces
        /// as DllNotFoundException on that first call rather than when ConnectAPI is constructed.
        /// </summary>
        private const string CONTROLDLL = "native_client.dll";
        /// <summary>
        /// Module name for the screen, audio, recording and push-stream library, loaded the same
        /// lazy way. Each library loads on its own, so control calls can work while this one is
        /// absent, and the reverse.
        /// </summary>
        private const string SCREENDLL32 = "screen_client32.dll";

        /// <summary>
        /// Handle returned by device_create; non-zero means a control session exists. Most ctr_
        /// wrappers, the snapshot methods and GetDeviceHandle read it. CreateDevice sets it, and
        /// ctr_stop_connect sets it back to zero once device_destroy returns a non-negative result.
        /// </summary>
        private IntPtr DevicePtr = IntPtr.Zero;
        /// <summary>
        /// Handle from start_screen_client. scr_start_screen_client replaces it and
        /// scr_stop_screen_client clears it. The recording and push-stream calls pass it to the
        /// screen library together with AudioPtr.
        /// </summary>
        private IntPtr ScreenPtr = IntPtr.Zero;
        /// <summary>
        /// Handle from register_audio_client, cleared by scr_logout_audio_client.
        /// start_recording_client, open_push_stream and close_push_stream all take it next to the
        /// screen handle, and it reaches them as zero when no audio client is registered.
        /// </summary>
        private IntPtr AudioPtr = IntPtr.Zero;
        /// <summary>
        /// Handle from start_recording_client. It is set on every start attempt, is zero when that
        /// attempt failed, and is read by scr_stop_recording_client.
        /// </summary>
        IntPtr RecordPtr = IntPtr.Zero;
        /// <summary>
        /// Last encoder settings forwarded by ctr_project_set_encoder, all starting at zero. They
        /// act as a cache, so that method only calls the native side when at least one of the eight
        /// values differs. ctr_project_start does not touch them and ctr_stop_connect does not
        /// reset them.
        /// </summary>
        int g_res = 0, g_enc = 0, g_qua = 0, g_gop = 0, g_qua_r = 0,g_fps = 0, g_br_mode = 0, g_bitrate = 0;
        /// <summary>
        /// Window handle remembered by CreateDevice. scr_start_screen_client takes its own hWnd
        /// parameter, which hides this field inside that method.
        /// </summary>
        IntPtr hWnd = IntPtr.Zero;

        /// <summary>
        /// A single touch structure reused by every ctr_mulit_touch_event call. Its array fields
        /// are replaced on each call, so it keeps references to whatever arrays the last caller
        /// passed.
        /// </summary>
        mtouch mtouch_event;
        public ConnectAPI()
        {
            // A new mtouch starts with all four array fields null, and they stay null until the
            // first ctr_mulit_touch_event call fills them.
            mtouch_event = new mtouch();
        }

        ///<summary>
        ///断开控制连接
        ///</summary>
        public int ctr_stop_connect()
        {
            // Tears the control session down in two native steps, disconnect then destroy, logging
            // each step. The disconnect result is overwritten by the destroy result, so only
            // destroy decides what is returned. With no handle the method returns DESTROY_ERROR,
            // after the first log line has already been written.
            Log.UserInfo("", GetType().Name, "", "Stop control connect, start ...");
            int res = 0;
            if (DevicePtr == IntPtr.Zero)
                return (int)ErrorCodes.DESTROY_ERROR;
            else
            {
                Log.UserInfo("", GetType().Name, "", "Stop control connect, device disconnect");
                res = device_disconnect(DevicePtr);

                Log.UserInfo("", GetType().Name, "", "Stop control connect, device destroy");
                res = device_destroy(DevicePtr);
                // A negative destroy result leaves DevicePtr as it was, so the guarded wrappers
                // still pass the handle on and a later call can attempt the teardown again.
                if (res < 0)
                {
                    return res;
                }
                else
                {
                    // Clearing the field makes every DevicePtr-guarded wrapper return
                    // DESTROY_ERROR from now on instead of handing a destroyed handle to the
                    // native library.
                    this.DevicePtr = IntPtr.Zero;
                    Log.UserInfo("", GetType().Name, "", "Stop control connect, success");
                    return res;
                }
            }       
        }

        ///<summary>
        ///初始化设备界面
        ///</summary>
        public int ctr_setup_apk_ui()
        {
            // Same shape as the plain wrappers that follow. A zero device handle short-circuits to
            // DESTROY_ERROR without touching the native library; otherwise the native int,
            // negative values included, is returned unchanged. A caller therefore sees two sources
            // of failure in one int.
            if (DevicePtr == IntPtr.Zero)
                return (int)ErrorCodes.DESTROY_ERROR;
            else
                return setup_apk_ui(DevicePtr);
        }

        /// <summary>
        /// 购买页面
        /// </summary>
        public int ctr_device_connect_purchase(int port, int id)
        {
            // Port and id go to the native side as given, with no range check here. This channel
            // can only be opened after CreateDevice has produced a handle.
            if (DevicePtr == IntPtr.Zero)
                return (int)ErrorCodes.DESTROY_ERROR;
            else
                return device_connect_purchase(DevicePtr, port, id);
        }
        ///<summary>
        ///取消购买
        ///</summary>
        public int ctr_device_disconnect_purchase()
        {
            if (DevicePtr == IntPtr.Zero)
                return (int)ErrorCodes.DESTROY_ERROR;
            else
                return device_disconnect_purchase(DevicePtr);
        }

        ///<summary>
        ///息屏
        ///</summary>
        public int ctr_set_screen_power_mode(bool open)
        {
            // The bool crosses to native code as a four-byte Win32 BOOL, the default P/Invoke
            // marshaling for bool, so true arrives as 1 and false as 0.
            if (DevicePtr == IntPtr.Zero)
                return (int)ErrorCodes.DESTROY_ERROR;
            else
                return set_screen_power_mode(DevicePtr, open);
        }

        ///<summary>
        ///抓拍截图
        ///</summary>
        public int ctr_intsnapshot(string file, int quality, UInt32 flag, int left, int top, int right, int bottom)
        {
            // Rectangle edges, quality and flag pass through unchecked. The file path is marshaled
            // as an ANSI string, the DllImport default when no CharSet is given.
            if (DevicePtr == IntPtr.Zero)
                return (int)ErrorCodes.DESTROY_ERROR;
            else
                return intsnapshot(DevicePtr, file, quality, flag, left, top, right, bottom);
        }

        ///<summary>
        ///获取亮度
        ///</summary>
        public int ctr_get_brightness_vol()
        {
            // Only an int comes back, and it shares its range with the DESTROY_ERROR value. There
            // is no out parameter through which a value could arrive separately.
            if (DevicePtr == IntPtr.Zero)
                return (int)ErrorCodes.DESTROY_ERROR;
            else
                return get_brightness_vol(DevicePtr);
        }

        ///<summary>
        ///设置铃声
        ///</summary>
        public int ctr_set_ring_vol(int vol)
        {
            // The volume is forwarded unscaled and unclamped; no range check is made in this
            // class.
            if (DevicePtr == IntPtr.Zero)
                return (int)ErrorCodes.DESTROY_ERROR;
            else
                return set_ring_vol(DevicePtr, vol);
        }

        ///<summary>
        ///设置媒体
        ///</summary>
        public int ctr_set_media_vol(int vol)
        {
            // Same pattern as ctr_set_ring_vol, but it goes to the media-volume entry point. The
            // two calls share no state here.
            if (DevicePtr == IntPtr.Zero)
                return (int)ErrorCodes.DESTROY_ERROR;
            else
                return set_media_vol(DevicePtr, vol);
        }

        ///<summary>
        ///获取主机名
        ///</summary>
        public int ctr_get_host_name(string name)
        {
            // The name argument is input only. String parameters marshal in one direction by
            // default, so nothing the native side writes reaches the caller's string, and the int
            // is all that is returned.
            if (DevicePtr == IntPtr.Zero)
                return (int)ErrorCodes.DESTROY_ERROR;
            else
                return get_host_name(DevicePtr, name);
        }

        ///<summary>
        ///支持多点触控
        ///</summary>
        public int ctr_support_multi_touch()
        {
            // This overload and ctr_support_multi_touch(int) bind to the same exported function,
            // because DllImport takes the method name as the entry point by default. This form
            // pushes no argument after the handle.
            if (DevicePtr == IntPtr.Zero)
                return (int)ErrorCodes.DESTROY_ERROR;
            else
                return support_multi_touch(DevicePtr);
        }

        ///<summary>
        ///获取解析度列表
        ///</summary>
        public int ctr_get_resolution_list()
        {
            // Only a status int comes back; the list itself is not returned through this method.
            if (DevicePtr == IntPtr.Zero)
                return (int)ErrorCodes.DESTROY_ERROR;
            else
                return get_resolution_list(DevicePtr);
        }
        ///<summary>
        ///设置解析度
        ///</summary>
        public int ctr_set_resolution(int res)
        {
            // res is a code, not a pixel size. The extern declaration lists what the codes mean,
            // and this wrapper forwards any int without checking it against them.
            if (DevicePtr == IntPtr.Zero)
                return (int)ErrorCodes.DESTROY_ERROR;
            else
                return set_resolution(DevicePtr, res);
        }

        ///<summary>
        ///设置前台应用的VID PID , 主要是给手机游戏演示模块自定义vid pid 搞得
        ///</summary>
        /// <param name="vid_pid">  "0x1038_0xb603"的格式</param>
        /// <returns></returns>
        public int ctr_set_vid_pid(string vid_pid)
        {
            if (ScreenPtr == IntPtr.Zero)
                return (int)ErrorCodes.DESTROY_ERROR;
            else
                return set_vid_pid(DevicePtr, vid_pid);
        }

        public int ctr_native_support_query()
        {
            if (DevicePtr == IntPtr.Zero)
                return (int)ErrorCodes.DESTROY_ERROR;
            else
                return native_support_query(DevicePtr);
        }

        ///<summary>
        ///设置fps
        ///</summary>
        public int ctr_set_fps(int fps)
        {
            // The frame rate passes through as an int; zero or negative values are not filtered
            // here.
            if (DevicePtr == IntPtr.Zero)
                return (int)ErrorCodes.DESTROY_ERROR;
            else
                return set_fps(DevicePtr, fps);
        }

        ///<summary>
        ///检查手机是否支持多点触控
        ///</summary>
        public int ctr_support_multi_touch(int res)
        {
            // Takes an extra int and shares its native export with the parameterless overload
            // above.
            if (DevicePtr == IntPtr.Zero)
                return (int)ErrorCodes.DESTROY_ERROR;
            else
                return support_multi_touch(DevicePtr, res);
        }

        ///<summary>
        ///设置gop
        ///</summary>
        public int ctr_set_gop(int gop)
        {
            // The GOP length passes through untouched. The same value is one of the eight fields
            // that ctr_project_start and ctr_project_set_encoder send, and this call does not
            // update the g_gop cache.
            if (DevicePtr == IntPtr.Zero)
                return (int)ErrorCodes.DESTROY_ERROR;
            else
                return set_gop(DevicePtr, gop);
        }

        ///<summary>
        ///获取关键帧 I帧 -- 暂时废弃使用
        ///</summary>
        public int ctr_get_keyframe()
        {
            // This is the key-frame request on the control side. scr_get_key_frame is a separate
            // path that goes through the screen handle instead.
            if (DevicePtr == IntPtr.Zero)
                return (int)ErrorCodes.DESTROY_ERROR;
            else
                return get_keyframe(DevicePtr);
        }

        public int ctr_mulit_touch_event(int reserved, int[] id, int[] x, int[] y, int[] st)
        {
            // The arrays are stored into the shared structure before the handle check, so even a
            // call that returns DESTROY_ERROR leaves mtouch_event holding them. When the call goes
            // through, ref hands the structure to native code as one int followed by four fixed
            // blocks of ten ints. Because ref is in-and-out, the data is copied back into
            // mtouch_event afterwards.
            mtouch_event.reserved = reserved;
            mtouch_event.id = id;
            mtouch_event.x = x;
            mtouch_event.y = y;
            mtouch_event.st = st;

            if (DevicePtr == IntPtr.Zero)
                return (int)ErrorCodes.DESTROY_ERROR;
            else
                return mulit_touch_event(DevicePtr, ref mtouch_event);
        }
        ///<summary>
        ///设置配置文件
        ///</summary>
        public int ctr_set_profile(int profile, int level)
        {
            if (DevicePtr == IntPtr.Zero)
                return (int)ErrorCodes.DESTROY_ERROR;
            else
                return set_profile(DevicePtr, profile, level);
        }
        public int ctr_mulit_touch_array(int type, int[] arry, int size)
        {
            // An int array is blittable, so it is pinned for the call and native code reads it in
            // place. size is passed as given and is not taken from arry.Length, so the caller
            // keeps the two consistent. The type argument lands in the extern parameter named
            // socket.
            if (DevicePtr == IntPtr.Zero)
                return (int)ErrorCodes.DESTROY_ERROR;
            else
                return mulit_touch_array(DevicePtr, type, arry, size);
        }

        public int ctr_mulit_send_key_type(string keyType)
        {
            // keyType is sent as ANSI text. ctr_key_event, by contrast, sends a numeric key code
            // through a different entry point.
            if (DevicePtr == IntPtr.Zero)
                return (int)ErrorCodes.DESTROY_ERROR;
            else
                return mulit_send_key_type(DevicePtr, keyType);
        }

        public int ctr_mouse_events(int type, int x, int y, int state)
        {
            // Coordinates go across exactly as given. No scaling between window space and device
            // space happens in this class.
            if (DevicePtr == IntPtr.Zero)
                return (int)ErrorCodes.DESTROY_ERROR;
            else
                return mouse_events(DevicePtr, type, x, y, state);
        }

        public int ctr_key_event(int type, int key, int state)
        {
            // type, key and state pass through as plain ints; the key code follows the conversion
            // noted on the extern declaration.
            if (DevicePtr == IntPtr.Zero)
                return (int)ErrorCodes.DESTROY_ERROR;
            else
                return key_event(DevicePtr, type, key, state);
        }

        ///<summary>
        ///暂停手机端--启动应用/投屏推送
        ///</summary>
        public int ctr_set_pause(int state)
        {
            // state is forwarded as an int. The screen client has its own suspend switch,
            // scr_suspend_screen_client, which this call does not touch.
            if (DevicePtr == IntPtr.Zero)
                return (int)ErrorCodes.DESTROY_ERROR;
            else
                return set_pause(DevicePtr, state);
        }

        ///<summary>
        ///设置编码类型
        ///</summary>
        public int ctr_set_encoder(int encoder, int quality)
        {
            if (DevicePtr == IntPtr.Zero)
                return (int)ErrorCodes.DESTROY_ERROR;
            else
            {
                // Only the encoder id is logged; quality goes to the native call but not into the
                // log line.
                Log.UserInfo("", GetType().Name, "", "The current setting encoding mode: " + encoder.ToString());
                return set_encoder(DevicePtr, encoder, quality);
            }
        }

        //获取连接的 dev 信息
        public int ctr_connected_dev_info(string name, int mode)
        {
            // name and mode are inputs only. As with the other string parameters, nothing comes
            // back through name.
            if (DevicePtr == IntPtr.Zero)
                return (int)ErrorCodes.DESTROY_ERROR;
            else
                return connected_dev_info(DevicePtr, name, mode);
        }

        public int ctr_project_connect(uint id)
        {
            // The pause runs on whichever thread calls this method, and only when a device handle
            // exists. It happens before the native connect, so every call that reaches
            // project_connect takes at least 300 ms plus the native time.
            if (DevicePtr == IntPtr.Zero)
                return (int)ErrorCodes.DESTROY_ERROR;
            else
            {
                // 这个最多延迟300ms 不会卡死界面
                System.Threading.Thread.Sleep(300);
                return project_connect(DevicePtr, id);
            }
        }

        ///<summary>
        ///手机端点击页面操作插件
        ///</summary>
        public int ctr_project_start(int res, int enc, int qua, int gop, int qua_r, int fps, int bitrateMode, int bitrate)
        {
            if (DevicePtr == IntPtr.Zero)
                return (int)ErrorCodes.DESTROY_ERROR;
            else
            {
                // The log line shows res, enc, qua, gop, qua_r and fps; bitrateMode and bitrate
                // are sent but not logged. This call leaves the g_ cache untouched, so a later
                // ctr_project_set_encoder still compares against whatever the cache last held, not
                // against these values.
                Log.UserInfo("", GetType().Name, "", "project_start==> res:" + res.ToString() +
                    " enc:" + enc.ToString() + " qua:" + qua.ToString() + " gop:" + gop.ToString() +
                    " qua_r:" + qua_r.ToString() + " fps: " + fps.ToString());

                return project_start(DevicePtr, res, enc, qua, gop, qua_r, fps, bitrateMode, bitrate);
            }
        }

        /// <summary>
        /// 投屏设置编码参数
        /// </summary>
        /// <returns></returns>
        public int ctr_project_set_encoder(int res, int enc, int qua, int gop, int qua_r, int fps, int br_mode, int bitrate)
        {
            if (DevicePtr == IntPtr.Zero)
                return (int)ErrorCodes.DESTROY_ERROR;
            else
            {
                // The test is true when any one of the eight values differs from the cache: the
                // first group covers seven fields and the bitrate is checked on its own. Example:
                // the cache holds res 1, fps 30 and bitrate 4000, and a call repeats every value
                // except bitrate 6000; the second test fails and the branch runs. When all eight
                // values match, the method returns 0 with no native call, and that includes an
                // all-zero call made before anything was cached.
                if (!(g_res == res && g_enc == enc && g_qua == qua && g_gop == gop && g_qua_r == qua_r && g_fps == fps && g_br_mode == br_mode) 
                    || !(g_bitrate == bitrate))
                {
                    Log.UserInfo("", GetType().Name, "", "project_set==>res:" + g_res.ToString() + "->" + res.ToString() +
                        " enc:" + g_enc.ToString() + "->" + enc.ToString() + " qua:" + g_qua.ToString() + "->" + qua.ToString() +
                        " gop:" + g_gop.ToString() + "->" + gop.ToString() + " qua_r:" + g_qua_r.ToString() + "->" + qua_r.ToString() +
                        " fps:" + g_fps.ToString() + "->" + fps.ToString() + " br_mode:" + g_br_mode.ToString() + "->" + br_mode.ToString()
                        + " bitrate:" + g_bitrate.ToString() + "->" + bitrate.ToString());

                    // The cache is updated before the native call and regardless of its result. A
                    // failing call still records its values, and an identical retry is then
                    // skipped by the check above.
                    g_res = res;
                    g_enc = enc;
                    g_qua = qua;
                    g_gop = gop;
                    g_qua_r = qua_r;
                    g_br_mode = br_mode;
                    g_fps = fps;
                    g_bitrate = bitrate;
                    return project_set_encoder(DevicePtr, res, enc, qua, gop, qua_r, fps, br_mode, bitrate);
                }
                // Zero here means nothing was sent because nothing changed. A caller cannot tell
                // it apart from a native call that returned 0.
                return 0;
            }
        }

        ///<summary>
        ///设置设备别名
        ///</summary>
        public int ctr_set_alias(string alias)
        {
            // The alias goes across as ANSI text. The text is not read back anywhere in this
            // class, because ctr_get_alias returns only an int.
            if (DevicePtr == IntPtr.Zero)
                return (int)ErrorCodes.DESTROY_ERROR;
            else
                return set_alias(DevicePtr, alias);
        }

        ///<summary>
        ///获取设备别名
        ///</summary>
        public int ctr_get_alias()
        {
            if (DevicePtr == IntPtr.Zero)
                return (int)ErrorCodes.DESTROY_ERROR;
            else
                return get_alias(DevicePtr);
        }

        ///<summary>
        ///获取设备信息
        ///</summary>
        public int get_projection_dev_info()
        {
            // The public name differs from the native one: this calls get_dev_info, while
            // get_native_dev_info calls get_dev_info2. Both return only an int.
            if (DevicePtr == IntPtr.Zero)
                return (int)ErrorCodes.DESTROY_ERROR;
            else
                return get_dev_info(DevicePtr);
        }

        ///<summary>
        ///获取设备信息 for native & IOT
        ///</summary>
        public int get_native_dev_info()
        {
            if (DevicePtr == IntPtr.Zero)
                return (int)ErrorCodes.DESTROY_ERROR;
            else
                return get_dev_info2(DevicePtr);
        }

        ///<summary>
        ///投屏通道回收
        ///</summary>
        public int ctr_project_disconnect()
        {
            // Closes the projection channel on the control side only. The screen client handle is
            // separate and is released with scr_stop_screen_client.
            if (DevicePtr == IntPtr.Zero)
                return (int)ErrorCodes.DESTROY_ERROR;
            else
                return project_disconnect(DevicePtr);
        }

        public int ctr_get_top_apk()
        {
            if (DevicePtr == IntPtr.Zero)
                return (int)ErrorCodes.DESTROY_ERROR;
            else
                return get_top_apk(DevicePtr);
        }

        ///<summary>
        ///机顶盒授权检查--pc端 检查授权状态并且保存
        ///</summary>
        public int ctr_mv_check(int flag, int state, string server, string usr_info)
        {
            // The public name and the native name differ: this forwards to cs_check. flag, state,
            // server and usr_info pass through untouched, with the two strings sent as ANSI text.
            if (DevicePtr == IntPtr.Zero)
                return (int)ErrorCodes.DESTROY_ERROR;
            else
                return cs_check(DevicePtr, flag, state, server, usr_info);
        }

        ///<summary>
        ///机顶盒授权检查--通知android端缓存本地 授权信息
        ///</summary>
        public int ctr_save_cache(bool isins, string usr_info)
        {
            // isins crosses as a four-byte BOOL and usr_info as ANSI text; nothing is cached on
            // this side.
            if (DevicePtr == IntPtr.Zero)
                return (int)ErrorCodes.DESTROY_ERROR;
            else
                return user_state_cache(DevicePtr, isins, usr_info);
        }

        ///<summary>
        ///解密信息--由android 端解密
        ///</summary>
        public int ctr_decrypt_msg(string info)
        {
            // info is handed to the native side as text; no decryption or decoding happens in this
            // class.
            if (DevicePtr == IntPtr.Zero)
                return (int)ErrorCodes.DESTROY_ERROR;
            else
                return decrypt_msg(DevicePtr, info);
        }

        ///<summary>
        ///屏幕是否常亮
        ///</summary>
        public int ctr_auto_sleep(bool isbright)
        {
            if (DevicePtr == IntPtr.Zero)
                return (int)ErrorCodes.DESTROY_ERROR;
            else
                return auto_sleep(DevicePtr, isbright);
        }

        ///<summary>
        ///亮度调至最低
        ///</summary>
        public int ctr_set_bright_lowest(bool yes)
        {
            if (DevicePtr == IntPtr.Zero)
                return (int)ErrorCodes.DESTROY_ERROR;
            else
                return set_bright_lowest(DevicePtr, yes);
        }

        ///<summary>
        ///开启或者关闭西瓜输入法
        ///</summary>
        public int ctr_enable_sigma_ime(bool enable)
        {
            if (DevicePtr == IntPtr.Zero)
                return (int)ErrorCodes.DESTROY_ERROR;
            else
                return enable_sigma_ime(DevicePtr, enable);
        }

        ///<summary>
        ///获取西瓜输入法开启状态
        ///</summary>
        public int ctr_get_sigma_ime_status()
        {
            if (DevicePtr == IntPtr.Zero)
                return (int)ErrorCodes.DESTROY_ERROR;
            else
                return get_sigma_ime_status(DevicePtr);
        }

        ///<summary>
        ///向输入法框输入信息
        ///</summary>
        public int ctr_input_text(int type, string tx)
        {
            // tx is marshaled as ANSI text because the declaration sets no CharSet. Characters
            // that the system code page cannot represent are converted by the marshaler before the
            // native side receives them.
            if (DevicePtr == IntPtr.Zero)
                return (int)ErrorCodes.DESTROY_ERROR;
            else
                return input_text(DevicePtr, type, tx);
        }

        ///<summary>
        ///没用的函数调用
        ///</summary>
        public int ctr_get_rotation()
        {
            if (DevicePtr == IntPtr.Zero)
                return (int)ErrorCodes.DESTROY_ERROR;
            else
                return get_rotation(DevicePtr);
        }

        ///<summary>
        ///设置client token
        ///</summary>
        public int ctr_set_client_version(string version)
        {
            // The version string goes across as given; no format check is made here.
            if (DevicePtr == IntPtr.Zero)
                return (int)ErrorCodes.DESTROY_ERROR;
            else
                return set_client_version(DevicePtr, version);
        }

        ///<summary>
        ///设置内核--函数弃用 没啥用
        ///</summary>
        public int ctr_set_kernel(string kernel)
        {
            if (DevicePtr == IntPtr.Zero)
                return (int)ErrorCodes.DESTROY_ERROR;
            else
                return set_kernel(DevicePtr, kernel);
        }

        ///<summary>
        ///设置android端鼠标校准模式 uniformity
        ///</summary>
        public int ctr_set_mouse_calibration_model(int model)
        {
            if (DevicePtr == IntPtr.Zero)
                return (int)ErrorCodes.DESTROY_ERROR;
            else
                return set_mouse_calibration_model(DevicePtr, model);
        }

        ///<summary>
        ///获取悬浮窗状态
        ///</summary>
        public int ctr_get_mouse_suspension()
        {
            if (DevicePtr == IntPtr.Zero)
                return (int)ErrorCodes.DESTROY_ERROR;
            else
                return get_mouse_suspension(DevicePtr);
        }

        ///<summary>
        ///启用-关闭悬浮窗状态
        ///</summary>
        public int ctr_set_mouse_show(bool isshow)
        {
            if (DevicePtr == IntPtr.Zero)
                return (int)ErrorCodes.DESTROY_ERROR;
            else
                return set_mouse_show(DevicePtr, isshow);
        }

        ///<summary>
        ///获取悬浮窗状态
        ///</summary>
        public int ctr_get_mouse_status()
        {
            if (DevicePtr == IntPtr.Zero)
                return (int)ErrorCodes.DESTROY_ERROR;
            else
                return get_mouse_status(DevicePtr);
        }

        ///<summary>
        ///设置悬浮窗位置
        ///</summary>
        public int ctr_set_mouse_location(bool isout, bool drag, int x, int y)
        {
            if (DevicePtr == IntPtr.Zero)
                return (int)ErrorCodes.DESTROY_ERROR;
            else
                return set_mouse_location(DevicePtr, isout, drag, x, y);
        }

        ///<summary>
        ///设置log 路径
        ///</summary>
        public int ctr_set_log_path(string path)
        {
            // The only ctr_ wrapper with no handle check. set_log_path takes no device argument,
            // so it can be called before CreateDevice.
            return set_log_path(path);
        }

        ///<summary>
        ///机器重启
        ///</summary>
        public int ctr_dev_reboot()
        {
            if (DevicePtr == IntPtr.Zero)
                return (int)ErrorCodes.DESTROY_ERROR;
            else
                return dev_reboot(DevicePtr);
        }

        ///<summary>
        ///获取热板状态-机顶盒
        ///</summary>
        public int ctr_get_thb_status()
        {
            if (DevicePtr == IntPtr.Zero)
                return (int)ErrorCodes.DESTROY_ERROR;
            else
                return get_thb_status(DevicePtr);
        }

        ///<summary>
        ///获取电量信息
        ///</summary>
        public int ctr_get_mobile_info()
        {
            if (DevicePtr == IntPtr.Zero)
                return (int)ErrorCodes.DESTROY_ERROR;
            else
                return get_mobile_info(DevicePtr);
        }

        ///<summary>
        ///购买json
        ///</summary>
        public int ctr_purchase(string info)
        {
            if (DevicePtr == IntPtr.Zero)
                return (int)ErrorCodes.DESTROY_ERROR;
            else
                return purchase(DevicePtr, info);
        }

        ///<summary>
        ///纯json序列化后存入DB
        ///</summary>
        public int ctr_purchase2db(string info)
        {
            if (DevicePtr == IntPtr.Zero)
                return (int)ErrorCodes.DESTROY_ERROR;
            else
                return purchase2db(DevicePtr, info);
        }

        ///<summary>
        ///传输文件
        ///</summary>
        public int ctr_file_upload(int id, UInt64 offset, string dfile, string sfile)    // sfile must be file path
        {
            // offset is a 64-bit unsigned value, so positions beyond 4 GB fit. Both paths are
            // forwarded as ANSI text, in the order dfile then sfile.
            if (DevicePtr == IntPtr.Zero)
                return (int)ErrorCodes.DESTROY_ERROR;
            else
                return file_upload(DevicePtr, id, offset, dfile, sfile);
        }

        ///<summary>
        ///传输文件 取消
        ///</summary>
        public int ctr_file_upload_cancel(int id)
        {
            if (DevicePtr == IntPtr.Zero)
                return (int)ErrorCodes.DESTROY_ERROR;
            else
                return file_upload_cancel(DevicePtr, id);
        }

        ///<summary>
        ///文件传输 完成
        ///</summary>
        public int ctr_file_trans_done(string file)
        {
            if (DevicePtr == IntPtr.Zero)
                return (int)ErrorCodes.DESTROY_ERROR;
            else
                return file_trans_done(DevicePtr, file);
        }

        ///<summary>
        ///剪切板 开关
        ///</summary>
        public int ctr_clipboard_switch(int st)
        {
            if (DevicePtr == IntPtr.Zero)
                return (int)ErrorCodes.DESTROY_ERROR;
            else
                return clipboard_switch(DevicePtr, st);
        }

        ///<summary>
        ///剪切板 内容拿取
        ///</summary>
        public int ctr_clipboard_content()
        {
            if (DevicePtr == IntPtr.Zero)
                return (int)ErrorCodes.DESTROY_ERROR;
            else
                return clipboard_content(DevicePtr);
        }

        ///<summary>
        ///安装apk
        ///</summary>
        public int ctr_install_apk(string apk)
        {
            if (DevicePtr == IntPtr.Zero)
                return (int)ErrorCodes.DESTROY_ERROR;
            else
                return install_apk(DevicePtr, apk);
        }

        ///<summary>
        ///0:demo模式  1:native mouse 2:native touch 3:native demo 4:qcloud模式 5:qcloud3.0
        ///</summary>
        public int ctr_hdim_connect_mode(string ip)
        {
            // The argument sent is an ip string; this wrapper passes no numeric mode.
            if (DevicePtr == IntPtr.Zero)
                return (int)ErrorCodes.DESTROY_ERROR;
            else
                return hdim_connect_mode(DevicePtr, ip);
        }

        ///<summary>
        ///显示隐藏软键盘
        ///</summary>
        public int ctr_show_ime_diaiog()
        {
            if (DevicePtr == IntPtr.Zero)
                return (int)ErrorCodes.DESTROY_ERROR;
            else
                return show_ime_diaiog(DevicePtr);
        }

        ///<summary>
        ///mv 获取promotion file 存放路径
        ///</summary>
        public int ctr_get_file_path()
        {
            if (DevicePtr == IntPtr.Zero)
                return (int)ErrorCodes.DESTROY_ERROR;
            else
                return get_file_path(DevicePtr);
        }

        ///<summary>
        ///仅仅hotkey内容的透明度
        ///</summary>
        public int ctr_hotkey_alpha(int alpha)
        {
            if (DevicePtr == IntPtr.Zero)
                return (int)ErrorCodes.DESTROY_ERROR;
            else
                return hotkey_alpha(DevicePtr, alpha);
        }

        ///<summary>
        ///hotkey 透明度 与 文件存储路径
        ///</summary>
        public int ctr_hotkey_content(string storage, int alpha)
        {
            // This sends a storage string together with an alpha, whereas ctr_hotkey_alpha sends
            // the alpha alone, so either call can change the alpha.
            if (DevicePtr == IntPtr.Zero)
                return (int)ErrorCodes.DESTROY_ERROR;
            else
                return hotkey_content(DevicePtr, storage, alpha);
        }

        ///<summary>
        ///显示隐藏hotkey--android本地缓存状态
        ///</summary>
        public int ctr_hotkey_show(bool is_visible)
        {
            if (DevicePtr == IntPtr.Zero)
                return (int)ErrorCodes.DESTROY_ERROR;
            else
                return hotkey_show(DevicePtr, is_visible);
        }

        ///<summary>
        ///申请应用权限
        ///</summary>
        public int ctr_apply_permission(int permission_target)
        {
            if (DevicePtr == IntPtr.Zero)
                return (int)ErrorCodes.DESTROY_ERROR;
            else
                return apply_permission(DevicePtr, permission_target);
        }

        ///<summary>
        ///获取申请权限的状态
        ///</summary>
        public int ctr_get_permission_status(int permission_target)
        {
            if (DevicePtr == IntPtr.Zero)
                return (int)ErrorCodes.DESTROY_ERROR;
            else
                return get_permission_status(DevicePtr, permission_target);
        }

        ///<summary>
        ///发送心跳包
        ///</summary>
        public int ctr_heartbeat_request()
        {
            // Sends one request per call. This class schedules nothing, so any repetition has to
            // come from the caller.
            if (DevicePtr == IntPtr.Zero)
                return (int)ErrorCodes.DESTROY_ERROR;
            else
                return heartbeat_request(DevicePtr);
        }

        /// <summary>
        /// Named unlike the ctr_ wrappers but guarded the same way. packageName goes to
        /// check_apk_is_install as ANSI text and only an int comes back.
        /// </summary>
        public int CheckApkIsInstall(string packageName)
        {
            if (DevicePtr == IntPtr.Zero)
                return (int)ErrorCodes.DESTROY_ERROR;
            else
                return check_apk_is_install(DevicePtr, packageName);
        }

        /***************** #投屏 #录屏   浏览器推聚合直播设置提示接口定义与实现 ************************/
        //启动投屏
        public int scr_start_screen_client(string ip, int port, IntPtr hWnd, ScreenCallback message, int mode)
        {
            // Any earlier screen client is stopped with status 1 before a new one starts, and that
            // stop call is made even when ScreenPtr is already zero. The hWnd parameter hides the
            // field of the same name, so the window used here is the one passed in, not the one
            // saved by CreateDevice.
            stop_screen_client(ScreenPtr, 1);
            ScreenPtr = start_screen_client(ip, port, hWnd, message, mode);
            // A zero handle means the start failed. The field then stays zero, so every
            // ScreenPtr-guarded call returns DESTROY_ERROR until a later start succeeds.
            if (ScreenPtr == IntPtr.Zero)
                return (int)ErrorCodes.DESTROY_ERROR;
            else
                return (int)ErrorCodes.NONE_ERROR;
        }

        //替换投屏窗口
        public int scr_change_screen_hwnd(IntPtr hWnd)
        {
            // Swaps the target window while keeping the same screen handle; ScreenPtr is not
            // changed.
            if (ScreenPtr == IntPtr.Zero)
                return (int)ErrorCodes.DESTROY_ERROR;
            else
                return change_screen_hwnd(ScreenPtr, hWnd);
        }

        //回收投屏
        public void scr_stop_screen_client(int status)
        {
            // The guard is reversed from most methods: with no screen handle this does nothing and
            // reports nothing. After the stop the field is zeroed, so later scr_ calls fail fast
            // instead of passing a stopped handle on.
            if (ScreenPtr != IntPtr.Zero)
            {
                stop_screen_client(ScreenPtr, status);
                ScreenPtr = IntPtr.Zero;
            }
        }

        //获取当前视频数据并且渲染刷新
        public int scr_refresh_screen()
        {
            // One refresh per call; nothing in this class repeats it.
            if (ScreenPtr == IntPtr.Zero)
                return (int)ErrorCodes.DESTROY_ERROR;
            else
                return refresh_screen(ScreenPtr);
        }

        /// <summary>
        /// 投屏设置
        /// </summary>
        /// <param name="decoder">1: h264 2: hevc 3: auto</param>
        /// <param name="renderer">1: android软渲 2: dx3d渲染</param>
        /// <param name="fps">帧率</param>
        /// <param name="logo">logo叠加开关</param>
        /// <param name="timestamp">时间叠加开关</param>
        /// <returns></returns>
        public int scr_screen_setting(int decoder, int renderer, int fps, int logo, int timestamp)
        {
            // All five ints are forwarded unchecked in the order decoder, renderer, fps, logo,
            // timestamp. The extern's documentation gives the renderer codes in full, including 0.
            if (ScreenPtr == IntPtr.Zero)
                return (int)ErrorCodes.DESTROY_ERROR;
            else
                return screen_setting(ScreenPtr, decoder, renderer, fps, logo, timestamp);
        }

        /// <summary>
        /// 投屏画面的设置 效果设置 对比 亮度 饱和度
        /// </summary>
        /// <param name="flag">0:Brightness  1:Saturation 2:Contrast</param>
        /// <param name="brightness"></param>
        /// <param name="saturation"></param>
        /// <param name="contrast"></param>
        /// <param name="reserved"></param>
        /// <returns></returns>
        public int scr_screen_effect_setting(int flag, int brightness, int saturation, int contrast, int reserved)
        {
            // Brightness, saturation and contrast are always sent together, whatever flag holds,
            // so a caller changing one still supplies the other two.
            if (ScreenPtr == IntPtr.Zero)
                return (int)ErrorCodes.DESTROY_ERROR;
            else
                return screen_effect_setting(ScreenPtr, flag, brightness, saturation, contrast, reserved);
        }

        /// <summary>
        /// 拿取解码后的视频数据 图片渲染的方式  
        /// </summary>
        /// <returns></returns>
        public int scr_get_screen_data(byte[] data)
        {
            // No length goes with the array, so native code writes into it without knowing its
            // size, and the array must be at least as large as the data written. A byte array is
            // pinned for the call, so those writes land directly in the caller's array.
            if (ScreenPtr == IntPtr.Zero)
                return (int)ErrorCodes.DESTROY_ERROR;
            else
                return get_screen_data(ScreenPtr, data);
        }

        /// <summary>
        /// 启动录制
        /// </summary>
        /// <param name="path"></param>
        /// <param name="src_w"></param>
        /// <param name="src_h"></param>
        /// <param name="angle"></param>
        /// <param name="open_spk"></param>
        /// <param name="open_mic"></param>
        /// <param name="open_resample"></param>
        /// <param name="resolution"></param>
        /// <param name="fps"></param>
        /// <param name="bitrate"></param>
        /// <returns></returns>
        public int scr_start_recording_client(string path, int src_w, int src_h, int angle, bool open_spk, bool open_mic, bool open_resample, int resolution, int fps, int bitrate)
        {
            // Records from the handles held at this moment. No ScreenPtr check is made, and
            // AudioPtr is passed as it stands, which is zero if no audio client was registered. On
            // failure RecordPtr becomes zero, which makes scr_stop_recording_client return
            // DESTROY_ERROR.
            RecordPtr = start_recording_client(ScreenPtr, AudioPtr, path, src_w, src_h, angle, open_spk, open_mic, open_resample, resolution, fps, bitrate);
            if (RecordPtr == IntPtr.Zero)
                return (int)ErrorCodes.DESTROY_ERROR;
            else
                return (int)ErrorCodes.NONE_ERROR;
        }

        /// <summary>
        /// 结束录制
        /// </summary>
        /// <returns></returns>
        public int scr_stop_recording_client()
        {
            // RecordPtr keeps its value after this call, and the native result is returned
            // unchanged.
            if (RecordPtr == IntPtr.Zero)
                return (int)ErrorCodes.DESTROY_ERROR;
            else
                return stop_recording_client(RecordPtr);
        }

        /// <summary>
        /// 注销音频客户端
        /// </summary>
        public void scr_logout_audio_client()
        {
            // With no handle this silently does nothing. Otherwise the handle is released and
            // zeroed, after which the recording and push-stream calls receive a zero audio handle.
            if (AudioPtr == IntPtr.Zero)
                return;
            logout_audio_client(AudioPtr);
            this.AudioPtr = IntPtr.Zero;
        }

        /// <summary>
        /// 注册音频客户端
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public int scr_register_audio_client(ScreenCallback message)
        {
            // The new handle replaces the field outright. The method returns only NONE_ERROR or
            // DESTROY_ERROR, and a zero handle from the native side is the only failure signal.
            AudioPtr = register_audio_client(message);
            if (AudioPtr == IntPtr.Zero)
                return (int)ErrorCodes.DESTROY_ERROR;
            else
                return (int)ErrorCodes.NONE_ERROR;
        }

        /// <summary>
        /// 开启音频客户端
        /// </summary>
        /// <param name="ip"></param>
        /// <param name="port"></param>
        /// <param name="model"></param>
        /// <returns></returns>
        public int scr_start_audio_client(string ip, int port, int model)
        {
            // No AudioPtr check is made; the handle is passed as it is. The native int is folded
            // into two outcomes: any negative value becomes DESTROY_ERROR and zero or above
            // becomes NONE_ERROR, so a native 3 and a native 0 look the same to the caller.
            int res = start_audio_client(AudioPtr, ip, port, model);
            if (res < 0)
                return (int)ErrorCodes.DESTROY_ERROR;
            else
                return (int)ErrorCodes.NONE_ERROR;
        }

        /// <summary>
        /// 停止音频
        /// </summary>
        /// <returns></returns>
        public int scr_stop_audio_client()
        {
            if (AudioPtr == IntPtr.Zero)
                return (int)ErrorCodes.DESTROY_ERROR;
            else
            {
                // stop_audio_client returns nothing, so NONE_ERROR here only means that a handle
                // existed. AudioPtr is not cleared; scr_logout_audio_client releases it.
                stop_audio_client(AudioPtr);
                return (int)ErrorCodes.NONE_ERROR;
            }
        }

        /// <summary>
        /// 播放音频
        /// </summary>
        /// <param name="play"></param>
        /// <returns></returns>
        public int scr_play_audio_client(bool play)
        {
            // play crosses as a four-byte BOOL and the native int is returned unchanged.
            if (AudioPtr == IntPtr.Zero)
                return (int)ErrorCodes.DESTROY_ERROR;
            else
                return play_audio_client(AudioPtr, play);
        }

        /// <summary>
        /// 开启native音频客户端
        /// </summary>
        public int scr_start_native_audio_client(string ip, int port)
        {
            if (AudioPtr == IntPtr.Zero)
                return (int)ErrorCodes.DESTROY_ERROR;
            else
                return start_native_audio_client(AudioPtr);
        }

        /// <summary>
        /// 结束native音频客户端
        /// </summary>
        public int scr_stop_native_audio_client()
        {
            if (AudioPtr == IntPtr.Zero)
                return (int)ErrorCodes.DESTROY_ERROR;
            else
            {
                // record is always passed as false. Like scr_stop_audio_client, this reports
                // NONE_ERROR whenever a handle exists and leaves AudioPtr set.
                stop_native_audio_client(AudioPtr, false);
                return (int)ErrorCodes.NONE_ERROR;
            }
        }

        /// <summary>
        /// 暂停/开启投屏
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public int scr_suspend_screen_client(int state)
        {
            // state is forwarded as an int, and the screen handle stays the same whatever the
            // result.
            if (ScreenPtr == IntPtr.Zero)
                return (int)ErrorCodes.DESTROY_ERROR;
            else
                return suspend_screen_client(ScreenPtr, state);
        }

        private static string GetStringFromIntPtr(IntPtr str)
        {
            // Reads the native string as ANSI text up to its first zero byte. If that read yields
            // null, it copies a fixed 16 bytes from the same pointer and decodes them as UTF-8, so
            // zero bytes inside those 16 appear as '\0' characters in the result rather than
            // ending it. The memory stays with the native side; nothing here frees it.
            int strlen = 16;
            string rst = Marshal.PtrToStringAnsi(str);
            if (rst == null)
            {
                byte[] pBuff = new byte[strlen];
                Marshal.Copy(str, pBuff, 0, strlen);
                return System.Text.Encoding.UTF8.GetString(pBuff);
            }
            return rst;
        }

        /// <summary>
        /// 获取本机的 d3d 解码支持状态
        /// </summary>
        /// <param name="avc"></param>
        /// <param name="hevc"></param>
        /// <returns></returns>
        public static string scr_check_d3d_info(ref int avc, ref int hevc)
        {
            // Static, so it needs neither a screen handle nor any instance state. avc and hevc are
            // passed by reference and hold whatever the native call wrote once it returns. The
            // returned pointer is turned into text by GetStringFromIntPtr.
            return GetStringFromIntPtr(check_d3d_info(ref avc, ref hevc));
        }

        /// <summary>
        /// 设置screen的日志位置
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public int scr_set_log_path(string path)
        {
            // Like ctr_set_log_path this needs no handle, but it sets the screen library's log
            // location, so the two libraries can log to different paths.
            return set_screen_log_path(path);
        }

        public int scr_get_key_frame()
        {
            // Requests a key frame through the screen handle, separately from ctr_get_keyframe on
            // the control handle.
            if (ScreenPtr == IntPtr.Zero)
                return (int)ErrorCodes.DESTROY_ERROR;
            else
                return get_key_frame(ScreenPtr);
        }

        /// <summary>
        /// 获取控制handle
        /// </summary>
        /// <returns></returns>
        public IntPtr GetDeviceHandle()
        {
            // Returns the raw handle without handing over ownership. After ctr_stop_connect the
            // field is zeroed, but any copy taken here keeps the old value.
            return this.DevicePtr;
        }

        /// <summary>
        /// 获取投屏handle
        /// </summary>
        /// <returns></returns>
        public IntPtr GetScreenHandle()
        {
            // Same for the screen handle: scr_stop_screen_client clears the field, not copies
            // taken through this method.
            return this.ScreenPtr;
        }

        /// <summary>
        /// 创建控制终端
        /// </summary>
        /// <param name="ip"></param>
        /// <param name="port_ctl"></param>
        /// <param name="port_pro"></param>
        /// <param name="port_data"></param>
        /// <param name="port_app_data"></param>
        /// <param name="hWnd"></param>
        /// <param name="ControlMessage"></param>
        /// <returns></returns>
        public int CreateDevice(string ip, int port_ctl, int port_pro, int port_data, int port_app_data, IntPtr hWnd, ControlCallback ControlMessage)
        {
            // Remembers the window first, then packs the four ports in the fixed order port_ctl,
            // port_pro, port_data, port_app_data. For example, ports 9000, 9001, 9002 and 9003
            // arrive as elements 0 through 3 in that order. The int array is pinned for the call
            // and passed as a pointer to its first element, and any existing DevicePtr is
            // overwritten by the new result.
            this.hWnd = hWnd;
            int[] ports = new int[4] { port_ctl, port_pro, port_data, port_app_data };
            DevicePtr = device_create(ip, ports, ControlMessage, hWnd);
            // Only a zero handle counts as failure here. It is logged and reported as CREAT_ERROR,
            // and DevicePtr is left zero, so the guarded wrappers refuse to run.
            if (DevicePtr == IntPtr.Zero)
            {
                Log.UserErr("", GetType().Name, "", "Create control client failed");
                return (int)ErrorCodes.CREAT_ERROR;
            }
            return (int)ErrorCodes.NONE_ERROR;
        }

        /// <summary>
        /// 连接控制终端
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public int ConnectDevice(UInt32 id)
        {
            // Drops any existing connection before connecting again and ignores the disconnect
            // result. A negative connect status is logged and turned into CONNECT_ERROR, anything
            // else into NONE_ERROR. No zero check comes before device_connect, so CreateDevice has
            // to have succeeded first.
            if (DevicePtr != IntPtr.Zero)
                device_disconnect(DevicePtr);
            int status = device_connect(DevicePtr, id);
            if (status < 0)
            {
                Log.UserErr("", GetType().Name, "", "Connect device client failed.");
                return (int)ErrorCodes.CONNECT_ERROR;
            }
            return (int)ErrorCodes.NONE_ERROR;
        }

        /// <summary>
        /// 截图到本地
        /// </summary>
        /// <param name="id"></param>
        /// <param name="file"></param>
        /// <param name="flag"></param>
        /// <param name="quality"></param>
        /// <param name="left"></param>
        /// <param name="top"></param>
        /// <param name="right"></param>
        /// <param name="bottom"></param>
        /// <returns></returns>
        public int scr_snapshot2file(int id, string file, uint flag, int quality, int left, int top, int right, int bottom)
        {
            // Goes through the control handle despite the scr_ prefix. flag and quality swap
            // positions compared with ctr_intsnapshot, so arguments cannot be copied between the
            // two calls unchanged.
            if (DevicePtr == IntPtr.Zero)
                return (int)ErrorCodes.DESTROY_ERROR;
            else
                return snapshot2file(DevicePtr, id, file, flag, quality, left, top, right, bottom);
        }

        /// <summary>
        /// 截屏到内存
        /// </summary>
        /// <param name="id"></param>
        /// <param name="buffer"></param>
        /// <param name="size"></param>
        /// <param name="quality"></param>
        /// <param name="left"></param>
        /// <param name="top"></param>
        /// <param name="right"></param>
        /// <param name="bottom"></param>
        /// <returns></returns>
        public int scr_snapshot2buffer(int id, byte[] buffer, uint size, int quality, int left, int top, int right, int bottom)
        {
            // buffer is pinned and written in place. size is passed separately and not taken from
            // buffer.Length, so it must not exceed the array's length.
            if (DevicePtr == IntPtr.Zero)
                return (int)ErrorCodes.DESTROY_ERROR;
            else
                return snapshot2buffer(DevicePtr, id, buffer, size, quality, left, top, right, bottom);
        }

        /// <summary>
        /// URL推送apk
        /// </summary>
        /// <returns></returns>
        public int ctr_url_upload(string apkname, string packagename, string apkurl, string iconurl, string tgversion)
        {
            // Five strings, all sent as ANSI text in the order apkname, packagename, apkurl,
            // iconurl, tgversion; none of them is checked here.
            if (DevicePtr == IntPtr.Zero)
                return (int)ErrorCodes.DESTROY_ERROR;
            else
                return url_upload(DevicePtr, apkname, packagename, apkurl, iconurl, tgversion);
        }

        /// <summary>
        /// 唤醒与息屏
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public int ctr_wakeup(UInt32 state)
        {
            // state is an unsigned 32-bit value forwarded unchanged.
            if (DevicePtr == IntPtr.Zero)
                return (int)ErrorCodes.DESTROY_ERROR;
            else
                return wakeup(DevicePtr, state);
        }

        /// <summary>
        /// 下发握手指令，获取imei
        /// </summary>
        /// <returns></returns>
        public int ctr_get_imei()
        {
            if (DevicePtr == IntPtr.Zero)
                return (int)ErrorCodes.DESTROY_ERROR;
            else
                return get_imei(DevicePtr);
        }

        /// <summary>
        /// demo文件夹数据拷贝
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public int ctr_download_app_folder(string path)
        {
            // path is sent as ANSI text and only an int comes back.
            if (DevicePtr == IntPtr.Zero)
                return (int)ErrorCodes.DESTROY_ERROR;
            else
                return download_app_folder(DevicePtr, path);
        }

        /// <summary>
        /// 设置推流地址
        /// </summary>
        /// <param name="path"></param>
        public void scr_set_stream_url(string path)
        {
            // Returns nothing either way. With no screen handle the URL is dropped silently, so it
            // only reaches the native side once scr_start_screen_client has produced a handle.
            if (ScreenPtr == IntPtr.Zero)
                return;
            set_stream_url(ScreenPtr, path);
        }

        /// <summary>
        /// 开启推流
        /// </summary>
        /// <returns></returns>
        public int scr_open_push_stream()
        {
            // Needs a screen handle but sends AudioPtr as it stands, which is zero when no audio
            // client is registered. close_push_stream receives the same pair of handles.
            if (ScreenPtr == IntPtr.Zero)
                return (int)ErrorCodes.DESTROY_ERROR;
            else
                return open_push_stream(ScreenPtr, AudioPtr);
        }

        /// <summary>
        /// 暂停推流
        /// </summary>
        /// <returns></returns>
        public int scr_pause_push_stream()
        {
            if (ScreenPtr == IntPtr.Zero)
                return (int)ErrorCodes.DESTROY_ERROR;
            else
                return pause_push_stream(ScreenPtr);
        }

        /// <summary>
        /// 选择推流的音频视频类型
        /// </summary>
        /// <param name="open_v"></param>
        /// <param name="open_a"></param>
        /// <returns></returns>
        public int scr_push_stream_setting(bool open_v, bool open_a)
        {
            // open_v and open_a each cross as a four-byte BOOL.
            if (ScreenPtr == IntPtr.Zero)
                return (int)ErrorCodes.DESTROY_ERROR;
            else
                return push_stream_setting(ScreenPtr, open_v, open_a);
        }

        /// <summary>
        /// 关闭推流
        /// </summary>
        /// <returns></returns>
        public int scr_close_push_stream()
        {
            // Sends the current screen and audio handles, which may differ from the pair that
            // opened the stream if either was replaced in between.
            if (ScreenPtr == IntPtr.Zero)
                return (int)ErrorCodes.DESTROY_ERROR;
            else
                return close_push_stream(ScreenPtr, AudioPtr);
        }

        /// <summary>
        /// Native code calls back through this signature using cdecl. A marshaled function pointer
        /// stays valid only while its delegate object is reachable, and this class stores neither
        /// the ControlCallback nor the ScreenCallback it receives, so the caller has to keep them
        /// referenced for the life of the native client.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void ControlCallback(IntPtr obj, UInt32 message, UInt32 wparam, UInt64 lparam);

        /// <summary>
        /// The same delegate type serves both start_screen_client and register_audio_client, so one
        /// handler signature receives screen and audio events.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void ScreenCallback(int flag, UInt32 message, int wparam, UInt64 lparam);

        ///<summary>
        ///控制设备API,连接设备，投屏，控制等
        ///</summary>
        [DllImport(CONTROLDLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern System.IntPtr device_create(String ip, int[] port, ControlCallback message, System.IntPtr obj);   //连接服务器
        [DllImport(CONTROLDLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern int device_destroy(System.IntPtr dev);  //删除链接设备 
        [DllImport(CONTROLDLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern int device_connect(System.IntPtr dev, UInt32 id);    //连接设备
        [DllImport(CONTROLDLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern int device_disconnect(System.IntPtr dev);   //设备掉线
        [DllImport(CONTROLDLL, CallingConvention = CallingConvention.Cdecl)]public static extern
        int intsnapshot(System.IntPtr dev, String file, int quality, UInt32 flag, int left, int top, int right, int bottom);
        [DllImport(CONTROLDLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern int get_resolution_list(System.IntPtr dev);    //获取服务端支持解析度列表
        [DllImport(CONTROLDLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern int set_resolution(System.IntPtr dev, int res);  //设置解析度 0:原始 1:8:7 2:1.6:1 3:自定义 6:16:9 9:2.2:1 11:2.4:1
        [DllImport(CONTROLDLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern int set_fps(System.IntPtr dev, int fps);       //设置帧率
        [DllImport(CONTROLDLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern int support_multi_touch(System.IntPtr dev, int res);      //计算是否支持多点
        [DllImport(CONTROLDLL, CallingConvention = CallingConvention.Cdecl)]public static extern int support_multi_touch(System.IntPtr dev);     //检查是否支持多点触控
        [DllImport(CONTROLDLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern int set_gop(System.IntPtr dev, int gop);   //设置gop
        [DllImport(CONTROLDLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern int get_keyframe(System.IntPtr dev);          //请求I帧
        [DllImport(CONTROLDLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern int set_pause(System.IntPtr dev, int state);       //暂停
        [DllImport(CONTROLDLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern int set_encoder(System.IntPtr dev, int encoder, int quality);  //设置编码类型
        [DllImport(CONTROLDLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern int get_top_apk(System.IntPtr dev);    //最前面的apk

        // 以下控制接口
        [DllImport(CONTROLDLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern int mulit_touch_array(System.IntPtr dev, int socket, int[] ev, int size); //多点控制
        /// <summary>
        /// The arrays make mtouch non-blittable, so ref makes the marshaler build a native copy,
        /// pass its address, and copy the result back into the managed struct afterwards.
        /// </summary>
        [DllImport(CONTROLDLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern int mulit_touch_event(System.IntPtr dev, ref mtouch mt);
        [DllImport(CONTROLDLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern int mulit_send_key_type(System.IntPtr dev, string keyType);  //物理按键
        [DllImport(CONTROLDLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern int mouse_events(System.IntPtr dev, int type, int x, int y, int state);   //type:1-up 2-down 3-move 4-scroll
        [DllImport(CONTROLDLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern int key_event(System.IntPtr dev, int type, int key, int state);     // key 根据textmsg转换
        // mv_check or none_mv_check
        [DllImport(CONTROLDLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern int cs_check(System.IntPtr dev, int flag, int state, string server, string usr_info);  //检查保存授权
        [DllImport(CONTROLDLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern int user_state_cache(System.IntPtr dev, bool isins, string usr_info);     //通知android端保存 授权信息
        [DllImport(CONTROLDLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern int decrypt_msg(System.IntPtr dev, string info);   //解析RSA公钥加密信息
        //配置文件
        [DllImport(CONTROLDLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern int connected_dev_info(System.IntPtr dev, String name, int mode);     //连接dev信息
        [DllImport(CONTROLDLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern int auto_sleep(System.IntPtr dev, bool isbright);     //保持屏幕常亮
        [DllImport(CONTROLDLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern int set_bright_lowest(System.IntPtr dev, bool yes);    //亮度
        [DllImport(CONTROLDLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern int enable_sigma_ime(System.IntPtr dev, bool enable); //开关西瓜输入法
        [DllImport(CONTROLDLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern int get_sigma_ime_status(System.IntPtr dev);   //获取西瓜输入法开启状态
        [DllImport(CONTROLDLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern int input_text(System.IntPtr dev, int type, string tx);    //文字输入
        [DllImport(CONTROLDLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern int set_alias(System.IntPtr dev, string alias);    //别名设置
        [DllImport(CONTROLDLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern int get_alias(System.IntPtr dev);  //获取别名
        [DllImport(CONTROLDLL, CallingConvention = CallingConvention.Cdecl)]
        //手机投屏
        public static extern int get_dev_info(System.IntPtr dev);   //获取手机投屏信息
        [DllImport(CONTROLDLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern int get_dev_info2(System.IntPtr dev);  //获取手机信息 audioChannels, audioSampleBits
        [DllImport(CONTROLDLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern int set_screen_power_mode(System.IntPtr dev, bool open);   //息屏
        [DllImport(CONTROLDLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern int get_brightness_vol(System.IntPtr dev); //获取亮度
        [DllImport(CONTROLDLL, CallingConvention = CallingConvention.Cdecl)]
        //设置音量
        public static extern int set_ring_vol(System.IntPtr dev, int vol); //铃声
        [DllImport(CONTROLDLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern int set_media_vol(System.IntPtr dev, int vol); //媒体声音
        [DllImport(CONTROLDLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern int get_host_name(System.IntPtr dev, String name); //获取主机名
        [DllImport(CONTROLDLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern int project_connect(IntPtr dev, UInt32 id);   //连接投屏
        [DllImport(CONTROLDLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern int project_getinfo(IntPtr dev);
        [DllImport(CONTROLDLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern int project_start(IntPtr dev, int res, int enc, int qua, int gop, int qua_r, int fps, int br_mode, int bitrate);  //投屏start
        [DllImport(CONTROLDLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern int project_set_encoder(IntPtr dev, int res, int enc, int qua, int gop, int qua_r, int fps, int br_mode, int bitrate);  //投屏设置编码
        [DllImport(CONTROLDLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern int project_disconnect(IntPtr dev);    //退出投屏
        [DllImport(CONTROLDLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern int get_rotation(System.IntPtr dev);
        [DllImport(CONTROLDLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern int set_client_version(System.IntPtr dev, string version);//设置客户端版本
        [DllImport(CONTROLDLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern int set_mouse_calibration_model(System.IntPtr dev, int model);   //pc鼠标 强制校准模式
        [DllImport(CONTROLDLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern int set_kernel(System.IntPtr dev, string kernel);
        [DllImport(CONTROLDLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern int get_mouse_suspension(System.IntPtr dev);   //获取悬浮窗状态
        [DllImport(CONTROLDLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern int set_mouse_show(System.IntPtr dev, bool isshow); //启用关闭悬浮窗
        [DllImport(CONTROLDLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern int get_mouse_status(System.IntPtr dev);           //获取悬浮窗状态
        [DllImport(CONTROLDLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern int set_mouse_location(System.IntPtr dev, bool isout, bool drag, int x, int y);    //设置悬浮窗
        [DllImport(CONTROLDLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern int setup_apk_ui(System.IntPtr dev);   //初始化界面
        [DllImport(CONTROLDLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern int device_connect_purchase(System.IntPtr dev, int port, int id);  //连接购买通道
        [DllImport(CONTROLDLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern int device_disconnect_purchase(System.IntPtr dev); //取消购买通道
        //截屏
        [DllImport(CONTROLDLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern int snapshot2file(System.IntPtr dev, int id, string file, uint flag, int quality, int left, int top, int right, int bottom); //截屏到文件
        [DllImport(CONTROLDLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern int snapshot2buffer(System.IntPtr dev, int id, [MarshalAs(UnmanagedType.LPArray)] byte[] buffer, uint size, int quality, int left, int top, int right, int bottom); //截屏到内存

        [DllImport(CONTROLDLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern int url_upload(System.IntPtr dev, string apkname, string packagename, string apkurl, string iconurl, string tgversion);    // URL推送安装
        // API 扩展
        [DllImport(CONTROLDLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern int wakeup(System.IntPtr dev, UInt32 st);   // 用于唤醒和息屏
        [DllImport(CONTROLDLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern int set_log_path(string path);     // 设置log路径
        [DllImport(CONTROLDLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern int get_imei(System.IntPtr dev);   //获取imei
        [DllImport(CONTROLDLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern int download_app_folder(System.IntPtr dev, string path);    //下发demo文件夹
        [DllImport(CONTROLDLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern int set_profile(System.IntPtr dev, int profile, int level);  //配置文件设置
        [DllImport(CONTROLDLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern int dev_reboot(System.IntPtr dev);  //重启 
        [DllImport(CONTROLDLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern int get_thb_status(System.IntPtr dev);      //获取热板状态
        [DllImport(CONTROLDLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern int get_mobile_info(System.IntPtr dev);    //获取电量信息
        [DllImport(CONTROLDLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern int set_vid_pid(System.IntPtr hObject, string vid_pid);
        [DllImport(CONTROLDLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern int native_support_query(System.IntPtr hObject);
        [DllImport(CONTROLDLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern int purchase(System.IntPtr dev, string info);  //json购买
        [DllImport(CONTROLDLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern int purchase2db(System.IntPtr dev, string info);  //纯json进行了序列化
        [DllImport(CONTROLDLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern int file_upload(System.IntPtr dev, int id, UInt64 offset, string dfile, string sfile);   // Dfile the path on the device, for example C:\tempfile.tmp. Sfile should be full path.
        [DllImport(CONTROLDLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern int file_upload_cancel(System.IntPtr dev, int id);
        [DllImport(CONTROLDLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern int file_trans_done(System.IntPtr dev, string file);       //文件传输结束
        [DllImport(CONTROLDLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern int clipboard_switch(System.IntPtr dev, int st);                //剪切板
        [DllImport(CONTROLDLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern int clipboard_content(System.IntPtr dev);
        [DllImport(CONTROLDLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern int install_apk(System.IntPtr dev, string apk);    //安装apk
        [DllImport(CONTROLDLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern int hdim_connect_mode(System.IntPtr dev, String ip);   // 0:demo模式  1:native mouse 2:native touch 3:native demo 4:qcloud模式 5:qcloud3.0
        [DllImport(CONTROLDLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern int show_ime_diaiog(System.IntPtr dev);    //显示隐藏软键盘
        [DllImport(CONTROLDLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern int get_file_path(System.IntPtr dev);  //获取点击promotion file的路径
        [DllImport(CONTROLDLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern int hotkey_alpha(System.IntPtr dev, int alpha); //hotkey透明度
        [DllImport(CONTROLDLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern int hotkey_content(System.IntPtr dev, string storage, int alpha);   //发送hotkey的保存路径和json数据
        [DllImport(CONTROLDLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern int hotkey_show(System.IntPtr dev, bool is_visible);
        [DllImport(CONTROLDLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern int apply_permission(System.IntPtr dev, int permission_target);    //通知用户授权
        [DllImport(CONTROLDLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern int get_permission_status(System.IntPtr dev, int permission_target);  //获取权限状态
        [DllImport(CONTROLDLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern int heartbeat_request(System.IntPtr dev);  //发送心跳
        [DllImport(CONTROLDLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern int check_apk_is_install(System.IntPtr dev, string packageName);  //检测是否安装apk

        /*************************   bsp API   **********************/
        [DllImport(CONTROLDLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern float distance_algorithm_f(float px1, float py1, float px2, float py2);
        /// <summary>
        /// Point is passed by value as two floats. Structs default to sequential layout, so X then
        /// Y is the order native code receives.
        /// </summary>
        [DllImport(CONTROLDLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern float distance_algorithm_p(ConnectAPI.Point pos1, ConnectAPI.Point pos2);
        /// <summary>
        /// z is passed by reference, so the native side can read the caller's value and change it,
        /// alongside the float it returns.
        /// </summary>
        [DllImport(CONTROLDLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern float radian_algorithm_f(float px1, float py1, float px2, float py2, ref float z);
        [DllImport(CONTROLDLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern float radian_algorithm_p(ConnectAPI.Point pos1, ConnectAPI.Point pos2, ref float z);
        /// <summary>
        /// Returns a Point by value, an eight-byte struct of two floats.
        /// </summary>
        [DllImport(CONTROLDLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern Point circumferential_algorithm_f(float centerX, float centerY, float radius, float rad);
        /// <summary>
        /// isReverse = false is a C# default: callers that omit it send false, marshaled as a
        /// four-byte BOOL.
        /// </summary>
        [DllImport(CONTROLDLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern Point circumferential_algorithm_ff(float centerX, float centerY, float radius, float rad, bool isReverse = false);
        [DllImport(CONTROLDLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern Point circumferential_algorithm_p(Point centerPos, float radius, float rad, bool isReverse = false);
        /// <summary>
        /// Same by-reference z as the radian functions; the start and end points go by value.
        /// </summary>
        [DllImport(CONTROLDLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern Point max_circle_algorithm_p(ConnectAPI.Point startPos, ConnectAPI.Point endPos, int maxRadius, ref float z);
        [DllImport(CONTROLDLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern Point max_circle_algorithm_f(float px1, float py1, float px2, float py2, int maxRadius, ref float z);
        //最小旋转半径
        [DllImport(CONTROLDLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern Point min_circle_algorithm_p(ConnectAPI.Point startPos, ConnectAPI.Point endPos, int minRadius, ref float z);
        [DllImport(CONTROLDLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern Point min_circle_algorithm_f(float px1, float py1, float px2, float py2, int minRadius, ref float z);
        [DllImport(CONTROLDLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern float fix_rad_algorithm_p(ConnectAPI.Point startPos, ConnectAPI.Point endPos, int factor, ref float z);
        [DllImport(CONTROLDLL, CallingConvention = CallingConvention.Cdecl)]
        public static extern float fix_rad_algorithm_f(float px1, float py1, float px2, float py2, int factor, ref float z);

        /*********************   录制 录屏  #录屏 #录制  ************************************/
        [DllImport(SCREENDLL32, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr start_screen_client(String ip, int port, IntPtr hWnd, ScreenCallback message, int mode);   //启动投屏 //mode 0:使用pc解码 1：使用native解码
        [DllImport(SCREENDLL32, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr register_audio_client(ScreenCallback message);
        [DllImport(SCREENDLL32, CallingConvention = CallingConvention.Cdecl)]
        public static extern void logout_audio_client(IntPtr handle);
        [DllImport(SCREENDLL32, CallingConvention = CallingConvention.Cdecl)]
        public static extern int change_screen_hwnd(IntPtr handle, IntPtr hWnd);
        [DllImport(SCREENDLL32, CallingConvention = CallingConvention.Cdecl)]
        public static extern void stop_screen_client(IntPtr handle, int status);  //中断投屏
        [DllImport(SCREENDLL32, CallingConvention = CallingConvention.Cdecl)]
        public static extern int refresh_screen(IntPtr handle);             //刷新视频帧数
        /// <summary>
        /// 设置投屏的解码器类型，渲染模式和帧率
        /// </summary>
        /// <param name="handle">handle对象</param>
        /// <param name="decoder">1: h264 2: hevc 3: auto</param>
        /// <param name="renderer">0: native渲染 1: android软渲 2: dx3d渲染</param>
        /// <param name="fps">帧率</param>
        /// <param name="logo">logo叠加开关</param>
        /// <param name="timestamp">时间叠加开关</param>
        /// <returns></returns>
        [DllImport(SCREENDLL32, CallingConvention = CallingConvention.Cdecl)]
        public static extern int screen_setting(IntPtr handle, int decoder, int renderer, int fps, int logo, int timestamp);
        /// <summary>
        /// 设置投屏画面的效果、亮度、饱和度、对比度
        /// </summary>
        /// <param name="handle">handle对象</param>
        /// <param name="flag">0: 亮度、 1：饱和度、 2：对比度</param>
        /// <param name="brightness">亮度值</param>
        /// <param name="saturation">饱和度值</param>
        /// <param name="contrast">对比度值</param>
        /// <param name="reserved"></param>
        /// <returns></returns>
        [DllImport(SCREENDLL32, CallingConvention = CallingConvention.Cdecl)]
        public static extern int screen_effect_setting(IntPtr handle, int flag, int brightness, int saturation, int contrast, int reserved);
        /// <summary>
        /// 获取投屏播放的未渲染数据
        /// </summary>
        /// <param name="handle">handle对象</param>
        /// <param name="data">返回的图像数据</param>
        /// <returns></returns>
        [DllImport(SCREENDLL32, CallingConvention = CallingConvention.Cdecl)]
        public static extern int get_screen_data(IntPtr handle, [MarshalAs(UnmanagedType.LPArray)] byte[] data);
        /// <summary>
        /// 开启录制
        /// </summary>
        /// <param name="screenhdl">帧数据的句柄对象</param>
        /// <param name="audiohdl">音频数据的句柄对象</param>
        /// <param name="path">保存视频的路径</param>
        /// <param name="src_w">投屏分辨率的宽</param>
        /// <param name="src_h">投屏分辨率的高</param>
        /// <param name="angle">投屏角度</param>
        /// <param name="open_spk">录制系统声音</param>
        /// <param name="open_mic">录制麦克风声音</param>
        /// <param name="open_resample">自定义分辨率</param>
        /// <param name="resolution">录制的分辨率</param>
        /// <param name="fps">帧率</param>
        /// <param name="bitrate">比特率</param>
        /// <returns></returns>
        [DllImport(SCREENDLL32, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr start_recording_client(IntPtr screenhdl, IntPtr audiohdl, string path, int src_w, int src_h, int angle, bool open_spk, bool open_mic, bool open_resample, int resolution, int fps, int bitrate);
        [DllImport(SCREENDLL32, CallingConvention = CallingConvention.Cdecl)]
        public static extern int start_audio_client(IntPtr handle, string ip, int port, int model);  //启动音频客户端
        [DllImport(SCREENDLL32, CallingConvention = CallingConvention.Cdecl)]
        public static extern void stop_audio_client(IntPtr handle);  //中断音频客户端
        [DllImport(SCREENDLL32, CallingConvention = CallingConvention.Cdecl)]
        public static extern int stop_recording_client(IntPtr handle);   //中断录制
        [DllImport(SCREENDLL32, CallingConvention = CallingConvention.Cdecl)]
        public static extern int suspend_screen_client(IntPtr handle, int state);  //暂停投屏
        /// <summary>
        /// Returns a raw pointer rather than a string, so no marshaler conversion or freeing
        /// happens; scr_check_d3d_info turns it into text.
        /// </summary>
        [DllImport(SCREENDLL32, CallingConvention = CallingConvention.Cdecl)]public static extern
        IntPtr check_d3d_info(ref int avc, ref int hevc);  //获取d3d状态
        [DllImport(SCREENDLL32, CallingConvention = CallingConvention.Cdecl)]
        public static extern int set_screen_log_path(string path);  //设置projection log路径
        [DllImport(SCREENDLL32, CallingConvention = CallingConvention.Cdecl)]
        public static extern int play_audio_client(IntPtr handle, bool play);
        [DllImport(SCREENDLL32, CallingConvention = CallingConvention.Cdecl)]
        public static extern string get_device_id();                    //获取设备id
        [DllImport(SCREENDLL32, CallingConvention = CallingConvention.Cdecl)]
        public static extern int get_key_frame(IntPtr handle);          //获取屏幕关键帧
        /// <summary>Win32 HANDLE_FLAG_INHERIT: the mask for set_handle_information that stops a child process inheriting the handle.</summary>
        public const UInt64 HANDLE_FLAG_INHERIT = 0x00000001;

        [DllImport(SCREENDLL32, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool set_handle_information(IntPtr hObject, UInt64 dwMask, UInt64 dwFlags);
        [DllImport(SCREENDLL32, CallingConvention = CallingConvention.Cdecl)]
        public static extern int start_native_audio_client(IntPtr hObject);  //启动native音频客户端
        [DllImport(SCREENDLL32, CallingConvention = CallingConvention.Cdecl)]
        public static extern void stop_native_audio_client(IntPtr hObject, bool record);  //中断音频客户端
        [DllImport(SCREENDLL32, CallingConvention = CallingConvention.Cdecl)]
        public static extern void set_stream_url(IntPtr handle, string path);           // 设置推流地址
        [DllImport(SCREENDLL32, CallingConvention = CallingConvention.Cdecl)]
        public static extern int open_push_stream(IntPtr screen_hdl, IntPtr audio_hdl); // 开启推流
        [DllImport(SCREENDLL32, CallingConvention = CallingConvention.Cdecl)]
        public static extern int pause_push_stream(IntPtr handle);      // 暂停推流
        [DllImport(SCREENDLL32, CallingConvention = CallingConvention.Cdecl)]
        public static extern int push_stream_setting(IntPtr handle, bool open_v, bool open_a);  //选择推流的音频视频类型
        [DllImport(SCREENDLL32, CallingConvention = CallingConvention.Cdecl)]
        public static extern int close_push_stream(IntPtr screen_hdl, IntPtr audio_hdl);    // 关闭推流

        /*********** 定义结构体  ************/
        public struct Point
        {
            /// <summary>
            /// Field order matters here: X then Y is the memory order the native geometry functions
            /// receive.
            /// </summary>
            public float X;
            public float Y;
        }
        /// <summary>
        /// Marshaled as one int followed by four inline blocks of ten ints, 41 ints or 164 bytes in
        /// all: reserved first, then id, x, y and st in declaration order. SizeConst fixes each
        /// block at ten entries, so the native side always reads ten slots per array.
        /// </summary>
        public struct mtouch
        {
            public int reserved;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public int[] id;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public int[] x;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public int[] y;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public int[] st;
        }
    }
}
