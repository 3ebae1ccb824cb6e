/*
 * Numeric currency codes, one for each currency kind, held as static ints.
 */
using UnityEngine;

public class Currency {

	public static int kCash = 1;
	public static int kGold = 2;
	public static int kPoint = 3;
	public static int kMagicCapsule = 4;
}
