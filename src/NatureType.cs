/// <summary>
/// Element types with fixed values 0 to 5, nature_all taking 0.
/// </summary>
public enum NatureType
{
	nature_all = 0,
	nature_fire = 1,
	nature_water = 2,
	nature_wood = 3,
	nature_bare = 4,
	nature_dark = 5,
}
