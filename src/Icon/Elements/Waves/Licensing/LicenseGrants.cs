/*
 * Extends LicenseFile.Grants with eleven get/set properties, each of its own type. Six are Enable
 * types with no members. Five are Require types, and four of those carry values: a key, a sensor
 * count, a run time or an expiry date. No property has an initializer here, so each stays null
 * until set.
 */
using LicenseFile = Icon.Elements.Licensing.LicenseFile;
using System.Reflection;

namespace Icon.Elements.Waves.Licensing;

[Obfuscation( ApplyToMembers = true, Exclude = true )]
public class LicenseGrants : LicenseFile.Grants
{
    #region Public properties

    public RequireUsageTracker RequireUsageTracker { get; set; }

    public EnableAnalysisModule EnableAnalysisModule { get; set; }

    public EnableAllDrivers EnableAllDrivers { get; set; }

    public EnableDatawellDwrDriver EnableDatawellDwrDriver { get; set; }

    public EnableGui EnableGui { get; set; }

    public EnableRawWaveProcessing EnableRawWaveProcessing { get; set; }

    public EnableWaveRadarRexDriver EnableWaveRadarRexDriver { get; set; }

    public RequireMaximumSensors RequireMaximumSensors { get; set; }

    public RequireMaximumRunTime RequireMaximumRunTime { get; set; }

    public RequireExpiryDate RequireExpiryDate { get; set; }

    public RequireUnlicensedNotice RequireUnlicensedNotice { get; set; }

    #endregion
}
