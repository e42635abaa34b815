namespace DirectionalSpectra
{
    /// <summary>
    /// Texts of the directional spectrum file: a header line of "NAME = number" pairs (group 2
    /// holds the names, group 4 the numbers) and the line that ends the spectrum rows.
    /// </summary>
    internal static class Strings
    {
        public const string HDG_FORMAT_REGEX = @"^\s*((\w+)\s*(=)\s*([-+]?[0-9]*\.?[0-9]+)[\s,;]*)+$";
        public const string HDG_FORMAT_YEAR = "ANO";
        public const string HDG_FORMAT_MONTH = "MES";
        public const string HDG_FORMAT_DAY = "DIA";
        public const string HDG_FORMAT_HOUR = "HORA";
        public const string HDG_FORMAT_LATITUD = "LATITUD";
        public const string HDG_FORMAT_LONGITUD = "LONGITUD";
        public const string SECTION_END = "FIN";
    }
}
