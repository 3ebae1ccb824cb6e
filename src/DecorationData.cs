/// <summary>
/// Static table of decoration names, with Count taken from the table's length and an ID enum that
/// names four entries.
/// </summary>
public struct stDecorationData
{
	public string name;
	
	public stDecorationData(string name_)
	{
		name = name_;
	}
}

public class DecorationData {
	
	public static stDecorationData[] data = new stDecorationData[] {
		new stDecorationData("Christmas Tree"),
		new stDecorationData("Pretty Hat"),
		new stDecorationData("Pretty Nose"),
		new stDecorationData("3 Stars")
	};
	
	/// <summary>
	/// Static initializers run in textual order, so data already exists here and Count is 4.
	/// </summary>
	public static int Count = DecorationData.data.Length;
	
	public enum ID
	{
		kDecoChristmasTree,
		kDecoSanta,
		kDecoRudolph,
		kDecoSignBoard
	}
}
