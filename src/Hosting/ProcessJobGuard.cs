using System.Runtime.InteropServices;
using App.Strings;
namespace Hosting;
/// <summary>
/// Creates one job object per process and fills in its extended limit data; this happens only on
/// Windows 6.2 or later, where jobHandle is otherwise left as IntPtr.Zero.
/// </summary>
public static class ProcessJobGuard
{
    [global::System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint = "CreateJobObject", CharSet=global::System.Runtime.InteropServices.CharSet.Unicode)]
    private static extern global::System.IntPtr CreateJobObject(global::System.IntPtr attributes, string name);
    [global::System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint = "SetInformationJobObject", SetLastError = true)]
    private static extern bool SetInformationJobObject(global::System.IntPtr job, RunState infoClass, global::System.IntPtr info, uint length);
    [global::System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint = "AssignProcessToJobObject", SetLastError = true)]
    private static extern bool AssignProcessToJobObject(global::System.IntPtr job, global::System.IntPtr process);
    private static readonly global::System.IntPtr jobHandle;
    static ProcessJobGuard()
    {
        if (!global::System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(global::System.Runtime.InteropServices.OSPlatform.Windows))
        {
            return;
        }
        // Version 6.2 is the minimum here; on older Windows the guard does nothing and jobHandle
        // stays zero.
        if (global::System.Environment.OSVersion.Version < new global::System.Version(6, 2))
        {
            return;
        }
        // Adding the process id to the name gives each running instance its own job object.
        var jobName = StringTable.GetString0() + global::System.Diagnostics.Process.GetCurrentProcess().Id;
        jobHandle = CreateJobObject(global::System.IntPtr.Zero, jobName);
        var info = new StreamInfo();
        info.Options = OptionFlags.Extended;
        var snapshot = new Snapshot
        {
            Info = info
        };
        // The buffer size comes from the marshalled Snapshot layout, and the same size is passed
        // as the length argument, so the two always agree.
        var size = global::System.Runtime.InteropServices.Marshal.SizeOf(typeof(Snapshot));
        var buffer = global::System.Runtime.InteropServices.Marshal.AllocHGlobal(size);
        try
        {
            global::System.Runtime.InteropServices.Marshal.StructureToPtr(snapshot, buffer, false);
            // A false return becomes a Win32Exception built from the last error; because it is
            // thrown from the static constructor, it reaches callers as a
            // TypeInitializationException.
            if (!SetInformationJobObject(jobHandle, RunState.Limited, buffer, (uint)size))
            {
                throw new global::System.ComponentModel.Win32Exception();
            }
        }
        finally
        {
            // The job has already copied the data by the time the call returns, so the unmanaged
            // buffer is freed on every path.
            global::System.Runtime.InteropServices.Marshal.FreeHGlobal(buffer);
        }
    }
    /// <summary>
    /// Puts the process into this program's job, so it ends with the program; without a job
    /// (not Windows 6.2 or later) nothing is done.
    /// </summary>
    public static void AssignProcess(global::System.Diagnostics.Process process)
    {
        if (jobHandle != global::System.IntPtr.Zero)
        {
            AssignProcessToJobObject(jobHandle, process.Handle);
        }
    }
}
