/*
 * Creates one named Windows job object per process, gives it one extended limit setting, and lets
 * callers add other processes to it. The static constructor runs before the first AssignProcess
 * call, so by then the job exists or jobHandle is still zero, and AssignProcess then does nothing.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;
using App.Strings;
namespace Hosting;
public static class ProcessJobGuard
{
    /// <summary>
    /// These are plain kernel32 imports; only the last two record the Win32 error that the
    /// Win32Exception below reads.
    /// </summary>
    [DllImport("kernel32.dll", EntryPoint = "CreateJobObject", CharSet=CharSet.Unicode)]
    private static extern IntPtr CreateJobObject(IntPtr attributes, string name);
    [DllImport("kernel32.dll", EntryPoint = "SetInformationJobObject", SetLastError = true)]
    private static extern bool SetInformationJobObject(IntPtr job, RunState infoClass, IntPtr info, uint length);
    [DllImport("kernel32.dll", EntryPoint = "AssignProcessToJobObject", SetLastError = true)]
    private static extern bool AssignProcessToJobObject(IntPtr job, IntPtr process);
    private static readonly IntPtr jobHandle;
    static ProcessJobGuard()
    {
        if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
            return;
        }
        // Versions below 6.2 also leave jobHandle at zero.
        if (Environment.OSVersion.Version < new Version(6, 2))
        {
            return;
        }
        // Adding the process id to the name gives each running instance its own job name.
        var jobName = StringTable.GetString0() + Process.GetCurrentProcess().Id;
        jobHandle = CreateJobObject(IntPtr.Zero, jobName);
        var info = new StreamInfo();
        info.Options = OptionFlags.Extended;
        var snapshot = new Snapshot
        {
            Info = info
        };
        // SizeOf returns the unmanaged size of the struct, which is the length the native call is
        // given; the buffer is freed in finally whether or not the call succeeds.
        var size = Marshal.SizeOf(typeof(Snapshot));
        var buffer = Marshal.AllocHGlobal(size);
        try
        {
            Marshal.StructureToPtr(snapshot, buffer, false);
            if (!SetInformationJobObject(jobHandle, RunState.Limited, buffer, (uint)size))
            {
                // An exception here leaves the static constructor, so the first use of the class
                // raises TypeInitializationException and the class stays unusable after that.
                throw new Win32Exception();
            }
        }
        finally
        {
            Marshal.FreeHGlobal(buffer);
        }
    }
    /// <summary>
    /// Puts the process into this program's job, so it ends with the program; without a job
    /// (not Windows 6.2 or later) nothing is done.
    /// </summary>
    public static void AssignProcess(Process process)
    {
        if (jobHandle != IntPtr.Zero)
        {
            AssignProcessToJobObject(jobHandle, process.Handle);
        }
    }
}
