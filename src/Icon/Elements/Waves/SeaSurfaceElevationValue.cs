/*
 * One sea surface sample with elevation in metres, North and East values, and a callback taking
 * StandardWaveParameters.
 */
using System;
using System.Reflection;

namespace Icon.Elements.Waves;

[Obfuscation(ApplyToMembers = true, Exclude = true)]
public class SeaSurfaceElevationValue
{

    public double SurfaceElevation_m;


    public double North;


    public double East;


    public Action<StandardWaveParameters> Augment;
}
