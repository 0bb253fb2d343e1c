/*
 * Holds one fixed buffer of UTF-8 text and serves 138 strings out of it through numbered getters
 * that decode on first use and then cache. The static constructor transforms the whole buffer in
 * place exactly once, and the runtime runs it before any getter. Each getter N reads slot N of
 * CachedStrings. When that slot is null, it calls Decode with its own offset and byte count, and
 * Decode decodes the slice, stores the result in slot N and returns it. The slices sit end to end:
 * every offset equals the previous offset plus the previous count, and the last slice ends at byte
 * 2433, the buffer's length.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace Text;
/// <summary>
/// The class declares only static members, so these layout and charset settings change nothing the
/// shown code does.
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
internal class StringTable
{
	/// <summary>
	/// Despite the name, once the static constructor returns, this holds the transformed bytes that
	/// Decode reads. The transform happens in place, so no second copy exists. Any later write here
	/// changes what not-yet-cached getters return, but not strings already in CachedStrings.
	/// </summary>
	internal static byte[] EncodedBytes;

	/// <summary>
	/// There is one slot per getter (indices 0 to 137), and the index equals the getter's number. A
	/// null slot means the string has not been decoded yet. Nothing in the shown code clears a slot
	/// once it is filled.
	/// </summary>
	internal static string[] CachedStrings;

	/// <summary>
	/// The offset and count are byte positions in EncodedBytes, not character positions.
	/// Encoding.UTF8.GetString throws ArgumentOutOfRangeException when offset plus count runs past
	/// the buffer, and it replaces malformed sequences with U+FFFD instead of failing.
	/// </summary>
	private static string Decode(int index, int offset, int count)
	{
		// Because count is in bytes, the resulting string can be shorter than count: two bytes
		// that form one multi-byte UTF-8 sequence yield a single char.
		string value = Encoding.UTF8.GetString(StringTable.EncodedBytes, offset, count);
		// Storing before returning is what makes the getter's null check succeed next time, so
		// each slice is normally decoded only once and later calls get the same string instance.
		StringTable.CachedStrings[index] = value;
		return value;
	}

	public static string GetString0()
	{
		// The right side of ?? runs only while slot 0 is null. This first slice covers bytes 0
		// through 10.
		return StringTable.CachedStrings[0] ?? StringTable.Decode(0, 0, 11);
	}

	public static string GetString1()
	{
		return StringTable.CachedStrings[1] ?? StringTable.Decode(1, 11, 7);
	}

	public static string GetString2()
	{
		return StringTable.CachedStrings[2] ?? StringTable.Decode(2, 18, 8);
	}

	public static string GetString3()
	{
		return StringTable.CachedStrings[3] ?? StringTable.Decode(3, 26, 1);
	}

	public static string GetString4()
	{
		return StringTable.CachedStrings[4] ?? StringTable.Decode(4, 27, 1);
	}

	public static string GetString5()
	{
		return StringTable.CachedStrings[5] ?? StringTable.Decode(5, 28, 2);
	}

	public static string GetString6()
	{
		return StringTable.CachedStrings[6] ?? StringTable.Decode(6, 30, 2);
	}

	public static string GetString7()
	{
		return StringTable.CachedStrings[7] ?? StringTable.Decode(7, 32, 8);
	}

	public static string GetString8()
	{
		return StringTable.CachedStrings[8] ?? StringTable.Decode(8, 40, 1);
	}

	public static string GetString9()
	{
		return StringTable.CachedStrings[9] ?? StringTable.Decode(9, 41, 20);
	}

	public static string GetString10()
	{
		// At 151 bytes, this is the longest slice in the table, spanning bytes 61 through 211.
		return StringTable.CachedStrings[10] ?? StringTable.Decode(10, 61, 151);
	}

	public static string GetString11()
	{
		return StringTable.CachedStrings[11] ?? StringTable.Decode(11, 212, 11);
	}

	public static string GetString12()
	{
		return StringTable.CachedStrings[12] ?? StringTable.Decode(12, 223, 40);
	}

	public static string GetString13()
	{
		return StringTable.CachedStrings[13] ?? StringTable.Decode(13, 263, 15);
	}

	public static string GetString14()
	{
		return StringTable.CachedStrings[14] ?? StringTable.Decode(14, 278, 3);
	}

	public static string GetString15()
	{
		return StringTable.CachedStrings[15] ?? StringTable.Decode(15, 281, 7);
	}

	public static string GetString16()
	{
		return StringTable.CachedStrings[16] ?? StringTable.Decode(16, 288, 11);
	}

	public static string GetString17()
	{
		// Covers 48 bytes, 299 through 346; the next getter starts at 347.
		return StringTable.CachedStrings[17] ?? StringTable.Decode(17, 299, 48);
	}

	public static string GetString18()
	{
		return StringTable.CachedStrings[18] ?? StringTable.Decode(18, 347, 2);
	}

	public static string GetString19()
	{
		return StringTable.CachedStrings[19] ?? StringTable.Decode(19, 349, 6);
	}

	public static string GetString20()
	{
		return StringTable.CachedStrings[20] ?? StringTable.Decode(20, 355, 1);
	}

	public static string GetString21()
	{
		return StringTable.CachedStrings[21] ?? StringTable.Decode(21, 356, 2);
	}

	public static string GetString22()
	{
		return StringTable.CachedStrings[22] ?? StringTable.Decode(22, 358, 1);
	}

	public static string GetString23()
	{
		return StringTable.CachedStrings[23] ?? StringTable.Decode(23, 359, 24);
	}

	public static string GetString24()
	{
		return StringTable.CachedStrings[24] ?? StringTable.Decode(24, 383, 34);
	}

	public static string GetString25()
	{
		return StringTable.CachedStrings[25] ?? StringTable.Decode(25, 417, 40);
	}

	public static string GetString26()
	{
		return StringTable.CachedStrings[26] ?? StringTable.Decode(26, 457, 7);
	}

	public static string GetString27()
	{
		return StringTable.CachedStrings[27] ?? StringTable.Decode(27, 464, 33);
	}

	public static string GetString28()
	{
		return StringTable.CachedStrings[28] ?? StringTable.Decode(28, 497, 38);
	}

	public static string GetString29()
	{
		return StringTable.CachedStrings[29] ?? StringTable.Decode(29, 535, 10);
	}

	public static string GetString30()
	{
		return StringTable.CachedStrings[30] ?? StringTable.Decode(30, 545, 8);
	}

	public static string GetString31()
	{
		return StringTable.CachedStrings[31] ?? StringTable.Decode(31, 553, 4);
	}

	public static string GetString32()
	{
		return StringTable.CachedStrings[32] ?? StringTable.Decode(32, 557, 14);
	}

	public static string GetString33()
	{
		return StringTable.CachedStrings[33] ?? StringTable.Decode(33, 571, 9);
	}

	public static string GetString34()
	{
		return StringTable.CachedStrings[34] ?? StringTable.Decode(34, 580, 6);
	}

	public static string GetString35()
	{
		return StringTable.CachedStrings[35] ?? StringTable.Decode(35, 586, 12);
	}

	public static string GetString36()
	{
		return StringTable.CachedStrings[36] ?? StringTable.Decode(36, 598, 26);
	}

	public static string GetString37()
	{
		return StringTable.CachedStrings[37] ?? StringTable.Decode(37, 624, 5);
	}

	public static string GetString38()
	{
		return StringTable.CachedStrings[38] ?? StringTable.Decode(38, 629, 13);
	}

	public static string GetString39()
	{
		return StringTable.CachedStrings[39] ?? StringTable.Decode(39, 642, 3);
	}

	public static string GetString40()
	{
		return StringTable.CachedStrings[40] ?? StringTable.Decode(40, 645, 41);
	}

	public static string GetString41()
	{
		return StringTable.CachedStrings[41] ?? StringTable.Decode(41, 686, 3);
	}

	public static string GetString42()
	{
		return StringTable.CachedStrings[42] ?? StringTable.Decode(42, 689, 32);
	}

	public static string GetString43()
	{
		return StringTable.CachedStrings[43] ?? StringTable.Decode(43, 721, 2);
	}

	public static string GetString44()
	{
		return StringTable.CachedStrings[44] ?? StringTable.Decode(44, 723, 3);
	}

	public static string GetString45()
	{
		return StringTable.CachedStrings[45] ?? StringTable.Decode(45, 726, 22);
	}

	public static string GetString46()
	{
		return StringTable.CachedStrings[46] ?? StringTable.Decode(46, 748, 9);
	}

	public static string GetString47()
	{
		return StringTable.CachedStrings[47] ?? StringTable.Decode(47, 757, 3);
	}

	public static string GetString48()
	{
		return StringTable.CachedStrings[48] ?? StringTable.Decode(48, 760, 1);
	}

	public static string GetString49()
	{
		return StringTable.CachedStrings[49] ?? StringTable.Decode(49, 761, 9);
	}

	public static string GetString50()
	{
		// Spans 85 bytes, 770 through 854, which is one of the larger slices.
		return StringTable.CachedStrings[50] ?? StringTable.Decode(50, 770, 85);
	}

	public static string GetString51()
	{
		return StringTable.CachedStrings[51] ?? StringTable.Decode(51, 855, 2);
	}

	public static string GetString52()
	{
		return StringTable.CachedStrings[52] ?? StringTable.Decode(52, 857, 5);
	}

	public static string GetString53()
	{
		return StringTable.CachedStrings[53] ?? StringTable.Decode(53, 862, 5);
	}

	public static string GetString54()
	{
		return StringTable.CachedStrings[54] ?? StringTable.Decode(54, 867, 2);
	}

	public static string GetString55()
	{
		return StringTable.CachedStrings[55] ?? StringTable.Decode(55, 869, 3);
	}

	public static string GetString56()
	{
		// Spans 82 bytes, 872 through 953.
		return StringTable.CachedStrings[56] ?? StringTable.Decode(56, 872, 82);
	}

	public static string GetString57()
	{
		return StringTable.CachedStrings[57] ?? StringTable.Decode(57, 954, 4);
	}

	public static string GetString58()
	{
		// Spans 81 bytes, 958 through 1038.
		return StringTable.CachedStrings[58] ?? StringTable.Decode(58, 958, 81);
	}

	public static string GetString59()
	{
		return StringTable.CachedStrings[59] ?? StringTable.Decode(59, 1039, 2);
	}

	public static string GetString60()
	{
		return StringTable.CachedStrings[60] ?? StringTable.Decode(60, 1041, 34);
	}

	public static string GetString61()
	{
		return StringTable.CachedStrings[61] ?? StringTable.Decode(61, 1075, 8);
	}

	public static string GetString62()
	{
		return StringTable.CachedStrings[62] ?? StringTable.Decode(62, 1083, 19);
	}

	public static string GetString63()
	{
		return StringTable.CachedStrings[63] ?? StringTable.Decode(63, 1102, 12);
	}

	public static string GetString64()
	{
		// Spans 94 bytes, 1114 through 1207, the second longest after slot 10.
		return StringTable.CachedStrings[64] ?? StringTable.Decode(64, 1114, 94);
	}

	public static string GetString65()
	{
		return StringTable.CachedStrings[65] ?? StringTable.Decode(65, 1208, 10);
	}

	public static string GetString66()
	{
		return StringTable.CachedStrings[66] ?? StringTable.Decode(66, 1218, 22);
	}

	public static string GetString67()
	{
		return StringTable.CachedStrings[67] ?? StringTable.Decode(67, 1240, 19);
	}

	public static string GetString68()
	{
		return StringTable.CachedStrings[68] ?? StringTable.Decode(68, 1259, 15);
	}

	public static string GetString69()
	{
		return StringTable.CachedStrings[69] ?? StringTable.Decode(69, 1274, 10);
	}

	public static string GetString70()
	{
		return StringTable.CachedStrings[70] ?? StringTable.Decode(70, 1284, 9);
	}

	public static string GetString71()
	{
		return StringTable.CachedStrings[71] ?? StringTable.Decode(71, 1293, 12);
	}

	public static string GetString72()
	{
		return StringTable.CachedStrings[72] ?? StringTable.Decode(72, 1305, 11);
	}

	public static string GetString73()
	{
		return StringTable.CachedStrings[73] ?? StringTable.Decode(73, 1316, 39);
	}

	public static string GetString74()
	{
		return StringTable.CachedStrings[74] ?? StringTable.Decode(74, 1355, 2);
	}

	public static string GetString75()
	{
		return StringTable.CachedStrings[75] ?? StringTable.Decode(75, 1357, 39);
	}

	public static string GetString76()
	{
		return StringTable.CachedStrings[76] ?? StringTable.Decode(76, 1396, 10);
	}

	public static string GetString77()
	{
		return StringTable.CachedStrings[77] ?? StringTable.Decode(77, 1406, 7);
	}

	public static string GetString78()
	{
		return StringTable.CachedStrings[78] ?? StringTable.Decode(78, 1413, 5);
	}

	public static string GetString79()
	{
		return StringTable.CachedStrings[79] ?? StringTable.Decode(79, 1418, 9);
	}

	public static string GetString80()
	{
		return StringTable.CachedStrings[80] ?? StringTable.Decode(80, 1427, 20);
	}

	public static string GetString81()
	{
		return StringTable.CachedStrings[81] ?? StringTable.Decode(81, 1447, 9);
	}

	public static string GetString82()
	{
		return StringTable.CachedStrings[82] ?? StringTable.Decode(82, 1456, 1);
	}

	public static string GetString83()
	{
		// With a count of 0, Decode returns a zero-length string. That result is non-null, so it
		// is cached and later calls skip Decode. Offset 1457 still lies inside the buffer, so the
		// call does not throw.
		return StringTable.CachedStrings[83] ?? StringTable.Decode(83, 1457, 0);
	}

	public static string GetString84()
	{
		// This shares offset 1457 with slot 83 because a zero-length slice uses up no bytes. It
		// covers 1457 through 1459.
		return StringTable.CachedStrings[84] ?? StringTable.Decode(84, 1457, 3);
	}

	public static string GetString85()
	{
		return StringTable.CachedStrings[85] ?? StringTable.Decode(85, 1460, 1);
	}

	public static string GetString86()
	{
		return StringTable.CachedStrings[86] ?? StringTable.Decode(86, 1461, 4);
	}

	public static string GetString87()
	{
		return StringTable.CachedStrings[87] ?? StringTable.Decode(87, 1465, 1);
	}

	public static string GetString88()
	{
		return StringTable.CachedStrings[88] ?? StringTable.Decode(88, 1466, 5);
	}

	public static string GetString89()
	{
		return StringTable.CachedStrings[89] ?? StringTable.Decode(89, 1471, 1);
	}

	public static string GetString90()
	{
		return StringTable.CachedStrings[90] ?? StringTable.Decode(90, 1472, 9);
	}

	public static string GetString91()
	{
		return StringTable.CachedStrings[91] ?? StringTable.Decode(91, 1481, 3);
	}

	public static string GetString92()
	{
		return StringTable.CachedStrings[92] ?? StringTable.Decode(92, 1484, 1);
	}

	public static string GetString93()
	{
		// Spans 49 bytes, 1485 through 1533.
		return StringTable.CachedStrings[93] ?? StringTable.Decode(93, 1485, 49);
	}

	public static string GetString94()
	{
		return StringTable.CachedStrings[94] ?? StringTable.Decode(94, 1534, 39);
	}

	public static string GetString95()
	{
		return StringTable.CachedStrings[95] ?? StringTable.Decode(95, 1573, 8);
	}

	public static string GetString96()
	{
		return StringTable.CachedStrings[96] ?? StringTable.Decode(96, 1581, 32);
	}

	public static string GetString97()
	{
		return StringTable.CachedStrings[97] ?? StringTable.Decode(97, 1613, 5);
	}

	public static string GetString98()
	{
		// Spans 65 bytes, 1618 through 1682.
		return StringTable.CachedStrings[98] ?? StringTable.Decode(98, 1618, 65);
	}

	public static string GetString99()
	{
		return StringTable.CachedStrings[99] ?? StringTable.Decode(99, 1683, 52);
	}

	public static string GetString100()
	{
		return StringTable.CachedStrings[100] ?? StringTable.Decode(100, 1735, 26);
	}

	public static string GetString101()
	{
		return StringTable.CachedStrings[101] ?? StringTable.Decode(101, 1761, 3);
	}

	public static string GetString102()
	{
		return StringTable.CachedStrings[102] ?? StringTable.Decode(102, 1764, 28);
	}

	public static string GetString103()
	{
		return StringTable.CachedStrings[103] ?? StringTable.Decode(103, 1792, 5);
	}

	public static string GetString104()
	{
		return StringTable.CachedStrings[104] ?? StringTable.Decode(104, 1797, 1);
	}

	public static string GetString105()
	{
		return StringTable.CachedStrings[105] ?? StringTable.Decode(105, 1798, 2);
	}

	public static string GetString106()
	{
		return StringTable.CachedStrings[106] ?? StringTable.Decode(106, 1800, 20);
	}

	public static string GetString107()
	{
		return StringTable.CachedStrings[107] ?? StringTable.Decode(107, 1820, 28);
	}

	public static string GetString108()
	{
		return StringTable.CachedStrings[108] ?? StringTable.Decode(108, 1848, 4);
	}

	public static string GetString109()
	{
		return StringTable.CachedStrings[109] ?? StringTable.Decode(109, 1852, 4);
	}

	public static string GetString110()
	{
		return StringTable.CachedStrings[110] ?? StringTable.Decode(110, 1856, 8);
	}

	public static string GetString111()
	{
		return StringTable.CachedStrings[111] ?? StringTable.Decode(111, 1864, 6);
	}

	public static string GetString112()
	{
		return StringTable.CachedStrings[112] ?? StringTable.Decode(112, 1870, 4);
	}

	public static string GetString113()
	{
		return StringTable.CachedStrings[113] ?? StringTable.Decode(113, 1874, 7);
	}

	public static string GetString114()
	{
		return StringTable.CachedStrings[114] ?? StringTable.Decode(114, 1881, 36);
	}

	public static string GetString115()
	{
		return StringTable.CachedStrings[115] ?? StringTable.Decode(115, 1917, 8);
	}

	public static string GetString116()
	{
		return StringTable.CachedStrings[116] ?? StringTable.Decode(116, 1925, 4);
	}

	public static string GetString117()
	{
		return StringTable.CachedStrings[117] ?? StringTable.Decode(117, 1929, 7);
	}

	public static string GetString118()
	{
		return StringTable.CachedStrings[118] ?? StringTable.Decode(118, 1936, 8);
	}

	public static string GetString119()
	{
		return StringTable.CachedStrings[119] ?? StringTable.Decode(119, 1944, 5);
	}

	public static string GetString120()
	{
		return StringTable.CachedStrings[120] ?? StringTable.Decode(120, 1949, 9);
	}

	public static string GetString121()
	{
		return StringTable.CachedStrings[121] ?? StringTable.Decode(121, 1958, 7);
	}

	public static string GetString122()
	{
		return StringTable.CachedStrings[122] ?? StringTable.Decode(122, 1965, 14);
	}

	public static string GetString123()
	{
		return StringTable.CachedStrings[123] ?? StringTable.Decode(123, 1979, 7);
	}

	public static string GetString124()
	{
		return StringTable.CachedStrings[124] ?? StringTable.Decode(124, 1986, 7);
	}

	public static string GetString125()
	{
		return StringTable.CachedStrings[125] ?? StringTable.Decode(125, 1993, 28);
	}

	public static string GetString126()
	{
		return StringTable.CachedStrings[126] ?? StringTable.Decode(126, 2021, 16);
	}

	public static string GetString127()
	{
		return StringTable.CachedStrings[127] ?? StringTable.Decode(127, 2037, 15);
	}

	public static string GetString128()
	{
		return StringTable.CachedStrings[128] ?? StringTable.Decode(128, 2052, 24);
	}

	public static string GetString129()
	{
		return StringTable.CachedStrings[129] ?? StringTable.Decode(129, 2076, 30);
	}

	public static string GetString130()
	{
		return StringTable.CachedStrings[130] ?? StringTable.Decode(130, 2106, 11);
	}

	public static string GetString131()
	{
		// Spans 53 bytes, 2117 through 2169; the next getter picks up at 2170.
		return StringTable.CachedStrings[131] ?? StringTable.Decode(131, 2117, 53);
	}

	public static string GetString132()
	{
		return StringTable.CachedStrings[132] ?? StringTable.Decode(132, 2170, 52);
	}

	public static string GetString133()
	{
		return StringTable.CachedStrings[133] ?? StringTable.Decode(133, 2222, 39);
	}

	public static string GetString134()
	{
		return StringTable.CachedStrings[134] ?? StringTable.Decode(134, 2261, 40);
	}

	public static string GetString135()
	{
		return StringTable.CachedStrings[135] ?? StringTable.Decode(135, 2301, 39);
	}

	public static string GetString136()
	{
		// Spans 67 bytes, 2340 through 2406, the third longest slice.
		return StringTable.CachedStrings[136] ?? StringTable.Decode(136, 2340, 67);
	}

	public static string GetString137()
	{
		// This last slice runs from 2407 through 2432 and ends exactly at the buffer length.
		// Adding a string means appending its bytes, raising the buffer size, adding a cache slot
		// and writing a getter with offset 2433.
		return StringTable.CachedStrings[137] ?? StringTable.Decode(137, 2407, 26);
	}

	/// <summary>
	/// The class has an explicit static constructor, so the runtime runs this once, before the
	/// first access to any static member. The order matters: the cache is allocated, then the bytes
	/// are filled in, then the loop transforms them.
	/// </summary>
	static StringTable()
	{
		// The size must exceed the highest getter index, 137. A smaller array would make the
		// higher-numbered getters throw IndexOutOfRangeException.
		StringTable.CachedStrings = new string[138];
		// The compiler requires the size literal to match the number of initializer values, so
		// changing the contents means updating 2433 as well, and all getter offsets must stay
		// within it.
		StringTable.EncodedBytes = new byte[2433]
		{
			248, 248, 233, 226, 203, 214, 250, 204, 206, 214,
			197, 236, 201, 195, 209, 201, 207, 200, 253, 193,
			206, 208, 210, 216, 220, 199, 224, 224, 242, 231,
			240, 228, 195, 229, 254, 236, 252, 252, 233, 220,
			198, 202, 238, 247, 231, 235, 237, 225, 186, 195,
			213, 213, 190, 205, 207, 220, 178, 248, 245, 232,
			184, 171, 198, 198, 171, 160, 141, 144, 184, 142,
			128, 152, 135, 221, 220, 172, 137, 131, 145, 137,
			143, 136, 198, 130, 206, 130, 192, 210, 191, 156,
			148, 132, 154, 130, 135, 203, 246, 142, 176, 185,
			161, 161, 169, 163, 182, 253, 187, 240, 187, 251,
			235, 128, 162, 171, 183, 183, 187, 177, 168, 227,
			238, 131, 238, 170, 228, 170, 232, 250, 122, 21,
			20, 120, 16, 84, 31, 80, 30, 12, 113, 31,
			26, 99, 116, 27, 65, 15, 69, 5, 17, 123,
			108, 3, 14, 119, 97, 15, 77, 2, 73, 9,
			37, 79, 89, 55, 50, 70, 98, 123, 103, 113,
			115, 100, 87, 57, 127, 51, 103, 39, 55, 80,
			112, 105, 121, 111, 97, 118, 65, 47, 42, 83,
			42, 110, 93, 22, 84, 70, 42, 81, 80, 66,
			48, 48, 33, 42, 3, 30, 50, 4, 22, 14,
			29, 71, 6, 18, 16, 57, 29, 16, 5, 28,
			19, 25, 0, 29, 62, 63, 56, 115, 97, 96,
			42, 36, 44, 34, 46, 34, 40, 38, 55, 53,
			40, 58, 46, 56, 112, 44, 55, 114, 55, 56,
			49, 34, 55, 120, 39, 54, 194, 206, 197, 200,
			129, 217, 158, 223, 199, 208, 208, 206, 200, 212,
			193, 232, 223, 200, 203, 216, 217, 218, 201, 207,
			219, 195, 209, 200, 218, 216, 213, 209, 233, 238,
			250, 253, 231, 233, 229, 238, 227, 247, 229, 194,
			233, 242, 232, 225, 186, 245, 247, 237, 190, 237,
			249, 233, 224, 246, 249, 231, 243, 183, 241, 251,
			156, 130, 154, 134, 128, 130, 137, 131, 150, 195,
			134, 147, 137, 138, 196, 151, 159, 138, 141, 156,
			141, 139, 220, 168, 160, 186, 222, 178, 184, 146,
			217, 190, 171, 184, 169, 138, 157, 132, 131, 139,
			171, 173, 161, 175, 165, 169, 161, 229, 168, 178,
			185, 189, 183, 171, 185, 177, 161, 167, 166, 190,
			246, 132, 134, 128, 68, 74, 74, 69, 75, 15,
			88, 66, 2, 85, 69, 83, 79, 65, 93, 5,
			72, 94, 75, 73, 81, 81, 79, 88, 18, 94,
			85, 66, 69, 86, 83, 80, 36, 89, 109, 122,
			126, 96, 98, 126, 103, 35, 109, 100, 117, 116,
			101, 98, 127, 59, 107, 112, 121, 113, 125, 105,
			103, 97, 117, 49, 127, 100, 52, 123, 5, 31,
			72, 31, 15, 3, 5, 9, 76, 17, 5, 16,
			19, 2, 23, 17, 40, 30, 11, 12, 18, 11,
			92, 18, 0, 83, 21, 3, 4, 24, 6, 85,
			39, 62, 59, 61, 110, 45, 41, 109, 50, 49,
			47, 55, 47, 35, 33, 33, 116, 30, 49, 45,
			54, 58, 46, 125, 32, 54, 35, 36, 58, 35,
			116, 58, 216, 139, 205, 219, 220, 192, 222, 141,
			193, 194, 206, 129, 196, 194, 132, 213, 200, 222,
			203, 220, 208, 203, 146, 238, 253, 242, 224, 240,
			213, 195, 221, 218, 228, 249, 237, 250, 254, 224,
			226, 254, 231, 240, 229, 237, 224, 227, 225, 246,
			238, 242, 246, 248, 234, 246, 243, 243, 214, 252,
			243, 226, 249, 226, 230, 246, 143, 175, 135, 138,
			160, 128, 136, 136, 194, 196, 199, 193, 136, 136,
			144, 197, 156, 148, 141, 151, 154, 209, 178, 146,
			150, 150, 208, 152, 133, 215, 154, 154, 190, 235,
			169, 167, 238, 151, 161, 161, 135, 175, 165, 172,
			163, 169, 176, 235, 162, 182, 180, 151, 173, 188,
			179, 179, 180, 186, 183, 164, 164, 182, 160, 188,
			69, 69, 80, 90, 71, 71, 88, 89, 82, 25,
			15, 14, 81, 80, 83, 11, 77, 8, 22, 86,
			76, 88, 19, 15, 2, 3, 1, 30, 110, 122,
			120, 102, 105, 99, 109, 100, 111, 34, 101, 99,
			113, 119, 97, 111, 101, 98, 124, 118, 126, 115,
			108, 109, 110, 37, 51, 50, 101, 100, 103, 63,
			97, 36, 58, 122, 24, 12, 71, 91, 94, 95,
			93, 66, 58, 46, 44, 50, 5, 15, 1, 8,
			27, 18, 28, 29, 17, 28, 47, 24, 17, 6,
			2, 24, 2, 14, 32, 26, 33, 46, 38, 27,
			43, 41, 41, 63, 39, 45, 35, 36, 20, 34,
			34, 32, 40, 62, 54, 58, 59, 10, 14, 20,
			113, 5, 49, 61, 35, 50, 0, 44, 218, 206,
			192, 221, 218, 223, 150, 130, 141, 199, 207, 194,
			213, 137, 203, 196, 201, 210, 203, 148, 209, 207,
			217, 211, 156, 220, 194, 214, 153, 192, 199, 198,
			165, 185, 184, 185, 186, 160, 188, 188, 173, 236,
			225, 242, 239, 244, 169, 183, 170, 171, 172, 169,
			175, 178, 235, 238, 225, 190, 232, 164, 166, 174,
			185, 225, 133, 128, 141, 135, 195, 159, 158, 130,
			132, 138, 140, 132, 203, 214, 202, 213, 217, 163,
			205, 201, 199, 137, 207, 180, 150, 220, 223, 219,
			173, 183, 206, 188, 174, 246, 234, 235, 147, 184,
			191, 184, 170, 183, 180, 177, 252, 232, 235, 161,
			181, 184, 171, 247, 177, 190, 175, 180, 161, 254,
			191, 161, 179, 185, 250, 186, 88, 76, 7, 94,
			93, 92, 3, 31, 18, 19, 20, 14, 22, 22,
			11, 74, 91, 72, 81, 74, 19, 13, 12, 13,
			6, 3, 1, 28, 65, 68, 71, 24, 125, 120,
			123, 108, 109, 122, 126, 100, 118, 122, 45, 116,
			114, 110, 104, 108, 110, 98, 53, 40, 48, 47,
			50, 101, 97, 119, 103, 98, 101, 114, 124, 97,
			30, 27, 82, 70, 65, 11, 3, 14, 17, 77,
			15, 0, 21, 14, 23, 72, 21, 11, 29, 23,
			80, 16, 14, 26, 93, 4, 3, 2, 89, 69,
			68, 69, 126, 100, 120, 120, 97, 32, 45, 62,
			43, 48, 109, 115, 118, 119, 112, 117, 107, 118,
			47, 42, 45, 114, 43, 46, 33, 54, 51, 36,
			36, 62, 32, 44, 135, 216, 205, 202, 203, 215,
			216, 128, 147, 141, 144, 143, 222, 212, 192, 193,
			201, 211, 204, 205, 206, 133, 147, 146, 197, 196,
			199, 159, 193, 132, 154, 218, 248, 236, 167, 187,
			190, 191, 188, 162, 178, 186, 175, 249, 235, 235,
			224, 246, 243, 252, 187, 253, 241, 252, 233, 240,
			247, 253, 228, 211, 255, 249, 245, 231, 147, 184,
			141, 138, 155, 157, 133, 153, 155, 183, 143, 138,
			131, 137, 161, 139, 153, 148, 156, 144, 144, 152,
			168, 132, 130, 150, 152, 133, 130, 135, 206, 218,
			229, 175, 167, 170, 189, 225, 163, 172, 177, 170,
			179, 236, 169, 183, 161, 171, 244, 180, 170, 190,
			241, 168, 175, 174, 253, 225, 224, 225, 226, 248,
			228, 228, 5, 68, 73, 90, 71, 92, 1, 31,
			18, 19, 20, 17, 23, 10, 83, 86, 73, 22,
			75, 86, 95, 79, 17, 80, 87, 64, 67, 80,
			81, 82, 25, 70, 111, 104, 125, 123, 103, 123,
			117, 32, 51, 45, 48, 34, 68, 102, 119, 96,
			44, 47, 90, 112, 112, 126, 110, 100, 65, 122,
			119, 127, 115, 115, 93, 123, 12, 4, 43, 8,
			0, 0, 2, 4, 1, 2, 12, 8, 28, 6,
			16, 12, 21, 21, 53, 28, 10, 23, 19, 25,
			59, 29, 19, 29, 3, 4, 29, 3, 47, 5,
			41, 36, 43, 60, 60, 44, 33, 38, 51, 18,
			47, 32, 42, 36, 46, 46, 42, 60, 19, 58,
			40, 53, 61, 55, 4, 35, 55, 57, 39, 51,
			197, 217, 197, 218, 250, 221, 205, 195, 209, 197,
			207, 211, 203, 227, 205, 194, 223, 200, 204, 244,
			219, 203, 212, 210, 214, 247, 217, 214, 211, 196,
			192, 227, 235, 231, 253, 236, 230, 251, 248, 253,
			184, 172, 175, 246, 241, 240, 170, 242, 169, 181,
			247, 235, 249, 176, 174, 173, 162, 162, 191, 160,
			166, 184, 236, 248, 134, 198, 141, 145, 141, 194,
			143, 220, 214, 141, 195, 132, 133, 143, 144, 145,
			138, 193, 215, 214, 137, 136, 139, 211, 133, 192,
			222, 158, 132, 144, 219, 199, 250, 251, 251, 230,
			254, 250, 227, 190, 173, 162, 176, 236, 163, 169,
			178, 160, 182, 180, 168, 188, 228, 154, 178, 171,
			183, 191, 191, 161, 179, 248, 238, 157, 79, 74,
			76, 76, 92, 21, 110, 66, 70, 90, 26, 114,
			67, 68, 81, 87, 83, 79, 65, 3, 124, 86,
			82, 92, 64, 74, 99, 84, 85, 66, 70, 92,
			126, 114, 92, 102, 101, 106, 98, 94, 107, 100,
			110, 96, 114, 114, 118, 96, 55, 80, 81, 52,
			44, 76, 72, 79, 63, 32, 72, 36, 38, 46,
			57, 33, 18, 6, 4, 7, 29, 85, 27, 30,
			23, 42, 36, 76, 83, 15, 16, 17, 10, 65,
			87, 86, 9, 8, 11, 83, 5, 64, 94, 30,
			4, 16, 91, 71, 122, 123, 121, 102, 126, 123,
			99, 53, 47, 47, 36, 50, 47, 32, 105, 40,
			53, 41, 61, 122, 44, 44, 61, 112, 33, 59,
			49, 99, 99, 97, 60, 33, 222, 219, 146, 134,
			129, 216, 219, 218, 140, 212, 147, 143, 201, 213,
			195, 138, 136, 139, 136, 136, 145, 143, 136, 146,
			202, 222, 220, 212, 216, 212, 151, 198, 226, 234,
			186, 188, 184, 220, 233, 238, 247, 241, 233, 245,
			255, 206, 234, 243, 251, 247, 241, 253, 190, 241,
			253, 240, 247, 247, 176, 225, 228, 248, 228, 240,
			152, 159, 129, 140, 157, 207, 159, 153, 144, 138,
			142, 134, 200, 142, 138, 149, 143, 143, 208, 198,
			196, 161, 128, 209, 174, 128, 207, 216, 222, 200,
			206, 221, 245, 247, 166, 168, 163, 170, 242, 150,
			131, 238, 154, 237, 246, 234, 253, 233, 244, 134,
			243, 240, 227, 247, 227, 225, 164, 178, 188, 239,
			244, 255, 235, 239, 113, 117, 10, 116, 82, 13,
			14, 4, 9, 1, 92, 122, 120, 11, 121, 14,
			19, 18, 19, 119, 95, 82, 89, 89, 18, 67,
			66, 94, 70, 82, 70, 65, 99, 110, 123, 41,
			107, 119, 120, 127, 99, 96, 116, 104, 105, 105,
			36, 99, 104, 116, 117, 57, 125, 122, 110, 105,
			123, 117, 121, 114, 119, 99, 113, 53, 12, 10,
			1, 5, 11, 11, 66, 36, 12, 21, 1, 13,
			15, 3, 68, 11, 27, 22, 29, 29, 94, 15,
			14, 18, 2, 22, 2, 5, 15, 87, 31, 16,
			51, 32, 45, 48, 7, 33, 58, 44, 46, 42,
			36, 97, 40, 38, 41, 32, 62, 123, 40, 43,
			49, 47, 57, 47, 38, 42, 112, 39, 55, 59,
			33, 48, 220, 202, 196, 220, 203, 146, 128, 141,
			219, 218, 217, 216, 139, 234, 233, 136, 222, 223,
			236, 241, 246, 133, 209, 208, 136, 192, 195, 250,
			245, 210, 218, 193, 248, 234, 228, 169, 203, 250,
			254, 226, 242, 230, 160, 210, 242, 230, 234, 225,
			251, 233, 252, 185, 202, 246, 241, 248, 240, 252,
			244, 232, 229, 248, 245, 229, 175, 133, 158, 140,
			130, 128, 156, 136, 170, 134, 129, 133, 131, 149,
			166, 138, 158, 130, 155, 150, 144, 139, 153, 147,
			134, 146, 128, 129, 154, 158, 151, 148, 190, 162,
			167, 167, 225, 188, 163, 172, 178, 232, 184, 172,
			170, 252, 167, 173, 187, 169, 171, 188, 170, 226,
			254, 168, 166, 181, 253, 233, 244, 163, 177, 173,
			94, 4, 80, 68, 66, 127, 99, 126, 118, 87,
			73, 76, 67, 72, 81, 81, 95, 85, 91, 86,
			90, 86, 82, 90, 84, 82, 69, 93, 66, 114,
			70, 71, 101, 121, 75, 102, 106, 106, 97, 104,
			113, 112, 97, 102, 99, 66, 111, 100, 105, 122,
			93, 107, 108, 112, 110, 94, 125, 119, 117, 43,
			80, 118, 97, 121, 30, 68, 82, 45, 11, 27,
			13, 4, 14, 45, 15, 5, 3, 71, 67, 33,
			31, 15, 25, 16, 18, 88, 92, 10, 19, 0,
			80, 31, 25, 3, 84, 19, 37, 62, 38, 45,
			96, 32, 46, 39, 39, 32, 52, 18, 35, 53,
			45, 36, 54, 50, 34, 60, 44, 55, 40, 41,
			34, 4, 53, 51, 4, 50, 39, 37, 197, 197,
			219, 204, 218, 202, 212, 217, 141, 203, 212, 204,
			202, 156, 132, 198, 210, 218, 202, 202, 219, 203,
			129, 200, 198, 213, 157, 137, 211, 252, 213, 198,
			235, 171, 250, 236, 253, 255, 227, 227, 241, 230,
			160, 226, 233, 233, 240, 224, 244, 239, 162, 185,
			185, 228, 172, 224, 181, 189, 231, 244, 244, 197,
			241, 230, 154, 132, 134, 154, 139, 135, 152, 153,
			146, 144, 218, 206, 201, 142, 129, 142, 155, 136,
			153, 215, 152, 150, 146, 156, 156, 144, 158, 144,
			133, 135, 134, 148, 188, 170, 230, 186, 165, 224,
			161, 169, 183, 236, 179, 174, 167, 183, 235, 182,
			191, 169, 174, 176, 189, 186, 175, 242, 164, 225,
			184, 165, 162, 167, 167, 239, 5, 4, 77, 66,
			79, 92, 77, 3, 68, 74, 78, 64, 72, 68,
			74, 68, 73, 75, 74, 88, 72, 94, 18, 78,
			89, 28, 93, 85, 67, 24, 71, 90, 107, 123,
			39, 122, 107, 125, 122, 100, 97, 102, 115, 46,
			112, 53, 97, 78, 123, 104, 121, 57, 108, 122,
			109, 104, 119, 96, 100, 49, 98, 120, 52, 110,
			90, 22, 72, 15, 7, 1, 5, 30, 10, 6,
			4, 65, 15, 9, 68, 30, 75, 6, 21, 10,
			80, 26, 55, 28, 1, 18, 80, 3, 19, 6,
			1, 16, 57, 63, 104, 61, 33, 111, 55, 125,
			63, 99, 38, 32, 47, 43, 33, 33, 122, 58,
			62, 45, 59, 45, 124, 38, 99, 46, 61, 34,
			120, 4, 49, 39, 220, 206, 218, 137, 212, 206,
			193, 196, 199, 215, 207, 205, 134, 212, 212, 215,
			219, 216, 215, 207, 223, 122, 25, 157, 194, 220,
			117, 15, 223, 214, 208, 212, 252, 224, 253, 167,
			221, 234, 254, 251, 231, 241, 160, 251, 231, 234,
			237, 224, 238, 244, 244, 185, 237, 239, 238, 252,
			241, 252, 230, 240, 83, 50, 180, 229, 133, 46,
			86, 128, 143, 139, 141, 155, 137, 150, 192, 155,
			198, 133, 129, 159, 138, 158, 60, 116, 144, 144,
			143, 137, 156, 48, 77, 146, 158, 215, 144, 54,
			126, 189, 167, 173, 161, 185, 226, 9, 78, 162,
			179, 225, 182, 168, 1, 123, 179, 186, 188, 184,
			168, 180, 165, 253, 164, 170, 160, 163, 19, 118,
			181, 185, 4
		};
		// The loop runs over every byte once. Running it a second time would restore the bytes as
		// initialized, because XOR with the same key undoes itself.
		for (int index = 0; index < StringTable.EncodedBytes.Length; index++)
		{
			// The key for a byte is its index XORed with 0xAA, and only the low 8 bits survive the
			// cast to byte. For example, index 1 gets key 0xAB, index 0xAA gets key 0 and stays
			// unchanged, and index 256 gets 0x1AA, which casts to 0xAA again. So the key pattern
			// repeats every 256 bytes.
			StringTable.EncodedBytes[index] = (byte)(StringTable.EncodedBytes[index] ^ index ^ 0xAA);
		}
	}
}
