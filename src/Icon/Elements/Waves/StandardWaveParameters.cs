/*
 * Holds one wave record's statistics as nullable doubles. Each Specified property lets the XML
 * serializer skip a value that is null or NaN. ApplyDefaults fills in statistics that are still
 * null by reading the attached Spectrum: its moments, its strongest component and, when every
 * component is directional, the components' directions and spreads. Callers must set Spectrum and
 * any values they already know before calling ApplyDefaults, because it only writes into
 * properties that are still null.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using Icon.Elements.Common.Data;
using Newtonsoft.Json;
using System.Reflection;

namespace Icon.Elements.Waves;

[Obfuscation(ApplyToMembers = true, Exclude = true)]
public partial class StandardWaveParameters : ParameterSet
{
    #region Properties


    /// <summary>
    /// ApplyDefaults never computes Duration_s, so it stays null unless a caller or deserializer
    /// sets it.
    /// </summary>
    public double? Duration_s
    {
      get;
      set;
    }


    /// <summary>
    /// TI_s, TE_s, T1_s, T2_s, T3_s, Tc_s and Qp are filled by ApplyDefaults from ratios of
    /// Spectrum.ComputeMoment results when they are still null.
    /// </summary>
    public double? TI_s { get; set; }
    public double? Qp { get; set; }
    /// <summary>
    /// No shown code derives SSE_Max_m, SSE_Mean_m, H4rms_m, Hmax_m, Hcrest_m, Skewness or Tz_s;
    /// they carry only what is assigned from outside.
    /// </summary>
    public double? SSE_Max_m { get; set; }
    public double? SSE_Mean_m { get; set; }
    public double? H4rms_m { get; set; }
    public double? Hmax_m { get; set; }
    public double? Hcrest_m { get; set; }
    public double? Skewness { get; set; }
    public double? Tz_s { get; set; }
    public double? H4rm0_m { get; set; }
    public double? T2_s { get; set; }
    public double? T1_s { get; set; }
    public double? Tp_s { get; set; }
    public double? Tc_s { get; set; }
    public double? PeakDir_deg { get; set; }
    public double? PeakSpread_deg { get; set; }
    public double? MeanDir_deg { get; set; }
    public double? MeanSpread_deg { get; set; }
    public double? TE_s { get; set; }
    public double? T3_s { get; set; }
    /// <summary>
    /// The sensor position, battery life, water temperature, draught, air gap and current fields
    /// are plain carried values; ApplyDefaults never reads or writes them.
    /// </summary>
    public double? SensorLatitude_degN { get; set; }
    public double? SensorLongitude_degE { get; set; }
    public double? Battery_OperationalLife_weeks { get; set; }
    public double? WaterTemperature_degC { get; set; }
    public double? Draught_m { get; set; }
    public double? AirGap_Mean_m { get; set; }
    public double? Current_Dir_degTo { get; set; }
    public double? Current_Speed_mps { get; set; }

    /// <summary>
    /// Spectrum is kept out of JSON output, yet it is the only input ApplyDefaults reads to derive
    /// missing statistics.
    /// </summary>
    [JsonIgnore]
    public WaveSpectrum Spectrum { get; set; }
    #endregion

    #region IgnoreSpecified
    #region Not Null Properties


    /// <summary>
    /// Serializer hint: a value is written only when present and not NaN; the same rule holds for
    /// every Specified property below.
    /// </summary>
    [JsonIgnore]
    public bool TI_sSpecified => TI_s != null ? !double.IsNaN(TI_s.Value) : false;


    /// <summary>
    /// A Qp that ApplyDefaults computes as NaN, such as 0/0 from a spectrum with no energy, reports
    /// false here and is left out. An infinite result is not NaN, so it still counts as specified.
    /// </summary>
    [JsonIgnore]
    public bool QpSpecified => Qp != null ? !double.IsNaN(Qp.Value) : false;


    [JsonIgnore]
    public bool SSE_Max_mSpecified => SSE_Max_m != null ? !double.IsNaN(SSE_Max_m.Value) : false;


    [JsonIgnore]
    public bool SSE_Mean_mSpecified => SSE_Mean_m != null ? !double.IsNaN(SSE_Mean_m.Value) : false;


    [JsonIgnore]
    public bool H4rms_mSpecified => H4rms_m != null ? !double.IsNaN(H4rms_m.Value) : false;


    [JsonIgnore]
    public bool Hmax_mSpecified => Hmax_m != null ? !double.IsNaN(Hmax_m.Value) : false;


    [JsonIgnore]
    public bool Hcrest_mSpecified => Hcrest_m != null ? !double.IsNaN(Hcrest_m.Value) : false;


    [JsonIgnore]
    public bool SkewnessSpecified => Skewness != null ? !double.IsNaN(Skewness.Value) : false;


    [JsonIgnore]
    public bool Tz_sSpecified => Tz_s != null ? !double.IsNaN(Tz_s.Value) : false;


    [JsonIgnore]
    public bool H4rm0_mSpecified => H4rm0_m != null ? !double.IsNaN(H4rm0_m.Value) : false;


    [JsonIgnore]
    public bool T2_sSpecified => T2_s != null ? !double.IsNaN(T2_s.Value) : false;


    [JsonIgnore]
    public bool T1_sSpecified => T1_s != null ? !double.IsNaN(T1_s.Value) : false;


    [JsonIgnore]
    public bool Tp_sSpecified => Tp_s != null ? !double.IsNaN(Tp_s.Value) : false;


    [JsonIgnore]
    public bool Tc_sSpecified =>Tc_s != null ? !double.IsNaN(Tc_s.Value) : false;


    [JsonIgnore]
    public bool PeakDir_degSpecified => PeakDir_deg != null ? !double.IsNaN(PeakDir_deg.Value) : false;


    [JsonIgnore]
    public bool PeakSpread_degSpecified => PeakSpread_deg != null ? !double.IsNaN(PeakSpread_deg.Value) : false;


    [JsonIgnore]
    public bool MeanDir_degSpecified => MeanDir_deg != null ? !double.IsNaN(MeanDir_deg.Value) : false;


    [JsonIgnore]
    public bool MeanSpread_degSpecified => MeanSpread_deg != null ? !double.IsNaN(MeanSpread_deg.Value) : false;


    [JsonIgnore]
    public bool TE_sSpecified => TE_s != null ? !double.IsNaN(TE_s.Value) : false;


    [JsonIgnore]
    public bool T3_sSpecified => T3_s != null ? !double.IsNaN(T3_s.Value) : false;


    [JsonIgnore]
    public bool Duration_sSpecified => Duration_s != null ? !double.IsNaN(Duration_s.Value) : false;


    [JsonIgnore]
    public bool SensorLatitude_degNSpecified => SensorLatitude_degN != null ? !double.IsNaN(SensorLatitude_degN.Value) : false;


    [JsonIgnore]
    public bool SensorLongitude_degESpecified => SensorLongitude_degE != null ? !double.IsNaN(SensorLongitude_degE.Value) : false;


    [JsonIgnore]
    public bool Battery_OperationalLife_weeksSpecified => Battery_OperationalLife_weeks != null ? !double.IsNaN(Battery_OperationalLife_weeks.Value) : false;


    [JsonIgnore]
    public bool WaterTemperature_degCSpecified => WaterTemperature_degC != null ? !double.IsNaN(WaterTemperature_degC.Value) : false;


    [JsonIgnore]
    public bool Draught_mSpecified => Draught_m != null ? !double.IsNaN(Draught_m.Value) : false;


    [JsonIgnore]
    public bool AirGap_Mean_mSpecified => AirGap_Mean_m != null ? !double.IsNaN(AirGap_Mean_m.Value) : false;


    [JsonIgnore]
    public bool Current_Dir_degToSpecified => Current_Dir_degTo != null ? !double.IsNaN(Current_Dir_degTo.Value) : false;


    [JsonIgnore]
    public bool Current_Speed_mpsSpecified => Current_Speed_mps != null ? !double.IsNaN(Current_Speed_mps.Value) : false;
    #endregion
    #endregion

    #region Custom Helpers
    /// <summary>
    /// False with no spectrum or when any component lacks direction, so directional fields stay
    /// unset.
    /// </summary>
    private bool Directional => Spectrum != null ? Spectrum.Components.All(cmp => cmp.Directional) : false;
    #endregion

    #region Custom Methods
    /// <summary>
    /// Only fills properties still null, so values set earlier are never overwritten. Spectrum must
    /// be set first or every line throws.
    /// </summary>
    [Obfuscation(Exclude = false)]
    public void ApplyDefaults()
    {
      // Significant height from the zeroth moment; m0 = 0.25 m²·Hz gives 2 m.
      H4rm0_m = H4rm0_m ?? 4 * Math.Sqrt(Spectrum.ComputeMoment(0, 1));
      // Peak period is the inverse of the strongest component's frequency; 0.1 Hz gives 10 s.
      Tp_s = Tp_s ?? 1/Spectrum.MaxComponent.CentralFrequency_Hz;
      // Zero spectral energy makes these moment ratios NaN or infinite rather than throwing.
      TI_s = TI_s ?? Math.Sqrt(Spectrum.ComputeMoment(-2, 1) / Spectrum.ComputeMoment(0, 1));
      // TE_s and T1_s are plain moment ratios with no square root, unlike TI_s, T2_s, T3_s and
      // Tc_s. A ratio of 100 gives 100 here but 10 s in the square-rooted fields.
      TE_s = TE_s ?? Spectrum.ComputeMoment(-1, 1) / Spectrum.ComputeMoment(0, 1);
      // The order of division is reversed compared with TE_s: moment 0 over moment 1, rather than
      // the lower-order moment over moment 0.
      T1_s = T1_s ?? Spectrum.ComputeMoment(0, 1) / Spectrum.ComputeMoment(1, 1);
      T2_s = T2_s ?? Math.Sqrt(Spectrum.ComputeMoment(0, 1) / Spectrum.ComputeMoment(2, 1));
      // Each period field asks Spectrum for its moments again, so one call to ApplyDefaults runs
      // ComputeMoment many times over the same components.
      T3_s = T3_s ?? Math.Sqrt(Spectrum.ComputeMoment(1, 1) / Spectrum.ComputeMoment(3,1));
      Tc_s = Tc_s ?? Math.Sqrt(Spectrum.ComputeMoment(2, 1) / Spectrum.ComputeMoment(4, 1));
      // Peakedness uses the second-order moment of first index divided by m0 squared.
      Qp = Qp ?? 2/Math.Pow(Spectrum.ComputeMoment(0, 1), 2)* Spectrum.ComputeMoment(1,2);

      // Directional scans every component on each read. When it is false, the four directional
      // fields keep whatever they held before, including null, so a non-directional spectrum
      // leaves them unset.
      if (Directional)
      {
        // Peak direction and peak spread come from the same MaxComponent that sets Tp_s, so all
        // three describe one component.
        PeakDir_deg = PeakDir_deg ?? Spectrum.MaxComponent.DirectionFrom_deg;
        // The spread of that single strongest component is copied directly, whereas MeanSpread_deg
        // below averages the spreads of all components, weighted by energy.
        PeakSpread_deg = PeakSpread_deg ?? Spectrum.MaxComponent.Spread_deg;
        // Energy-weighted average spread; components with zero, negative or NaN density add
        // nothing.
        MeanSpread_deg = MeanSpread_deg ?? Spectrum.Components.Sum(c => !(c.SpectralDensity_M2pHz > 0) ? 0 : c.Width_Hz * c.SpectralDensity_M2pHz * c.Spread_deg) / Spectrum.ComputeMoment(0, 1);
        // Mean direction averages unit vectors, so 350° and 10° give 0° rather than 180°; Atan2
        // returns ±180°, hence adding 360 and taking modulo.
        MeanDir_deg = MeanDir_deg ?? (Math.Atan2(Spectrum.Components.Sum(c => !(c.SpectralDensity_M2pHz > 0) ? 0 : c.Width_Hz * c.SpectralDensity_M2pHz * Math.Sin(c.DirectionFrom_deg.Value*Math.PI/180)), Spectrum.Components.Sum(c => !(c.SpectralDensity_M2pHz > 0) ? 0 : c.Width_Hz * c.SpectralDensity_M2pHz * Math.Cos(c.DirectionFrom_deg.Value * Math.PI/180))) *180/Math.PI + 360) % 360;
      }
    }
    #endregion
}
