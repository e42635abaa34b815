/*
 * Serves 116 fixed strings from one packed byte array, each fetched through its own GetTextN
 * method. The static constructor fills the array and, in a single pass, XORs every byte with its
 * own index and 170, leaving UTF-8 text laid end to end. Each getter names a cache slot, a start
 * offset and a byte count. On the first call, Decode turns that slice into a string and stores it,
 * and later calls return the stored string. The slices are contiguous: each getter's offset is the
 * previous getter's offset plus its count.
 */
using System.Runtime.InteropServices;
using System.Text;

#nullable disable
namespace Resources2
{
  [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
  internal class StringTable
  {
    /// <summary>
    /// Decode only ever sees the restored bytes, because the runtime finishes the static
    /// constructor, including its XOR loop, before any static method of the class runs.
    /// </summary>
    internal static byte[] EncodedData;
    /// <summary>
    /// Holds one slot per getter, indexed 0 to 115; a null slot means not yet decoded, and that
    /// null is what each getter's ?? test checks to choose between the cache and Decode.
    /// </summary>
    internal static string[] DecodedCache;

    /// <summary>
    /// Runs only on a cache miss: index picks the slot, while offset and count give the byte range,
    /// measured in bytes rather than characters. For example, Decode(1, 21, 16) reads bytes 21
    /// through 36.
    /// </summary>
    private static string Decode(int index, int offset, int count)
    {
      // UTF-8 can spend several bytes on one character, so the string may be shorter than count.
      // GetString throws ArgumentOutOfRangeException if offset plus count runs past the array end.
      string @string = Encoding.UTF8.GetString(StringTable.EncodedData, offset, count);
      // Storing before returning lets every later call for this index skip decoding. If two
      // threads miss at once, each decodes and writes, and the later write replaces an equal
      // string.
      StringTable.DecodedCache[index] = @string;
      return @string;
    }

    /// <summary>
    /// Entry 0 starts at byte 0 and spans 21 bytes, so entry 1 must start at 21. After the first
    /// call, this getter returns the same string instance each time.
    /// </summary>
    public static string GetText0() => StringTable.DecodedCache[0] ?? StringTable.Decode(0, 0, 21);

    /// <summary>
    /// The 16 bytes from offset 21 end at 36; the cache slot is 1, matching the number in the
    /// method name, as it does in every getter.
    /// </summary>
    public static string GetText1() => StringTable.DecodedCache[1] ?? StringTable.Decode(1, 21, 16);

    /// <summary>
    /// Count 0 reads no bytes, so entry 3 starts at the same offset, 37.
    /// </summary>
    public static string GetText2() => StringTable.DecodedCache[2] ?? StringTable.Decode(2, 37, 0);

    /// <summary>
    /// The 23 bytes from 37 end at 59, so entry 4 starts at 60.
    /// </summary>
    public static string GetText3() => StringTable.DecodedCache[3] ?? StringTable.Decode(3, 37, 23);

    /// <summary>
    /// 60 + 14 = 74, which is where entry 5 begins.
    /// </summary>
    public static string GetText4() => StringTable.DecodedCache[4] ?? StringTable.Decode(4, 60, 14);

    /// <summary>
    /// Seven bytes, from 74 to 80.
    /// </summary>
    public static string GetText5() => StringTable.DecodedCache[5] ?? StringTable.Decode(5, 74, 7);

    /// <summary>
    /// A one-byte entry: offset 81 plus 1 gives the next offset, 82.
    /// </summary>
    public static string GetText6() => StringTable.DecodedCache[6] ?? StringTable.Decode(6, 81, 1);

    /// <summary>
    /// Entries 7 to 10 are 3 bytes each, starting at 82, 85, 88 and 91.
    /// </summary>
    public static string GetText7() => StringTable.DecodedCache[7] ?? StringTable.Decode(7, 82, 3);

    public static string GetText8() => StringTable.DecodedCache[8] ?? StringTable.Decode(8, 85, 3);

    public static string GetText9() => StringTable.DecodedCache[9] ?? StringTable.Decode(9, 88, 3);

    public static string GetText10() => StringTable.DecodedCache[10] ?? StringTable.Decode(10, 91, 3);

    /// <summary>
    /// Entries 11 to 28 are 4 bytes each, so their offsets rise in steps of 4: 94, 98, 102 and so
    /// on up to 162.
    /// </summary>
    public static string GetText11() => StringTable.DecodedCache[11] ?? StringTable.Decode(11, 94, 4);

    public static string GetText12() => StringTable.DecodedCache[12] ?? StringTable.Decode(12, 98, 4);

    public static string GetText13() => StringTable.DecodedCache[13] ?? StringTable.Decode(13, 102, 4);

    public static string GetText14() => StringTable.DecodedCache[14] ?? StringTable.Decode(14, 106, 4);

    public static string GetText15() => StringTable.DecodedCache[15] ?? StringTable.Decode(15, 110, 4);

    public static string GetText16() => StringTable.DecodedCache[16] ?? StringTable.Decode(16, 114, 4);

    public static string GetText17() => StringTable.DecodedCache[17] ?? StringTable.Decode(17, 118, 4);

    public static string GetText18() => StringTable.DecodedCache[18] ?? StringTable.Decode(18, 122, 4);

    public static string GetText19() => StringTable.DecodedCache[19] ?? StringTable.Decode(19, 126, 4);

    public static string GetText20() => StringTable.DecodedCache[20] ?? StringTable.Decode(20, 130, 4);

    public static string GetText21() => StringTable.DecodedCache[21] ?? StringTable.Decode(21, 134, 4);

    public static string GetText22() => StringTable.DecodedCache[22] ?? StringTable.Decode(22, 138, 4);

    public static string GetText23() => StringTable.DecodedCache[23] ?? StringTable.Decode(23, 142, 4);

    public static string GetText24() => StringTable.DecodedCache[24] ?? StringTable.Decode(24, 146, 4);

    public static string GetText25() => StringTable.DecodedCache[25] ?? StringTable.Decode(25, 150, 4);

    public static string GetText26() => StringTable.DecodedCache[26] ?? StringTable.Decode(26, 154, 4);

    public static string GetText27() => StringTable.DecodedCache[27] ?? StringTable.Decode(27, 158, 4);

    public static string GetText28() => StringTable.DecodedCache[28] ?? StringTable.Decode(28, 162, 4);

    /// <summary>
    /// Entry 29 starts at 166, because entry 28 began at 162 and took 4 bytes.
    /// </summary>
    public static string GetText29() => StringTable.DecodedCache[29] ?? StringTable.Decode(29, 166, 2);

    /// <summary>
    /// Entries 29 to 32 alternate between 2 and 5 bytes, at 166, 168, 173 and 175, ending at byte
    /// 179.
    /// </summary>
    public static string GetText30() => StringTable.DecodedCache[30] ?? StringTable.Decode(30, 168, 5);

    public static string GetText31() => StringTable.DecodedCache[31] ?? StringTable.Decode(31, 173, 2);

    public static string GetText32() => StringTable.DecodedCache[32] ?? StringTable.Decode(32, 175, 5);

    /// <summary>
    /// The 35 bytes from 180 give the next start, 215.
    /// </summary>
    public static string GetText33() => StringTable.DecodedCache[33] ?? StringTable.Decode(33, 180, 35);

    /// <summary>
    /// The 36 bytes from 215 reach 250; entry 35 then takes the 6 bytes from 251 to 256.
    /// </summary>
    public static string GetText34() => StringTable.DecodedCache[34] ?? StringTable.Decode(34, 215, 36);

    public static string GetText35() => StringTable.DecodedCache[35] ?? StringTable.Decode(35, 251, 6);

    /// <summary>
    /// Entries 36 and 37, of 33 and 34 bytes, together cover bytes 257 to 323.
    /// </summary>
    public static string GetText36() => StringTable.DecodedCache[36] ?? StringTable.Decode(36, 257, 33);

    public static string GetText37() => StringTable.DecodedCache[37] ?? StringTable.Decode(37, 290, 34);

    /// <summary>
    /// Entries 38 and 39 are both 20 bytes long, at 324 and 344.
    /// </summary>
    public static string GetText38() => StringTable.DecodedCache[38] ?? StringTable.Decode(38, 324, 20);

    public static string GetText39() => StringTable.DecodedCache[39] ?? StringTable.Decode(39, 344, 20);

    public static string GetText40() => StringTable.DecodedCache[40] ?? StringTable.Decode(40, 364, 19);

    public static string GetText41() => StringTable.DecodedCache[41] ?? StringTable.Decode(41, 383, 26);

    /// <summary>
    /// Entries 42, 43 and 44 are 2 bytes each, at 409, 411 and 413, ending just before 415, where
    /// entry 45 begins.
    /// </summary>
    public static string GetText42() => StringTable.DecodedCache[42] ?? StringTable.Decode(42, 409, 2);

    public static string GetText43() => StringTable.DecodedCache[43] ?? StringTable.Decode(43, 411, 2);

    public static string GetText44() => StringTable.DecodedCache[44] ?? StringTable.Decode(44, 413, 2);

    /// <summary>
    /// Entries 45 and 46 take 34 and 35 bytes, spanning 415 to 483.
    /// </summary>
    public static string GetText45() => StringTable.DecodedCache[45] ?? StringTable.Decode(45, 415, 34);

    public static string GetText46() => StringTable.DecodedCache[46] ?? StringTable.Decode(46, 449, 35);

    public static string GetText47() => StringTable.DecodedCache[47] ?? StringTable.Decode(47, 484, 6);

    /// <summary>
    /// Entries 47 to 50 are short, at 6, 9, 7 and 7 bytes, covering 484 to 512.
    /// </summary>
    public static string GetText48() => StringTable.DecodedCache[48] ?? StringTable.Decode(48, 490, 9);

    public static string GetText49() => StringTable.DecodedCache[49] ?? StringTable.Decode(49, 499, 7);

    public static string GetText50() => StringTable.DecodedCache[50] ?? StringTable.Decode(50, 506, 7);

    public static string GetText51() => StringTable.DecodedCache[51] ?? StringTable.Decode(51, 513, 39);

    /// <summary>
    /// Offset 552 equals 513 + 39 from entry 51; this 50-byte slice ends at 601.
    /// </summary>
    public static string GetText52() => StringTable.DecodedCache[52] ?? StringTable.Decode(52, 552, 50);

    public static string GetText53() => StringTable.DecodedCache[53] ?? StringTable.Decode(53, 602, 19);

    /// <summary>
    /// The 36 bytes from 621 end at 656, and entry 55 follows at 657.
    /// </summary>
    public static string GetText54() => StringTable.DecodedCache[54] ?? StringTable.Decode(54, 621, 36);

    public static string GetText55() => StringTable.DecodedCache[55] ?? StringTable.Decode(55, 657, 23);

    /// <summary>
    /// Entries 56 and 57 are 15 bytes each, at 680 and 695.
    /// </summary>
    public static string GetText56() => StringTable.DecodedCache[56] ?? StringTable.Decode(56, 680, 15);

    public static string GetText57() => StringTable.DecodedCache[57] ?? StringTable.Decode(57, 695, 15);

    public static string GetText58() => StringTable.DecodedCache[58] ?? StringTable.Decode(58, 710, 12);

    public static string GetText59() => StringTable.DecodedCache[59] ?? StringTable.Decode(59, 722, 19);

    public static string GetText60() => StringTable.DecodedCache[60] ?? StringTable.Decode(60, 741, 16);

    public static string GetText61() => StringTable.DecodedCache[61] ?? StringTable.Decode(61, 757, 18);

    /// <summary>
    /// Entry 62 occupies the 2 bytes at 775 and 776.
    /// </summary>
    public static string GetText62() => StringTable.DecodedCache[62] ?? StringTable.Decode(62, 775, 2);

    /// <summary>
    /// Entries 63 and 64 are single bytes at 777 and 778, and a one-byte UTF-8 slice yields at most
    /// one character.
    /// </summary>
    public static string GetText63() => StringTable.DecodedCache[63] ?? StringTable.Decode(63, 777, 1);

    public static string GetText64() => StringTable.DecodedCache[64] ?? StringTable.Decode(64, 778, 1);

    /// <summary>
    /// A long slice: 71 bytes, from 779 to 849.
    /// </summary>
    public static string GetText65() => StringTable.DecodedCache[65] ?? StringTable.Decode(65, 779, 71);

    /// <summary>
    /// Entries 66 and 67 take 36 and 50 bytes, covering 850 to 935.
    /// </summary>
    public static string GetText66() => StringTable.DecodedCache[66] ?? StringTable.Decode(66, 850, 36);

    public static string GetText67() => StringTable.DecodedCache[67] ?? StringTable.Decode(67, 886, 50);

    /// <summary>
    /// Each single-byte entry, such as 68, 72, 76, 85, 88 and 91, advances the next offset by one.
    /// </summary>
    public static string GetText68() => StringTable.DecodedCache[68] ?? StringTable.Decode(68, 936, 1);

    public static string GetText69() => StringTable.DecodedCache[69] ?? StringTable.Decode(69, 937, 24);

    public static string GetText70() => StringTable.DecodedCache[70] ?? StringTable.Decode(70, 961, 20);

    public static string GetText71() => StringTable.DecodedCache[71] ?? StringTable.Decode(71, 981, 9);

    public static string GetText72() => StringTable.DecodedCache[72] ?? StringTable.Decode(72, 990, 1);

    /// <summary>
    /// Entries 73 to 75 take 29, 26 and 26 bytes: 991 + 29 = 1020, 1020 + 26 = 1046, and 1046 + 26
    /// = 1072.
    /// </summary>
    public static string GetText73() => StringTable.DecodedCache[73] ?? StringTable.Decode(73, 991, 29);

    public static string GetText74() => StringTable.DecodedCache[74] ?? StringTable.Decode(74, 1020, 26);

    public static string GetText75() => StringTable.DecodedCache[75] ?? StringTable.Decode(75, 1046, 26);

    public static string GetText76() => StringTable.DecodedCache[76] ?? StringTable.Decode(76, 1072, 1);

    public static string GetText77() => StringTable.DecodedCache[77] ?? StringTable.Decode(77, 1073, 20);

    public static string GetText78() => StringTable.DecodedCache[78] ?? StringTable.Decode(78, 1093, 16);

    public static string GetText79() => StringTable.DecodedCache[79] ?? StringTable.Decode(79, 1109, 4);

    /// <summary>
    /// The 29 bytes from 1113 end at 1141.
    /// </summary>
    public static string GetText80() => StringTable.DecodedCache[80] ?? StringTable.Decode(80, 1113, 29);

    public static string GetText81() => StringTable.DecodedCache[81] ?? StringTable.Decode(81, 1142, 2);

    public static string GetText82() => StringTable.DecodedCache[82] ?? StringTable.Decode(82, 1144, 26);

    public static string GetText83() => StringTable.DecodedCache[83] ?? StringTable.Decode(83, 1170, 16);

    public static string GetText84() => StringTable.DecodedCache[84] ?? StringTable.Decode(84, 1186, 23);

    public static string GetText85() => StringTable.DecodedCache[85] ?? StringTable.Decode(85, 1209, 1);

    public static string GetText86() => StringTable.DecodedCache[86] ?? StringTable.Decode(86, 1210, 23);

    /// <summary>
    /// Twelve bytes from 1233, followed by a single byte at 1245.
    /// </summary>
    public static string GetText87() => StringTable.DecodedCache[87] ?? StringTable.Decode(87, 1233, 12);

    public static string GetText88() => StringTable.DecodedCache[88] ?? StringTable.Decode(88, 1245, 1);

    public static string GetText89() => StringTable.DecodedCache[89] ?? StringTable.Decode(89, 1246, 23);

    public static string GetText90() => StringTable.DecodedCache[90] ?? StringTable.Decode(90, 1269, 15);

    public static string GetText91() => StringTable.DecodedCache[91] ?? StringTable.Decode(91, 1284, 1);

    public static string GetText92() => StringTable.DecodedCache[92] ?? StringTable.Decode(92, 1285, 34);

    /// <summary>
    /// The 62 bytes from 1319 end at 1380, so entry 94 starts at 1381.
    /// </summary>
    public static string GetText93() => StringTable.DecodedCache[93] ?? StringTable.Decode(93, 1319, 62);

    public static string GetText94() => StringTable.DecodedCache[94] ?? StringTable.Decode(94, 1381, 8);

    /// <summary>
    /// Entries 95 to 102 are between 20 and 35 bytes long and run from 1389 to 1606.
    /// </summary>
    public static string GetText95() => StringTable.DecodedCache[95] ?? StringTable.Decode(95, 1389, 26);

    public static string GetText96() => StringTable.DecodedCache[96] ?? StringTable.Decode(96, 1415, 20);

    public static string GetText97() => StringTable.DecodedCache[97] ?? StringTable.Decode(97, 1435, 35);

    public static string GetText98() => StringTable.DecodedCache[98] ?? StringTable.Decode(98, 1470, 27);

    public static string GetText99() => StringTable.DecodedCache[99] ?? StringTable.Decode(99, 1497, 20);

    public static string GetText100() => StringTable.DecodedCache[100] ?? StringTable.Decode(100, 1517, 35);

    public static string GetText101() => StringTable.DecodedCache[101] ?? StringTable.Decode(101, 1552, 27);

    public static string GetText102() => StringTable.DecodedCache[102] ?? StringTable.Decode(102, 1579, 28);

    /// <summary>
    /// A 4-byte entry at 1607 sits between longer ones.
    /// </summary>
    public static string GetText103() => StringTable.DecodedCache[103] ?? StringTable.Decode(103, 1607, 4);

    public static string GetText104() => StringTable.DecodedCache[104] ?? StringTable.Decode(104, 1611, 34);

    public static string GetText105() => StringTable.DecodedCache[105] ?? StringTable.Decode(105, 1645, 18);

    public static string GetText106() => StringTable.DecodedCache[106] ?? StringTable.Decode(106, 1663, 25);

    public static string GetText107() => StringTable.DecodedCache[107] ?? StringTable.Decode(107, 1688, 29);

    /// <summary>
    /// 71 bytes from 1717; 1717 + 71 = 1788, which is where entry 109 begins.
    /// </summary>
    public static string GetText108() => StringTable.DecodedCache[108] ?? StringTable.Decode(108, 1717, 71);

    public static string GetText109() => StringTable.DecodedCache[109] ?? StringTable.Decode(109, 1788, 30);

    public static string GetText110() => StringTable.DecodedCache[110] ?? StringTable.Decode(110, 1818, 34);

    /// <summary>
    /// Entries 111 to 114 take 29, 31, 25 and 32 bytes, running from 1852 to 1968.
    /// </summary>
    public static string GetText111() => StringTable.DecodedCache[111] ?? StringTable.Decode(111, 1852, 29);

    public static string GetText112() => StringTable.DecodedCache[112] ?? StringTable.Decode(112, 1881, 31);

    public static string GetText113() => StringTable.DecodedCache[113] ?? StringTable.Decode(113, 1912, 25);

    public static string GetText114() => StringTable.DecodedCache[114] ?? StringTable.Decode(114, 1937, 32);

    /// <summary>
    /// The last entry: its 16 bytes from 1969 end at 1984, the highest byte any getter reads.
    /// </summary>
    public static string GetText115() => StringTable.DecodedCache[115] ?? StringTable.Decode(115, 1969, 16);

    /// <summary>
    /// Runs once, before any getter. Because XOR undoes itself, running the loop a second time
    /// would return the array to its stored form.
    /// </summary>
    static StringTable()
    {
      // The size 116 matches the getters GetText0 to GetText115; an index outside it would throw
      // IndexOutOfRangeException.
      StringTable.DecodedCache = new string[116];
      // The stored bytes only become usable text after the loop below, because each byte's key
      // depends on its position in the array.
      StringTable.EncodedData = new byte[]
      {
        227, 200, 199, 199, 142, 234, 192, 200, 207, 198, 206, 213, 213, 135, 224, 196, 206, 218, 152, 232,
        253, 156, 156, 207, 211, 221, 215, 212, 150, 209, 213, 220, 230, 254, 250, 236, 253, 172, 172, 254,
        246, 226, 244, 232, 233, 233, 229, 247, 243, 239, 225, 185, 248, 254, 245, 241, 231, 225, 245, 226,
        181, 183, 226, 244, 134, 130, 140, 201, 152, 142, 128, 152, 135, 144, 164, 132, 128, 134, 145, 137,
        142, 164, 187, 182, 176, 175, 174, 179, 179, 166, 168, 191, 163, 187, 183, 186, 135, 250, 139, 134,
        131, 253, 143, 130, 143, 240, 131, 142, 139, 243, 135, 138, 151, 238, 155, 150, 147, 233, 159, 146,
        159, 228, 147, 158, 155, 239, 151, 154, 103, 18, 100, 121, 122, 30, 96, 125, 118, 17, 108, 113,
        114, 20, 104, 117, 110, 15, 116, 105, 106, 10, 112, 109, 102, 5, 124, 97, 98, 0, 120, 101,
        94, 51, 68, 89, 90, 54, 105, 99, 103, 109, 45, 70, 68, 125, 108, 127, 114, 54, 91, 87,
        82, 126, 111, 105, 86, 114, 100, 112, 68, 114, 119, 112, 3, 29, 13, 13, 47, 9, 24, 8,
        16, 48, 5, 15, 21, 8, 22, 43, 27, 22, 29, 41, 31, 13, 8, 49, 19, 0, 4, 53,
        23, 3, 21, 39, 47, 40, 45, 32, 56, 42, 40, 15, 39, 37, 47, 51, 35, 20, 33, 43,
        41, 52, 42, 23, 63, 50, 57, 13, 51, 33, 36, 31, 57, 19, 53, 33, 203, 229, 199, 237,
        207, 219, 205, 255, 199, 192, 197, 200, 208, 194, 192, 228, 220, 207, 221, 203, 237, 218, 210, 206,
        221, 193, 254, 208, 219, 210, 228, 212, 248, 255, 198, 230, 202, 238, 248, 236, 208, 230, 227, 228,
        239, 241, 225, 225, 216, 254, 254, 246, 236, 250, 207, 248, 252, 224, 255, 227, 216, 246, 249, 240,
        186, 138, 154, 157, 189, 138, 130, 158, 141, 145, 161, 130, 146, 142, 146, 140, 142, 130, 171, 140,
        152, 153, 149, 133, 174, 216, 163, 179, 178, 190, 172, 207, 150, 184, 226, 225, 146, 171, 231, 228,
        158, 176, 234, 237, 137, 183, 161, 171, 191, 191, 248, 170, 187, 173, 181, 188, 190, 243, 160, 190,
        164, 163, 244, 144, 88, 89, 71, 91, 14, 64, 92, 72, 76, 74, 78, 70, 6, 84, 65, 87,
        83, 90, 84, 25, 78, 80, 78, 73, 18, 9, 16, 60, 60, 120, 127, 103, 111, 104, 109, 96,
        120, 106, 104, 45, 112, 102, 115, 113, 105, 105, 119, 96, 58, 125, 106, 118, 115, 63, 79, 95,
        86, 51, 125, 126, 114, 114, 121, 47, 74, 56, 13, 7, 10, 6, 2, 10, 66, 72, 51, 35,
        34, 46, 60, 69, 8, 30, 9, 12, 27, 12, 8, 93, 6, 28, 80, 34, 52, 51, 84, 24,
        37, 47, 45, 36, 17, 16, 117, 123, 114, 113, 1, 21, 109, 20, 6, 1, 19, 3, 85, 52,
        63, 39, 15, 52, 40, 54, 126, 37, 63, 58, 61, 59, 205, 226, 203, 198, 192, 143, 233, 193,
        199, 206, 197, 207, 210, 212, 132, 230, 233, 237, 152, 241, 219, 199, 156, 233, 219, 222, 213, 194,
        194, 214, 217, 197, 170, 207, 237, 234, 225, 235, 233, 255, 214, 235, 229, 161, 228, 238, 234, 228,
        232, 226, 184, 242, 251, 230, 188, 254, 243, 253, 254, 254, 226, 183, 252, 244, 156, 142, 200, 136,
        128, 207, 131, 137, 134, 195, 142, 148, 139, 133, 129, 151, 218, 148, 158, 217, 154, 150, 155, 148,
        134, 128, 174, 217, 173, 199, 217, 204, 139, 230, 142, 168, 227, 169, 145, 182, 240, 190, 233, 235,
        226, 142, 167, 170, 180, 251, 157, 181, 187, 178, 185, 179, 166, 160, 240, 133, 133, 231, 237, 245,
        126, 66, 69, 76, 93, 91, 77, 64, 82, 3, 100, 68, 69, 72, 64, 64, 72, 19, 108, 106,
        55, 23, 18, 19, 28, 29, 25, 106, 54, 54, 105, 27, 36, 37, 38, 32, 38, 33, 34, 36,
        33, 35, 115, 106, 111, 119, 116, 96, 126, 59, 122, 96, 106, 122, 111, 62, 50, 103, 121, 124,
        115, 120, 97, 97, 74, 9, 17, 29, 11, 28, 79, 77, 6, 2, 20, 0, 70, 5, 29, 17,
        31, 8, 91, 89, 29, 23, 25, 30, 25, 0, 5, 28, 86, 17, 21, 28, 38, 62, 58, 44,
        61, 108, 108, 59, 35, 47, 41, 37, 102, 42, 33, 54, 41, 58, 63, 60, 45, 124, 124, 52,
        60, 37, 49, 61, 63, 51, 116, 56, 207, 216, 219, 200, 201, 202, 223, 245, 144, 135, 138, 253,
        130, 143, 255, 196, 151, 193, 249, 148, 228, 226, 199, 140, 158, 129, 205, 152, 158, 236, 213, 152,
        240, 202, 165, 211, 211, 244, 191, 161, 255, 170, 168, 173, 174, 220, 218, 169, 198, 177, 197, 179,
        183, 182, 183, 181, 206, 185, 184, 202, 166, 186, 173, 244, 199, 141, 169, 196, 168, 178, 151, 223,
        159, 202, 201, 222, 189, 187, 150, 185, 148, 166, 177, 154, 145, 145, 220, 184, 158, 150, 157, 148,
        152, 131, 135, 213, 158, 152, 249, 241, 238, 155, 165, 160, 167, 176, 180, 160, 171, 183, 228, 129,
        191, 184, 183, 189, 187, 173, 136, 142, 202, 251, 140, 181, 173, 227, 169, 248, 118, 79, 83, 27,
        83, 2, 112, 73, 89, 17, 93, 117, 122, 67, 95, 23, 71, 1, 100, 93, 69, 13, 65, 7,
        110, 87, 75, 3, 75, 108, 104, 30, 39, 86, 84, 109, 117, 59, 113, 36, 109, 70, 114, 115,
        105, 117, 36, 118, 127, 111, 108, 112, 112, 120, 60, 104, 98, 51, 99, 126, 99, 101, 119, 112,
        74, 16, 88, 20, 78, 71, 23, 92, 31, 74, 90, 65, 29, 85, 25, 69, 71, 91, 3, 74,
        3, 62, 40, 86, 33, 49, 52, 38, 34, 74, 121, 48, 56, 57, 39, 59, 110, 56, 62, 36,
        54, 42, 46, 38, 102, 51, 43, 101, 41, 62, 42, 48, 63, 51, 124, 45, 61, 33, 36, 113,
        19, 37, 38, 58, 216, 139, 203, 197, 193, 220, 197, 195, 197, 131, 211, 196, 212, 206, 197, 201,
        154, 203, 215, 203, 202, 159, 239, 200, 209, 208, 213, 194, 197, 209, 193, 217, 230, 242, 168, 234,
        225, 225, 226, 232, 225, 247, 229, 229, 166, 243, 235, 165, 160, 222, 234, 235, 241, 237, 188, 254,
        253, 253, 254, 244, 245, 227, 253, 251, 141, 203, 156, 134, 206, 193, 204, 186, 139, 143, 140, 193,
        148, 130, 144, 151, 131, 219, 145, 151, 222, 223, 143, 211, 210, 182, 130, 131, 153, 133, 212, 130,
        184, 162, 188, 160, 160, 168, 236, 185, 173, 227, 148, 130, 150, 231, 183, 170, 185, 176, 189, 173,
        228, 255, 242, 239, 155, 176, 191, 191, 246, 146, 184, 176, 71, 78, 70, 93, 93, 15, 110, 68,
        76, 66, 82, 88, 6, 110, 74, 85, 79, 79, 27, 25, 92, 70, 72, 88, 65, 19, 66, 84,
        85, 82, 93, 67, 111, 111, 108, 109, 33, 66, 65, 34, 123, 122, 121, 120, 38, 79, 76, 63,
        119, 118, 34, 106, 109, 49, 122, 123, 116, 51, 105, 104, 111, 110, 57, 88, 39, 70, 12, 13,
        78, 39, 36, 87, 15, 14, 90, 18, 21, 73, 2, 3, 28, 51, 48, 67, 19, 18, 70, 14,
        1, 93, 22, 23, 16, 91, 13, 12, 51, 50, 101, 4, 3, 98, 40, 41, 22, 11, 8, 123,
        43, 42, 126, 54, 41, 33, 34, 105, 110, 12, 40, 47, 55, 50, 61, 113, 4, 50, 53, 49,
        207, 217, 136, 129, 135, 251, 196, 200, 130, 234, 143, 238, 134, 200, 212, 192, 200, 218, 204, 208,
        209, 209, 156, 213, 211, 192, 144, 211, 211, 210, 218, 149, 235, 233, 231, 251, 250, 234, 232, 206,
        237, 237, 238, 228, 229, 243, 237, 234, 244, 187, 236, 240, 243, 250, 248, 189, 253, 230, 228, 177,
        244, 242, 247, 244, 159, 152, 141, 201, 128, 128, 204, 137, 131, 151, 129, 193, 145, 134, 151, 197,
        136, 158, 155, 156, 151, 137, 153, 153, 210, 154, 158, 209, 130, 159, 145, 213, 166, 170, 187, 189,
        238, 239, 191, 168, 161, 172, 174, 165, 181, 130, 182, 183, 181, 169, 248, 171, 187, 190, 184, 180,
        188, 180, 240, 183, 164, 184, 185, 245, 89, 95, 90, 76, 79, 66, 12, 98, 82, 70, 78, 68,
        66, 7, 113, 97, 106, 27, 84, 80, 77, 75, 89, 83, 87, 65, 16, 116, 68, 69, 91, 71,
        42, 100, 120, 108, 96, 102, 98, 106, 34, 86, 68, 81, 38, 107, 109, 118, 110, 126, 118, 124,
        108, 63, 115, 115, 50, 99, 127, 99, 98, 55, 81, 103, 24, 4, 26, 73, 13, 3, 3, 30,
        11, 13, 7, 65, 51, 35, 52, 69, 22, 18, 11, 13, 27, 17, 25, 15, 82, 60, 0, 20,
        24, 18, 16, 85, 30, 8, 24, 105, 34, 38, 63, 57, 39, 45, 37, 51, 102, 2, 54, 55,
        53, 41, 120, 54, 46, 58, 50, 52, 60, 52, 112, 5, 21, 7, 116, 57, 195, 216, 220, 204,
        192, 202, 222, 141, 205, 205, 128, 209, 201, 213, 208, 133, 255, 201, 202, 214, 204, 159, 223, 209,
        221, 192, 217, 223, 209, 151, 224, 246, 218, 171, 228, 224, 253, 251, 233, 227, 231, 241, 160, 194,
        234, 232, 247, 236, 244, 252, 184, 205, 221, 207, 188, 254, 253, 253, 254, 244, 245, 227, 253, 250,
        132, 203, 142, 155, 129, 130, 204, 205, 150, 140, 192, 164, 148, 149, 139, 151, 218, 152, 148, 150,
        141, 150, 146, 154, 210, 167, 179, 161, 214, 148, 155, 155, 164, 174, 171, 189, 167, 160, 162, 237,
        164, 177, 175, 172, 230, 147, 135, 149, 250, 184, 183, 183, 176, 186, 191, 169, 187, 188, 190, 241,
        162, 184, 244, 245, 93, 74, 91, 9, 77, 67, 67, 94, 71, 71, 27, 1, 84, 66, 71, 74,
        84, 85, 93, 90, 74, 86, 82, 90, 123, 93, 67, 68, 80, 81, 93, 86, 99, 110, 102, 125,
        46, 124, 117, 126, 118, 102, 109, 33, 116, 98, 119, 106, 111, 105, 123, 124, 109, 18, 22, 84,
        116, 51, 105, 126, 99, 55, 117, 103, 15, 75, 29, 26, 7, 1, 11, 77, 3, 67, 45, 14,
        30, 6, 68, 43, 42, 20, 10, 13, 94, 11, 20, 24, 28, 83, 4, 25, 19, 5, 17, 85,
        35, 56, 104, 57, 60, 32, 46, 44, 32, 47, 57, 97, 39, 103, 42, 32, 46, 44, 55, 43,
        53, 127, 57, 47, 32, 60, 34, 127, 4, 50, 62, 48, 201, 223, 193, 199, 201, 143, 248, 238,
        242, 131, 195, 206, 200, 201, 193, 198, 206, 210, 215, 215, 158, 217, 206, 210, 223, 147, 138, 145,
        251, 214, 204, 220, 231, 254, 229, 169, 237, 224, 226, 227, 231, 224, 244, 232, 233, 233, 164, 230,
        245, 238, 246, 237, 190, 237, 249, 252, 241, 251, 245, 245, 215, 244, 247, 240, 154, 159, 141, 141,
        206, 187, 175, 189, 194, 128, 143, 143, 136, 130, 135, 145, 147, 148, 150, 217, 152, 141, 147, 144,
        210, 182, 130, 131, 153, 133, 212, 148, 169, 168, 173, 185, 186, 166, 162, 170, 226, 151, 131, 145,
        230, 164, 171, 171, 180, 190, 187, 173, 183, 176, 178, 253, 157, 163, 181, 191, 179, 179, 244, 129,
        105, 123, 8, 74, 65, 65, 66, 72, 65, 87, 73, 78, 72, 7, 80, 74, 26, 126, 74, 75,
        81, 77, 28, 82, 66, 86, 94, 88, 88, 80, 20, 97, 73, 91, 40, 106, 97, 97, 98, 104,
        97, 119, 105, 110, 104, 39, 112, 106, 58, 32, 56, 110, 119, 115, 112, 61, 96, 118, 100, 99,
        111, 55, 125, 123, 74
      };
      // Each byte is XORed with its index and with 170, and only the low 8 bits survive the cast,
      // so index 300 contributes 300 mod 256 = 44. Because the key depends on position, inserting
      // or removing a byte shifts the key of every later byte as well as every later offset.
      for (int index = 0; index < StringTable.EncodedData.Length; ++index)
        StringTable.EncodedData[index] = (byte) (StringTable.EncodedData[index] ^ index ^ 170);
    }
  }
}
