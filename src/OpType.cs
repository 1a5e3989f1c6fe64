/*
 * Serializable pairing of an operation name with a level limit. The constants list the operation
 * names, and eventName defaults to empty rather than null.
 */
using System;

[Serializable]
public class OpType
{
	public OpType(string opStrVal, int lvLimitVal)
	{
		this.opStr = opStrVal;
		this.lvLimit = lvLimitVal;
	}

	public string GetOpStr()
	{
		return this.opStr;
	}

	public int GetLvLimit()
	{
		return this.lvLimit;
	}

	public const string move = "move";

	public const string info = "info";

	public const string dismantle = "dismantle";

	public const string upgrade = "upgrade";

	public const string setting = "setting";

	public const string back = "back";

	public const string TP = "TP";

	public string opStr;

	public int lvLimit;

	public string eventName = string.Empty;
}
