/*
 * Serves table strings 2532 through 2696, with one static accessor for each index. Each accessor
 * reads Strings.Entries at its index and returns that value when it is non-null. Otherwise it
 * returns whatever Strings.Decrypt gives for the same index and two further integers. Across
 * consecutive accessors, the second integer always equals the previous accessor's second plus its
 * third. The chain therefore runs unbroken from 80351 up to 87382 plus 20.
 */
namespace Messages
{
	internal partial class Strings
	{
		/// <summary>
		/// First accessor of the block: 80351 is the starting second argument, and adding 52 gives
		/// the 80403 that the next accessor uses.
		/// </summary>
		public static string GetTableString2532()
		{
			// A non-null Entries[2532] short-circuits the ?? operator, so Decrypt is not called at
			// all; only a null entry reaches it.
			return Strings.Entries[2532] ?? Strings.Decrypt(2532, 80351, 52);
		}

		public static string GetTableString2533()
		{
			// 80403 comes from 80351 + 52 in the accessor above; this call's 50 then gives 80453.
			return Strings.Entries[2533] ?? Strings.Decrypt(2533, 80403, 50);
		}

		public static string GetTableString2534()
		{
			return Strings.Entries[2534] ?? Strings.Decrypt(2534, 80453, 51);
		}

		public static string GetTableString2535()
		{
			// 80504 + 63 = 80567, which is the second argument of GetTableString2536.
			return Strings.Entries[2535] ?? Strings.Decrypt(2535, 80504, 63);
		}

		public static string GetTableString2536()
		{
			return Strings.Entries[2536] ?? Strings.Decrypt(2536, 80567, 65);
		}

		public static string GetTableString2537()
		{
			// The 91 here carries the chain from 80632 to 80723 for GetTableString2538.
			return Strings.Entries[2537] ?? Strings.Decrypt(2537, 80632, 91);
		}

		public static string GetTableString2538()
		{
			return Strings.Entries[2538] ?? Strings.Decrypt(2538, 80723, 69);
		}

		public static string GetTableString2539()
		{
			// 101 is one of the larger third arguments; 80792 + 101 = 80893 for the next accessor.
			return Strings.Entries[2539] ?? Strings.Decrypt(2539, 80792, 101);
		}

		public static string GetTableString2540()
		{
			return Strings.Entries[2540] ?? Strings.Decrypt(2540, 80893, 93);
		}

		public static string GetTableString2541()
		{
			return Strings.Entries[2541] ?? Strings.Decrypt(2541, 80986, 67);
		}

		public static string GetTableString2542()
		{
			// Same third argument, 101, as GetTableString2539, but the second arguments differ
			// (81053 against 80792), so equal third values do not make the calls equal.
			return Strings.Entries[2542] ?? Strings.Decrypt(2542, 81053, 101);
		}

		public static string GetTableString2543()
		{
			return Strings.Entries[2543] ?? Strings.Decrypt(2543, 81154, 38);
		}

		public static string GetTableString2544()
		{
			// 81192 comes from 81154 + 38; adding 103 gives 81295.
			return Strings.Entries[2544] ?? Strings.Decrypt(2544, 81192, 103);
		}

		public static string GetTableString2545()
		{
			return Strings.Entries[2545] ?? Strings.Decrypt(2545, 81295, 93);
		}

		public static string GetTableString2546()
		{
			return Strings.Entries[2546] ?? Strings.Decrypt(2546, 81388, 76);
		}

		public static string GetTableString2547()
		{
			return Strings.Entries[2547] ?? Strings.Decrypt(2547, 81464, 108);
		}

		public static string GetTableString2548()
		{
			// 81572 + 113 = 81685, which GetTableString2549 picks up.
			return Strings.Entries[2548] ?? Strings.Decrypt(2548, 81572, 113);
		}

		public static string GetTableString2549()
		{
			// 129 is the largest third argument so far in the block; the next second argument is
			// 81685 + 129 = 81814.
			return Strings.Entries[2549] ?? Strings.Decrypt(2549, 81685, 129);
		}

		public static string GetTableString2550()
		{
			// 81814 + 20 = 81834 for GetTableString2551.
			return Strings.Entries[2550] ?? Strings.Decrypt(2550, 81814, 20);
		}

		public static string GetTableString2551()
		{
			return Strings.Entries[2551] ?? Strings.Decrypt(2551, 81834, 68);
		}

		public static string GetTableString2552()
		{
			return Strings.Entries[2552] ?? Strings.Decrypt(2552, 81902, 97);
		}

		public static string GetTableString2553()
		{
			// A small third argument: 81999 + 14 = 82013 in the next accessor.
			return Strings.Entries[2553] ?? Strings.Decrypt(2553, 81999, 14);
		}

		public static string GetTableString2554()
		{
			return Strings.Entries[2554] ?? Strings.Decrypt(2554, 82013, 25);
		}

		public static string GetTableString2555()
		{
			return Strings.Entries[2555] ?? Strings.Decrypt(2555, 82038, 11);
		}

		/// <summary>
		/// GetTableString2556 and GetTableString2557 both pass 16, yet the second argument still
		/// advances, from 82049 to 82065 and then to 82081.
		/// </summary>
		public static string GetTableString2556()
		{
			return Strings.Entries[2556] ?? Strings.Decrypt(2556, 82049, 16);
		}

		public static string GetTableString2557()
		{
			return Strings.Entries[2557] ?? Strings.Decrypt(2557, 82065, 16);
		}

		public static string GetTableString2558()
		{
			return Strings.Entries[2558] ?? Strings.Decrypt(2558, 82081, 15);
		}

		public static string GetTableString2559()
		{
			return Strings.Entries[2559] ?? Strings.Decrypt(2559, 82096, 14);
		}

		public static string GetTableString2560()
		{
			// 82110 + 16 = 82126, which opens GetTableString2561.
			return Strings.Entries[2560] ?? Strings.Decrypt(2560, 82110, 16);
		}

		public static string GetTableString2561()
		{
			return Strings.Entries[2561] ?? Strings.Decrypt(2561, 82126, 51);
		}

		public static string GetTableString2562()
		{
			return Strings.Entries[2562] ?? Strings.Decrypt(2562, 82177, 27);
		}

		public static string GetTableString2563()
		{
			return Strings.Entries[2563] ?? Strings.Decrypt(2563, 82204, 53);
		}

		/// <summary>
		/// Entries is indexed by the literal 2564, the same number as the method suffix and
		/// Decrypt's first argument. An accessor copied without changing all three would read one
		/// index's entry but call Decrypt for another.
		/// </summary>
		public static string GetTableString2564()
		{
			// 4 is among the smallest third arguments; 82257 + 4 = 82261 for GetTableString2565.
			return Strings.Entries[2564] ?? Strings.Decrypt(2564, 82257, 4);
		}

		public static string GetTableString2565()
		{
			return Strings.Entries[2565] ?? Strings.Decrypt(2565, 82261, 12);
		}

		public static string GetTableString2566()
		{
			return Strings.Entries[2566] ?? Strings.Decrypt(2566, 82273, 41);
		}

		public static string GetTableString2567()
		{
			return Strings.Entries[2567] ?? Strings.Decrypt(2567, 82314, 28);
		}

		public static string GetTableString2568()
		{
			// Another 4, as in GetTableString2564; 82342 + 4 = 82346.
			return Strings.Entries[2568] ?? Strings.Decrypt(2568, 82342, 4);
		}

		public static string GetTableString2569()
		{
			return Strings.Entries[2569] ?? Strings.Decrypt(2569, 82346, 38);
		}

		public static string GetTableString2570()
		{
			return Strings.Entries[2570] ?? Strings.Decrypt(2570, 82384, 15);
		}

		public static string GetTableString2571()
		{
			// 82399 + 68 = 82467 for GetTableString2572.
			return Strings.Entries[2571] ?? Strings.Decrypt(2571, 82399, 68);
		}

		public static string GetTableString2572()
		{
			return Strings.Entries[2572] ?? Strings.Decrypt(2572, 82467, 38);
		}

		public static string GetTableString2573()
		{
			return Strings.Entries[2573] ?? Strings.Decrypt(2573, 82505, 39);
		}

		public static string GetTableString2574()
		{
			return Strings.Entries[2574] ?? Strings.Decrypt(2574, 82544, 57);
		}

		public static string GetTableString2575()
		{
			return Strings.Entries[2575] ?? Strings.Decrypt(2575, 82601, 28);
		}

		public static string GetTableString2576()
		{
			return Strings.Entries[2576] ?? Strings.Decrypt(2576, 82629, 33);
		}

		public static string GetTableString2577()
		{
			// 4 again, so the chain moves only from 82662 to 82666.
			return Strings.Entries[2577] ?? Strings.Decrypt(2577, 82662, 4);
		}

		public static string GetTableString2578()
		{
			return Strings.Entries[2578] ?? Strings.Decrypt(2578, 82666, 30);
		}

		public static string GetTableString2579()
		{
			return Strings.Entries[2579] ?? Strings.Decrypt(2579, 82696, 73);
		}

		public static string GetTableString2580()
		{
			return Strings.Entries[2580] ?? Strings.Decrypt(2580, 82769, 32);
		}

		public static string GetTableString2581()
		{
			// 82801 + 4 = 82805, the second argument of GetTableString2582.
			return Strings.Entries[2581] ?? Strings.Decrypt(2581, 82801, 4);
		}

		public static string GetTableString2582()
		{
			return Strings.Entries[2582] ?? Strings.Decrypt(2582, 82805, 30);
		}

		public static string GetTableString2583()
		{
			return Strings.Entries[2583] ?? Strings.Decrypt(2583, 82835, 13);
		}

		public static string GetTableString2584()
		{
			return Strings.Entries[2584] ?? Strings.Decrypt(2584, 82848, 45);
		}

		public static string GetTableString2585()
		{
			return Strings.Entries[2585] ?? Strings.Decrypt(2585, 82893, 11);
		}

		public static string GetTableString2586()
		{
			// 106 moves the chain from 82904 to 83010.
			return Strings.Entries[2586] ?? Strings.Decrypt(2586, 82904, 106);
		}

		public static string GetTableString2587()
		{
			return Strings.Entries[2587] ?? Strings.Decrypt(2587, 83010, 12);
		}

		public static string GetTableString2588()
		{
			return Strings.Entries[2588] ?? Strings.Decrypt(2588, 83022, 18);
		}

		public static string GetTableString2589()
		{
			return Strings.Entries[2589] ?? Strings.Decrypt(2589, 83040, 51);
		}

		/// <summary>
		/// If Decrypt itself returns null, that null goes straight to the caller, because nothing
		/// after the ?? supplies a further default.
		/// </summary>
		public static string GetTableString2590()
		{
			// 83091 + 23 = 83114 for GetTableString2591.
			return Strings.Entries[2590] ?? Strings.Decrypt(2590, 83091, 23);
		}

		public static string GetTableString2591()
		{
			return Strings.Entries[2591] ?? Strings.Decrypt(2591, 83114, 71);
		}

		public static string GetTableString2592()
		{
			return Strings.Entries[2592] ?? Strings.Decrypt(2592, 83185, 11);
		}

		public static string GetTableString2593()
		{
			return Strings.Entries[2593] ?? Strings.Decrypt(2593, 83196, 21);
		}

		public static string GetTableString2594()
		{
			return Strings.Entries[2594] ?? Strings.Decrypt(2594, 83217, 54);
		}

		public static string GetTableString2595()
		{
			return Strings.Entries[2595] ?? Strings.Decrypt(2595, 83271, 46);
		}

		public static string GetTableString2596()
		{
			return Strings.Entries[2596] ?? Strings.Decrypt(2596, 83317, 28);
		}

		public static string GetTableString2597()
		{
			// 194 is the largest third argument in the whole block and moves the chain from 83345
			// to 83539.
			return Strings.Entries[2597] ?? Strings.Decrypt(2597, 83345, 194);
		}

		public static string GetTableString2598()
		{
			return Strings.Entries[2598] ?? Strings.Decrypt(2598, 83539, 26);
		}

		public static string GetTableString2599()
		{
			return Strings.Entries[2599] ?? Strings.Decrypt(2599, 83565, 71);
		}

		public static string GetTableString2600()
		{
			return Strings.Entries[2600] ?? Strings.Decrypt(2600, 83636, 30);
		}

		/// <summary>
		/// GetTableString2601 and GetTableString2602 both pass 28: 83666 + 28 = 83694, and 83694 +
		/// 28 = 83722.
		/// </summary>
		public static string GetTableString2601()
		{
			return Strings.Entries[2601] ?? Strings.Decrypt(2601, 83666, 28);
		}

		public static string GetTableString2602()
		{
			return Strings.Entries[2602] ?? Strings.Decrypt(2602, 83694, 28);
		}

		public static string GetTableString2603()
		{
			return Strings.Entries[2603] ?? Strings.Decrypt(2603, 83722, 63);
		}

		public static string GetTableString2604()
		{
			// 83785 + 88 = 83873 for GetTableString2605.
			return Strings.Entries[2604] ?? Strings.Decrypt(2604, 83785, 88);
		}

		public static string GetTableString2605()
		{
			return Strings.Entries[2605] ?? Strings.Decrypt(2605, 83873, 28);
		}

		public static string GetTableString2606()
		{
			return Strings.Entries[2606] ?? Strings.Decrypt(2606, 83901, 32);
		}

		public static string GetTableString2607()
		{
			// 95 takes the chain from 83933 to 84028.
			return Strings.Entries[2607] ?? Strings.Decrypt(2607, 83933, 95);
		}

		public static string GetTableString2608()
		{
			return Strings.Entries[2608] ?? Strings.Decrypt(2608, 84028, 49);
		}

		public static string GetTableString2609()
		{
			return Strings.Entries[2609] ?? Strings.Decrypt(2609, 84077, 48);
		}

		public static string GetTableString2610()
		{
			return Strings.Entries[2610] ?? Strings.Decrypt(2610, 84125, 43);
		}

		public static string GetTableString2611()
		{
			return Strings.Entries[2611] ?? Strings.Decrypt(2611, 84168, 52);
		}

		public static string GetTableString2612()
		{
			return Strings.Entries[2612] ?? Strings.Decrypt(2612, 84220, 44);
		}

		public static string GetTableString2613()
		{
			// 84264 + 66 = 84330 for GetTableString2614.
			return Strings.Entries[2613] ?? Strings.Decrypt(2613, 84264, 66);
		}

		public static string GetTableString2614()
		{
			return Strings.Entries[2614] ?? Strings.Decrypt(2614, 84330, 22);
		}

		public static string GetTableString2615()
		{
			return Strings.Entries[2615] ?? Strings.Decrypt(2615, 84352, 30);
		}

		public static string GetTableString2616()
		{
			return Strings.Entries[2616] ?? Strings.Decrypt(2616, 84382, 38);
		}

		public static string GetTableString2617()
		{
			// 71 appears here as it does in GetTableString2591 and GetTableString2599; 84420 + 71
			// = 84491.
			return Strings.Entries[2617] ?? Strings.Decrypt(2617, 84420, 71);
		}

		public static string GetTableString2618()
		{
			return Strings.Entries[2618] ?? Strings.Decrypt(2618, 84491, 28);
		}

		public static string GetTableString2619()
		{
			return Strings.Entries[2619] ?? Strings.Decrypt(2619, 84519, 66);
		}

		public static string GetTableString2620()
		{
			return Strings.Entries[2620] ?? Strings.Decrypt(2620, 84585, 20);
		}

		public static string GetTableString2621()
		{
			return Strings.Entries[2621] ?? Strings.Decrypt(2621, 84605, 45);
		}

		public static string GetTableString2622()
		{
			return Strings.Entries[2622] ?? Strings.Decrypt(2622, 84650, 54);
		}

		public static string GetTableString2623()
		{
			// 84704 + 94 = 84798 for GetTableString2624.
			return Strings.Entries[2623] ?? Strings.Decrypt(2623, 84704, 94);
		}

		public static string GetTableString2624()
		{
			return Strings.Entries[2624] ?? Strings.Decrypt(2624, 84798, 56);
		}

		public static string GetTableString2625()
		{
			return Strings.Entries[2625] ?? Strings.Decrypt(2625, 84854, 47);
		}

		public static string GetTableString2626()
		{
			return Strings.Entries[2626] ?? Strings.Decrypt(2626, 84901, 68);
		}

		public static string GetTableString2627()
		{
			return Strings.Entries[2627] ?? Strings.Decrypt(2627, 84969, 56);
		}

		public static string GetTableString2628()
		{
			// A small step: 85025 + 9 = 85034.
			return Strings.Entries[2628] ?? Strings.Decrypt(2628, 85025, 9);
		}

		public static string GetTableString2629()
		{
			return Strings.Entries[2629] ?? Strings.Decrypt(2629, 85034, 20);
		}

		public static string GetTableString2630()
		{
			return Strings.Entries[2630] ?? Strings.Decrypt(2630, 85054, 16);
		}

		public static string GetTableString2631()
		{
			return Strings.Entries[2631] ?? Strings.Decrypt(2631, 85070, 45);
		}

		public static string GetTableString2632()
		{
			return Strings.Entries[2632] ?? Strings.Decrypt(2632, 85115, 72);
		}

		public static string GetTableString2633()
		{
			// 85187 + 8 = 85195 for GetTableString2634.
			return Strings.Entries[2633] ?? Strings.Decrypt(2633, 85187, 8);
		}

		public static string GetTableString2634()
		{
			return Strings.Entries[2634] ?? Strings.Decrypt(2634, 85195, 97);
		}

		public static string GetTableString2635()
		{
			// 108, the same as in GetTableString2547; 85292 + 108 = 85400.
			return Strings.Entries[2635] ?? Strings.Decrypt(2635, 85292, 108);
		}

		public static string GetTableString2636()
		{
			return Strings.Entries[2636] ?? Strings.Decrypt(2636, 85400, 47);
		}

		public static string GetTableString2637()
		{
			return Strings.Entries[2637] ?? Strings.Decrypt(2637, 85447, 43);
		}

		public static string GetTableString2638()
		{
			return Strings.Entries[2638] ?? Strings.Decrypt(2638, 85490, 38);
		}

		public static string GetTableString2639()
		{
			return Strings.Entries[2639] ?? Strings.Decrypt(2639, 85528, 67);
		}

		public static string GetTableString2640()
		{
			return Strings.Entries[2640] ?? Strings.Decrypt(2640, 85595, 64);
		}

		public static string GetTableString2641()
		{
			return Strings.Entries[2641] ?? Strings.Decrypt(2641, 85659, 50);
		}

		public static string GetTableString2642()
		{
			return Strings.Entries[2642] ?? Strings.Decrypt(2642, 85709, 29);
		}

		public static string GetTableString2643()
		{
			return Strings.Entries[2643] ?? Strings.Decrypt(2643, 85738, 15);
		}

		public static string GetTableString2644()
		{
			// 85753 + 84 = 85837 for GetTableString2645.
			return Strings.Entries[2644] ?? Strings.Decrypt(2644, 85753, 84);
		}

		public static string GetTableString2645()
		{
			return Strings.Entries[2645] ?? Strings.Decrypt(2645, 85837, 34);
		}

		public static string GetTableString2646()
		{
			return Strings.Entries[2646] ?? Strings.Decrypt(2646, 85871, 21);
		}

		public static string GetTableString2647()
		{
			// 1 is the smallest third argument in the block, so GetTableString2648 starts only one
			// higher, at 85893.
			return Strings.Entries[2647] ?? Strings.Decrypt(2647, 85892, 1);
		}

		public static string GetTableString2648()
		{
			return Strings.Entries[2648] ?? Strings.Decrypt(2648, 85893, 37);
		}

		public static string GetTableString2649()
		{
			return Strings.Entries[2649] ?? Strings.Decrypt(2649, 85930, 12);
		}

		public static string GetTableString2650()
		{
			return Strings.Entries[2650] ?? Strings.Decrypt(2650, 85942, 24);
		}

		/// <summary>
		/// GetTableString2651 and GetTableString2652 both pass 6, moving the chain from 85966 to
		/// 85972 and then to 85978.
		/// </summary>
		public static string GetTableString2651()
		{
			return Strings.Entries[2651] ?? Strings.Decrypt(2651, 85966, 6);
		}

		public static string GetTableString2652()
		{
			return Strings.Entries[2652] ?? Strings.Decrypt(2652, 85972, 6);
		}

		public static string GetTableString2653()
		{
			return Strings.Entries[2653] ?? Strings.Decrypt(2653, 85978, 53);
		}

		public static string GetTableString2654()
		{
			return Strings.Entries[2654] ?? Strings.Decrypt(2654, 86031, 48);
		}

		public static string GetTableString2655()
		{
			return Strings.Entries[2655] ?? Strings.Decrypt(2655, 86079, 31);
		}

		public static string GetTableString2656()
		{
			return Strings.Entries[2656] ?? Strings.Decrypt(2656, 86110, 28);
		}

		public static string GetTableString2657()
		{
			return Strings.Entries[2657] ?? Strings.Decrypt(2657, 86138, 9);
		}

		public static string GetTableString2658()
		{
			return Strings.Entries[2658] ?? Strings.Decrypt(2658, 86147, 39);
		}

		public static string GetTableString2659()
		{
			return Strings.Entries[2659] ?? Strings.Decrypt(2659, 86186, 66);
		}

		public static string GetTableString2660()
		{
			return Strings.Entries[2660] ?? Strings.Decrypt(2660, 86252, 51);
		}

		public static string GetTableString2661()
		{
			return Strings.Entries[2661] ?? Strings.Decrypt(2661, 86303, 43);
		}

		public static string GetTableString2662()
		{
			return Strings.Entries[2662] ?? Strings.Decrypt(2662, 86346, 66);
		}

		public static string GetTableString2663()
		{
			return Strings.Entries[2663] ?? Strings.Decrypt(2663, 86412, 52);
		}

		public static string GetTableString2664()
		{
			// 126 moves the chain from 86464 to 86590.
			return Strings.Entries[2664] ?? Strings.Decrypt(2664, 86464, 126);
		}

		public static string GetTableString2665()
		{
			return Strings.Entries[2665] ?? Strings.Decrypt(2665, 86590, 97);
		}

		public static string GetTableString2666()
		{
			return Strings.Entries[2666] ?? Strings.Decrypt(2666, 86687, 14);
		}

		/// <summary>
		/// GetTableString2667 and GetTableString2668 both pass 20: 86701 to 86721, then 86721 to
		/// 86741.
		/// </summary>
		public static string GetTableString2667()
		{
			return Strings.Entries[2667] ?? Strings.Decrypt(2667, 86701, 20);
		}

		public static string GetTableString2668()
		{
			return Strings.Entries[2668] ?? Strings.Decrypt(2668, 86721, 20);
		}

		public static string GetTableString2669()
		{
			return Strings.Entries[2669] ?? Strings.Decrypt(2669, 86741, 22);
		}

		public static string GetTableString2670()
		{
			return Strings.Entries[2670] ?? Strings.Decrypt(2670, 86763, 21);
		}

		public static string GetTableString2671()
		{
			return Strings.Entries[2671] ?? Strings.Decrypt(2671, 86784, 31);
		}

		public static string GetTableString2672()
		{
			return Strings.Entries[2672] ?? Strings.Decrypt(2672, 86815, 13);
		}

		public static string GetTableString2673()
		{
			// 86828 + 4 = 86832 for GetTableString2674.
			return Strings.Entries[2673] ?? Strings.Decrypt(2673, 86828, 4);
		}

		/// <summary>
		/// GetTableString2674 and GetTableString2675 both pass 22, taking the chain from 86832 to
		/// 86854 and then to 86876.
		/// </summary>
		public static string GetTableString2674()
		{
			return Strings.Entries[2674] ?? Strings.Decrypt(2674, 86832, 22);
		}

		public static string GetTableString2675()
		{
			return Strings.Entries[2675] ?? Strings.Decrypt(2675, 86854, 22);
		}

		public static string GetTableString2676()
		{
			return Strings.Entries[2676] ?? Strings.Decrypt(2676, 86876, 16);
		}

		/// <summary>
		/// 7 and then 5 in the next accessor take the chain from 86892 to 86899 and then to 86904.
		/// </summary>
		public static string GetTableString2677()
		{
			return Strings.Entries[2677] ?? Strings.Decrypt(2677, 86892, 7);
		}

		public static string GetTableString2678()
		{
			return Strings.Entries[2678] ?? Strings.Decrypt(2678, 86899, 5);
		}

		public static string GetTableString2679()
		{
			return Strings.Entries[2679] ?? Strings.Decrypt(2679, 86904, 15);
		}

		public static string GetTableString2680()
		{
			return Strings.Entries[2680] ?? Strings.Decrypt(2680, 86919, 31);
		}

		public static string GetTableString2681()
		{
			return Strings.Entries[2681] ?? Strings.Decrypt(2681, 86950, 14);
		}

		public static string GetTableString2682()
		{
			return Strings.Entries[2682] ?? Strings.Decrypt(2682, 86964, 13);
		}

		public static string GetTableString2683()
		{
			return Strings.Entries[2683] ?? Strings.Decrypt(2683, 86977, 25);
		}

		public static string GetTableString2684()
		{
			return Strings.Entries[2684] ?? Strings.Decrypt(2684, 87002, 11);
		}

		public static string GetTableString2685()
		{
			return Strings.Entries[2685] ?? Strings.Decrypt(2685, 87013, 11);
		}

		public static string GetTableString2686()
		{
			return Strings.Entries[2686] ?? Strings.Decrypt(2686, 87024, 32);
		}

		public static string GetTableString2687()
		{
			// 86 carries the chain from 87056 to 87142.
			return Strings.Entries[2687] ?? Strings.Decrypt(2687, 87056, 86);
		}

		public static string GetTableString2688()
		{
			return Strings.Entries[2688] ?? Strings.Decrypt(2688, 87142, 10);
		}

		public static string GetTableString2689()
		{
			return Strings.Entries[2689] ?? Strings.Decrypt(2689, 87152, 41);
		}

		public static string GetTableString2690()
		{
			return Strings.Entries[2690] ?? Strings.Decrypt(2690, 87193, 12);
		}

		public static string GetTableString2691()
		{
			return Strings.Entries[2691] ?? Strings.Decrypt(2691, 87205, 14);
		}

		public static string GetTableString2692()
		{
			return Strings.Entries[2692] ?? Strings.Decrypt(2692, 87219, 18);
		}

		public static string GetTableString2693()
		{
			return Strings.Entries[2693] ?? Strings.Decrypt(2693, 87237, 35);
		}

		public static string GetTableString2694()
		{
			// 87272 + 92 = 87364 for GetTableString2695.
			return Strings.Entries[2694] ?? Strings.Decrypt(2694, 87272, 92);
		}

		public static string GetTableString2695()
		{
			return Strings.Entries[2695] ?? Strings.Decrypt(2695, 87364, 18);
		}

		/// <summary>
		/// Last accessor of the block: its numbers end at 87382 + 20 = 87402, and no later call
		/// here picks that value up.
		/// </summary>
		public static string GetTableString2696()
		{
			return Strings.Entries[2696] ?? Strings.Decrypt(2696, 87382, 20);
		}
	}
}
