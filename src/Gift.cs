/// <summary>
/// Holds one gift entry from the server. Parse returns false when _id is absent; other missing
/// fields become empty strings or a default GiftItem. is_coupon is true only for items of type
/// "coupon".
/// </summary>
public class Gift
{
	public string id;
	public string message;
	public string sender_user_id;
	public GiftItem item;
	public string expire;
	public bool is_coupon;

	public Gift()
	{
	}

	public bool Parse(SimpleJSON.JSONNode node)
	{
		if (node["_id"] == null)
			return false;

		id = node["_id"];

		if (node["message"] != null)
			message = node["message"].Value;
		else
			message = string.Empty;

		if (node["sender_user_id"] != null)
			sender_user_id = node["sender_user_id"].Value;
		else
			sender_user_id = string.Empty;

		if (node["expire"] != null)
			expire = node["expire"].Value;
		else
			expire = string.Empty;

		if (node["gift"] != null)
			item = new GiftItem(node["gift"]);
		else
			item = new GiftItem();

		if (item.type == "coupon")
			is_coupon = true;
		else
			is_coupon = false;

		return true;
	}
}
