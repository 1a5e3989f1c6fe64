// Stand-in for the game server (load balancer and game server): a plain TCP server on 127.0.0.1 that answers the start-up and login commands in the client's NetRequest frame form.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

namespace GameServer
{
	/// <summary>
	/// One connection carries one request frame and one reply frame: 4-byte big-endian length of
	/// the rest, 2-byte command code, 1 flag byte (1 body zlib-compressed, 2 reply compressed),
	/// then the UTF-8 JSON body. Non-negative codes carry {"sign","command","root":{fields}};
	/// negative codes carry the field map itself. Every reply is computed from the request's
	/// fields; "sc" 0 is success.
	/// </summary>
	public static partial class GameServerStandIn
	{
		const byte FLAG_ZIP = 1;
		const byte FLAG_RESPONSE_ZIP = 2;

		static TcpListener listener_;
		static int port_;
		static readonly object lock_ = new object();
		static readonly List<string> log_ = new List<string>();

		/// <summary>Starts the server once (port 0 picks a free port) and returns its port; each call starts a new run from the run folder's player.</summary>
		public static int Start(int port = 0)
		{
			lock (lock_)
			{
				player_ = null;
				if (listener_ != null)
					return port_;
				listener_ = new TcpListener(IPAddress.Loopback, port);
				listener_.Start();
				port_ = ((IPEndPoint)listener_.LocalEndpoint).Port;
				Thread thread = new Thread(AcceptLoop) { IsBackground = true, Name = "GameServerStandIn" };
				thread.Start();
				return port_;
			}
		}

		/// <summary>Command codes received so far, with the request's fields, e.g. "304 {...}".</summary>
		public static string[] GetLog()
		{
			lock (log_)
				return log_.ToArray();
		}

		static void AcceptLoop()
		{
			while (true)
			{
				TcpClient client;
				try { client = listener_.AcceptTcpClient(); }
				catch (Exception) { return; }
				new Thread(() => Serve(client)) { IsBackground = true }.Start();
			}
		}

		static void Serve(TcpClient client)
		{
			using (client)
			{
				try
				{
					NetworkStream stream = client.GetStream();
					byte[] head = ReadFully(stream, 4);
					int length = (head[0] << 24) | (head[1] << 16) | (head[2] << 8) | head[3];
					byte[] rest = ReadFully(stream, length);
					short code = (short)((rest[0] << 8) | rest[1]);
					byte flags = rest[2];
					byte[] data = new byte[length - 3];
					Buffer.BlockCopy(rest, 3, data, 0, data.Length);
					if ((flags & FLAG_ZIP) != 0)
						data = Inflate(data);

					JsonObject body = JsonNode.Parse(Encoding.UTF8.GetString(data)) as JsonObject ?? new JsonObject();
					JsonObject fields = code >= 0 && body["root"] is JsonObject root ? root : body;
					lock (log_)
						log_.Add(code + " " + fields.ToJsonString());

					JsonObject reply = Answer(code, fields);
					byte[] replyData = Encoding.UTF8.GetBytes(reply.ToJsonString());
					byte replyFlags = 0;
					if ((flags & FLAG_RESPONSE_ZIP) != 0)
					{
						replyData = Deflate(replyData);
						replyFlags = FLAG_ZIP;
					}
					int replyLength = 3 + replyData.Length;
					byte[] frame = new byte[4 + replyLength];
					frame[0] = (byte)(replyLength >> 24);
					frame[1] = (byte)(replyLength >> 16);
					frame[2] = (byte)(replyLength >> 8);
					frame[3] = (byte)replyLength;
					frame[4] = (byte)(code >> 8);
					frame[5] = (byte)code;
					frame[6] = replyFlags;
					Buffer.BlockCopy(replyData, 0, frame, 7, replyData.Length);
					stream.Write(frame, 0, frame.Length);
				}
				catch (Exception)
				{
				}
			}
		}

		// The player's state: the starting player of player.json, or what an earlier run under the same run folder
		// left; what a request changes is kept, and saved there for the next run.
		static JsonObject player_;
		static string SavedPlayer { get { return Path.Combine(UnityEngine.Application.RunDir, "server-player.json"); } }
		static JsonObject Player
		{
			get
			{
				if (player_ == null)
					player_ = (JsonObject)JsonNode.Parse(File.ReadAllText(File.Exists(SavedPlayer) ? SavedPlayer : Path.Combine(AppContext.BaseDirectory, "GameServer", "player.json")));
				return player_;
			}
		}

		static string Str(JsonObject fields, string key)
		{
			JsonNode node = fields[key];
			return node == null ? string.Empty : node.ToString();
		}

		static int Int(JsonObject fields, string key)
		{
			int value;
			return int.TryParse(Str(fields, key), out value) ? value : 0;
		}

		static JsonObject Answer(short code, JsonObject fields)
		{
			JsonObject reply = new JsonObject();
			reply["sc"] = 0;
			long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds(); // "tc" is in seconds
			switch (code)
			{
				case 304: // version: the client's own version is the newest, so no update is asked for
					reply["versionCode"] = Int(fields, "versionCode");
					reply["openSocial"] = 1;
					reply["upgradeUrl"] = string.Empty;
					reply["notExit"] = 0;
					reply["notLogout"] = 0;
					reply["force"] = 0;
					break;
				case 300: // server list: one game server, this stand-in
				{
					JsonObject area = new JsonObject();
					area["areaId"] = 1;
					area["areaName"] = "127.0.0.1:" + port_;
					area["status"] = 0;
					area["publishTime"] = 0;
					area["host"] = "127.0.0.1";
					area["port"] = port_;
					area["order"] = 1;
					area["isSuggest"] = 1;
					area["isAudit"] = 0;
					reply["areaList"] = new JsonArray(area);
					reply["recentLoginJa"] = new JsonArray();
					reply["notice"] = string.Empty;
					reply["tc"] = now;
					break;
				}
				case 200: // bundle sync: nothing to download
					reply["downloadUrl"] = string.Empty;
					reply["isHotUpdate"] = 0;
					break;
				case 20017: // config sync: no config differs
					reply["downloadUrl"] = string.Empty;
					reply["configs"] = new JsonArray();
					break;
				case 450: // quick login: a visitor id made from the device account
				case 102:
					if (Str(fields, "account").Length == 0)
						return Error(-2);
					reply["uid"] = "guest_" + Str(fields, "account");
					break;
				case 401: // account login
					if (Str(fields, "account").Length == 0 || Str(fields, "password").Length == 0)
						return Error(-2);
					reply["uin"] = Str(fields, "account");
					break;
				case 20002: // player login / basic data: the profile of the login id
				{
					string loginId = Str(fields, "loginId");
					if (loginId.Length == 0 && Str(fields, "gpId").Length == 0)
						return Error(1014); // NOT_EXISTS_ROW: no player for an empty id
					JsonObject profile = (JsonObject)Player["profile"].DeepClone();
					profile["gpId"] = "gp_" + (loginId.Length > 0 ? loginId : Str(fields, "gpId"));
					profile["name"] = loginId;
					profile["areaId"] = Int(fields, "areaId");
					profile["guidInfo"] = Player["guide"].DeepClone(); // tasks the player has ended; none for a new player, so the first guide task starts
					profile["usedFishGameCount"] = Player["fish"]["usedFishGameCount"].DeepClone();
					profile["boughtFishGameCount"] = Player["fish"]["boughtFishGameCount"].DeepClone();
					reply["curEventStoryId"] = 1; // the festival (navigation 10092) is on for a week from the login
					reply["eventStoryBeginTime"] = now - 60;
					reply["eventStoryEndTime"] = now + 7 * 24 * 3600;
					reply["exist"] = 1;
					reply["gameProfile"] = profile;
					break;
				}
				case 20001: // time sync / ping
					reply["tc"] = now;
					break;
				case 21816: // the login's follow-ups: the player's bought counts, events and goods (mailbox, friends and blacklist: the social part)
					reply["buyCount"] = 0;
					reply["receJa"] = new JsonArray();
					break;
				case 23011:
					reply["eventIds"] = new JsonArray();
					break;
				case 21802:
					reply["boughtGoodIds"] = new JsonArray();
					break;
				case 306: // error log
				case 308: // push token
				case 311: // statistics
				case 453: // role created
					break;
				default:
					// Each part's commands are answered in its own file, from the request and the player's state.
					lock (lock_)
					{
						if (AnswerHero(code, fields, reply) || AnswerWorld(code, fields, reply) || AnswerSocial(code, fields, reply) || AnswerStore(code, fields, reply) || AnswerBag(code, fields, reply))
						{
							File.WriteAllText(SavedPlayer + ".tmp", Player.ToJsonString());
							File.Move(SavedPlayer + ".tmp", SavedPlayer, true);
							break;
						}
					}
					return Error(-1);
			}
			return reply;
		}

		static JsonObject Error(int sc)
		{
			JsonObject reply = new JsonObject();
			reply["sc"] = sc;
			return reply;
		}

		static byte[] ReadFully(Stream stream, int count)
		{
			byte[] buffer = new byte[count];
			int offset = 0;
			while (offset < count)
			{
				int read = stream.Read(buffer, offset, count - offset);
				if (read <= 0)
					throw new EndOfStreamException();
				offset += read;
			}
			return buffer;
		}

		static byte[] Deflate(byte[] data)
		{
			MemoryStream output = new MemoryStream();
			using (ZLibStream zip = new ZLibStream(output, CompressionLevel.Fastest))
				zip.Write(data, 0, data.Length);
			return output.ToArray();
		}

		static byte[] Inflate(byte[] data)
		{
			MemoryStream output = new MemoryStream();
			using (ZLibStream zip = new ZLibStream(new MemoryStream(data), CompressionMode.Decompress))
				zip.CopyTo(output);
			return output.ToArray();
		}
	}
}
