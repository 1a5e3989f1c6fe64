/*
 * Integer layout constants for the equipment intensify view: border 40, four per line, minimum
 * column count 10.
 */
using UnityEngine;

public class EquipIntensifyParamater
{
    public const int min_equipment_border = 40;
    public const int equipment_one_line_num = 4;
    public const int min_equipment_colCount = 10;
}
