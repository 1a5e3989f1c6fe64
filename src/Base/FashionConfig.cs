/*
 * Holds one fashion's static configuration, read from JSON through a custom converter, with a
 * getter for each property. Its GetType returns the int type and hides object.GetType when called
 * through a FashionConfig reference.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
namespace Base
{
	[JsonConverter(typeof(FashionConfigConverter))]
	public class FashionConfig
	{
		public FashionConfig ()
		{
		}
		public int id{set;get;}
		public int type{set;get;}
		public int quality{set;get;}
		public JsonValue trasformatInfo{set;get;}
		public List<int> modelConnectInfo{set;get;}

		public int GetId()
		{
			return id;
		}
		public int GetType()
		{
			return type;
		}
		public int GetQuality()
		{
			return quality;
		}
		public JsonValue GetTransformatInfo()
		{
			return trasformatInfo;
		}
		public List<int> GetModelConnectInfo()
		{
			return modelConnectInfo;
		}
	}
}
