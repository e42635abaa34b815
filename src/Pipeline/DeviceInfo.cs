namespace bp
{
    /// <summary>
    /// Texts of the sentence outputs and the telemetry parser.
    /// </summary>
    internal static class DeviceInfo
    {
        /// <summary>
        /// The empty field.
        /// </summary>
        public static string b() => "";

        /// <summary>
        /// The line terminator after a sentence.
        /// </summary>
        public static string BE() => "\r\n";
    }
}

/// <summary>
/// Resource names of the Pipeline.ResourceStrings properties.
/// </summary>
internal static class DeviceInfo
{
    /// <summary>
    /// Inside namespace bp, the name DeviceInfo resolves to bp.DeviceInfo, so code there needs
    /// global::DeviceInfo to reach this class.
    /// </summary>
    internal static string q() => "ResourceTextOne";
    internal static string R() => "ResourceTextTwo";
    internal static string r() => "ResourceTextThree";
    internal static string S() => "ResourceTextFour";
    internal static string s() => "ResourceTextFive";
    internal static string T() => "ResourceTextSix";
    internal static string t() => "ResourceTextSeven";
    internal static string U() => "ResourceTextEight";
    internal static string u() => "ResourceTextNine";
    internal static string V() => "ResourceTextTen";
    internal static string v() => "ResourceTextEleven";
    /// <summary>
    /// The method letters do not follow the numbers in the texts: A returns the twelfth name and
    /// sits between v and W.
    /// </summary>
    internal static string A() => "ResourceTextTwelve";
    internal static string W() => "ResourceTextThirteen";
    internal static string w() => "ResourceTextFourteen";
    internal static string X() => "ResourceTextFifteen";
    internal static string x() => "ResourceTextSixteen";
    internal static string Y() => "ResourceTextSeventeen";
    internal static string y() => "ResourceTextEighteen";
    internal static string Z() => "ResourceTextNineteen";
    internal static string z() => "ResourceTextTwenty";
    internal static string aA() => "ResourceTextTwentyOne";
    internal static string aa() => "ResourceTextTwentyTwo";
    internal static string aB() => "ResourceTextTwentyThree";
    internal static string ab() => "ResourceTextTwentyFour";
    internal static string aC() => "ResourceTextTwentyFive";
    internal static string ac() => "ResourceTextTwentySix";
    internal static string aD() => "ResourceTextTwentySeven";
    internal static string ad() => "ResourceTextTwentyEight";
    internal static string aE() => "ResourceTextTwentyNine";
    internal static string ae() => "ResourceTextThirty";
    internal static string aF() => "ResourceTextThirtyOne";
    internal static string af() => "ResourceTextThirtyTwo";
    internal static string aG() => "ResourceTextThirtyThree";
    internal static string ag() => "ResourceTextThirtyFour";
    internal static string aH() => "ResourceTextThirtyFive";
    internal static string ah() => "ResourceTextThirtySix";
    internal static string aI() => "ResourceTextThirtySeven";
    internal static string ai() => "ResourceTextThirtyEight";
    internal static string aJ() => "ResourceTextThirtyNine";
}
