// Stand-in for the game's server: one client connection to the login or game server. Frames as NetManager's
// (little-endian size and opcode, protobuf body; the header ARC4-encrypted with the SRP session key once in the game).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Numerics;
using System.Security.Cryptography;
using rennotia;

namespace GameServer
{
	public class Session
	{
		const int OK = ErrorCodes.OK, NOT_FOUND = 10003, REFUSED = 10001, CODE_USED = 30031, CODE_UNKNOWN = 30032;
		readonly Server server_;
		readonly Socket socket_;
		Store store_ => server_.Store;
		Cryptography.PacketCrypt crypt_;
		Account account_;
		BigInteger b_;
		byte[] B_;

		public Session(Server server, Socket socket)
		{
			server_ = server;
			socket_ = socket;
		}

		public void Run()
		{
			try
			{
				while (true)
				{
					byte[] header = Read(6);
					crypt_?.DecryptRecv(header, 6);
					PacketOpcode op = (PacketOpcode)BitConverter.ToUInt16(header, 4);
					MemoryStream body = new MemoryStream(Read(BitConverter.ToInt32(header, 0) - 6));
					Console.WriteLine("[server] " + op);
					lock (store_)
						Handle(op, body);
				}
			}
			catch (Exception e)
			{
				if (!(e is IOException || e is SocketException))
					Console.WriteLine("[server] " + e.Message);
			}
			socket_.Close();
		}

		byte[] Read(int len)
		{
			byte[] bytes = new byte[len];
			for (int n = 0, r; n < len; n += r)
				if ((r = socket_.Receive(bytes, n, len - n, SocketFlags.None)) == 0)
					throw new IOException("closed");
			return bytes;
		}

		void Send(PacketOpcode op, object message)
		{
			MemoryStream ms = new MemoryStream();
			ProtoBuf.Serializer.NonGeneric.Serialize(ms, message);
			byte[] packet = new byte[ms.Length + 6];
			TypeConvertUtil.intToBytes(packet.Length, true).CopyTo(packet, 0);
			TypeConvertUtil.shortToBytes((short)op, true).CopyTo(packet, 4);
			crypt_?.EncryptSend(packet, 6);
			ms.ToArray().CopyTo(packet, 6);
			socket_.Send(packet);
		}

		static T Read<T>(Stream body) => ProtoBuf.Serializer.Deserialize<T>(body);

		void Handle(PacketOpcode op, MemoryStream body)
		{
			switch (op)
			{
				case PacketOpcode.CHANNEL_AND_VERSION_REQ:
					C2LS_Channel_And_Version_Req version = Read<C2LS_Channel_And_Version_Req>(body);
					Send(op, new LS2C_Channel_And_Version_Res { errorCode = OK, isEnforceUpgrade = StrParser.ParseDecInt(version.versionNum, 0) < server_.MinVersion });
					break;
				case PacketOpcode.LOGIN_CHALLENGE_REQ:
					C2LS_Login_Challenge_Req challenge = Read<C2LS_Login_Challenge_Req>(body);
					account_ = store_.Login(challenge.accountName, challenge.deviceUniqueID);
					b_ = Store.Int(RandomNumberGenerator.GetBytes(32));
					B_ = Store.Bytes((Store.K * account_.Verifier + BigInteger.ModPow(Store.G, b_, Store.N)) % Store.N);
					Send(op, new LS2C_Login_Challenge_Res { errorCode = OK, salt = account_.Salt, b = B_ });
					break;
				case PacketOpcode.LOGIN_PROOF_REQ:
					LoginProof(Read<C2LS_Login_Proof_Req>(body));
					break;
				case PacketOpcode.CONFORM_SERVER_REQ:
					C2LS_Confirm_Server_Req confirm = Read<C2LS_Confirm_Server_Req>(body);
					bool known = account_?.SessionKey != null && account_.Id == confirm.accountID && confirm.serverID == Server.SERVER_ID;
					Send(op, new LS2C_Confirm_Server_Res { errorCode = known ? OK : REFUSED, serverID = confirm.serverID });
					break;
				case PacketOpcode.C2GS_LOGIN_GAME_SERVER_REQ:
				case PacketOpcode.C2GS_RECONNECT_REQ:
					long roleId = op == PacketOpcode.C2GS_RECONNECT_REQ ? Read<C2GS_Reconnection_Req>(body).roleId : Read<C2GS_Enter_Game_Req>(body).roleId;
					account_ = store_.ById(roleId);
					if (account_ != null && op == PacketOpcode.C2GS_LOGIN_GAME_SERVER_REQ)
					{
						account_.HasRole = true;
						Send(op, new GS2C_Enter_Game_Res { errorCode = OK, playerRole = new Player_Role { roleId = account_.Id, roleName = account_.Name, roleLevel = 1, serverId = Server.SERVER_ID } });
					}
					else
						Send(op, new GS2C_Reconnection_Res { errorCode = account_ != null && account_.HasRole ? OK : REFUSED });
					if (account_ != null)
						crypt_ = new Cryptography.PacketCrypt(account_.SessionKey);
					break;
				case PacketOpcode.C2GS_HEARTBEAT_REQ:
					Send(op, new GS2C_Heartbeat_Res { errorCode = OK });
					break;
				default:
					if (account_?.HasRole == true)
						HandleGame(op, body);
					break;
			}
		}

		void LoginProof(C2LS_Login_Proof_Req proof)
		{
			BigInteger A = Store.Int(proof.a), v = account_.Verifier;
			byte[] key = Store.Hash(Store.Bytes(BigInteger.ModPow(A * BigInteger.ModPow(v, Store.Int(Store.Hash(proof.a, B_)), Store.N) % Store.N, b_, Store.N)));
			byte[] m1 = Store.Hash(proof.a, B_, key);
			if (A % Store.N == 0 || !m1.SequenceEqual(proof.m1))
			{
				Send(PacketOpcode.LOGIN_PROOF_REQ, new LS2C_Login_Proof_Res { errorCode = REFUSED });
				return;
			}
			account_.SessionKey = key;
			LS2C_Login_Proof_Res res = new LS2C_Login_Proof_Res { errorCode = OK, m2 = Store.Hash(proof.a, m1, key), accountID = account_.Id, playerName = account_.Name };
			res.allGameList.Add(new LS2C_Login_Proof_Res.LoginGameServer { id = Server.SERVER_ID, name = "温泉", ip = server_.Host, port = server_.GamePort, loginState = 1, recommendState = 1 });
			Send(PacketOpcode.LOGIN_PROOF_REQ, res);
			LS2C_Login_Game_Notify_Res notice = new LS2C_Login_Game_Notify_Res { errorCode = OK };
			notice.bulletins.Add(new LS2C_Login_Game_Notify_Res.BulletinBoardInfo { title = "お知らせ", content = "サーバーは稼働中です。" });
			Send(PacketOpcode.ALL_GAME_BULLETIN_BOARD, notice);
		}

		void HandleGame(PacketOpcode op, MemoryStream body)
		{
			switch (op)
			{
				case PacketOpcode.C2GS_Mail_List_Req:
					C2GS_Mail_List_Req list = Read<C2GS_Mail_List_Req>(body);
					GS2C_Mail_List_Res mails = new GS2C_Mail_List_Res { errorCode = OK, totalMailNum = account_.Mails.Count };
					foreach (MailItem m in account_.Mails.Skip(list.@from).Take(list.to - list.@from))
					{
						Mail_Proto mail = new Mail_Proto { mailId = m.Id, title = m.Title, context = m.Text, sendtime = m.SendTime, isRead = m.IsRead, isHaveItem = m.ItemNum > 0 };
						if (m.ItemNum > 0)
							mail.items.Add(new RewardItem { itemId = m.ItemId, itemNum = m.ItemNum });
						mails.mail.Add(mail);
					}
					Send(op, mails);
					break;
				case PacketOpcode.C2GS_Mail_Read_Req:
					MailItem read = account_.Mails.Find(m => m.Id == Read<C2GS_Mail_Read_Req>(body).mailId);
					if (read != null)
						read.IsRead = true;
					Send(op, new GS2C_Mail_Read_Res { errorCode = read != null ? OK : NOT_FOUND });
					break;
				case PacketOpcode.C2GS_Redeem_CODE_Exchange_REQ:
					store_.Codes.TryGetValue(Read<C2GS_Redeem_Code_Exchange_Req>(body).redeemCode.Trim().ToUpperInvariant(), out RedeemCode code);
					GS2C_Redeem_Code_Exchange_Res redeem = new GS2C_Redeem_Code_Exchange_Res { errorCode = code == null ? CODE_UNKNOWN : code.UsedBy != 0 ? CODE_USED : OK };
					if (redeem.errorCode == OK)
					{
						code.UsedBy = account_.Id;
						redeem.exchangeGoods.Add(new GS2C_Redeem_Code_Exchange_Res.Exchange_Goods { goodsId = code.GoodsId, goodsNum = code.GoodsNum });
					}
					Send(op, redeem);
					break;
				case PacketOpcode.PAY_ADD_ORDER_REQ:
					C2GS_Pay_Add_Order_Req add = Read<C2GS_Pay_Add_Order_Req>(body);
					Order order = new Order { Id = "O" + store_.NextId(), GoodsId = add.goodId, AccountId = account_.Id };
					bool sold = store_.Prices.ContainsKey(add.goodId);
					if (sold)
						store_.Orders.Add(order);
					Send(op, new GS2C_Pay_Add_Order_Res { errorCode = sold ? OK : NOT_FOUND, orderId = sold ? order.Id : "", goodsId = add.goodId, extra = add.extra });
					break;
				case PacketOpcode.C2GS_Get_Player_Pay_Info_Req:
					var paid = store_.Orders.Where(o => o.AccountId == account_.Id && o.Paid).GroupBy(o => o.GoodsId).ToList();
					GS2C_Get_Player_Pay_Info_Res info = new GS2C_Get_Player_Pay_Info_Res { errorcode = OK, totalBuyTimes = paid.Sum(g => g.Count()) };
					info.payGoods.AddRange(paid.Select(g => new GS2C_Get_Player_Pay_Info_Res.PayGood { goodRegId = g.Key, buyTimes = g.Count() }));
					Send(op, info);
					break;
				case PacketOpcode.C2GS_PAY_IS_BUY_REQ:
					string goods = Read<C2GS_Pay_Is_Buy_Req>(body).publishChannel.Split("#@#").Last();
					Send(op, new GS2C_Pay_Is_Buy_Res { errorCode = store_.Prices.ContainsKey(goods) ? OK : NOT_FOUND, isBuy = store_.Orders.Any(o => o.AccountId == account_.Id && o.GoodsId == goods && o.Paid),
						discountPrice = store_.Prices.GetValueOrDefault(goods, "0.00") });
					break;
				case PacketOpcode.C2GS_OSS_PUT_BUCKET_REQ:
					C2GS_OSS_Put_Bucket_Req put = Read<C2GS_OSS_Put_Bucket_Req>(body);
					SaveBucket bucket = new SaveBucket { OperateId = (int)store_.NextId(), Type = put.type, AccountId = account_.Id, Gold = put.gold, FileName = put.fname,
						ObjKey = GameDefines.GAME_ID + "/" + account_.Id + "/" + put.objKey, SaveTime = put.saveTime };
					store_.Buckets.Add(bucket);
					Send(op, new GS2C_OSS_Put_Bucket_Res { errorCode = OK, operateId = bucket.OperateId, bucket = Server.BUCKET, objKey = bucket.ObjKey, bufIndex = put.bufIndex });
					break;
				case PacketOpcode.C2GS_OSS_NOTIFY_End_REQ:
					C2GS_OSS_Notify_End_Req end = Read<C2GS_OSS_Notify_End_Req>(body);
					SaveBucket done = store_.Buckets.Find(s => s.OperateId == end.operateId && s.AccountId == account_.Id);
					byte[] data = done == null ? null : store_.FileData(done.File);
					if (done != null && (end.result != 1 || data == null))
						store_.Buckets.Remove(done);
					else if (done != null)
					{
						store_.Buckets.RemoveAll(s => s != done && s.Stored && s.AccountId == done.AccountId && s.ObjKey == done.ObjKey);
						done.Stored = true;
						done.Md5 = DataHelper.GetMD5HashFromByteArry(data);
					}
					Send(op, new GS2C_OSS_Notify_End_Res { errorCode = done != null && done.Stored ? OK : NOT_FOUND, operateId = end.operateId });
					break;
				case PacketOpcode.C2GS_OSS_GET_BUCKET_REQ:
					GS2C_OSS_Get_Bucket_Res saves = new GS2C_OSS_Get_Bucket_Res { errorCode = OK };
					saves.userBuckets.AddRange(store_.Buckets.Where(s => s.AccountId == account_.Id && s.Stored).Select(s => new GS2C_OSS_Get_Bucket_Res.UserBucket {
						operateId = s.OperateId, gameId = GameDefines.GAME_ID, bucket = Server.BUCKET, objKey = s.ObjKey, gold = s.Gold, saveTime = s.SaveTime, md5 = s.Md5, fname = s.FileName, type = s.Type }));
					Send(op, saves);
					break;
			}
		}
	}
}
