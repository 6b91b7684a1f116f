/*
 * Turns each formation node into a JSON object holding its maidid and pos, and collects them into
 * one array in the same order.
 */
using SimpleJson;

public static class BattleFormationExtension
{
	public static JsonArray ToJsonArray(this BattleFormation.Node[] formation)
	{
		JsonArray jsonArray = new JsonArray();
		BattleFormation.Node[] array = formation;
		foreach (BattleFormation.Node node in array)
		{
			JsonObject jsonObject = new JsonObject();
			jsonObject.Add("maidid", node.maidid);
			jsonObject.Add("pos", node.pos);
			jsonArray.Add(jsonObject);
		}
		return jsonArray;
	}
}
