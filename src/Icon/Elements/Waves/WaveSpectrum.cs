using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Icon.Elements.Waves;

[Obfuscation(ApplyToMembers = true, Exclude = true)]
public class WaveSpectrum
{
    public List<WaveSpectrumComponent> Components { get; set; }

    /// <summary>
    /// The component with the highest density, whose frequency gives Tp.
    /// </summary>
    public WaveSpectrumComponent MaxComponent => Components.OrderByDescending(c => c.SpectralDensity_M2pHz).First();

    /// <summary>
    /// Sum of width · f^order · S^power over the components: (0, 1) is m0, and (1, 2) is the
    /// integral of f·S² used by the peakedness Qp.
    /// </summary>
    public double ComputeMoment(int order, int power)
    {
        return Components.Sum(c => c.Width_Hz * Math.Pow(c.CentralFrequency_Hz, order) * Math.Pow(c.SpectralDensity_M2pHz, power));
    }
}
