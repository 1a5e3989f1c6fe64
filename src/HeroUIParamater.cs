using UnityEngine;

/// <summary>
/// Layout constants for the hero equipment grid; the value 4 is the number of items in one row.
/// </summary>
public class HeroUIParamater
{
	public const int min_equipment_border = 40;
	public const int equipment_one_line_num = 4;
	public const int min_equipment_colCount = 10;
}
