/*
 * Holds a command's code, body and target address plus three flag switches, and ToBytes turns them
 * into one frame. WriteFrame is static, so a frame can be built from a code, flags and body
 * without an instance.
 */
using System;
using System.IO;
using System.Text;

/// <summary>
/// One request frame: 4-byte big-endian length of the rest, 2-byte command code, 1 byte of flags
/// (1 body zipped, 2 response zipped, 4 develop), then the UTF-8 body, zlib-deflated when zipped.
/// </summary>
public class NetRequest
{
	public const byte FLAG_ZIP = 1;
	public const byte FLAG_RESPONSE_ZIP = 2;
	public const byte FLAG_DEVELOP = 4;

	public short Code { get; set; }

	public string Body { get; set; }

	public string IP { get; set; }

	public int Port { get; set; }

	public bool IsAsync { get; set; }

	private bool isRequestZip_;

	private bool isResponseZip_;

	private bool isDevelop_;

	public void SetRequestZip(bool val)
	{
		isRequestZip_ = val;
	}

	public void SetResponseZip(bool val)
	{
		isResponseZip_ = val;
	}

	public void SetDevelop(bool val)
	{
		isDevelop_ = val;
	}

	public byte[] ToBytes()
	{
		byte flags = 0;
		if (isRequestZip_)
			flags |= FLAG_ZIP;
		if (isResponseZip_)
			flags |= FLAG_RESPONSE_ZIP;
		if (isDevelop_)
			flags |= FLAG_DEVELOP;

		return WriteFrame(Code, flags, Body);
	}

	public static byte[] WriteFrame(short code, byte flags, string body)
	{
		// A null body is sent as an empty one, leaving 3 bytes after the length.
		byte[] data = Encoding.UTF8.GetBytes(body == null ? string.Empty : body);
		if ((flags & FLAG_ZIP) != 0)
		{
			data = NetCallable.Deflate(data);
		}

		// The length counts code, flags and body but not itself. Example: an unzipped body "ab"
		// gives length 5 and a 9-byte frame.
		int length = 3 + data.Length;
		byte[] frame = new byte[4 + length];
		frame[0] = (byte)(length >> 24);
		frame[1] = (byte)(length >> 16);
		frame[2] = (byte)(length >> 8);
		frame[3] = (byte)length;
		// The code is written high byte first, the same order NetCallable reads the reply code in.
		frame[4] = (byte)(code >> 8);
		frame[5] = (byte)code;
		frame[6] = flags;
		Buffer.BlockCopy(data, 0, frame, 7, data.Length);
		return frame;
	}
}
