/// <summary>
/// Which gamble wheel: bought with diamonds (cash) or with points.
/// </summary>
public enum GambleType
{
	kGambleCash,
	kGamblePoint,
}
