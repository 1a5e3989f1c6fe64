/*
 * Empty data type with only a parameterless constructor and no state.
 */
using Newtonsoft.Json;
using UnityEngine;
namespace Base
{
	public class FashionCharactorData
	{
		public FashionCharactorData ()
		{
		}
	}
}
