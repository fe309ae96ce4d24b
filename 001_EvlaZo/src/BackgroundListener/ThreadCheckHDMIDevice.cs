/*
 * Keeps a lock-guarded list of HDMI devices keyed by IP address, and a background thread that
 * prunes it. AddUpdateDevice refreshes a known device's timestamp or appends a new one. Every five
 * seconds the thread drops entries not refreshed within that interval. Whenever an entry is added
 * or removed, the main window's connect helper receives the current list through
 * SetHDMIBroadcastData. The thread ends once the list is empty or Exit is set, and clears its own
 * reference so a later Start builds a fresh thread. Timestamps are Unix-epoch milliseconds.
 */
using System;
using System.Collections.Generic;

namespace EvlaZo.BackgroundListener
{
    class ThreadCheckHDMIDevice
    {
        private System.Threading.Thread thread = null;
        private List<HdmiDevice> mList = null;
        private object lockObject = null;
        private bool exit = false;

        // 时间间隔
        private const int TIME_INTERVAL = 5000;// 5 seconds
        DevicesMainWindow formControl = null;

        public void ExitThread()
        {
            try
            {
                this.Exit = true;
                if (this.thread != null)
                {
                    // Interrupt wakes the thread from Sleep with an exception that Run catches to
                    // leave its loop, so shutdown does not wait out the five-second pause.
                    this.thread.Interrupt();
                    this.thread = null;
                }
            }
            catch (Exception e)
            {

            }
        }
        

        public bool Exit
        {
            get
            {
                return this.exit;
            }
            set
            {
                this.exit = value;
            }
        }
        public ThreadCheckHDMIDevice(DevicesMainWindow formControl) {
            this.formControl = formControl;
            this.lockObject = new object();
            this.mList = new List<HdmiDevice>();
        }

        public void Start() 
        {
            // Run nulls this field when the list empties, so calling Start after that creates a
            // new Thread instead of restarting a finished one.
            if (this.thread == null) 
            {
                this.thread = new System.Threading.Thread(this.Run);
            }

            this.thread.Start();
        }

        public bool IsThreadAlive()
        {
            if (this.thread != null && this.thread.IsAlive)
            {
                return true;
            }
            return false;
        }
        public void AddUpdateDevice(HdmiDevice hdmiDevice) 
        {
            lock (this.lockObject) 
            {
                bool flag = false;
                foreach(HdmiDevice mItem in this.mList)
                {
                    // The IP address is the device's identity: a match only refreshes the stored
                    // entry's timestamp, and the incoming object is discarded.
                    if (mItem.IpAdddress.Equals(hdmiDevice.IpAdddress)) 
                    {
                        mItem.UpdateTime = ThreadCheckHDMIDevice.GetCurrentTime();
                        flag = true;
                        break;
                    }
                }
                
                if(!flag)
                {
                    this.mList.Add(hdmiDevice);

                    Log.UserInfo("add hdmi-device: "+hdmiDevice.ToString());

                    // The helper is notified only when the set of devices changes, not on a
                    // timestamp refresh. A newly added device keeps the UpdateTime it arrived
                    // with.
                    if (this.formControl != null && this.formControl.GetConnectHelp() != null) 
                    {
                        this.formControl.GetConnectHelp().SetHDMIBroadcastData(this.mList);
                    }
                }
            }
        }

        public List<HdmiDevice> GetDeviceList() 
        {
            lock (this.lockObject) 
            {
                

                if (this.mList != null) 
                {
                    List<HdmiDevice> returnList = new List<HdmiDevice>();
                    // This is a shallow copy taken under the lock, so callers can enumerate it
                    // while the thread mutates mList. The device objects themselves are still
                    // shared.
                    mList.ForEach(i => { returnList.Add(i); });
                    return returnList;
                }

                return null;
            }
                
        }

        public void Run() 
        {
            while (!this.Exit)
            {
                try
                {
                    System.Threading.Thread.Sleep(ThreadCheckHDMIDevice.TIME_INTERVAL);
                }
                catch (Exception e)
                {
                    break;
                }
                if (this.mList != null) 
                {
                    lock (this.lockObject) 
                    {
                        bool flag = false;
                        // Walking backwards lets RemoveAt run without shifting the entries that
                        // have not been visited yet.
                        for (int i = this.mList.Count -1; i >= 0; i --)
                        {
                            // For example, with UpdateTime 1000 and now 6500, the age is 5500 >
                            // 5000, so the device is removed. A device must be refreshed at least
                            // every five seconds to survive.
                            if (ThreadCheckHDMIDevice.GetCurrentTime() - this.mList[i].UpdateTime > ThreadCheckHDMIDevice.TIME_INTERVAL)
                            {
                                Log.UserInfo("remove hdmi-device: "+this.mList[i].ToString());
                                this.mList.RemoveAt(i);
                                flag = true;
                            }
                        }
                        if (this.formControl != null && this.formControl.GetConnectHelp() != null && flag) 
                        {
                            this.formControl.GetConnectHelp().SetHDMIBroadcastData(this.mList);
                        }

                        // Once the list is empty, the thread stops itself, and the next Start
                        // spins up a new one.
                        if (this.mList.Count == 0) {
                            this.thread = null;
                            
                            Log.UserInfo("list of hdmi-device is empty.");
                            break;
                        }
                    }
                }
                
            }

            Log.UserInfo("thread of check hdmi-device exit.");
        }

        public static long GetCurrentTime()
        {
            // These are milliseconds since 1970-01-01 UTC, the same unit as TIME_INTERVAL, so the
            // two can be compared directly in Run.
            return (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds;
        }
    }
}
