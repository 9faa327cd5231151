// Stand-in for the game's server: what it keeps (accounts with SRP verifiers, roles, mails, redeem codes,
// pay orders, stored saves), in memory, shared by the login server, the game server and the HTTP endpoints.
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using System.Security.Cryptography;
using System.Text;

namespace GameServer
{
	public class Account
	{
		public long Id;
		public string Name;
		public byte[] Salt;
		public BigInteger Verifier;
		public byte[] SessionKey;
		public bool HasRole;
		public List<MailItem> Mails = new List<MailItem>();
	}

	public class MailItem
	{
		public long Id;
		public string Title, Text;
		public bool IsRead;
		public long SendTime;
		public int ItemId, ItemNum;
	}

	public class RedeemCode
	{
		public int GoodsId, GoodsNum;
		public long UsedBy;
	}

	public class Order
	{
		public string Id, GoodsId;
		public long AccountId;
		public bool Paid;
	}

	public class SaveBucket
	{
		public int OperateId, Type;
		public long AccountId, Gold;
		public string FileName, ObjKey, SaveTime, Md5;
		public bool Stored;
		public string File => ObjKey.Split('/')[2];
	}

	public class Store
	{
		public static readonly BigInteger N = BigInteger.Parse("0894B645E89E1535BBDAD5B8B290650530801B18EBFBF5E8FAB3C82872A3E9BB7", System.Globalization.NumberStyles.HexNumber);
		public static readonly BigInteger G = 7, K = 3;

		public readonly Dictionary<string, Account> Accounts = new Dictionary<string, Account>();
		public readonly Dictionary<string, RedeemCode> Codes = new Dictionary<string, RedeemCode> {
			{ "ONSEN2026", new RedeemCode { GoodsId = 1, GoodsNum = 10000 } },
			{ "WELCOME", new RedeemCode { GoodsId = 2, GoodsNum = 1 } } };
		public readonly Dictionary<string, string> Prices = new Dictionary<string, string> { { GameDefines.GoodsId, "12.00" } };
		public readonly List<Order> Orders = new List<Order>();
		public readonly List<SaveBucket> Buckets = new List<SaveBucket>();
		public readonly Dictionary<string, SortedDictionary<int, byte[]>> Files = new Dictionary<string, SortedDictionary<int, byte[]>>();
		long nextId_ = 1000;

		public long NextId()
		{
			return ++nextId_;
		}

		// the account of that name; a new one gets the device id as its password and a welcome mail
		public Account Login(string name, string device)
		{
			if (Accounts.TryGetValue(name, out Account account))
				return account;
			byte[] salt = RandomNumberGenerator.GetBytes(32);
			account = new Account { Id = NextId(), Name = name, Salt = salt,
				Verifier = BigInteger.ModPow(G, Int(Hash(salt, Hash(Encoding.UTF8.GetBytes(name + ":" + device)))), N) };
			account.Mails.Add(new MailItem { Id = NextId(), Title = "ようこそ", Text = "温泉旅館へようこそ。開業祝いをお受け取りください。",
				SendTime = System.DateTimeOffset.UtcNow.ToUnixTimeSeconds(), ItemId = 1, ItemNum = 5000 });
			return Accounts[name] = account;
		}

		public Account ById(long id)
		{
			return Accounts.Values.FirstOrDefault(a => a.Id == id && a.SessionKey != null);
		}

		public byte[] FileData(string name)
		{
			return Files.TryGetValue(name, out var parts) ? parts.Values.SelectMany(p => p).ToArray() : null;
		}

		public static byte[] Hash(params byte[][] parts)
		{
			using IncrementalHash sha = IncrementalHash.CreateHash(HashAlgorithmName.SHA1);
			foreach (byte[] part in parts)
				sha.AppendData(part);
			return sha.GetHashAndReset();
		}

		public static BigInteger Int(byte[] bytes) => new BigInteger(bytes, true, true);

		public static byte[] Bytes(BigInteger value) => value.ToByteArray(true, true);
	}
}
