/*
 * Wraps one WMI management object per result of a fixed query and derives identifiers for it
 * through two chained WMI queries. EnumerateDevices yields each wrapper lazily and calls
 * LoadIdentifiers before handing it out, so DeviceId and DeviceName are already set when a caller
 * sees it. VendorId and ModelName are read from the wrapped object on every access.
 */
using System.Collections.Generic;
using System.Management;

namespace App.Signing
{
    public class DeviceInfo
    {
        private ManagementObject managementObject;
        private string deviceId, deviceName;

        public DeviceInfo(ManagementObject managementObject)
        {
            this.managementObject = managementObject;
        }

        public string DeviceId
        {
            get { return deviceId; }
            private set { deviceId = value; }
        }

        public string DeviceName
        {
            get { return deviceName; }
            private set { deviceName = value; }
        }

        public string VendorId
        {
            // A missing property yields the blank string instead of null.
            get { return (this.managementObject[AppStrings.ProcessorId()] ?? AppStrings.Blank()).ToString(); }
        }

        public string ModelName
        {
            get { return (this.managementObject[AppStrings.SocketDesignation()] ?? AppStrings.Blank()).ToString(); }
        }

        public static IEnumerable<DeviceInfo> EnumerateDevices()
        {
            // Wrappers are built only as the sequence is iterated, so the WMI queries in
            // LoadIdentifiers run once per item during enumeration.
            foreach (ManagementObject managementObject in new ManagementObjectSearcher(AppStrings.SelectProcessorId()).Get())
            {
                var device = new DeviceInfo(managementObject);
                device.LoadIdentifiers();
                yield return device;
            }
        }

        public void LoadIdentifiers()
        {
            // Both identifiers start blank, so they stay blank when either chained query returns
            // no rows.
            this.DeviceName = AppStrings.Blank();
            this.DeviceId = AppStrings.Blank();
            // Unlike the properties above, this read has no blank fallback, so a null property
            // value raises NullReferenceException.
            var query = $"{AppStrings.SelectProcessorUniqueId1()}{this.managementObject[AppStrings.UniqueId()].ToString().Replace(AppStrings.IntelIncWhitespace(), AppStrings.IntelIncReplacement())}{AppStrings.SelectProcessorUniqueId2()}";
            foreach (var queryObj in new ManagementObjectSearcher(query).Get())
            {
                var query2 = $"{AppStrings.SelectProcessorUniqueId3()}{queryObj[AppStrings.UniqueId()].ToString().Replace(AppStrings.IntelIncWhitespace(), AppStrings.IntelIncReplacement())}{AppStrings.SelectProcessorUniqueId4()}";
                // Only the first row of the inner query is used: the return leaves both loops, and
                // DeviceName and DeviceId receive the same value.
                foreach (var queryObj2 in new ManagementObjectSearcher(query2).Get())
                {
                    this.DeviceName = queryObj2[AppStrings.ProcessorId()].ToString();
                    this.DeviceId = queryObj2[AppStrings.ProcessorId()].ToString();
                    return;
                }
            }
        }


        public void ReportAll(System.Action<string> action)
        {
            using (var w = new ShellSession(action))
            {
                // The session is started and checked against the wrapped object before any Send
                // call, and the using block disposes it after the last one.
                w.Start();
                w.VerifyInstance(this.managementObject);
                w.SendConfirmation();
                w.SendCancel();
                w.SendCancel();
                w.SendTerminate();
                w.SendIndexed(1);
                w.SendFormattedText(AppStrings.UniqueIdLabel());
                w.SendPause();
                w.SendWithArgument(this.DeviceId);
            }
        }

        public void ReportBasic(System.Action<string> action)
        {
            using (var w = new ShellSession(action))
            {
                w.Start();
                w.VerifyInstance(this.managementObject);
                w.SendExit();
            }
        }
    }
}
