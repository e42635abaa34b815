using App.Recording;
using Icon.Elements.Common;
using Icon.Elements.Common.InputBackup;
using Icon.Elements.Waves.RawWaveProcessingService.Conf.Inputs;
using Icon.Elements.Waves.RawWaveProcessingService.Conf.Outputs;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;
namespace Hosting;
/// <summary>
/// Holds the backup configuration together with a header byte array.
/// </summary>
public class DriverSetup : ITargetRegistry
{
    private InputBackupConfigurationV2 configuration;
    private byte[] header;
    private readonly List<IPointTarget<FileEntry>> drivers = new List<IPointTarget<FileEntry>>();
    /// <summary>
    /// The target blocks of the own drivers and of the shared drivers named by Ref entries.
    /// </summary>
    public HashSet<ITargetBlock<Point<FileEntry>>> Targets { get; } = new HashSet<ITargetBlock<Point<FileEntry>>>();
    /// <summary>
    /// A BaseDir adds a backup file writer; each driver entry adds its stream driver, and a Ref
    /// entry adds the targets of the shared driver that the handler knows under its to name.
    /// </summary>
    public DriverSetup(InputBackupConfigurationV2 configuration, byte[] header, ILicenseHandler handler)
    {
        this.configuration = configuration;
        this.header = header;
        if (configuration.BaseDir != null)
        {
            this.Add(new InputBackupWriter(configuration, header));
        }
        foreach (var driver in configuration.Drivers ?? new List<ConfStreamOutputDriver>())
        {
            if (driver is ConfStreamOutputDriverRef reference)
            {
                if (!handler.TryFind(reference.to, out var shared)) throw new System.Exception("Output driver not defined: " + reference.to);
                this.Targets.UnionWith(shared.Targets);
            }
            else
            {
                this.Add(Create(driver, header));
            }
        }
    }
    private void Add(IPointTarget<FileEntry> driver)
    {
        this.drivers.Add(driver);
        this.Targets.Add(driver.Target);
    }
    private static IPointTarget<FileEntry> Create(ConfStreamOutputDriver driver, byte[] header)
    {
        switch (driver)
        {
            case ConfSerialStreamOutputDriver serial:
                return new SerialTransport(serial.Configuration);
            case ConfTcpConnectStreamOutputDriver tcp:
                return new TcpTransport(tcp.Configuration);
            default:
                return new InputBackupWriter(((ConfFileStreamOutputDriver)driver).Configuration, header);
        }
    }
    /// <summary>
    /// Ends when every own driver has finished writing.
    /// </summary>
    public Task Completion
    {
        get { return Task.WhenAll(this.drivers.Select(driver => driver.Completion).Where(task => task != null)); }
    }
    /// <summary>
    /// Serial ports are opened here; file writers and TCP connections need no start.
    /// </summary>
    public void Start()
    {
        foreach (var driver in this.drivers)
        {
            (driver as SerialTransport)?.Open();
        }
    }
    /// <summary>
    /// Completes only the own drivers, so a shared driver keeps running for its other users.
    /// </summary>
    public void Stop()
    {
        foreach (var driver in this.drivers)
        {
            driver.Target.Complete();
        }
    }
}
/// <summary>
/// A parameter or raw output: points are sent to Block; InputSource is what the host starts and
/// stops with the inputs.
/// </summary>
public interface DriverSetup<T>
{
    ITargetBlock<Point<T>> Block { get; }
    Task Completion { get; }
    ITargetRegistry InputSource();
}
