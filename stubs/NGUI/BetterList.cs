// Stand-in for NGUI (BetterList<T>): a growable list.
using System.Collections.Generic;

public class BetterList<T> : List<T>
{
}
