/*
 * Serializable Unity data holder for upload settings: host, user, pass, port, target directory and
 * a zip file name, filled from the Inspector or serialized data, with no behavior of its own.
 */
using System;
using System.Security.Cryptography;
using UnityEngine;

using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.BZip2;
using ICSharpCode.SharpZipLib.Zip.Compression;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;

[Serializable]
public class BJABUploadContent
{
	[SerializeField]
	public string host;

	[SerializeField]
	public string user;

	[SerializeField]
	public string pass;

	[SerializeField]
	public string fileDir;

	[SerializeField]
	public int port;

	[SerializeField]
	public string client_zip_name;
}
