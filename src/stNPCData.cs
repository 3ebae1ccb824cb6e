/// <summary>
/// Holds one record whose constructor copies ten positional arguments into the same-named fields in
/// declaration order, so callers must pass them in exactly that order.
/// </summary>
public struct stNPCData
{
	public string name;

	public int min_stage;

	public int max_stage;

	public int char_id;

	public int level;

	public int skill0;

	public int skill1;

	public int skill2;

	public int skill3;

	public int skill4;

	public stNPCData(string name_, int min_stage_, int max_stage_, int char_id_, int level_, int skill0_, int skill1_, int skill2_, int skill3_, int skill4_)
	{
		name = name_;
		min_stage = min_stage_;
		max_stage = max_stage_;
		char_id = char_id_;
		level = level_;
		skill0 = skill0_;
		skill1 = skill1_;
		skill2 = skill2_;
		skill3 = skill3_;
		skill4 = skill4_;
	}
}
