/// <summary>
/// Score identifiers numbered 0 to 2 in declaration order, with kTimeRanking as the default.
/// </summary>
public enum ScoreIds
{
	kTimeRanking,
	kRanking,
	kStage
}
