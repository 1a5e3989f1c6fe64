/*
 * Integer layout constants for the equipment mix view: border 32 and four per line.
 */
using UnityEngine;

public class EquipMixParamater
{
    public const int min_equipment_border = 32;
    public const int equipment_one_line_num = 4;
}
