/// <summary>
/// Boolean as an enum: boolFalse is 0, boolTrue is 1.
/// </summary>
public enum BoolType
{
    boolFalse,
    boolTrue,
}
