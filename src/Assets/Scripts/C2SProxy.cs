/*
 * Encodes the client-to-server remote calls for chat, channels, login and party info into ProudNet
 * messages and sends them through RmiProxy.RmiSend. Each call has two overloads: the single-host
 * overload wraps the HostID in a one-element array and delegates to the array overload. The array
 * overload writes the RMI id first and then each argument in parameter order. The receiving side
 * has to read fields in exactly this order and with the same types, so adding, removing or
 * reordering a Write changes what is on the wire. The ids come from Common, and each is passed to
 * RmiSend together with a name constant.
 */
namespace PVPServerC2S
{
	/// <summary>
	/// 채팅/PVP 서버로 보내는 RMI (PVPServerC2S.Stub 이 받는 쪽). RmiID 와 인자 순서는 Stub 과 같다.
	/// </summary>
	public class Proxy : Nettention.Proud.RmiProxy
	{
		/// <summary>
		/// Login for one host. sid is forwarded as it is, and nothing is checked before sending.
		/// </summary>
		public bool Login(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, string sid)
		{
			// A new one-element array is allocated on each call; the encoding itself happens only
			// in the array overload.
			Nettention.Proud.HostID[] __list = new Nettention.Proud.HostID[1];
			__list[0] = remote;
			return Login(__list, rmiContext, sid);
		}

		/// <summary>
		/// Payload: the id Common.Login followed by sid as a string. remotes and rmiContext go to
		/// RmiSend unchanged, and its boolean result is returned.
		/// </summary>
		public bool Login(Nettention.Proud.HostID[] remotes, Nettention.Proud.RmiContext rmiContext, string sid)
		{
			// A fresh Message is built for each call, so nothing carries over from one send to the
			// next.
			Nettention.Proud.Message __msg = new Nettention.Proud.Message();
			Nettention.Proud.RmiID __msgid = Common.Login;
			// The id is written with Message.Write and the arguments with Marshaler.Write. Every
			// array overload in this class puts the id before any argument.
			__msg.Write(__msgid);
			Nettention.Proud.Marshaler.Write(__msg, sid);
			return RmiSend(remotes, rmiContext, __msg, RmiName_Login, Common.Login);
		}

		/// <summary>
		/// Keeps the order msg_type, chat_msg when forwarding. Both are strings, so swapping them
		/// at a call site still compiles.
		/// </summary>
		public bool SendChat(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, string msg_type, string chat_msg)
		{
			Nettention.Proud.HostID[] __list = new Nettention.Proud.HostID[1];
			__list[0] = remote;
			return SendChat(__list, rmiContext, msg_type, chat_msg);
		}

		/// <summary>
		/// Payload: id, msg_type, chat_msg. Swapping the two Writes would still build, but the
		/// receiver would read each string as the other field.
		/// </summary>
		public bool SendChat(Nettention.Proud.HostID[] remotes, Nettention.Proud.RmiContext rmiContext, string msg_type, string chat_msg)
		{
			Nettention.Proud.Message __msg = new Nettention.Proud.Message();
			Nettention.Proud.RmiID __msgid = Common.SendChat;
			__msg.Write(__msgid);
			Nettention.Proud.Marshaler.Write(__msg, msg_type);
			Nettention.Proud.Marshaler.Write(__msg, chat_msg);
			return RmiSend(remotes, rmiContext, __msg, RmiName_SendChat, Common.SendChat);
		}

		/// <summary>
		/// Forwards channel_idx unchanged; no range or sign check is made on this side.
		/// </summary>
		public bool JoinChannel(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, int channel_idx)
		{
			Nettention.Proud.HostID[] __list = new Nettention.Proud.HostID[1];
			__list[0] = remote;
			return JoinChannel(__list, rmiContext, channel_idx);
		}

		/// <summary>
		/// Payload: the id followed by channel_idx, written through the int overload of
		/// Marshaler.Write.
		/// </summary>
		public bool JoinChannel(Nettention.Proud.HostID[] remotes, Nettention.Proud.RmiContext rmiContext, int channel_idx)
		{
			Nettention.Proud.Message __msg = new Nettention.Proud.Message();
			Nettention.Proud.RmiID __msgid = Common.JoinChannel;
			__msg.Write(__msgid);
			Nettention.Proud.Marshaler.Write(__msg, channel_idx);
			return RmiSend(remotes, rmiContext, __msg, RmiName_JoinChannel, Common.JoinChannel);
		}

		/// <summary>
		/// CloseMe takes no arguments, so this overload only builds the host array.
		/// </summary>
		public bool CloseMe(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext)
		{
			Nettention.Proud.HostID[] __list = new Nettention.Proud.HostID[1];
			__list[0] = remote;
			return CloseMe(__list, rmiContext);
		}

		/// <summary>
		/// The message holds only the id Common.CloseMe.
		/// </summary>
		public bool CloseMe(Nettention.Proud.HostID[] remotes, Nettention.Proud.RmiContext rmiContext)
		{
			Nettention.Proud.Message __msg = new Nettention.Proud.Message();
			Nettention.Proud.RmiID __msgid = Common.CloseMe;
			__msg.Write(__msgid);
			return RmiSend(remotes, rmiContext, __msg, RmiName_CloseMe, Common.CloseMe);
		}

		/// <summary>
		/// Forwards fourteen values after rmiContext in declaration order. Level and enchant are
		/// both short, so exchanging them at a call site is not caught by the compiler.
		/// </summary>
		public bool SendMyPartyInfo(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, string profile_url, int elo, int s1_charid, short s1_level, short s1_enchant, byte s1_stratery, int s2_charid, short s2_level, short s2_enchant, byte s2_stratery, int s3_charid, short s3_level, short s3_enchant, byte s3_stratery)
		{
			Nettention.Proud.HostID[] __list = new Nettention.Proud.HostID[1];
			__list[0] = remote;
			return SendMyPartyInfo(__list, rmiContext, profile_url, elo, s1_charid, s1_level, s1_enchant, s1_stratery, s2_charid, s2_level, s2_enchant, s2_stratery, s3_charid, s3_level, s3_enchant, s3_stratery);
		}

		/// <summary>
		/// Layout: id, profile_url, elo, then for s1, s2 and s3 in turn the group charid (int),
		/// level (short), enchant (short), stratery (byte).
		/// </summary>
		public bool SendMyPartyInfo(Nettention.Proud.HostID[] remotes, Nettention.Proud.RmiContext rmiContext, string profile_url, int elo, int s1_charid, short s1_level, short s1_enchant, byte s1_stratery, int s2_charid, short s2_level, short s2_enchant, byte s2_stratery, int s3_charid, short s3_level, short s3_enchant, byte s3_stratery)
		{
			Nettention.Proud.Message __msg = new Nettention.Proud.Message();
			Nettention.Proud.RmiID __msgid = Common.SendMyPartyInfo;
			__msg.Write(__msgid);
			Nettention.Proud.Marshaler.Write(__msg, profile_url);
			Nettention.Proud.Marshaler.Write(__msg, elo);
			Nettention.Proud.Marshaler.Write(__msg, s1_charid);
			// Level and enchant are short and stratery is byte, so C# picks the matching Write
			// overloads and these fields are narrower than the ints beside them. Callers must cast
			// larger values down before the call, and an out-of-range cast wraps silently in
			// unchecked code.
			Nettention.Proud.Marshaler.Write(__msg, s1_level);
			Nettention.Proud.Marshaler.Write(__msg, s1_enchant);
			Nettention.Proud.Marshaler.Write(__msg, s1_stratery);
			Nettention.Proud.Marshaler.Write(__msg, s2_charid);
			Nettention.Proud.Marshaler.Write(__msg, s2_level);
			Nettention.Proud.Marshaler.Write(__msg, s2_enchant);
			Nettention.Proud.Marshaler.Write(__msg, s2_stratery);
			Nettention.Proud.Marshaler.Write(__msg, s3_charid);
			Nettention.Proud.Marshaler.Write(__msg, s3_level);
			Nettention.Proud.Marshaler.Write(__msg, s3_enchant);
			Nettention.Proud.Marshaler.Write(__msg, s3_stratery);
			return RmiSend(remotes, rmiContext, __msg, RmiName_SendMyPartyInfo, Common.SendMyPartyInfo);
		}

		/// <summary>
		/// Twenty values: the fourteen of SendMyPartyInfo plus two item ints for each of s1, s2 and
		/// s3.
		/// </summary>
		public bool SendMyPartyInfo2(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, string profile_url, int elo, int s1_charid, short s1_level, short s1_enchant, byte s1_stratery, int s2_charid, short s2_level, short s2_enchant, byte s2_stratery, int s3_charid, short s3_level, short s3_enchant, byte s3_stratery, int s1_item1, int s1_item2, int s2_item1, int s2_item2, int s3_item1, int s3_item2)
		{
			Nettention.Proud.HostID[] __list = new Nettention.Proud.HostID[1];
			__list[0] = remote;
			return SendMyPartyInfo2(__list, rmiContext, profile_url, elo, s1_charid, s1_level, s1_enchant, s1_stratery, s2_charid, s2_level, s2_enchant, s2_stratery, s3_charid, s3_level, s3_enchant, s3_stratery, s1_item1, s1_item2, s2_item1, s2_item2, s3_item1, s3_item2);
		}

		/// <summary>
		/// Writes the same sequence as SendMyPartyInfo up to s3_stratery, then the six item ints
		/// s1_item1, s1_item2, s2_item1, s2_item2, s3_item1, s3_item2.
		/// </summary>
		public bool SendMyPartyInfo2(Nettention.Proud.HostID[] remotes, Nettention.Proud.RmiContext rmiContext, string profile_url, int elo, int s1_charid, short s1_level, short s1_enchant, byte s1_stratery, int s2_charid, short s2_level, short s2_enchant, byte s2_stratery, int s3_charid, short s3_level, short s3_enchant, byte s3_stratery, int s1_item1, int s1_item2, int s2_item1, int s2_item2, int s3_item1, int s3_item2)
		{
			Nettention.Proud.Message __msg = new Nettention.Proud.Message();
			Nettention.Proud.RmiID __msgid = Common.SendMyPartyInfo2;
			__msg.Write(__msgid);
			Nettention.Proud.Marshaler.Write(__msg, profile_url);
			Nettention.Proud.Marshaler.Write(__msg, elo);
			Nettention.Proud.Marshaler.Write(__msg, s1_charid);
			Nettention.Proud.Marshaler.Write(__msg, s1_level);
			Nettention.Proud.Marshaler.Write(__msg, s1_enchant);
			Nettention.Proud.Marshaler.Write(__msg, s1_stratery);
			Nettention.Proud.Marshaler.Write(__msg, s2_charid);
			Nettention.Proud.Marshaler.Write(__msg, s2_level);
			Nettention.Proud.Marshaler.Write(__msg, s2_enchant);
			Nettention.Proud.Marshaler.Write(__msg, s2_stratery);
			Nettention.Proud.Marshaler.Write(__msg, s3_charid);
			Nettention.Proud.Marshaler.Write(__msg, s3_level);
			Nettention.Proud.Marshaler.Write(__msg, s3_enchant);
			Nettention.Proud.Marshaler.Write(__msg, s3_stratery);
			// The items follow all three character groups instead of sitting inside each group, so
			// a reader must take every group before the first item.
			Nettention.Proud.Marshaler.Write(__msg, s1_item1);
			Nettention.Proud.Marshaler.Write(__msg, s1_item2);
			Nettention.Proud.Marshaler.Write(__msg, s2_item1);
			Nettention.Proud.Marshaler.Write(__msg, s2_item2);
			Nettention.Proud.Marshaler.Write(__msg, s3_item1);
			Nettention.Proud.Marshaler.Write(__msg, s3_item2);
			return RmiSend(remotes, rmiContext, __msg, RmiName_SendMyPartyInfo2, Common.SendMyPartyInfo2);
		}

		/// <summary>
		/// Twenty-one values: SendMyPartyInfo2's parameters with pscore inserted between
		/// profile_url and elo.
		/// </summary>
		public bool SendMyPartyInfo3(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, string profile_url, int pscore, int elo, int s1_charid, short s1_level, short s1_enchant, byte s1_stratery, int s2_charid, short s2_level, short s2_enchant, byte s2_stratery, int s3_charid, short s3_level, short s3_enchant, byte s3_stratery, int s1_item1, int s1_item2, int s2_item1, int s2_item2, int s3_item1, int s3_item2)
		{
			Nettention.Proud.HostID[] __list = new Nettention.Proud.HostID[1];
			__list[0] = remote;
			return SendMyPartyInfo3(__list, rmiContext, profile_url, pscore, elo, s1_charid, s1_level, s1_enchant, s1_stratery, s2_charid, s2_level, s2_enchant, s2_stratery, s3_charid, s3_level, s3_enchant, s3_stratery, s1_item1, s1_item2, s2_item1, s2_item2, s3_item1, s3_item2);
		}

		/// <summary>
		/// Layout: id, profile_url, pscore, elo, the three character groups, then the six item
		/// ints. The only change from SendMyPartyInfo2 is the added int.
		/// </summary>
		public bool SendMyPartyInfo3(Nettention.Proud.HostID[] remotes, Nettention.Proud.RmiContext rmiContext, string profile_url, int pscore, int elo, int s1_charid, short s1_level, short s1_enchant, byte s1_stratery, int s2_charid, short s2_level, short s2_enchant, byte s2_stratery, int s3_charid, short s3_level, short s3_enchant, byte s3_stratery, int s1_item1, int s1_item2, int s2_item1, int s2_item2, int s3_item1, int s3_item2)
		{
			Nettention.Proud.Message __msg = new Nettention.Proud.Message();
			Nettention.Proud.RmiID __msgid = Common.SendMyPartyInfo3;
			__msg.Write(__msgid);
			Nettention.Proud.Marshaler.Write(__msg, profile_url);
			// pscore comes before elo, so elo is the third field here instead of the second as in
			// SendMyPartyInfo and SendMyPartyInfo2.
			Nettention.Proud.Marshaler.Write(__msg, pscore);
			Nettention.Proud.Marshaler.Write(__msg, elo);
			Nettention.Proud.Marshaler.Write(__msg, s1_charid);
			Nettention.Proud.Marshaler.Write(__msg, s1_level);
			Nettention.Proud.Marshaler.Write(__msg, s1_enchant);
			Nettention.Proud.Marshaler.Write(__msg, s1_stratery);
			Nettention.Proud.Marshaler.Write(__msg, s2_charid);
			Nettention.Proud.Marshaler.Write(__msg, s2_level);
			Nettention.Proud.Marshaler.Write(__msg, s2_enchant);
			Nettention.Proud.Marshaler.Write(__msg, s2_stratery);
			Nettention.Proud.Marshaler.Write(__msg, s3_charid);
			Nettention.Proud.Marshaler.Write(__msg, s3_level);
			Nettention.Proud.Marshaler.Write(__msg, s3_enchant);
			Nettention.Proud.Marshaler.Write(__msg, s3_stratery);
			Nettention.Proud.Marshaler.Write(__msg, s1_item1);
			Nettention.Proud.Marshaler.Write(__msg, s1_item2);
			Nettention.Proud.Marshaler.Write(__msg, s2_item1);
			Nettention.Proud.Marshaler.Write(__msg, s2_item2);
			Nettention.Proud.Marshaler.Write(__msg, s3_item1);
			Nettention.Proud.Marshaler.Write(__msg, s3_item2);
			return RmiSend(remotes, rmiContext, __msg, RmiName_SendMyPartyInfo3, Common.SendMyPartyInfo3);
		}

		/// <summary>
		/// Takes the same parameters, in the same order, as SendMyPartyInfo3.
		/// </summary>
		public bool SendMyLowRankPartyInfo(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, string profile_url, int pscore, int elo, int s1_charid, short s1_level, short s1_enchant, byte s1_stratery, int s2_charid, short s2_level, short s2_enchant, byte s2_stratery, int s3_charid, short s3_level, short s3_enchant, byte s3_stratery, int s1_item1, int s1_item2, int s2_item1, int s2_item2, int s3_item1, int s3_item2)
		{
			Nettention.Proud.HostID[] __list = new Nettention.Proud.HostID[1];
			__list[0] = remote;
			return SendMyLowRankPartyInfo(__list, rmiContext, profile_url, pscore, elo, s1_charid, s1_level, s1_enchant, s1_stratery, s2_charid, s2_level, s2_enchant, s2_stratery, s3_charid, s3_level, s3_enchant, s3_stratery, s1_item1, s1_item2, s2_item1, s2_item2, s3_item1, s3_item2);
		}

		/// <summary>
		/// Writes the same fields in the same order as SendMyPartyInfo3. Only the id
		/// Common.SendMyLowRankPartyInfo and the name constant differ, so the id alone tells the
		/// two messages apart.
		/// </summary>
		public bool SendMyLowRankPartyInfo(Nettention.Proud.HostID[] remotes, Nettention.Proud.RmiContext rmiContext, string profile_url, int pscore, int elo, int s1_charid, short s1_level, short s1_enchant, byte s1_stratery, int s2_charid, short s2_level, short s2_enchant, byte s2_stratery, int s3_charid, short s3_level, short s3_enchant, byte s3_stratery, int s1_item1, int s1_item2, int s2_item1, int s2_item2, int s3_item1, int s3_item2)
		{
			Nettention.Proud.Message __msg = new Nettention.Proud.Message();
			Nettention.Proud.RmiID __msgid = Common.SendMyLowRankPartyInfo;
			__msg.Write(__msgid);
			Nettention.Proud.Marshaler.Write(__msg, profile_url);
			Nettention.Proud.Marshaler.Write(__msg, pscore);
			Nettention.Proud.Marshaler.Write(__msg, elo);
			Nettention.Proud.Marshaler.Write(__msg, s1_charid);
			Nettention.Proud.Marshaler.Write(__msg, s1_level);
			Nettention.Proud.Marshaler.Write(__msg, s1_enchant);
			Nettention.Proud.Marshaler.Write(__msg, s1_stratery);
			Nettention.Proud.Marshaler.Write(__msg, s2_charid);
			Nettention.Proud.Marshaler.Write(__msg, s2_level);
			Nettention.Proud.Marshaler.Write(__msg, s2_enchant);
			Nettention.Proud.Marshaler.Write(__msg, s2_stratery);
			Nettention.Proud.Marshaler.Write(__msg, s3_charid);
			Nettention.Proud.Marshaler.Write(__msg, s3_level);
			Nettention.Proud.Marshaler.Write(__msg, s3_enchant);
			Nettention.Proud.Marshaler.Write(__msg, s3_stratery);
			Nettention.Proud.Marshaler.Write(__msg, s1_item1);
			Nettention.Proud.Marshaler.Write(__msg, s1_item2);
			Nettention.Proud.Marshaler.Write(__msg, s2_item1);
			Nettention.Proud.Marshaler.Write(__msg, s2_item2);
			Nettention.Proud.Marshaler.Write(__msg, s3_item1);
			Nettention.Proud.Marshaler.Write(__msg, s3_item2);
			return RmiSend(remotes, rmiContext, __msg, RmiName_SendMyLowRankPartyInfo, Common.SendMyLowRankPartyInfo);
		}

		/// <summary>
		/// Twenty-seven values: profile_url, pscore, elo, three character groups of four fields,
		/// and four item ints per character.
		/// </summary>
		public bool SendMyPartyInfo4(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, string profile_url, int pscore, int elo, int s1_charid, short s1_level, short s1_enchant, byte s1_stratery, int s2_charid, short s2_level, short s2_enchant, byte s2_stratery, int s3_charid, short s3_level, short s3_enchant, byte s3_stratery, int s1_item1, int s1_item2, int s1_item3, int s1_item4, int s2_item1, int s2_item2, int s2_item3, int s2_item4, int s3_item1, int s3_item2, int s3_item3, int s3_item4)
		{
			Nettention.Proud.HostID[] __list = new Nettention.Proud.HostID[1];
			__list[0] = remote;
			return SendMyPartyInfo4(__list, rmiContext, profile_url, pscore, elo, s1_charid, s1_level, s1_enchant, s1_stratery, s2_charid, s2_level, s2_enchant, s2_stratery, s3_charid, s3_level, s3_enchant, s3_stratery, s1_item1, s1_item2, s1_item3, s1_item4, s2_item1, s2_item2, s2_item3, s2_item4, s3_item1, s3_item2, s3_item3, s3_item4);
		}

		/// <summary>
		/// Layout: id, profile_url, pscore, elo, the character groups for s1, s2 and s3, then the
		/// item ints.
		/// </summary>
		public bool SendMyPartyInfo4(Nettention.Proud.HostID[] remotes, Nettention.Proud.RmiContext rmiContext, string profile_url, int pscore, int elo, int s1_charid, short s1_level, short s1_enchant, byte s1_stratery, int s2_charid, short s2_level, short s2_enchant, byte s2_stratery, int s3_charid, short s3_level, short s3_enchant, byte s3_stratery, int s1_item1, int s1_item2, int s1_item3, int s1_item4, int s2_item1, int s2_item2, int s2_item3, int s2_item4, int s3_item1, int s3_item2, int s3_item3, int s3_item4)
		{
			Nettention.Proud.Message __msg = new Nettention.Proud.Message();
			Nettention.Proud.RmiID __msgid = Common.SendMyPartyInfo4;
			__msg.Write(__msgid);
			Nettention.Proud.Marshaler.Write(__msg, profile_url);
			Nettention.Proud.Marshaler.Write(__msg, pscore);
			Nettention.Proud.Marshaler.Write(__msg, elo);
			Nettention.Proud.Marshaler.Write(__msg, s1_charid);
			Nettention.Proud.Marshaler.Write(__msg, s1_level);
			Nettention.Proud.Marshaler.Write(__msg, s1_enchant);
			Nettention.Proud.Marshaler.Write(__msg, s1_stratery);
			Nettention.Proud.Marshaler.Write(__msg, s2_charid);
			Nettention.Proud.Marshaler.Write(__msg, s2_level);
			Nettention.Proud.Marshaler.Write(__msg, s2_enchant);
			Nettention.Proud.Marshaler.Write(__msg, s2_stratery);
			Nettention.Proud.Marshaler.Write(__msg, s3_charid);
			Nettention.Proud.Marshaler.Write(__msg, s3_level);
			Nettention.Proud.Marshaler.Write(__msg, s3_enchant);
			Nettention.Proud.Marshaler.Write(__msg, s3_stratery);
			// Items are grouped per character: s1_item1 to s1_item4, then the four for s2, then
			// the four for s3, twelve ints in total.
			Nettention.Proud.Marshaler.Write(__msg, s1_item1);
			Nettention.Proud.Marshaler.Write(__msg, s1_item2);
			Nettention.Proud.Marshaler.Write(__msg, s1_item3);
			Nettention.Proud.Marshaler.Write(__msg, s1_item4);
			Nettention.Proud.Marshaler.Write(__msg, s2_item1);
			Nettention.Proud.Marshaler.Write(__msg, s2_item2);
			Nettention.Proud.Marshaler.Write(__msg, s2_item3);
			Nettention.Proud.Marshaler.Write(__msg, s2_item4);
			Nettention.Proud.Marshaler.Write(__msg, s3_item1);
			Nettention.Proud.Marshaler.Write(__msg, s3_item2);
			Nettention.Proud.Marshaler.Write(__msg, s3_item3);
			Nettention.Proud.Marshaler.Write(__msg, s3_item4);
			return RmiSend(remotes, rmiContext, __msg, RmiName_SendMyPartyInfo4, Common.SendMyPartyInfo4);
		}

		/// <summary>
		/// Same parameter list and order as SendMyPartyInfo4.
		/// </summary>
		public bool SendMyLowRankPartyInfo2(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, string profile_url, int pscore, int elo, int s1_charid, short s1_level, short s1_enchant, byte s1_stratery, int s2_charid, short s2_level, short s2_enchant, byte s2_stratery, int s3_charid, short s3_level, short s3_enchant, byte s3_stratery, int s1_item1, int s1_item2, int s1_item3, int s1_item4, int s2_item1, int s2_item2, int s2_item3, int s2_item4, int s3_item1, int s3_item2, int s3_item3, int s3_item4)
		{
			Nettention.Proud.HostID[] __list = new Nettention.Proud.HostID[1];
			__list[0] = remote;
			return SendMyLowRankPartyInfo2(__list, rmiContext, profile_url, pscore, elo, s1_charid, s1_level, s1_enchant, s1_stratery, s2_charid, s2_level, s2_enchant, s2_stratery, s3_charid, s3_level, s3_enchant, s3_stratery, s1_item1, s1_item2, s1_item3, s1_item4, s2_item1, s2_item2, s2_item3, s2_item4, s3_item1, s3_item2, s3_item3, s3_item4);
		}

		/// <summary>
		/// Same Write sequence as SendMyPartyInfo4, sent under Common.SendMyLowRankPartyInfo2.
		/// </summary>
		public bool SendMyLowRankPartyInfo2(Nettention.Proud.HostID[] remotes, Nettention.Proud.RmiContext rmiContext, string profile_url, int pscore, int elo, int s1_charid, short s1_level, short s1_enchant, byte s1_stratery, int s2_charid, short s2_level, short s2_enchant, byte s2_stratery, int s3_charid, short s3_level, short s3_enchant, byte s3_stratery, int s1_item1, int s1_item2, int s1_item3, int s1_item4, int s2_item1, int s2_item2, int s2_item3, int s2_item4, int s3_item1, int s3_item2, int s3_item3, int s3_item4)
		{
			Nettention.Proud.Message __msg = new Nettention.Proud.Message();
			Nettention.Proud.RmiID __msgid = Common.SendMyLowRankPartyInfo2;
			__msg.Write(__msgid);
			Nettention.Proud.Marshaler.Write(__msg, profile_url);
			Nettention.Proud.Marshaler.Write(__msg, pscore);
			Nettention.Proud.Marshaler.Write(__msg, elo);
			Nettention.Proud.Marshaler.Write(__msg, s1_charid);
			Nettention.Proud.Marshaler.Write(__msg, s1_level);
			Nettention.Proud.Marshaler.Write(__msg, s1_enchant);
			Nettention.Proud.Marshaler.Write(__msg, s1_stratery);
			Nettention.Proud.Marshaler.Write(__msg, s2_charid);
			Nettention.Proud.Marshaler.Write(__msg, s2_level);
			Nettention.Proud.Marshaler.Write(__msg, s2_enchant);
			Nettention.Proud.Marshaler.Write(__msg, s2_stratery);
			Nettention.Proud.Marshaler.Write(__msg, s3_charid);
			Nettention.Proud.Marshaler.Write(__msg, s3_level);
			Nettention.Proud.Marshaler.Write(__msg, s3_enchant);
			Nettention.Proud.Marshaler.Write(__msg, s3_stratery);
			Nettention.Proud.Marshaler.Write(__msg, s1_item1);
			Nettention.Proud.Marshaler.Write(__msg, s1_item2);
			Nettention.Proud.Marshaler.Write(__msg, s1_item3);
			Nettention.Proud.Marshaler.Write(__msg, s1_item4);
			Nettention.Proud.Marshaler.Write(__msg, s2_item1);
			Nettention.Proud.Marshaler.Write(__msg, s2_item2);
			Nettention.Proud.Marshaler.Write(__msg, s2_item3);
			Nettention.Proud.Marshaler.Write(__msg, s2_item4);
			Nettention.Proud.Marshaler.Write(__msg, s3_item1);
			Nettention.Proud.Marshaler.Write(__msg, s3_item2);
			Nettention.Proud.Marshaler.Write(__msg, s3_item3);
			Nettention.Proud.Marshaler.Write(__msg, s3_item4);
			return RmiSend(remotes, rmiContext, __msg, RmiName_SendMyLowRankPartyInfo2, Common.SendMyLowRankPartyInfo2);
		}

		/// <summary>
		/// No arguments besides the host and the context.
		/// </summary>
		public bool JoinGuildChannel(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext)
		{
			Nettention.Proud.HostID[] __list = new Nettention.Proud.HostID[1];
			__list[0] = remote;
			return JoinGuildChannel(__list, rmiContext);
		}

		/// <summary>
		/// Only Common.JoinGuildChannel is written; unlike JoinChannel, no channel index goes with
		/// it.
		/// </summary>
		public bool JoinGuildChannel(Nettention.Proud.HostID[] remotes, Nettention.Proud.RmiContext rmiContext)
		{
			Nettention.Proud.Message __msg = new Nettention.Proud.Message();
			Nettention.Proud.RmiID __msgid = Common.JoinGuildChannel;
			__msg.Write(__msgid);
			return RmiSend(remotes, rmiContext, __msg, RmiName_JoinGuildChannel, Common.JoinGuildChannel);
		}

		/// <summary>
		/// Same two-string signature as SendChat, forwarded in the same order.
		/// </summary>
		public bool SendGuildChat(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, string msg_type, string chat_msg)
		{
			Nettention.Proud.HostID[] __list = new Nettention.Proud.HostID[1];
			__list[0] = remote;
			return SendGuildChat(__list, rmiContext, msg_type, chat_msg);
		}

		/// <summary>
		/// Same layout as SendChat (id, then msg_type, then chat_msg), so only the id separates
		/// guild chat from channel chat.
		/// </summary>
		public bool SendGuildChat(Nettention.Proud.HostID[] remotes, Nettention.Proud.RmiContext rmiContext, string msg_type, string chat_msg)
		{
			Nettention.Proud.Message __msg = new Nettention.Proud.Message();
			Nettention.Proud.RmiID __msgid = Common.SendGuildChat;
			__msg.Write(__msgid);
			Nettention.Proud.Marshaler.Write(__msg, msg_type);
			Nettention.Proud.Marshaler.Write(__msg, chat_msg);
			return RmiSend(remotes, rmiContext, __msg, RmiName_SendGuildChat, Common.SendGuildChat);
		}

		/// <summary>
		/// Forwards hash, gid, usn, nick and time_stamp in that order. Four of the five are
		/// strings, so getting them out of order at a call site still compiles.
		/// </summary>
		public bool LoginByHash(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, string hash, int gid, string usn, string nick, string time_stamp)
		{
			Nettention.Proud.HostID[] __list = new Nettention.Proud.HostID[1];
			__list[0] = remote;
			return LoginByHash(__list, rmiContext, hash, gid, usn, nick, time_stamp);
		}

		/// <summary>
		/// Layout: id, hash (string), gid (int), then usn, nick and time_stamp as strings.
		/// time_stamp is sent as text, so its format is whatever the caller put in the string.
		/// </summary>
		public bool LoginByHash(Nettention.Proud.HostID[] remotes, Nettention.Proud.RmiContext rmiContext, string hash, int gid, string usn, string nick, string time_stamp)
		{
			Nettention.Proud.Message __msg = new Nettention.Proud.Message();
			Nettention.Proud.RmiID __msgid = Common.LoginByHash;
			__msg.Write(__msgid);
			Nettention.Proud.Marshaler.Write(__msg, hash);
			Nettention.Proud.Marshaler.Write(__msg, gid);
			Nettention.Proud.Marshaler.Write(__msg, usn);
			Nettention.Proud.Marshaler.Write(__msg, nick);
			Nettention.Proud.Marshaler.Write(__msg, time_stamp);
			return RmiSend(remotes, rmiContext, __msg, RmiName_LoginByHash, Common.LoginByHash);
		}

		/// <summary>
		/// Thirty values: SendMyPartyInfo4's twenty-seven plus one skill int per character.
		/// </summary>
		public bool SendMyPartyInfo5(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, string profile_url, int pscore, int elo, int s1_charid, short s1_level, short s1_enchant, byte s1_stratery, int s2_charid, short s2_level, short s2_enchant, byte s2_stratery, int s3_charid, short s3_level, short s3_enchant, byte s3_stratery, int s1_item1, int s1_item2, int s1_item3, int s1_item4, int s2_item1, int s2_item2, int s2_item3, int s2_item4, int s3_item1, int s3_item2, int s3_item3, int s3_item4, int s1_skill, int s2_skill, int s3_skill)
		{
			Nettention.Proud.HostID[] __list = new Nettention.Proud.HostID[1];
			__list[0] = remote;
			return SendMyPartyInfo5(__list, rmiContext, profile_url, pscore, elo, s1_charid, s1_level, s1_enchant, s1_stratery, s2_charid, s2_level, s2_enchant, s2_stratery, s3_charid, s3_level, s3_enchant, s3_stratery, s1_item1, s1_item2, s1_item3, s1_item4, s2_item1, s2_item2, s2_item3, s2_item4, s3_item1, s3_item2, s3_item3, s3_item4, s1_skill, s2_skill, s3_skill);
		}

		/// <summary>
		/// Layout: SendMyPartyInfo4's fields followed by the three skill ints.
		/// </summary>
		public bool SendMyPartyInfo5(Nettention.Proud.HostID[] remotes, Nettention.Proud.RmiContext rmiContext, string profile_url, int pscore, int elo, int s1_charid, short s1_level, short s1_enchant, byte s1_stratery, int s2_charid, short s2_level, short s2_enchant, byte s2_stratery, int s3_charid, short s3_level, short s3_enchant, byte s3_stratery, int s1_item1, int s1_item2, int s1_item3, int s1_item4, int s2_item1, int s2_item2, int s2_item3, int s2_item4, int s3_item1, int s3_item2, int s3_item3, int s3_item4, int s1_skill, int s2_skill, int s3_skill)
		{
			Nettention.Proud.Message __msg = new Nettention.Proud.Message();
			Nettention.Proud.RmiID __msgid = Common.SendMyPartyInfo5;
			__msg.Write(__msgid);
			Nettention.Proud.Marshaler.Write(__msg, profile_url);
			Nettention.Proud.Marshaler.Write(__msg, pscore);
			Nettention.Proud.Marshaler.Write(__msg, elo);
			Nettention.Proud.Marshaler.Write(__msg, s1_charid);
			Nettention.Proud.Marshaler.Write(__msg, s1_level);
			Nettention.Proud.Marshaler.Write(__msg, s1_enchant);
			Nettention.Proud.Marshaler.Write(__msg, s1_stratery);
			Nettention.Proud.Marshaler.Write(__msg, s2_charid);
			Nettention.Proud.Marshaler.Write(__msg, s2_level);
			Nettention.Proud.Marshaler.Write(__msg, s2_enchant);
			Nettention.Proud.Marshaler.Write(__msg, s2_stratery);
			Nettention.Proud.Marshaler.Write(__msg, s3_charid);
			Nettention.Proud.Marshaler.Write(__msg, s3_level);
			Nettention.Proud.Marshaler.Write(__msg, s3_enchant);
			Nettention.Proud.Marshaler.Write(__msg, s3_stratery);
			Nettention.Proud.Marshaler.Write(__msg, s1_item1);
			Nettention.Proud.Marshaler.Write(__msg, s1_item2);
			Nettention.Proud.Marshaler.Write(__msg, s1_item3);
			Nettention.Proud.Marshaler.Write(__msg, s1_item4);
			Nettention.Proud.Marshaler.Write(__msg, s2_item1);
			Nettention.Proud.Marshaler.Write(__msg, s2_item2);
			Nettention.Proud.Marshaler.Write(__msg, s2_item3);
			Nettention.Proud.Marshaler.Write(__msg, s2_item4);
			Nettention.Proud.Marshaler.Write(__msg, s3_item1);
			Nettention.Proud.Marshaler.Write(__msg, s3_item2);
			Nettention.Proud.Marshaler.Write(__msg, s3_item3);
			Nettention.Proud.Marshaler.Write(__msg, s3_item4);
			// The skill ints come after all twelve item ints, in the order s1, s2, s3.
			Nettention.Proud.Marshaler.Write(__msg, s1_skill);
			Nettention.Proud.Marshaler.Write(__msg, s2_skill);
			Nettention.Proud.Marshaler.Write(__msg, s3_skill);
			return RmiSend(remotes, rmiContext, __msg, RmiName_SendMyPartyInfo5, Common.SendMyPartyInfo5);
		}

		/// <summary>
		/// Same parameters as SendMyPartyInfo5, in the same order.
		/// </summary>
		public bool SendMyLowRankPartyInfo3(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, string profile_url, int pscore, int elo, int s1_charid, short s1_level, short s1_enchant, byte s1_stratery, int s2_charid, short s2_level, short s2_enchant, byte s2_stratery, int s3_charid, short s3_level, short s3_enchant, byte s3_stratery, int s1_item1, int s1_item2, int s1_item3, int s1_item4, int s2_item1, int s2_item2, int s2_item3, int s2_item4, int s3_item1, int s3_item2, int s3_item3, int s3_item4, int s1_skill, int s2_skill, int s3_skill)
		{
			Nettention.Proud.HostID[] __list = new Nettention.Proud.HostID[1];
			__list[0] = remote;
			return SendMyLowRankPartyInfo3(__list, rmiContext, profile_url, pscore, elo, s1_charid, s1_level, s1_enchant, s1_stratery, s2_charid, s2_level, s2_enchant, s2_stratery, s3_charid, s3_level, s3_enchant, s3_stratery, s1_item1, s1_item2, s1_item3, s1_item4, s2_item1, s2_item2, s2_item3, s2_item4, s3_item1, s3_item2, s3_item3, s3_item4, s1_skill, s2_skill, s3_skill);
		}

		/// <summary>
		/// Same Write sequence as SendMyPartyInfo5, under Common.SendMyLowRankPartyInfo3.
		/// </summary>
		public bool SendMyLowRankPartyInfo3(Nettention.Proud.HostID[] remotes, Nettention.Proud.RmiContext rmiContext, string profile_url, int pscore, int elo, int s1_charid, short s1_level, short s1_enchant, byte s1_stratery, int s2_charid, short s2_level, short s2_enchant, byte s2_stratery, int s3_charid, short s3_level, short s3_enchant, byte s3_stratery, int s1_item1, int s1_item2, int s1_item3, int s1_item4, int s2_item1, int s2_item2, int s2_item3, int s2_item4, int s3_item1, int s3_item2, int s3_item3, int s3_item4, int s1_skill, int s2_skill, int s3_skill)
		{
			Nettention.Proud.Message __msg = new Nettention.Proud.Message();
			Nettention.Proud.RmiID __msgid = Common.SendMyLowRankPartyInfo3;
			__msg.Write(__msgid);
			Nettention.Proud.Marshaler.Write(__msg, profile_url);
			Nettention.Proud.Marshaler.Write(__msg, pscore);
			Nettention.Proud.Marshaler.Write(__msg, elo);
			Nettention.Proud.Marshaler.Write(__msg, s1_charid);
			Nettention.Proud.Marshaler.Write(__msg, s1_level);
			Nettention.Proud.Marshaler.Write(__msg, s1_enchant);
			Nettention.Proud.Marshaler.Write(__msg, s1_stratery);
			Nettention.Proud.Marshaler.Write(__msg, s2_charid);
			Nettention.Proud.Marshaler.Write(__msg, s2_level);
			Nettention.Proud.Marshaler.Write(__msg, s2_enchant);
			Nettention.Proud.Marshaler.Write(__msg, s2_stratery);
			Nettention.Proud.Marshaler.Write(__msg, s3_charid);
			Nettention.Proud.Marshaler.Write(__msg, s3_level);
			Nettention.Proud.Marshaler.Write(__msg, s3_enchant);
			Nettention.Proud.Marshaler.Write(__msg, s3_stratery);
			Nettention.Proud.Marshaler.Write(__msg, s1_item1);
			Nettention.Proud.Marshaler.Write(__msg, s1_item2);
			Nettention.Proud.Marshaler.Write(__msg, s1_item3);
			Nettention.Proud.Marshaler.Write(__msg, s1_item4);
			Nettention.Proud.Marshaler.Write(__msg, s2_item1);
			Nettention.Proud.Marshaler.Write(__msg, s2_item2);
			Nettention.Proud.Marshaler.Write(__msg, s2_item3);
			Nettention.Proud.Marshaler.Write(__msg, s2_item4);
			Nettention.Proud.Marshaler.Write(__msg, s3_item1);
			Nettention.Proud.Marshaler.Write(__msg, s3_item2);
			Nettention.Proud.Marshaler.Write(__msg, s3_item3);
			Nettention.Proud.Marshaler.Write(__msg, s3_item4);
			Nettention.Proud.Marshaler.Write(__msg, s1_skill);
			Nettention.Proud.Marshaler.Write(__msg, s2_skill);
			Nettention.Proud.Marshaler.Write(__msg, s3_skill);
			return RmiSend(remotes, rmiContext, __msg, RmiName_SendMyLowRankPartyInfo3, Common.SendMyLowRankPartyInfo3);
		}

		/// <summary>
		/// Thirty-three values: SendMyPartyInfo5's thirty plus s1_item_elv, s2_item_elv and
		/// s3_item_elv.
		/// </summary>
		public bool SendMyPartyInfo6(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, string profile_url, int pscore, int elo, int s1_charid, short s1_level, short s1_enchant, byte s1_stratery, int s2_charid, short s2_level, short s2_enchant, byte s2_stratery, int s3_charid, short s3_level, short s3_enchant, byte s3_stratery, int s1_item1, int s1_item2, int s1_item3, int s1_item4, int s2_item1, int s2_item2, int s2_item3, int s2_item4, int s3_item1, int s3_item2, int s3_item3, int s3_item4, int s1_skill, int s2_skill, int s3_skill, int s1_item_elv, int s2_item_elv, int s3_item_elv)
		{
			Nettention.Proud.HostID[] __list = new Nettention.Proud.HostID[1];
			__list[0] = remote;
			return SendMyPartyInfo6(__list, rmiContext, profile_url, pscore, elo, s1_charid, s1_level, s1_enchant, s1_stratery, s2_charid, s2_level, s2_enchant, s2_stratery, s3_charid, s3_level, s3_enchant, s3_stratery, s1_item1, s1_item2, s1_item3, s1_item4, s2_item1, s2_item2, s2_item3, s2_item4, s3_item1, s3_item2, s3_item3, s3_item4, s1_skill, s2_skill, s3_skill, s1_item_elv, s2_item_elv, s3_item_elv);
		}

		/// <summary>
		/// Layout: SendMyPartyInfo5's fields, then the three item_elv ints as the last fields.
		/// </summary>
		public bool SendMyPartyInfo6(Nettention.Proud.HostID[] remotes, Nettention.Proud.RmiContext rmiContext, string profile_url, int pscore, int elo, int s1_charid, short s1_level, short s1_enchant, byte s1_stratery, int s2_charid, short s2_level, short s2_enchant, byte s2_stratery, int s3_charid, short s3_level, short s3_enchant, byte s3_stratery, int s1_item1, int s1_item2, int s1_item3, int s1_item4, int s2_item1, int s2_item2, int s2_item3, int s2_item4, int s3_item1, int s3_item2, int s3_item3, int s3_item4, int s1_skill, int s2_skill, int s3_skill, int s1_item_elv, int s2_item_elv, int s3_item_elv)
		{
			Nettention.Proud.Message __msg = new Nettention.Proud.Message();
			Nettention.Proud.RmiID __msgid = Common.SendMyPartyInfo6;
			__msg.Write(__msgid);
			Nettention.Proud.Marshaler.Write(__msg, profile_url);
			Nettention.Proud.Marshaler.Write(__msg, pscore);
			Nettention.Proud.Marshaler.Write(__msg, elo);
			Nettention.Proud.Marshaler.Write(__msg, s1_charid);
			Nettention.Proud.Marshaler.Write(__msg, s1_level);
			Nettention.Proud.Marshaler.Write(__msg, s1_enchant);
			Nettention.Proud.Marshaler.Write(__msg, s1_stratery);
			Nettention.Proud.Marshaler.Write(__msg, s2_charid);
			Nettention.Proud.Marshaler.Write(__msg, s2_level);
			Nettention.Proud.Marshaler.Write(__msg, s2_enchant);
			Nettention.Proud.Marshaler.Write(__msg, s2_stratery);
			Nettention.Proud.Marshaler.Write(__msg, s3_charid);
			Nettention.Proud.Marshaler.Write(__msg, s3_level);
			Nettention.Proud.Marshaler.Write(__msg, s3_enchant);
			Nettention.Proud.Marshaler.Write(__msg, s3_stratery);
			Nettention.Proud.Marshaler.Write(__msg, s1_item1);
			Nettention.Proud.Marshaler.Write(__msg, s1_item2);
			Nettention.Proud.Marshaler.Write(__msg, s1_item3);
			Nettention.Proud.Marshaler.Write(__msg, s1_item4);
			Nettention.Proud.Marshaler.Write(__msg, s2_item1);
			Nettention.Proud.Marshaler.Write(__msg, s2_item2);
			Nettention.Proud.Marshaler.Write(__msg, s2_item3);
			Nettention.Proud.Marshaler.Write(__msg, s2_item4);
			Nettention.Proud.Marshaler.Write(__msg, s3_item1);
			Nettention.Proud.Marshaler.Write(__msg, s3_item2);
			Nettention.Proud.Marshaler.Write(__msg, s3_item3);
			Nettention.Proud.Marshaler.Write(__msg, s3_item4);
			Nettention.Proud.Marshaler.Write(__msg, s1_skill);
			Nettention.Proud.Marshaler.Write(__msg, s2_skill);
			Nettention.Proud.Marshaler.Write(__msg, s3_skill);
			// One item_elv int per character, placed after the skills rather than next to that
			// character's items.
			Nettention.Proud.Marshaler.Write(__msg, s1_item_elv);
			Nettention.Proud.Marshaler.Write(__msg, s2_item_elv);
			Nettention.Proud.Marshaler.Write(__msg, s3_item_elv);
			return RmiSend(remotes, rmiContext, __msg, RmiName_SendMyPartyInfo6, Common.SendMyPartyInfo6);
		}

		/// <summary>
		/// Same parameters as SendMyPartyInfo6, in the same order.
		/// </summary>
		public bool SendMyLowRankPartyInfo4(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, string profile_url, int pscore, int elo, int s1_charid, short s1_level, short s1_enchant, byte s1_stratery, int s2_charid, short s2_level, short s2_enchant, byte s2_stratery, int s3_charid, short s3_level, short s3_enchant, byte s3_stratery, int s1_item1, int s1_item2, int s1_item3, int s1_item4, int s2_item1, int s2_item2, int s2_item3, int s2_item4, int s3_item1, int s3_item2, int s3_item3, int s3_item4, int s1_skill, int s2_skill, int s3_skill, int s1_item_elv, int s2_item_elv, int s3_item_elv)
		{
			Nettention.Proud.HostID[] __list = new Nettention.Proud.HostID[1];
			__list[0] = remote;
			return SendMyLowRankPartyInfo4(__list, rmiContext, profile_url, pscore, elo, s1_charid, s1_level, s1_enchant, s1_stratery, s2_charid, s2_level, s2_enchant, s2_stratery, s3_charid, s3_level, s3_enchant, s3_stratery, s1_item1, s1_item2, s1_item3, s1_item4, s2_item1, s2_item2, s2_item3, s2_item4, s3_item1, s3_item2, s3_item3, s3_item4, s1_skill, s2_skill, s3_skill, s1_item_elv, s2_item_elv, s3_item_elv);
		}

		/// <summary>
		/// Writes what SendMyPartyInfo6 writes, under Common.SendMyLowRankPartyInfo4.
		/// </summary>
		public bool SendMyLowRankPartyInfo4(Nettention.Proud.HostID[] remotes, Nettention.Proud.RmiContext rmiContext, string profile_url, int pscore, int elo, int s1_charid, short s1_level, short s1_enchant, byte s1_stratery, int s2_charid, short s2_level, short s2_enchant, byte s2_stratery, int s3_charid, short s3_level, short s3_enchant, byte s3_stratery, int s1_item1, int s1_item2, int s1_item3, int s1_item4, int s2_item1, int s2_item2, int s2_item3, int s2_item4, int s3_item1, int s3_item2, int s3_item3, int s3_item4, int s1_skill, int s2_skill, int s3_skill, int s1_item_elv, int s2_item_elv, int s3_item_elv)
		{
			Nettention.Proud.Message __msg = new Nettention.Proud.Message();
			Nettention.Proud.RmiID __msgid = Common.SendMyLowRankPartyInfo4;
			__msg.Write(__msgid);
			Nettention.Proud.Marshaler.Write(__msg, profile_url);
			Nettention.Proud.Marshaler.Write(__msg, pscore);
			Nettention.Proud.Marshaler.Write(__msg, elo);
			Nettention.Proud.Marshaler.Write(__msg, s1_charid);
			Nettention.Proud.Marshaler.Write(__msg, s1_level);
			Nettention.Proud.Marshaler.Write(__msg, s1_enchant);
			Nettention.Proud.Marshaler.Write(__msg, s1_stratery);
			Nettention.Proud.Marshaler.Write(__msg, s2_charid);
			Nettention.Proud.Marshaler.Write(__msg, s2_level);
			Nettention.Proud.Marshaler.Write(__msg, s2_enchant);
			Nettention.Proud.Marshaler.Write(__msg, s2_stratery);
			Nettention.Proud.Marshaler.Write(__msg, s3_charid);
			Nettention.Proud.Marshaler.Write(__msg, s3_level);
			Nettention.Proud.Marshaler.Write(__msg, s3_enchant);
			Nettention.Proud.Marshaler.Write(__msg, s3_stratery);
			Nettention.Proud.Marshaler.Write(__msg, s1_item1);
			Nettention.Proud.Marshaler.Write(__msg, s1_item2);
			Nettention.Proud.Marshaler.Write(__msg, s1_item3);
			Nettention.Proud.Marshaler.Write(__msg, s1_item4);
			Nettention.Proud.Marshaler.Write(__msg, s2_item1);
			Nettention.Proud.Marshaler.Write(__msg, s2_item2);
			Nettention.Proud.Marshaler.Write(__msg, s2_item3);
			Nettention.Proud.Marshaler.Write(__msg, s2_item4);
			Nettention.Proud.Marshaler.Write(__msg, s3_item1);
			Nettention.Proud.Marshaler.Write(__msg, s3_item2);
			Nettention.Proud.Marshaler.Write(__msg, s3_item3);
			Nettention.Proud.Marshaler.Write(__msg, s3_item4);
			Nettention.Proud.Marshaler.Write(__msg, s1_skill);
			Nettention.Proud.Marshaler.Write(__msg, s2_skill);
			Nettention.Proud.Marshaler.Write(__msg, s3_skill);
			Nettention.Proud.Marshaler.Write(__msg, s1_item_elv);
			Nettention.Proud.Marshaler.Write(__msg, s2_item_elv);
			Nettention.Proud.Marshaler.Write(__msg, s3_item_elv);
			return RmiSend(remotes, rmiContext, __msg, RmiName_SendMyLowRankPartyInfo4, Common.SendMyLowRankPartyInfo4);
		}

		/// <summary>
		/// Takes the payload as one ppv1 value instead of separate parameters.
		/// </summary>
		public bool SPI_V7(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, ppv1 info)
		{
			Nettention.Proud.HostID[] __list = new Nettention.Proud.HostID[1];
			__list[0] = remote;
			return SPI_V7(__list, rmiContext, info);
		}

		/// <summary>
		/// Payload: the id, then whatever ppmar.Write emits for info. The field layout is therefore
		/// set by ppmar, not by this method.
		/// </summary>
		public bool SPI_V7(Nettention.Proud.HostID[] remotes, Nettention.Proud.RmiContext rmiContext, ppv1 info)
		{
			Nettention.Proud.Message __msg = new Nettention.Proud.Message();
			Nettention.Proud.RmiID __msgid = Common.SPI_V7;
			__msg.Write(__msgid);
			// ppmar.Write is called here in place of Marshaler.Write, and info is passed on
			// without a check.
			ppmar.Write(__msg, info);
			return RmiSend(remotes, rmiContext, __msg, RmiName_SPI_V7, Common.SPI_V7);
		}

		/// <summary>
		/// Same parameter shape as SPI_V7.
		/// </summary>
		public bool SPI_L_V7(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, ppv1 info)
		{
			Nettention.Proud.HostID[] __list = new Nettention.Proud.HostID[1];
			__list[0] = remote;
			return SPI_L_V7(__list, rmiContext, info);
		}

		/// <summary>
		/// Same as SPI_V7 except for the id Common.SPI_L_V7 and its name.
		/// </summary>
		public bool SPI_L_V7(Nettention.Proud.HostID[] remotes, Nettention.Proud.RmiContext rmiContext, ppv1 info)
		{
			Nettention.Proud.Message __msg = new Nettention.Proud.Message();
			Nettention.Proud.RmiID __msgid = Common.SPI_L_V7;
			__msg.Write(__msgid);
			ppmar.Write(__msg, info);
			return RmiSend(remotes, rmiContext, __msg, RmiName_SPI_L_V7, Common.SPI_L_V7);
		}

		/// <summary>
		/// Parameters follow LoginByHash, with openid in the third position where LoginByHash has
		/// usn.
		/// </summary>
		public bool KBLogin(Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, string hash, int gid, string openid, string nick, string time_stamp)
		{
			Nettention.Proud.HostID[] __list = new Nettention.Proud.HostID[1];
			__list[0] = remote;
			return KBLogin(__list, rmiContext, hash, gid, openid, nick, time_stamp);
		}

		/// <summary>
		/// Field types and order match LoginByHash (a string, an int, then three strings), so only
		/// the id Common.KBLogin separates the two on the wire.
		/// </summary>
		public bool KBLogin(Nettention.Proud.HostID[] remotes, Nettention.Proud.RmiContext rmiContext, string hash, int gid, string openid, string nick, string time_stamp)
		{
			Nettention.Proud.Message __msg = new Nettention.Proud.Message();
			Nettention.Proud.RmiID __msgid = Common.KBLogin;
			__msg.Write(__msgid);
			Nettention.Proud.Marshaler.Write(__msg, hash);
			Nettention.Proud.Marshaler.Write(__msg, gid);
			Nettention.Proud.Marshaler.Write(__msg, openid);
			Nettention.Proud.Marshaler.Write(__msg, nick);
			Nettention.Proud.Marshaler.Write(__msg, time_stamp);
			return RmiSend(remotes, rmiContext, __msg, RmiName_KBLogin, Common.KBLogin);
		}

		// RMI names
		private const string RmiName_Login = "Login";
		/// <summary>
		/// Each constant equals the name of its method and goes to RmiSend beside the matching
		/// Common id; a new RMI needs both an entry here and an id in Common.
		/// </summary>
		private const string RmiName_SendChat = "SendChat";
		private const string RmiName_JoinChannel = "JoinChannel";
		private const string RmiName_CloseMe = "CloseMe";
		private const string RmiName_SendMyPartyInfo = "SendMyPartyInfo";
		private const string RmiName_SendMyPartyInfo2 = "SendMyPartyInfo2";
		private const string RmiName_SendMyPartyInfo3 = "SendMyPartyInfo3";
		private const string RmiName_SendMyLowRankPartyInfo = "SendMyLowRankPartyInfo";
		private const string RmiName_SendMyPartyInfo4 = "SendMyPartyInfo4";
		private const string RmiName_SendMyLowRankPartyInfo2 = "SendMyLowRankPartyInfo2";
		private const string RmiName_JoinGuildChannel = "JoinGuildChannel";
		private const string RmiName_SendGuildChat = "SendGuildChat";
		private const string RmiName_LoginByHash = "LoginByHash";
		private const string RmiName_SendMyPartyInfo5 = "SendMyPartyInfo5";
		private const string RmiName_SendMyLowRankPartyInfo3 = "SendMyLowRankPartyInfo3";
		private const string RmiName_SendMyPartyInfo6 = "SendMyPartyInfo6";
		private const string RmiName_SendMyLowRankPartyInfo4 = "SendMyLowRankPartyInfo4";
		private const string RmiName_SPI_V7 = "SPI_V7";
		private const string RmiName_SPI_L_V7 = "SPI_L_V7";
		private const string RmiName_KBLogin = "KBLogin";

		/// <summary>
		/// Returns Common's id list rather than one built from the methods above, so an RMI is
		/// listed only if Common.RmiIDList includes its id.
		/// </summary>
		public override Nettention.Proud.RmiID[] GetRmiIDList { get { return Common.RmiIDList; } }
	}
}
