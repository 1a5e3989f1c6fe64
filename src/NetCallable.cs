/*
 * Performs a blocking request-reply exchange: Call connects with a timeout, writes the frame built
 * by NetRequest, reads a 4-byte length and then that many bytes, and splits them into code, flags
 * and body. ReadFully loops because a single Read can return fewer bytes than asked. Deflate and
 * Inflate are the zlib helpers that NetRequest and Call use for zipped bodies.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Text;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;

/// <summary>
/// Sends one NetRequest over its own TCP connection and reads the reply frame, which has the same
/// layout as the request (flag 1 marks a zipped body). Call returns null on any failure.
/// </summary>
public class NetCallable
{
	public const int TIMEOUT = 15000;

	private NetRequest request_;

	public NetCallable(NetRequest request)
	{
		request_ = request;
	}

	public NetResponse Call()
	{
		Stopwatch watch = Stopwatch.StartNew();
		try
		{
			using (TcpClient client = new TcpClient())
			{
				client.SendTimeout = TIMEOUT;
				client.ReceiveTimeout = TIMEOUT;
				// The connect waits at most TIMEOUT milliseconds (15 s); a timed-out connect
				// returns null without logging.
				if (!client.ConnectAsync(request_.IP, request_.Port).Wait(TIMEOUT))
				{
					return null;
				}

				NetworkStream stream = client.GetStream();
				byte[] frame = request_.ToBytes();
				stream.Write(frame, 0, frame.Length);

				byte[] head = ReadFully(stream, 4);
				// Big-endian length of everything after the header: 2 code bytes, 1 flag byte and
				// the body, so data gets length minus 3 bytes. Example: length 8 leaves a 5-byte
				// body.
				int length = (head[0] << 24) | (head[1] << 16) | (head[2] << 8) | head[3];
				byte[] rest = ReadFully(stream, length);

				byte[] data = new byte[length - 3];
				Buffer.BlockCopy(rest, 3, data, 0, data.Length);
				if ((rest[2] & NetRequest.FLAG_ZIP) != 0)
				{
					data = Inflate(data);
				}

				NetResponse response = new NetResponse();
				response.Code = (short)((rest[0] << 8) | rest[1]);
				response.Body = Encoding.UTF8.GetString(data);
				// The time includes connecting, writing, reading and any inflating.
				response.SpanTime = (int)watch.ElapsedMilliseconds;
				return response;
			}
		}
		catch (Exception e)
		{
			BJDebug.Log("[NetCallable] " + request_.Code + " " + e.Message);
			return null;
		}
	}

	static byte[] ReadFully(Stream stream, int count)
	{
		byte[] buffer = new byte[count];
		int offset = 0;
		while (offset < count)
		{
			int read = stream.Read(buffer, offset, count - offset);
			if (read <= 0)
			{
				// A connection that closes before count bytes arrive throws here, and Call's catch
				// turns that into null.
				throw new EndOfStreamException();
			}
			offset += read;
		}
		return buffer;
	}

	public static byte[] Deflate(byte[] data)
	{
		MemoryStream output = new MemoryStream();
		using (DeflaterOutputStream zip = new DeflaterOutputStream(output))
		{
			zip.Write(data, 0, data.Length);
		}
		return output.ToArray();
	}

	public static byte[] Inflate(byte[] data)
	{
		MemoryStream output = new MemoryStream();
		using (InflaterInputStream zip = new InflaterInputStream(new MemoryStream(data)))
		{
			zip.CopyTo(output);
		}
		return output.ToArray();
	}
}
