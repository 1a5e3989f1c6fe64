/*
 * Pairs an asset bundle name with its MD5 string; it can be loaded from or written to a JSON
 * object with md5 and name keys and changed afterwards through the setters.
 */
using System.Text;
using UnityEngine;

public class BundleInfo
{
	private string md5_;
	private string bundlename_;

	public BundleInfo (JsonValue json)
	{
		md5_ = json.Get ("md5").GetString ();
		bundlename_ = json.Get ("name").GetString ();
	}

	public BundleInfo (string md5, string bundleName)
	{
		md5_ = md5;
		bundlename_ = bundleName;
	}

	/// <summary>
	/// Uses the same keys the JSON constructor reads, so the output can be fed back into it.
	/// </summary>
	public JsonValue ToJsonValue ()
	{
		JsonValue jsonVal = new JsonValue ();
		jsonVal.Add ("md5", md5_);
		jsonVal.Add ("name", bundlename_);

		return jsonVal;
	}

	public void SetMD5 (string val)
	{
		md5_ = val;
	}

	public void SetBundleName (string val)
	{
		bundlename_ = val;
	}

	public string GetMD5 ()
	{
		return md5_;
	}

	public string GetBundleName ()
	{
		return bundlename_;
	}
}
