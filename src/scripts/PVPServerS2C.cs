/*
 * Decodes received RMI messages for one Nettention.Proud stub and hands their fields to
 * replaceable delegate hooks. ProcessReceivedMessage first reads an RmiID from the front of the
 * message and picks the matching case. That case reads its fields in a fixed order and calls the
 * delegate field of the same name with the sender's HostID and a fresh RmiContext. Around the call
 * it can emit a comma-joined text trace and before/after profiling summaries, depending on the
 * enableNotifyCallFromStub and enableStubProfiling flags of the base stub. The only state that
 * outlives a message is those delegate fields and flags. IDs that match no case are rewound and
 * reported back as not handled.
 */
using Nettention.Proud;
using System;


namespace PVPServerS2C
{
	/// <summary>
	/// Receiving side of the remote call set. Each public delegate field below is a hook that
	/// application code overwrites to react to one message kind, and ProcessReceivedMessage is the
	/// RmiStub override through which each received message is dispatched to those hooks. The
	/// numeric IDs 4001 to 4015 in the switch and the field order inside each case must agree with
	/// what the sending side writes, or values land in the wrong variables.
	/// </summary>
	public class Stub : RmiStub
	{
		/// <summary>
		/// These names are passed to core.PostCheckReadMessage, NotifyCallFromStub and
		/// ShowNotImplementedRmiWarning. The profiling summaries use separate string literals with
		/// the same text, so renaming a message means changing both the constant and the literals
		/// to keep traces and profiling in agreement.
		/// </summary>
		const string RmiName_LoginResult = "LoginResult";
		/// <summary>
		/// Holds the same text as RmiName_LoginResult. Case 4001 passes this constant, not
		/// RmiName_LoginResult, to ShowNotImplementedRmiWarning, so the not-implemented warning for
		/// LoginResult shows whatever text this constant holds.
		/// </summary>
		const string RmiName_First = "LoginResult";
		const string RmiName_JoinChannelResult = "JoinChannelResult";
		const string RmiName_Chat = "Chat";
		const string RmiName_SearchPVPOpponentResult = "SearchPVPOpponentResult";
		/// <summary>
		/// Each numbered suffix names a separate message with its own ID, its own payload and its
		/// own case below; the numbered variants are not aliases of one another.
		/// </summary>
		const string RmiName_SearchPVPOpponentResult2 = "SearchPVPOpponentResult2";
		/// <summary>
		/// Each low-rank name pairs with a plain search name of the same layout. For example,
		/// SearchLowRankPVPOpponentResult (ID 4006) reads exactly the fields of
		/// SearchPVPOpponentResult2 (ID 4005).
		/// </summary>
		const string RmiName_SearchLowRankPVPOpponentResult = "SearchLowRankPVPOpponentResult";
		const string RmiName_SearchPVPOpponentResult3 = "SearchPVPOpponentResult3";
		const string RmiName_SearchLowRankPVPOpponentResult2 = "SearchLowRankPVPOpponentResult2";
		const string RmiName_JoinGuildChannelResult = "JoinGuildChannelResult";
		const string RmiName_SearchPVPOpponentResult4 = "SearchPVPOpponentResult4";
		const string RmiName_SearchLowRankPVPOpponentResult3 = "SearchLowRankPVPOpponentResult3";
		const string RmiName_SearchPVPOpponentResult5 = "SearchPVPOpponentResult5";
		const string RmiName_SearchLowRankPVPOpponentResult4 = "SearchLowRankPVPOpponentResult4";
		/// <summary>
		/// SPI_V7_RET and SPI_L_V7_RET (IDs 4014 and 4015) share one layout. It reads three ppcv1
		/// values through ppmar instead of the per-slot scalar fields of the other search results.
		/// </summary>
		const string RmiName_SPI_V7_RET = "SPI_V7_RET";
		const string RmiName_SPI_L_V7_RET = "SPI_L_V7_RET";

		/// <summary>
		/// Handler shape for ID 4001. Every handler delegate in this class starts with the sender's
		/// HostID and the RmiContext built in ProcessReceivedMessage, then takes the message fields
		/// in the order they are read, and returns bool. A false return makes the stub report the
		/// message as not implemented.
		/// </summary>
		public delegate bool LoginResultDelegate(HostID remote, RmiContext rmiContext, Int32 Result, Int32 recommend_channel_index, String message);
		/// <summary>
		/// Invoked after a handler returns when enableStubProfiling is set, with the elapsed tick
		/// count filled in. It starts as an empty anonymous delegate, so the profiling call has a
		/// target even if no one assigns a listener.
		/// </summary>
		public RmiStub.AfterRmiInvocationDelegate AfterRmiInvocation = delegate (AfterRmiSummary summary) {};
		/// <summary>
		/// Invoked just before a handler when enableStubProfiling is set. Its summary carries the
		/// ID, name, sender and hostTag but no timing yet.
		/// </summary>
		public RmiStub.BeforeRmiInvocationDelegate BeforeRmiInvocation = delegate (BeforeRmiSummary summary) {};
		/// <summary>
		/// The default handler returns false, so until application code assigns its own delegate,
		/// each LoginResult message triggers ShowNotImplementedRmiWarning. Handlers added with +=
		/// form a multicast delegate that returns the value of the last one invoked, so the
		/// default's false is overridden by any handler added after it.
		/// </summary>
		public LoginResultDelegate LoginResult = delegate (HostID remote, RmiContext rmiContext, Int32 Result, Int32 recommend_channel_index, String message){ return false; };

		public delegate bool JoinChannelResultDelegate(HostID remote, RmiContext rmiContext, Int32 Result, Int32 channel_idx);
		/// <summary>
		/// Overwritten by the application to receive ID 4002 with its result code and channel
		/// index. The same default-false rule as LoginResult applies.
		/// </summary>
		public JoinChannelResultDelegate JoinChannelResult = delegate (HostID remote, RmiContext rmiContext, Int32 Result, Int32 channel_idx){ return false; };

		public delegate bool ChatDelegate(HostID remote, RmiContext rmiContext, String chat_msg);
		/// <summary>
		/// Receives the single string carried by ID 4003.
		/// </summary>
		public ChatDelegate Chat = delegate (HostID remote, RmiContext rmiContext, String chat_msg){ return false; };

		/// <summary>
		/// Layout shared by the search results from here on. It has result, usn, profile_url, nick
		/// and three random seeds, then three slots s1 to s3. Each slot holds charid (Int32), level
		/// and enchant (Int16) and stratery (byte), 19 values in all for ID 4004.
		/// </summary>
		public delegate bool SearchPVPOpponentResultDelegate(HostID remote, RmiContext rmiContext, Int32 result, Int32 usn, String profile_url, String nick, Int32 random_seed1, Int32 random_seed2, Int32 random_seed3, Int32 s1_charid, Int16 s1_level, Int16 s1_enchant, byte s1_stratery, Int32 s2_charid, Int16 s2_level, Int16 s2_enchant, byte s2_stratery, Int32 s3_charid, Int16 s3_level, Int16 s3_enchant, byte s3_stratery);
		public SearchPVPOpponentResultDelegate SearchPVPOpponentResult = delegate (HostID remote, RmiContext rmiContext, Int32 result, Int32 usn, String profile_url, String nick, Int32 random_seed1, Int32 random_seed2, Int32 random_seed3, Int32 s1_charid, Int16 s1_level, Int16 s1_enchant, byte s1_stratery, Int32 s2_charid, Int16 s2_level, Int16 s2_enchant, byte s2_stratery, Int32 s3_charid, Int16 s3_level, Int16 s3_enchant, byte s3_stratery){ return false; };

		/// <summary>
		/// Adds two Int32 items per slot after the 19 values of ID 4004, giving 25. The items come
		/// grouped by slot (s1_item1, s1_item2, s2_item1, ...) after all three slot blocks, not
		/// inside each slot.
		/// </summary>
		public delegate bool SearchPVPOpponentResult2Delegate(HostID remote, RmiContext rmiContext, Int32 result, Int32 usn, String profile_url, String nick, Int32 random_seed1, Int32 random_seed2, Int32 random_seed3, Int32 s1_charid, Int16 s1_level, Int16 s1_enchant, byte s1_stratery, Int32 s2_charid, Int16 s2_level, Int16 s2_enchant, byte s2_stratery, Int32 s3_charid, Int16 s3_level, Int16 s3_enchant, byte s3_stratery, Int32 s1_item1, Int32 s1_item2, Int32 s2_item1, Int32 s2_item2, Int32 s3_item1, Int32 s3_item2);
		public SearchPVPOpponentResult2Delegate SearchPVPOpponentResult2 = delegate (HostID remote, RmiContext rmiContext, Int32 result, Int32 usn, String profile_url, String nick, Int32 random_seed1, Int32 random_seed2, Int32 random_seed3, Int32 s1_charid, Int16 s1_level, Int16 s1_enchant, byte s1_stratery, Int32 s2_charid, Int16 s2_level, Int16 s2_enchant, byte s2_stratery, Int32 s3_charid, Int16 s3_level, Int16 s3_enchant, byte s3_stratery, Int32 s1_item1, Int32 s1_item2, Int32 s2_item1, Int32 s2_item2, Int32 s3_item1, Int32 s3_item2){ return false; };

		/// <summary>
		/// Same 25-value layout as SearchPVPOpponentResult2, received under ID 4006. The two
		/// delegate types are distinct, so an instance of one cannot be stored in the other's
		/// field, though the same method can be assigned to both.
		/// </summary>
		public delegate bool SearchLowRankPVPOpponentResultDelegate(HostID remote, RmiContext rmiContext, Int32 result, Int32 usn, String profile_url, String nick, Int32 random_seed1, Int32 random_seed2, Int32 random_seed3, Int32 s1_charid, Int16 s1_level, Int16 s1_enchant, byte s1_stratery, Int32 s2_charid, Int16 s2_level, Int16 s2_enchant, byte s2_stratery, Int32 s3_charid, Int16 s3_level, Int16 s3_enchant, byte s3_stratery, Int32 s1_item1, Int32 s1_item2, Int32 s2_item1, Int32 s2_item2, Int32 s3_item1, Int32 s3_item2);
		public SearchLowRankPVPOpponentResultDelegate SearchLowRankPVPOpponentResult = delegate (HostID remote, RmiContext rmiContext, Int32 result, Int32 usn, String profile_url, String nick, Int32 random_seed1, Int32 random_seed2, Int32 random_seed3, Int32 s1_charid, Int16 s1_level, Int16 s1_enchant, byte s1_stratery, Int32 s2_charid, Int16 s2_level, Int16 s2_enchant, byte s2_stratery, Int32 s3_charid, Int16 s3_level, Int16 s3_enchant, byte s3_stratery, Int32 s1_item1, Int32 s1_item2, Int32 s2_item1, Int32 s2_item2, Int32 s3_item1, Int32 s3_item2){ return false; };

		/// <summary>
		/// Grows the items to four per slot: 19 base values plus 12 items give 31 values for ID
		/// 4007.
		/// </summary>
		public delegate bool SearchPVPOpponentResult3Delegate(HostID remote, RmiContext rmiContext, Int32 result, Int32 usn, String profile_url, String nick, Int32 random_seed1, Int32 random_seed2, Int32 random_seed3, Int32 s1_charid, Int16 s1_level, Int16 s1_enchant, byte s1_stratery, Int32 s2_charid, Int16 s2_level, Int16 s2_enchant, byte s2_stratery, Int32 s3_charid, Int16 s3_level, Int16 s3_enchant, byte s3_stratery, Int32 s1_item1, Int32 s1_item2, Int32 s1_item3, Int32 s1_item4, Int32 s2_item1, Int32 s2_item2, Int32 s2_item3, Int32 s2_item4, Int32 s3_item1, Int32 s3_item2, Int32 s3_item3, Int32 s3_item4);
		public SearchPVPOpponentResult3Delegate SearchPVPOpponentResult3 = delegate (HostID remote, RmiContext rmiContext, Int32 result, Int32 usn, String profile_url, String nick, Int32 random_seed1, Int32 random_seed2, Int32 random_seed3, Int32 s1_charid, Int16 s1_level, Int16 s1_enchant, byte s1_stratery, Int32 s2_charid, Int16 s2_level, Int16 s2_enchant, byte s2_stratery, Int32 s3_charid, Int16 s3_level, Int16 s3_enchant, byte s3_stratery, Int32 s1_item1, Int32 s1_item2, Int32 s1_item3, Int32 s1_item4, Int32 s2_item1, Int32 s2_item2, Int32 s2_item3, Int32 s2_item4, Int32 s3_item1, Int32 s3_item2, Int32 s3_item3, Int32 s3_item4){ return false; };

		/// <summary>
		/// Same 31-value layout as SearchPVPOpponentResult3, received under ID 4008.
		/// </summary>
		public delegate bool SearchLowRankPVPOpponentResult2Delegate(HostID remote, RmiContext rmiContext, Int32 result, Int32 usn, String profile_url, String nick, Int32 random_seed1, Int32 random_seed2, Int32 random_seed3, Int32 s1_charid, Int16 s1_level, Int16 s1_enchant, byte s1_stratery, Int32 s2_charid, Int16 s2_level, Int16 s2_enchant, byte s2_stratery, Int32 s3_charid, Int16 s3_level, Int16 s3_enchant, byte s3_stratery, Int32 s1_item1, Int32 s1_item2, Int32 s1_item3, Int32 s1_item4, Int32 s2_item1, Int32 s2_item2, Int32 s2_item3, Int32 s2_item4, Int32 s3_item1, Int32 s3_item2, Int32 s3_item3, Int32 s3_item4);
		public SearchLowRankPVPOpponentResult2Delegate SearchLowRankPVPOpponentResult2 = delegate (HostID remote, RmiContext rmiContext, Int32 result, Int32 usn, String profile_url, String nick, Int32 random_seed1, Int32 random_seed2, Int32 random_seed3, Int32 s1_charid, Int16 s1_level, Int16 s1_enchant, byte s1_stratery, Int32 s2_charid, Int16 s2_level, Int16 s2_enchant, byte s2_stratery, Int32 s3_charid, Int16 s3_level, Int16 s3_enchant, byte s3_stratery, Int32 s1_item1, Int32 s1_item2, Int32 s1_item3, Int32 s1_item4, Int32 s2_item1, Int32 s2_item2, Int32 s2_item3, Int32 s2_item4, Int32 s3_item1, Int32 s3_item2, Int32 s3_item3, Int32 s3_item4){ return false; };

		/// <summary>
		/// Receives the single Int32 result code of ID 4009.
		/// </summary>
		public delegate bool JoinGuildChannelResultDelegate(HostID remote, RmiContext rmiContext, Int32 Result);
		public JoinGuildChannelResultDelegate JoinGuildChannelResult = delegate (HostID remote, RmiContext rmiContext, Int32 Result){ return false; };

		/// <summary>
		/// Appends one Int32 skill per slot after the 12 items, so ID 4010 carries 31 + 3 = 34
		/// values.
		/// </summary>
		public delegate bool SearchPVPOpponentResult4Delegate(HostID remote, RmiContext rmiContext, Int32 result, Int32 usn, String profile_url, String nick, Int32 random_seed1, Int32 random_seed2, Int32 random_seed3, Int32 s1_charid, Int16 s1_level, Int16 s1_enchant, byte s1_stratery, Int32 s2_charid, Int16 s2_level, Int16 s2_enchant, byte s2_stratery, Int32 s3_charid, Int16 s3_level, Int16 s3_enchant, byte s3_stratery, Int32 s1_item1, Int32 s1_item2, Int32 s1_item3, Int32 s1_item4, Int32 s2_item1, Int32 s2_item2, Int32 s2_item3, Int32 s2_item4, Int32 s3_item1, Int32 s3_item2, Int32 s3_item3, Int32 s3_item4, Int32 s1_skill, Int32 s2_skill, Int32 s3_skill);
		public SearchPVPOpponentResult4Delegate SearchPVPOpponentResult4 = delegate (HostID remote, RmiContext rmiContext, Int32 result, Int32 usn, String profile_url, String nick, Int32 random_seed1, Int32 random_seed2, Int32 random_seed3, Int32 s1_charid, Int16 s1_level, Int16 s1_enchant, byte s1_stratery, Int32 s2_charid, Int16 s2_level, Int16 s2_enchant, byte s2_stratery, Int32 s3_charid, Int16 s3_level, Int16 s3_enchant, byte s3_stratery, Int32 s1_item1, Int32 s1_item2, Int32 s1_item3, Int32 s1_item4, Int32 s2_item1, Int32 s2_item2, Int32 s2_item3, Int32 s2_item4, Int32 s3_item1, Int32 s3_item2, Int32 s3_item3, Int32 s3_item4, Int32 s1_skill, Int32 s2_skill, Int32 s3_skill){ return false; };

		/// <summary>
		/// Same 34-value layout as SearchPVPOpponentResult4, received under ID 4011.
		/// </summary>
		public delegate bool SearchLowRankPVPOpponentResult3Delegate(HostID remote, RmiContext rmiContext, Int32 result, Int32 usn, String profile_url, String nick, Int32 random_seed1, Int32 random_seed2, Int32 random_seed3, Int32 s1_charid, Int16 s1_level, Int16 s1_enchant, byte s1_stratery, Int32 s2_charid, Int16 s2_level, Int16 s2_enchant, byte s2_stratery, Int32 s3_charid, Int16 s3_level, Int16 s3_enchant, byte s3_stratery, Int32 s1_item1, Int32 s1_item2, Int32 s1_item3, Int32 s1_item4, Int32 s2_item1, Int32 s2_item2, Int32 s2_item3, Int32 s2_item4, Int32 s3_item1, Int32 s3_item2, Int32 s3_item3, Int32 s3_item4, Int32 s1_skill, Int32 s2_skill, Int32 s3_skill);
		public SearchLowRankPVPOpponentResult3Delegate SearchLowRankPVPOpponentResult3 = delegate (HostID remote, RmiContext rmiContext, Int32 result, Int32 usn, String profile_url, String nick, Int32 random_seed1, Int32 random_seed2, Int32 random_seed3, Int32 s1_charid, Int16 s1_level, Int16 s1_enchant, byte s1_stratery, Int32 s2_charid, Int16 s2_level, Int16 s2_enchant, byte s2_stratery, Int32 s3_charid, Int16 s3_level, Int16 s3_enchant, byte s3_stratery, Int32 s1_item1, Int32 s1_item2, Int32 s1_item3, Int32 s1_item4, Int32 s2_item1, Int32 s2_item2, Int32 s2_item3, Int32 s2_item4, Int32 s3_item1, Int32 s3_item2, Int32 s3_item3, Int32 s3_item4, Int32 s1_skill, Int32 s2_skill, Int32 s3_skill){ return false; };

		/// <summary>
		/// Appends one Int32 item_elv per slot after the skills, so ID 4012 carries 34 + 3 = 37
		/// values, the widest payload in this stub.
		/// </summary>
		public delegate bool SearchPVPOpponentResult5Delegate(HostID remote, RmiContext rmiContext, Int32 result, Int32 usn, String profile_url, String nick, Int32 random_seed1, Int32 random_seed2, Int32 random_seed3, Int32 s1_charid, Int16 s1_level, Int16 s1_enchant, byte s1_stratery, Int32 s2_charid, Int16 s2_level, Int16 s2_enchant, byte s2_stratery, Int32 s3_charid, Int16 s3_level, Int16 s3_enchant, byte s3_stratery, Int32 s1_item1, Int32 s1_item2, Int32 s1_item3, Int32 s1_item4, Int32 s2_item1, Int32 s2_item2, Int32 s2_item3, Int32 s2_item4, Int32 s3_item1, Int32 s3_item2, Int32 s3_item3, Int32 s3_item4, Int32 s1_skill, Int32 s2_skill, Int32 s3_skill, Int32 s1_item_elv, Int32 s2_item_elv, Int32 s3_item_elv);
		public SearchPVPOpponentResult5Delegate SearchPVPOpponentResult5 = delegate (HostID remote, RmiContext rmiContext, Int32 result, Int32 usn, String profile_url, String nick, Int32 random_seed1, Int32 random_seed2, Int32 random_seed3, Int32 s1_charid, Int16 s1_level, Int16 s1_enchant, byte s1_stratery, Int32 s2_charid, Int16 s2_level, Int16 s2_enchant, byte s2_stratery, Int32 s3_charid, Int16 s3_level, Int16 s3_enchant, byte s3_stratery, Int32 s1_item1, Int32 s1_item2, Int32 s1_item3, Int32 s1_item4, Int32 s2_item1, Int32 s2_item2, Int32 s2_item3, Int32 s2_item4, Int32 s3_item1, Int32 s3_item2, Int32 s3_item3, Int32 s3_item4, Int32 s1_skill, Int32 s2_skill, Int32 s3_skill, Int32 s1_item_elv, Int32 s2_item_elv, Int32 s3_item_elv){ return false; };

		/// <summary>
		/// Same 37-value layout as SearchPVPOpponentResult5, received under ID 4013.
		/// </summary>
		public delegate bool SearchLowRankPVPOpponentResult4Delegate(HostID remote, RmiContext rmiContext, Int32 result, Int32 usn, String profile_url, String nick, Int32 random_seed1, Int32 random_seed2, Int32 random_seed3, Int32 s1_charid, Int16 s1_level, Int16 s1_enchant, byte s1_stratery, Int32 s2_charid, Int16 s2_level, Int16 s2_enchant, byte s2_stratery, Int32 s3_charid, Int16 s3_level, Int16 s3_enchant, byte s3_stratery, Int32 s1_item1, Int32 s1_item2, Int32 s1_item3, Int32 s1_item4, Int32 s2_item1, Int32 s2_item2, Int32 s2_item3, Int32 s2_item4, Int32 s3_item1, Int32 s3_item2, Int32 s3_item3, Int32 s3_item4, Int32 s1_skill, Int32 s2_skill, Int32 s3_skill, Int32 s1_item_elv, Int32 s2_item_elv, Int32 s3_item_elv);
		public SearchLowRankPVPOpponentResult4Delegate SearchLowRankPVPOpponentResult4 = delegate (HostID remote, RmiContext rmiContext, Int32 result, Int32 usn, String profile_url, String nick, Int32 random_seed1, Int32 random_seed2, Int32 random_seed3, Int32 s1_charid, Int16 s1_level, Int16 s1_enchant, byte s1_stratery, Int32 s2_charid, Int16 s2_level, Int16 s2_enchant, byte s2_stratery, Int32 s3_charid, Int16 s3_level, Int16 s3_enchant, byte s3_stratery, Int32 s1_item1, Int32 s1_item2, Int32 s1_item3, Int32 s1_item4, Int32 s2_item1, Int32 s2_item2, Int32 s2_item3, Int32 s2_item4, Int32 s3_item1, Int32 s3_item2, Int32 s3_item3, Int32 s3_item4, Int32 s1_skill, Int32 s2_skill, Int32 s3_skill, Int32 s1_item_elv, Int32 s2_item_elv, Int32 s3_item_elv){ return false; };

		/// <summary>
		/// Ten values for ID 4014: the seven leading fields shared with the search results, then
		/// c1, c2 and c3 of type ppcv1, read through ppmar.
		/// </summary>
		public delegate bool SPI_V7_RETDelegate(HostID remote, RmiContext rmiContext, Int32 result, Int32 usn, String profile_url, String nick, Int32 random_seed1, Int32 random_seed2, Int32 random_seed3, ppcv1 c1, ppcv1 c2, ppcv1 c3);
		public SPI_V7_RETDelegate SPI_V7_RET = delegate (HostID remote, RmiContext rmiContext, Int32 result, Int32 usn, String profile_url, String nick, Int32 random_seed1, Int32 random_seed2, Int32 random_seed3, ppcv1 c1, ppcv1 c2, ppcv1 c3){ return false; };

		/// <summary>
		/// Same ten values as SPI_V7_RET, received under ID 4015.
		/// </summary>
		public delegate bool SPI_L_V7_RETDelegate(HostID remote, RmiContext rmiContext, Int32 result, Int32 usn, String profile_url, String nick, Int32 random_seed1, Int32 random_seed2, Int32 random_seed3, ppcv1 c1, ppcv1 c2, ppcv1 c3);
		public SPI_L_V7_RETDelegate SPI_L_V7_RET = delegate (HostID remote, RmiContext rmiContext, Int32 result, Int32 usn, String profile_url, String nick, Int32 random_seed1, Int32 random_seed2, Int32 random_seed3, ppcv1 c1, ppcv1 c2, ppcv1 c3){ return false; };


		/// <summary>
		/// Dispatches one received message. It returns true once any ID from 4001 to 4015 has been
		/// read and its handler invoked, whatever the handler returned. It returns false when the
		/// ID cannot be read or matches no case. The hostTag argument is passed unchanged into the
		/// RmiContext and into the profiling summaries.
		/// </summary>
		public override bool ProcessReceivedMessage(ReceivedMessage pa, Object hostTag)
		{
			// The sender is read once here and used for the handler's first argument and the
			// profiling summaries. Each case's RmiContext reads pa.RemoteHostID again on its own.
			HostID remote=pa.RemoteHostID;
			// A message with no sender ID only raises a warning. Decoding and dispatch still go
			// ahead, with HostID_None passed as the remote.
			if (remote==HostID.HostID_None)
			{
				ShowUnknownHostIDWarning(remote);
 			}
			// __msg is the read-only view of the received message that every Marshaler and ppmar
			// read below consumes in sequence.
			Message __msg = pa.ReadOnlyMessage;
			// Saved so that an unmatched ID can put ReadOffset back to the value it had on entry,
			// before the ID itself was read.
			int __originalReadOffset = __msg.ReadOffset;
			RmiID __rmiID = RmiID.None;
			// If even the ID cannot be read, the method returns false at once, before any case is
			// tried.
			if (!__msg.Read(out __rmiID)) return false;
			// Each case owns its locals inside its own braces, which is why names such as result,
			// __context and _summary can repeat from case to case without clashing.
			switch (__rmiID)
			{
			// ID 4001 carries three values, Result, recommend_channel_index and message, read in
			// that order.
			case (RmiID)4001:
			{
				// A new context is built for each message from this message's sender, relay flag
				// and hostTag, so a handler that keeps the context sees only this call's data.
				RmiContext __context = new RmiContext();
				__context.sentFrom	= pa.RemoteHostID;
				__context.relayed	= pa.IsRelayed;
				__context.hostTag	= hostTag;
				// Each local starts at its type's default and is then filled by Marshaler.Read.
				// The read order must match the order the sender wrote, since each read takes the
				// next value in the message and a swapped pair would put values in the wrong
				// variables.
				Int32 Result =default(Int32);
				Marshaler.Read(__msg, out Result);
				Int32 recommend_channel_index =default(Int32);
				Marshaler.Read(__msg, out recommend_channel_index);
				String message =default(String);
				Marshaler.Read(__msg, out message);
				// Runs once all fields of this case are read and before any trace or handler call,
				// given the message and this RMI's name.
				core.PostCheckReadMessage(__msg,RmiName_LoginResult);
				// The trace text ends every field with a comma. For example, Result 0,
				// recommend_channel_index 3 and message "hi" give "0,3,hi," with a trailing comma.
				if (enableNotifyCallFromStub)
				{
				String __text = "";
				__text += Result.ToString() + ",";
				__text += recommend_channel_index.ToString() + ",";
				__text += message.ToString() + ",";
				NotifyCallFromStub((RmiID)4001,RmiName_LoginResult,__text);
				}
				// Profiling summaries are built only when the flag is on; the handler runs either
				// way.
				if (enableStubProfiling)
				{
					BeforeRmiSummary _summary = new BeforeRmiSummary();
					_summary.rmiID = (RmiID)4001;
					_summary.rmiName = "LoginResult";
					_summary.hostID = remote;
					_summary.hostTag = hostTag;
					BeforeRmiInvocation(_summary);
				}
				// The start tick is taken whether or not profiling is on, and only read back in
				// the After block. It is stored as uint and cast back to int there, which keeps
				// its bit pattern.
				uint __stubProfilingStartTime = (uint)Environment.TickCount;
				// The handler receives the decoded fields as plain arguments; the stub keeps none
				// of them after this call returns.
				bool __result = LoginResult(remote,__context, Result, recommend_channel_index, message );
				// A false return only raises a warning through core. The method still returns true
				// below, because the message was decoded and dispatched.
				if (__result==false) core.ShowNotImplementedRmiWarning(RmiName_First);
				if (enableStubProfiling)
				{
					AfterRmiSummary _summary = new AfterRmiSummary();
					_summary.rmiID = (RmiID)4001;
					_summary.rmiName = "LoginResult";
					_summary.hostID = remote;
					_summary.hostTag = hostTag;
					// Elapsed milliseconds from Environment.TickCount, which wraps from
					// int.MaxValue to int.MinValue. The int subtraction wraps too in the default
					// unchecked context, so a start of 2147483642 and an end of -2147483644 still
					// give 10.
					_summary.elapsedTime = (uint)(Environment.TickCount - (int)__stubProfilingStartTime);
					AfterRmiInvocation(_summary);
				}
				// True tells the caller this stub consumed the message, even when the handler
				// returned false and a warning was raised.
				return true;
			}
			// ID 4002 carries Result, then channel_idx, both Int32.
			case (RmiID)4002:
			{
				RmiContext __context = new RmiContext();
				__context.sentFrom	= pa.RemoteHostID;
				__context.relayed	= pa.IsRelayed;
				__context.hostTag	= hostTag;
				Int32 Result =default(Int32);
				Marshaler.Read(__msg, out Result);
				Int32 channel_idx =default(Int32);
				Marshaler.Read(__msg, out channel_idx);
				// Same post-read step as the other cases, given the JoinChannelResult name.
				core.PostCheckReadMessage(__msg,RmiName_JoinChannelResult);
				if (enableNotifyCallFromStub)
				{
				String __text = "";
				// For Result 1 and channel_idx 2, the trace text is "1,2,".
				__text += Result.ToString() + ",";
				__text += channel_idx.ToString() + ",";
				NotifyCallFromStub((RmiID)4002,RmiName_JoinChannelResult,__text);
				}
				if (enableStubProfiling)
				{
					BeforeRmiSummary _summary = new BeforeRmiSummary();
					_summary.rmiID = (RmiID)4002;
					_summary.rmiName = "JoinChannelResult";
					_summary.hostID = remote;
					_summary.hostTag = hostTag;
					BeforeRmiInvocation(_summary);
				}
				uint __stubProfilingStartTime = (uint)Environment.TickCount;
				// Dispatched to the JoinChannelResult hook. Unless the application has replaced
				// it, this is the default false handler, and the warning below fires.
				bool __result = JoinChannelResult(remote,__context, Result, channel_idx );
				if (__result==false) core.ShowNotImplementedRmiWarning(RmiName_JoinChannelResult);
				if (enableStubProfiling)
				{
					AfterRmiSummary _summary = new AfterRmiSummary();
					_summary.rmiID = (RmiID)4002;
					_summary.rmiName = "JoinChannelResult";
					_summary.hostID = remote;
					_summary.hostTag = hostTag;
					_summary.elapsedTime = (uint)(Environment.TickCount - (int)__stubProfilingStartTime);
					AfterRmiInvocation(_summary);
				}
				// Reached even when the handler declined the message; only an unmatched ID returns
				// false.
				return true;
			}
			// ID 4003 carries a single string, chat_msg.
			case (RmiID)4003:
			{
				RmiContext __context = new RmiContext();
				__context.sentFrom	= pa.RemoteHostID;
				__context.relayed	= pa.IsRelayed;
				__context.hostTag	= hostTag;
				String chat_msg =default(String);
				Marshaler.Read(__msg, out chat_msg);
				core.PostCheckReadMessage(__msg,RmiName_Chat);
				if (enableNotifyCallFromStub)
				{
				String __text = "";
				// The trace is the chat text followed by one comma.
				__text += chat_msg.ToString() + ",";
				NotifyCallFromStub((RmiID)4003,RmiName_Chat,__text);
				}
				if (enableStubProfiling)
				{
					BeforeRmiSummary _summary = new BeforeRmiSummary();
					_summary.rmiID = (RmiID)4003;
					_summary.rmiName = "Chat";
					_summary.hostID = remote;
					_summary.hostTag = hostTag;
					BeforeRmiInvocation(_summary);
				}
				uint __stubProfilingStartTime = (uint)Environment.TickCount;
				// Hands the chat string to the Chat hook together with the sender and context
				// built above.
				bool __result = Chat(remote,__context, chat_msg );
				if (__result==false) core.ShowNotImplementedRmiWarning(RmiName_Chat);
				if (enableStubProfiling)
				{
					AfterRmiSummary _summary = new AfterRmiSummary();
					_summary.rmiID = (RmiID)4003;
					_summary.rmiName = "Chat";
					_summary.hostID = remote;
					_summary.hostTag = hostTag;
					_summary.elapsedTime = (uint)(Environment.TickCount - (int)__stubProfilingStartTime);
					AfterRmiInvocation(_summary);
				}
				// Returns true for a decoded chat message whatever Chat returned.
				return true;
			}
			// ID 4004 carries the 19-value search layout with no item, skill or item_elv fields.
			case (RmiID)4004:
			{
				RmiContext __context = new RmiContext();
				__context.sentFrom	= pa.RemoteHostID;
				__context.relayed	= pa.IsRelayed;
				__context.hostTag	= hostTag;
				// Leading block shared by every search-style case: result, usn, profile_url and
				// nick, then the three random seeds. IDs 4014 and 4015 read the same seven fields
				// in the same order before their ppcv1 values.
				Int32 result =default(Int32);
				Marshaler.Read(__msg, out result);
				Int32 usn =default(Int32);
				Marshaler.Read(__msg, out usn);
				String profile_url =default(String);
				Marshaler.Read(__msg, out profile_url);
				String nick =default(String);
				Marshaler.Read(__msg, out nick);
				Int32 random_seed1 =default(Int32);
				Marshaler.Read(__msg, out random_seed1);
				Int32 random_seed2 =default(Int32);
				Marshaler.Read(__msg, out random_seed2);
				Int32 random_seed3 =default(Int32);
				Marshaler.Read(__msg, out random_seed3);
				// Slot blocks come in the order s1, s2, s3, each as charid, level, enchant and
				// stratery. Level and enchant are Int16 and stratery is a byte, so handler
				// parameter types must use these same widths.
				Int32 s1_charid =default(Int32);
				Marshaler.Read(__msg, out s1_charid);
				Int16 s1_level =default(Int16);
				Marshaler.Read(__msg, out s1_level);
				Int16 s1_enchant =default(Int16);
				Marshaler.Read(__msg, out s1_enchant);
				byte s1_stratery =default(byte);
				Marshaler.Read(__msg, out s1_stratery);
				Int32 s2_charid =default(Int32);
				Marshaler.Read(__msg, out s2_charid);
				Int16 s2_level =default(Int16);
				Marshaler.Read(__msg, out s2_level);
				Int16 s2_enchant =default(Int16);
				Marshaler.Read(__msg, out s2_enchant);
				byte s2_stratery =default(byte);
				Marshaler.Read(__msg, out s2_stratery);
				Int32 s3_charid =default(Int32);
				Marshaler.Read(__msg, out s3_charid);
				Int16 s3_level =default(Int16);
				Marshaler.Read(__msg, out s3_level);
				Int16 s3_enchant =default(Int16);
				Marshaler.Read(__msg, out s3_enchant);
				byte s3_stratery =default(byte);
				Marshaler.Read(__msg, out s3_stratery);
				// Post-read step under the SearchPVPOpponentResult name, after the last stratery
				// value.
				core.PostCheckReadMessage(__msg,RmiName_SearchPVPOpponentResult);
				if (enableNotifyCallFromStub)
				{
				// The trace text lists all 19 values in read order, each followed by a comma.
				String __text = "";
				__text += result.ToString() + ",";
				__text += usn.ToString() + ",";
				__text += profile_url.ToString() + ",";
				__text += nick.ToString() + ",";
				__text += random_seed1.ToString() + ",";
				__text += random_seed2.ToString() + ",";
				__text += random_seed3.ToString() + ",";
				__text += s1_charid.ToString() + ",";
				__text += s1_level.ToString() + ",";
				__text += s1_enchant.ToString() + ",";
				__text += s1_stratery.ToString() + ",";
				__text += s2_charid.ToString() + ",";
				__text += s2_level.ToString() + ",";
				__text += s2_enchant.ToString() + ",";
				__text += s2_stratery.ToString() + ",";
				__text += s3_charid.ToString() + ",";
				__text += s3_level.ToString() + ",";
				__text += s3_enchant.ToString() + ",";
				__text += s3_stratery.ToString() + ",";
				NotifyCallFromStub((RmiID)4004,RmiName_SearchPVPOpponentResult,__text);
				}
				if (enableStubProfiling)
				{
					// The summary is filled with the literal name, not the RmiName constant, so
					// the two must be kept equal by hand.
					BeforeRmiSummary _summary = new BeforeRmiSummary();
					_summary.rmiID = (RmiID)4004;
					_summary.rmiName = "SearchPVPOpponentResult";
					_summary.hostID = remote;
					_summary.hostTag = hostTag;
					BeforeRmiInvocation(_summary);
				}
				uint __stubProfilingStartTime = (uint)Environment.TickCount;
				// Arguments are passed in exactly the read order, which is also the delegate's
				// parameter order.
				bool __result = SearchPVPOpponentResult(remote,__context, result, usn, profile_url, nick, random_seed1, random_seed2, random_seed3, s1_charid, s1_level, s1_enchant, s1_stratery, s2_charid, s2_level, s2_enchant, s2_stratery, s3_charid, s3_level, s3_enchant, s3_stratery );
				if (__result==false) core.ShowNotImplementedRmiWarning(RmiName_SearchPVPOpponentResult);
				if (enableStubProfiling)
				{
					AfterRmiSummary _summary = new AfterRmiSummary();
					_summary.rmiID = (RmiID)4004;
					_summary.rmiName = "SearchPVPOpponentResult";
					_summary.hostID = remote;
					_summary.hostTag = hostTag;
					_summary.elapsedTime = (uint)(Environment.TickCount - (int)__stubProfilingStartTime);
					AfterRmiInvocation(_summary);
				}
				// Returns true once the 19 values have been handed on.
				return true;
			}
			// ID 4005 carries the 19 values of 4004 plus six items.
			case (RmiID)4005:
			{
				RmiContext __context = new RmiContext();
				__context.sentFrom	= pa.RemoteHostID;
				__context.relayed	= pa.IsRelayed;
				__context.hostTag	= hostTag;
				Int32 result =default(Int32);
				Marshaler.Read(__msg, out result);
				Int32 usn =default(Int32);
				Marshaler.Read(__msg, out usn);
				String profile_url =default(String);
				Marshaler.Read(__msg, out profile_url);
				String nick =default(String);
				Marshaler.Read(__msg, out nick);
				Int32 random_seed1 =default(Int32);
				Marshaler.Read(__msg, out random_seed1);
				Int32 random_seed2 =default(Int32);
				Marshaler.Read(__msg, out random_seed2);
				Int32 random_seed3 =default(Int32);
				Marshaler.Read(__msg, out random_seed3);
				Int32 s1_charid =default(Int32);
				Marshaler.Read(__msg, out s1_charid);
				Int16 s1_level =default(Int16);
				Marshaler.Read(__msg, out s1_level);
				Int16 s1_enchant =default(Int16);
				Marshaler.Read(__msg, out s1_enchant);
				byte s1_stratery =default(byte);
				Marshaler.Read(__msg, out s1_stratery);
				Int32 s2_charid =default(Int32);
				Marshaler.Read(__msg, out s2_charid);
				Int16 s2_level =default(Int16);
				Marshaler.Read(__msg, out s2_level);
				Int16 s2_enchant =default(Int16);
				Marshaler.Read(__msg, out s2_enchant);
				byte s2_stratery =default(byte);
				Marshaler.Read(__msg, out s2_stratery);
				Int32 s3_charid =default(Int32);
				Marshaler.Read(__msg, out s3_charid);
				Int16 s3_level =default(Int16);
				Marshaler.Read(__msg, out s3_level);
				Int16 s3_enchant =default(Int16);
				Marshaler.Read(__msg, out s3_enchant);
				byte s3_stratery =default(byte);
				Marshaler.Read(__msg, out s3_stratery);
				// Items follow all three slot blocks: two per slot, grouped s1, then s2, then s3.
				Int32 s1_item1 =default(Int32);
				Marshaler.Read(__msg, out s1_item1);
				Int32 s1_item2 =default(Int32);
				Marshaler.Read(__msg, out s1_item2);
				Int32 s2_item1 =default(Int32);
				Marshaler.Read(__msg, out s2_item1);
				Int32 s2_item2 =default(Int32);
				Marshaler.Read(__msg, out s2_item2);
				Int32 s3_item1 =default(Int32);
				Marshaler.Read(__msg, out s3_item1);
				Int32 s3_item2 =default(Int32);
				Marshaler.Read(__msg, out s3_item2);
				// Post-read step under the SearchPVPOpponentResult2 name, after s3_item2.
				core.PostCheckReadMessage(__msg,RmiName_SearchPVPOpponentResult2);
				if (enableNotifyCallFromStub)
				{
				String __text = "";
				__text += result.ToString() + ",";
				__text += usn.ToString() + ",";
				__text += profile_url.ToString() + ",";
				__text += nick.ToString() + ",";
				__text += random_seed1.ToString() + ",";
				__text += random_seed2.ToString() + ",";
				__text += random_seed3.ToString() + ",";
				__text += s1_charid.ToString() + ",";
				__text += s1_level.ToString() + ",";
				__text += s1_enchant.ToString() + ",";
				__text += s1_stratery.ToString() + ",";
				__text += s2_charid.ToString() + ",";
				__text += s2_level.ToString() + ",";
				__text += s2_enchant.ToString() + ",";
				__text += s2_stratery.ToString() + ",";
				__text += s3_charid.ToString() + ",";
				__text += s3_level.ToString() + ",";
				__text += s3_enchant.ToString() + ",";
				__text += s3_stratery.ToString() + ",";
				// Item fields extend the trace after s3's stratery, so a trace for this ID has 25
				// comma-terminated values.
				__text += s1_item1.ToString() + ",";
				__text += s1_item2.ToString() + ",";
				__text += s2_item1.ToString() + ",";
				__text += s2_item2.ToString() + ",";
				__text += s3_item1.ToString() + ",";
				__text += s3_item2.ToString() + ",";
				NotifyCallFromStub((RmiID)4005,RmiName_SearchPVPOpponentResult2,__text);
				}
				if (enableStubProfiling)
				{
					BeforeRmiSummary _summary = new BeforeRmiSummary();
					_summary.rmiID = (RmiID)4005;
					_summary.rmiName = "SearchPVPOpponentResult2";
					_summary.hostID = remote;
					_summary.hostTag = hostTag;
					BeforeRmiInvocation(_summary);
				}
				uint __stubProfilingStartTime = (uint)Environment.TickCount;
				// Calls the SearchPVPOpponentResult2 hook with all 25 decoded values.
				bool __result = SearchPVPOpponentResult2(remote,__context, result, usn, profile_url, nick, random_seed1, random_seed2, random_seed3, s1_charid, s1_level, s1_enchant, s1_stratery, s2_charid, s2_level, s2_enchant, s2_stratery, s3_charid, s3_level, s3_enchant, s3_stratery, s1_item1, s1_item2, s2_item1, s2_item2, s3_item1, s3_item2 );
				if (__result==false) core.ShowNotImplementedRmiWarning(RmiName_SearchPVPOpponentResult2);
				if (enableStubProfiling)
				{
					AfterRmiSummary _summary = new AfterRmiSummary();
					_summary.rmiID = (RmiID)4005;
					_summary.rmiName = "SearchPVPOpponentResult2";
					_summary.hostID = remote;
					_summary.hostTag = hostTag;
					_summary.elapsedTime = (uint)(Environment.TickCount - (int)__stubProfilingStartTime);
					AfterRmiInvocation(_summary);
				}
				// Returns true for a decoded 4005 message.
				return true;
			}
			// ID 4006 reads exactly what 4005 reads; only its ID, name and handler differ.
			case (RmiID)4006:
			{
				RmiContext __context = new RmiContext();
				__context.sentFrom	= pa.RemoteHostID;
				__context.relayed	= pa.IsRelayed;
				__context.hostTag	= hostTag;
				Int32 result =default(Int32);
				Marshaler.Read(__msg, out result);
				Int32 usn =default(Int32);
				Marshaler.Read(__msg, out usn);
				String profile_url =default(String);
				Marshaler.Read(__msg, out profile_url);
				String nick =default(String);
				Marshaler.Read(__msg, out nick);
				Int32 random_seed1 =default(Int32);
				Marshaler.Read(__msg, out random_seed1);
				Int32 random_seed2 =default(Int32);
				Marshaler.Read(__msg, out random_seed2);
				Int32 random_seed3 =default(Int32);
				Marshaler.Read(__msg, out random_seed3);
				Int32 s1_charid =default(Int32);
				Marshaler.Read(__msg, out s1_charid);
				Int16 s1_level =default(Int16);
				Marshaler.Read(__msg, out s1_level);
				Int16 s1_enchant =default(Int16);
				Marshaler.Read(__msg, out s1_enchant);
				byte s1_stratery =default(byte);
				Marshaler.Read(__msg, out s1_stratery);
				Int32 s2_charid =default(Int32);
				Marshaler.Read(__msg, out s2_charid);
				Int16 s2_level =default(Int16);
				Marshaler.Read(__msg, out s2_level);
				Int16 s2_enchant =default(Int16);
				Marshaler.Read(__msg, out s2_enchant);
				byte s2_stratery =default(byte);
				Marshaler.Read(__msg, out s2_stratery);
				Int32 s3_charid =default(Int32);
				Marshaler.Read(__msg, out s3_charid);
				Int16 s3_level =default(Int16);
				Marshaler.Read(__msg, out s3_level);
				Int16 s3_enchant =default(Int16);
				Marshaler.Read(__msg, out s3_enchant);
				byte s3_stratery =default(byte);
				Marshaler.Read(__msg, out s3_stratery);
				Int32 s1_item1 =default(Int32);
				Marshaler.Read(__msg, out s1_item1);
				Int32 s1_item2 =default(Int32);
				Marshaler.Read(__msg, out s1_item2);
				Int32 s2_item1 =default(Int32);
				Marshaler.Read(__msg, out s2_item1);
				Int32 s2_item2 =default(Int32);
				Marshaler.Read(__msg, out s2_item2);
				Int32 s3_item1 =default(Int32);
				Marshaler.Read(__msg, out s3_item1);
				Int32 s3_item2 =default(Int32);
				Marshaler.Read(__msg, out s3_item2);
				// Uses the low-rank name, so the post-read step and the trace name this RMI, not
				// 4005.
				core.PostCheckReadMessage(__msg,RmiName_SearchLowRankPVPOpponentResult);
				if (enableNotifyCallFromStub)
				{
				String __text = "";
				__text += result.ToString() + ",";
				__text += usn.ToString() + ",";
				__text += profile_url.ToString() + ",";
				__text += nick.ToString() + ",";
				__text += random_seed1.ToString() + ",";
				__text += random_seed2.ToString() + ",";
				__text += random_seed3.ToString() + ",";
				__text += s1_charid.ToString() + ",";
				__text += s1_level.ToString() + ",";
				__text += s1_enchant.ToString() + ",";
				__text += s1_stratery.ToString() + ",";
				__text += s2_charid.ToString() + ",";
				__text += s2_level.ToString() + ",";
				__text += s2_enchant.ToString() + ",";
				__text += s2_stratery.ToString() + ",";
				__text += s3_charid.ToString() + ",";
				__text += s3_level.ToString() + ",";
				__text += s3_enchant.ToString() + ",";
				__text += s3_stratery.ToString() + ",";
				__text += s1_item1.ToString() + ",";
				__text += s1_item2.ToString() + ",";
				__text += s2_item1.ToString() + ",";
				__text += s2_item2.ToString() + ",";
				__text += s3_item1.ToString() + ",";
				__text += s3_item2.ToString() + ",";
				NotifyCallFromStub((RmiID)4006,RmiName_SearchLowRankPVPOpponentResult,__text);
				}
				if (enableStubProfiling)
				{
					BeforeRmiSummary _summary = new BeforeRmiSummary();
					_summary.rmiID = (RmiID)4006;
					_summary.rmiName = "SearchLowRankPVPOpponentResult";
					_summary.hostID = remote;
					_summary.hostTag = hostTag;
					BeforeRmiInvocation(_summary);
				}
				uint __stubProfilingStartTime = (uint)Environment.TickCount;
				// Dispatched to SearchLowRankPVPOpponentResult. Assigning only
				// SearchPVPOpponentResult2 leaves 4006 on its default false handler, which
				// triggers the warning.
				bool __result = SearchLowRankPVPOpponentResult(remote,__context, result, usn, profile_url, nick, random_seed1, random_seed2, random_seed3, s1_charid, s1_level, s1_enchant, s1_stratery, s2_charid, s2_level, s2_enchant, s2_stratery, s3_charid, s3_level, s3_enchant, s3_stratery, s1_item1, s1_item2, s2_item1, s2_item2, s3_item1, s3_item2 );
				if (__result==false) core.ShowNotImplementedRmiWarning(RmiName_SearchLowRankPVPOpponentResult);
				if (enableStubProfiling)
				{
					AfterRmiSummary _summary = new AfterRmiSummary();
					_summary.rmiID = (RmiID)4006;
					_summary.rmiName = "SearchLowRankPVPOpponentResult";
					_summary.hostID = remote;
					_summary.hostTag = hostTag;
					_summary.elapsedTime = (uint)(Environment.TickCount - (int)__stubProfilingStartTime);
					AfterRmiInvocation(_summary);
				}
				// Returns true once the low-rank result has been dispatched.
				return true;
			}
			// ID 4007 has four items per slot, 31 values in all.
			case (RmiID)4007:
			{
				RmiContext __context = new RmiContext();
				__context.sentFrom	= pa.RemoteHostID;
				__context.relayed	= pa.IsRelayed;
				__context.hostTag	= hostTag;
				Int32 result =default(Int32);
				Marshaler.Read(__msg, out result);
				Int32 usn =default(Int32);
				Marshaler.Read(__msg, out usn);
				String profile_url =default(String);
				Marshaler.Read(__msg, out profile_url);
				String nick =default(String);
				Marshaler.Read(__msg, out nick);
				Int32 random_seed1 =default(Int32);
				Marshaler.Read(__msg, out random_seed1);
				Int32 random_seed2 =default(Int32);
				Marshaler.Read(__msg, out random_seed2);
				Int32 random_seed3 =default(Int32);
				Marshaler.Read(__msg, out random_seed3);
				Int32 s1_charid =default(Int32);
				Marshaler.Read(__msg, out s1_charid);
				Int16 s1_level =default(Int16);
				Marshaler.Read(__msg, out s1_level);
				Int16 s1_enchant =default(Int16);
				Marshaler.Read(__msg, out s1_enchant);
				byte s1_stratery =default(byte);
				Marshaler.Read(__msg, out s1_stratery);
				Int32 s2_charid =default(Int32);
				Marshaler.Read(__msg, out s2_charid);
				Int16 s2_level =default(Int16);
				Marshaler.Read(__msg, out s2_level);
				Int16 s2_enchant =default(Int16);
				Marshaler.Read(__msg, out s2_enchant);
				byte s2_stratery =default(byte);
				Marshaler.Read(__msg, out s2_stratery);
				Int32 s3_charid =default(Int32);
				Marshaler.Read(__msg, out s3_charid);
				Int16 s3_level =default(Int16);
				Marshaler.Read(__msg, out s3_level);
				Int16 s3_enchant =default(Int16);
				Marshaler.Read(__msg, out s3_enchant);
				byte s3_stratery =default(byte);
				Marshaler.Read(__msg, out s3_stratery);
				// Twelve items in slot order: s1_item1 to s1_item4, then s2's four, then s3's
				// four.
				Int32 s1_item1 =default(Int32);
				Marshaler.Read(__msg, out s1_item1);
				Int32 s1_item2 =default(Int32);
				Marshaler.Read(__msg, out s1_item2);
				Int32 s1_item3 =default(Int32);
				Marshaler.Read(__msg, out s1_item3);
				Int32 s1_item4 =default(Int32);
				Marshaler.Read(__msg, out s1_item4);
				Int32 s2_item1 =default(Int32);
				Marshaler.Read(__msg, out s2_item1);
				Int32 s2_item2 =default(Int32);
				Marshaler.Read(__msg, out s2_item2);
				Int32 s2_item3 =default(Int32);
				Marshaler.Read(__msg, out s2_item3);
				Int32 s2_item4 =default(Int32);
				Marshaler.Read(__msg, out s2_item4);
				Int32 s3_item1 =default(Int32);
				Marshaler.Read(__msg, out s3_item1);
				Int32 s3_item2 =default(Int32);
				Marshaler.Read(__msg, out s3_item2);
				Int32 s3_item3 =default(Int32);
				Marshaler.Read(__msg, out s3_item3);
				Int32 s3_item4 =default(Int32);
				Marshaler.Read(__msg, out s3_item4);
				// Post-read step under the SearchPVPOpponentResult3 name, after s3_item4.
				core.PostCheckReadMessage(__msg,RmiName_SearchPVPOpponentResult3);
				if (enableNotifyCallFromStub)
				{
				String __text = "";
				__text += result.ToString() + ",";
				__text += usn.ToString() + ",";
				__text += profile_url.ToString() + ",";
				__text += nick.ToString() + ",";
				__text += random_seed1.ToString() + ",";
				__text += random_seed2.ToString() + ",";
				__text += random_seed3.ToString() + ",";
				__text += s1_charid.ToString() + ",";
				__text += s1_level.ToString() + ",";
				__text += s1_enchant.ToString() + ",";
				__text += s1_stratery.ToString() + ",";
				__text += s2_charid.ToString() + ",";
				__text += s2_level.ToString() + ",";
				__text += s2_enchant.ToString() + ",";
				__text += s2_stratery.ToString() + ",";
				__text += s3_charid.ToString() + ",";
				__text += s3_level.ToString() + ",";
				__text += s3_enchant.ToString() + ",";
				__text += s3_stratery.ToString() + ",";
				// The twelve items follow s3's stratery in the trace, giving 31 comma-terminated
				// values.
				__text += s1_item1.ToString() + ",";
				__text += s1_item2.ToString() + ",";
				__text += s1_item3.ToString() + ",";
				__text += s1_item4.ToString() + ",";
				__text += s2_item1.ToString() + ",";
				__text += s2_item2.ToString() + ",";
				__text += s2_item3.ToString() + ",";
				__text += s2_item4.ToString() + ",";
				__text += s3_item1.ToString() + ",";
				__text += s3_item2.ToString() + ",";
				__text += s3_item3.ToString() + ",";
				__text += s3_item4.ToString() + ",";
				NotifyCallFromStub((RmiID)4007,RmiName_SearchPVPOpponentResult3,__text);
				}
				if (enableStubProfiling)
				{
					BeforeRmiSummary _summary = new BeforeRmiSummary();
					_summary.rmiID = (RmiID)4007;
					_summary.rmiName = "SearchPVPOpponentResult3";
					_summary.hostID = remote;
					_summary.hostTag = hostTag;
					BeforeRmiInvocation(_summary);
				}
				uint __stubProfilingStartTime = (uint)Environment.TickCount;
				// Calls the SearchPVPOpponentResult3 hook with 31 arguments after the HostID and
				// context.
				bool __result = SearchPVPOpponentResult3(remote,__context, result, usn, profile_url, nick, random_seed1, random_seed2, random_seed3, s1_charid, s1_level, s1_enchant, s1_stratery, s2_charid, s2_level, s2_enchant, s2_stratery, s3_charid, s3_level, s3_enchant, s3_stratery, s1_item1, s1_item2, s1_item3, s1_item4, s2_item1, s2_item2, s2_item3, s2_item4, s3_item1, s3_item2, s3_item3, s3_item4 );
				if (__result==false) core.ShowNotImplementedRmiWarning(RmiName_SearchPVPOpponentResult3);
				if (enableStubProfiling)
				{
					AfterRmiSummary _summary = new AfterRmiSummary();
					_summary.rmiID = (RmiID)4007;
					_summary.rmiName = "SearchPVPOpponentResult3";
					_summary.hostID = remote;
					_summary.hostTag = hostTag;
					_summary.elapsedTime = (uint)(Environment.TickCount - (int)__stubProfilingStartTime);
					AfterRmiInvocation(_summary);
				}
				// Returns true for a decoded 4007 message.
				return true;
			}
			// ID 4008 mirrors 4007 field for field.
			case (RmiID)4008:
			{
				RmiContext __context = new RmiContext();
				__context.sentFrom	= pa.RemoteHostID;
				__context.relayed	= pa.IsRelayed;
				__context.hostTag	= hostTag;
				Int32 result =default(Int32);
				Marshaler.Read(__msg, out result);
				Int32 usn =default(Int32);
				Marshaler.Read(__msg, out usn);
				String profile_url =default(String);
				Marshaler.Read(__msg, out profile_url);
				String nick =default(String);
				Marshaler.Read(__msg, out nick);
				Int32 random_seed1 =default(Int32);
				Marshaler.Read(__msg, out random_seed1);
				Int32 random_seed2 =default(Int32);
				Marshaler.Read(__msg, out random_seed2);
				Int32 random_seed3 =default(Int32);
				Marshaler.Read(__msg, out random_seed3);
				Int32 s1_charid =default(Int32);
				Marshaler.Read(__msg, out s1_charid);
				Int16 s1_level =default(Int16);
				Marshaler.Read(__msg, out s1_level);
				Int16 s1_enchant =default(Int16);
				Marshaler.Read(__msg, out s1_enchant);
				byte s1_stratery =default(byte);
				Marshaler.Read(__msg, out s1_stratery);
				Int32 s2_charid =default(Int32);
				Marshaler.Read(__msg, out s2_charid);
				Int16 s2_level =default(Int16);
				Marshaler.Read(__msg, out s2_level);
				Int16 s2_enchant =default(Int16);
				Marshaler.Read(__msg, out s2_enchant);
				byte s2_stratery =default(byte);
				Marshaler.Read(__msg, out s2_stratery);
				Int32 s3_charid =default(Int32);
				Marshaler.Read(__msg, out s3_charid);
				Int16 s3_level =default(Int16);
				Marshaler.Read(__msg, out s3_level);
				Int16 s3_enchant =default(Int16);
				Marshaler.Read(__msg, out s3_enchant);
				byte s3_stratery =default(byte);
				Marshaler.Read(__msg, out s3_stratery);
				Int32 s1_item1 =default(Int32);
				Marshaler.Read(__msg, out s1_item1);
				Int32 s1_item2 =default(Int32);
				Marshaler.Read(__msg, out s1_item2);
				Int32 s1_item3 =default(Int32);
				Marshaler.Read(__msg, out s1_item3);
				Int32 s1_item4 =default(Int32);
				Marshaler.Read(__msg, out s1_item4);
				Int32 s2_item1 =default(Int32);
				Marshaler.Read(__msg, out s2_item1);
				Int32 s2_item2 =default(Int32);
				Marshaler.Read(__msg, out s2_item2);
				Int32 s2_item3 =default(Int32);
				Marshaler.Read(__msg, out s2_item3);
				Int32 s2_item4 =default(Int32);
				Marshaler.Read(__msg, out s2_item4);
				Int32 s3_item1 =default(Int32);
				Marshaler.Read(__msg, out s3_item1);
				Int32 s3_item2 =default(Int32);
				Marshaler.Read(__msg, out s3_item2);
				Int32 s3_item3 =default(Int32);
				Marshaler.Read(__msg, out s3_item3);
				Int32 s3_item4 =default(Int32);
				Marshaler.Read(__msg, out s3_item4);
				// Post-read step under the low-rank name for this layout.
				core.PostCheckReadMessage(__msg,RmiName_SearchLowRankPVPOpponentResult2);
				if (enableNotifyCallFromStub)
				{
				String __text = "";
				__text += result.ToString() + ",";
				__text += usn.ToString() + ",";
				__text += profile_url.ToString() + ",";
				__text += nick.ToString() + ",";
				__text += random_seed1.ToString() + ",";
				__text += random_seed2.ToString() + ",";
				__text += random_seed3.ToString() + ",";
				__text += s1_charid.ToString() + ",";
				__text += s1_level.ToString() + ",";
				__text += s1_enchant.ToString() + ",";
				__text += s1_stratery.ToString() + ",";
				__text += s2_charid.ToString() + ",";
				__text += s2_level.ToString() + ",";
				__text += s2_enchant.ToString() + ",";
				__text += s2_stratery.ToString() + ",";
				__text += s3_charid.ToString() + ",";
				__text += s3_level.ToString() + ",";
				__text += s3_enchant.ToString() + ",";
				__text += s3_stratery.ToString() + ",";
				__text += s1_item1.ToString() + ",";
				__text += s1_item2.ToString() + ",";
				__text += s1_item3.ToString() + ",";
				__text += s1_item4.ToString() + ",";
				__text += s2_item1.ToString() + ",";
				__text += s2_item2.ToString() + ",";
				__text += s2_item3.ToString() + ",";
				__text += s2_item4.ToString() + ",";
				__text += s3_item1.ToString() + ",";
				__text += s3_item2.ToString() + ",";
				__text += s3_item3.ToString() + ",";
				__text += s3_item4.ToString() + ",";
				NotifyCallFromStub((RmiID)4008,RmiName_SearchLowRankPVPOpponentResult2,__text);
				}
				if (enableStubProfiling)
				{
					BeforeRmiSummary _summary = new BeforeRmiSummary();
					_summary.rmiID = (RmiID)4008;
					_summary.rmiName = "SearchLowRankPVPOpponentResult2";
					_summary.hostID = remote;
					_summary.hostTag = hostTag;
					BeforeRmiInvocation(_summary);
				}
				uint __stubProfilingStartTime = (uint)Environment.TickCount;
				// Dispatched to SearchLowRankPVPOpponentResult2, a separate hook from
				// SearchPVPOpponentResult3, so each must be assigned on its own.
				bool __result = SearchLowRankPVPOpponentResult2(remote,__context, result, usn, profile_url, nick, random_seed1, random_seed2, random_seed3, s1_charid, s1_level, s1_enchant, s1_stratery, s2_charid, s2_level, s2_enchant, s2_stratery, s3_charid, s3_level, s3_enchant, s3_stratery, s1_item1, s1_item2, s1_item3, s1_item4, s2_item1, s2_item2, s2_item3, s2_item4, s3_item1, s3_item2, s3_item3, s3_item4 );
				if (__result==false) core.ShowNotImplementedRmiWarning(RmiName_SearchLowRankPVPOpponentResult2);
				if (enableStubProfiling)
				{
					AfterRmiSummary _summary = new AfterRmiSummary();
					_summary.rmiID = (RmiID)4008;
					_summary.rmiName = "SearchLowRankPVPOpponentResult2";
					_summary.hostID = remote;
					_summary.hostTag = hostTag;
					_summary.elapsedTime = (uint)(Environment.TickCount - (int)__stubProfilingStartTime);
					AfterRmiInvocation(_summary);
				}
				// Returns true once the 31 values have been handed on.
				return true;
			}
			// ID 4009 carries one Int32, Result.
			case (RmiID)4009:
			{
				RmiContext __context = new RmiContext();
				__context.sentFrom	= pa.RemoteHostID;
				__context.relayed	= pa.IsRelayed;
				__context.hostTag	= hostTag;
				Int32 Result =default(Int32);
				Marshaler.Read(__msg, out Result);
				core.PostCheckReadMessage(__msg,RmiName_JoinGuildChannelResult);
				if (enableNotifyCallFromStub)
				{
				String __text = "";
				// For Result 0, the trace is "0,".
				__text += Result.ToString() + ",";
				NotifyCallFromStub((RmiID)4009,RmiName_JoinGuildChannelResult,__text);
				}
				if (enableStubProfiling)
				{
					BeforeRmiSummary _summary = new BeforeRmiSummary();
					_summary.rmiID = (RmiID)4009;
					_summary.rmiName = "JoinGuildChannelResult";
					_summary.hostID = remote;
					_summary.hostTag = hostTag;
					BeforeRmiInvocation(_summary);
				}
				uint __stubProfilingStartTime = (uint)Environment.TickCount;
				// Hands the single result code to the JoinGuildChannelResult hook.
				bool __result = JoinGuildChannelResult(remote,__context, Result );
				if (__result==false) core.ShowNotImplementedRmiWarning(RmiName_JoinGuildChannelResult);
				if (enableStubProfiling)
				{
					AfterRmiSummary _summary = new AfterRmiSummary();
					_summary.rmiID = (RmiID)4009;
					_summary.rmiName = "JoinGuildChannelResult";
					_summary.hostID = remote;
					_summary.hostTag = hostTag;
					_summary.elapsedTime = (uint)(Environment.TickCount - (int)__stubProfilingStartTime);
					AfterRmiInvocation(_summary);
				}
				// Returns true for a decoded 4009 message.
				return true;
			}
			// ID 4010 carries the 31 values of 4007 plus one skill per slot, 34 in all.
			case (RmiID)4010:
			{
				RmiContext __context = new RmiContext();
				__context.sentFrom	= pa.RemoteHostID;
				__context.relayed	= pa.IsRelayed;
				__context.hostTag	= hostTag;
				Int32 result =default(Int32);
				Marshaler.Read(__msg, out result);
				Int32 usn =default(Int32);
				Marshaler.Read(__msg, out usn);
				String profile_url =default(String);
				Marshaler.Read(__msg, out profile_url);
				String nick =default(String);
				Marshaler.Read(__msg, out nick);
				Int32 random_seed1 =default(Int32);
				Marshaler.Read(__msg, out random_seed1);
				Int32 random_seed2 =default(Int32);
				Marshaler.Read(__msg, out random_seed2);
				Int32 random_seed3 =default(Int32);
				Marshaler.Read(__msg, out random_seed3);
				Int32 s1_charid =default(Int32);
				Marshaler.Read(__msg, out s1_charid);
				Int16 s1_level =default(Int16);
				Marshaler.Read(__msg, out s1_level);
				Int16 s1_enchant =default(Int16);
				Marshaler.Read(__msg, out s1_enchant);
				byte s1_stratery =default(byte);
				Marshaler.Read(__msg, out s1_stratery);
				Int32 s2_charid =default(Int32);
				Marshaler.Read(__msg, out s2_charid);
				Int16 s2_level =default(Int16);
				Marshaler.Read(__msg, out s2_level);
				Int16 s2_enchant =default(Int16);
				Marshaler.Read(__msg, out s2_enchant);
				byte s2_stratery =default(byte);
				Marshaler.Read(__msg, out s2_stratery);
				Int32 s3_charid =default(Int32);
				Marshaler.Read(__msg, out s3_charid);
				Int16 s3_level =default(Int16);
				Marshaler.Read(__msg, out s3_level);
				Int16 s3_enchant =default(Int16);
				Marshaler.Read(__msg, out s3_enchant);
				byte s3_stratery =default(byte);
				Marshaler.Read(__msg, out s3_stratery);
				Int32 s1_item1 =default(Int32);
				Marshaler.Read(__msg, out s1_item1);
				Int32 s1_item2 =default(Int32);
				Marshaler.Read(__msg, out s1_item2);
				Int32 s1_item3 =default(Int32);
				Marshaler.Read(__msg, out s1_item3);
				Int32 s1_item4 =default(Int32);
				Marshaler.Read(__msg, out s1_item4);
				Int32 s2_item1 =default(Int32);
				Marshaler.Read(__msg, out s2_item1);
				Int32 s2_item2 =default(Int32);
				Marshaler.Read(__msg, out s2_item2);
				Int32 s2_item3 =default(Int32);
				Marshaler.Read(__msg, out s2_item3);
				Int32 s2_item4 =default(Int32);
				Marshaler.Read(__msg, out s2_item4);
				Int32 s3_item1 =default(Int32);
				Marshaler.Read(__msg, out s3_item1);
				Int32 s3_item2 =default(Int32);
				Marshaler.Read(__msg, out s3_item2);
				Int32 s3_item3 =default(Int32);
				Marshaler.Read(__msg, out s3_item3);
				Int32 s3_item4 =default(Int32);
				Marshaler.Read(__msg, out s3_item4);
				// Skills come after all twelve items, one per slot in the order s1, s2, s3.
				Int32 s1_skill =default(Int32);
				Marshaler.Read(__msg, out s1_skill);
				Int32 s2_skill =default(Int32);
				Marshaler.Read(__msg, out s2_skill);
				Int32 s3_skill =default(Int32);
				Marshaler.Read(__msg, out s3_skill);
				// Post-read step under the SearchPVPOpponentResult4 name, after s3_skill.
				core.PostCheckReadMessage(__msg,RmiName_SearchPVPOpponentResult4);
				if (enableNotifyCallFromStub)
				{
				String __text = "";
				__text += result.ToString() + ",";
				__text += usn.ToString() + ",";
				__text += profile_url.ToString() + ",";
				__text += nick.ToString() + ",";
				__text += random_seed1.ToString() + ",";
				__text += random_seed2.ToString() + ",";
				__text += random_seed3.ToString() + ",";
				__text += s1_charid.ToString() + ",";
				__text += s1_level.ToString() + ",";
				__text += s1_enchant.ToString() + ",";
				__text += s1_stratery.ToString() + ",";
				__text += s2_charid.ToString() + ",";
				__text += s2_level.ToString() + ",";
				__text += s2_enchant.ToString() + ",";
				__text += s2_stratery.ToString() + ",";
				__text += s3_charid.ToString() + ",";
				__text += s3_level.ToString() + ",";
				__text += s3_enchant.ToString() + ",";
				__text += s3_stratery.ToString() + ",";
				__text += s1_item1.ToString() + ",";
				__text += s1_item2.ToString() + ",";
				__text += s1_item3.ToString() + ",";
				__text += s1_item4.ToString() + ",";
				__text += s2_item1.ToString() + ",";
				__text += s2_item2.ToString() + ",";
				__text += s2_item3.ToString() + ",";
				__text += s2_item4.ToString() + ",";
				__text += s3_item1.ToString() + ",";
				__text += s3_item2.ToString() + ",";
				__text += s3_item3.ToString() + ",";
				__text += s3_item4.ToString() + ",";
				// The three skills close the trace, after s3_item4.
				__text += s1_skill.ToString() + ",";
				__text += s2_skill.ToString() + ",";
				__text += s3_skill.ToString() + ",";
				NotifyCallFromStub((RmiID)4010,RmiName_SearchPVPOpponentResult4,__text);
				}
				if (enableStubProfiling)
				{
					BeforeRmiSummary _summary = new BeforeRmiSummary();
					_summary.rmiID = (RmiID)4010;
					_summary.rmiName = "SearchPVPOpponentResult4";
					_summary.hostID = remote;
					_summary.hostTag = hostTag;
					BeforeRmiInvocation(_summary);
				}
				uint __stubProfilingStartTime = (uint)Environment.TickCount;
				// Calls the SearchPVPOpponentResult4 hook with 34 arguments after the HostID and
				// context.
				bool __result = SearchPVPOpponentResult4(remote,__context, result, usn, profile_url, nick, random_seed1, random_seed2, random_seed3, s1_charid, s1_level, s1_enchant, s1_stratery, s2_charid, s2_level, s2_enchant, s2_stratery, s3_charid, s3_level, s3_enchant, s3_stratery, s1_item1, s1_item2, s1_item3, s1_item4, s2_item1, s2_item2, s2_item3, s2_item4, s3_item1, s3_item2, s3_item3, s3_item4, s1_skill, s2_skill, s3_skill );
				if (__result==false) core.ShowNotImplementedRmiWarning(RmiName_SearchPVPOpponentResult4);
				if (enableStubProfiling)
				{
					AfterRmiSummary _summary = new AfterRmiSummary();
					_summary.rmiID = (RmiID)4010;
					_summary.rmiName = "SearchPVPOpponentResult4";
					_summary.hostID = remote;
					_summary.hostTag = hostTag;
					_summary.elapsedTime = (uint)(Environment.TickCount - (int)__stubProfilingStartTime);
					AfterRmiInvocation(_summary);
				}
				// Returns true for a decoded 4010 message.
				return true;
			}
			// ID 4011 carries the same 34 values as 4010.
			case (RmiID)4011:
			{
				RmiContext __context = new RmiContext();
				__context.sentFrom	= pa.RemoteHostID;
				__context.relayed	= pa.IsRelayed;
				__context.hostTag	= hostTag;
				Int32 result =default(Int32);
				Marshaler.Read(__msg, out result);
				Int32 usn =default(Int32);
				Marshaler.Read(__msg, out usn);
				String profile_url =default(String);
				Marshaler.Read(__msg, out profile_url);
				String nick =default(String);
				Marshaler.Read(__msg, out nick);
				Int32 random_seed1 =default(Int32);
				Marshaler.Read(__msg, out random_seed1);
				Int32 random_seed2 =default(Int32);
				Marshaler.Read(__msg, out random_seed2);
				Int32 random_seed3 =default(Int32);
				Marshaler.Read(__msg, out random_seed3);
				Int32 s1_charid =default(Int32);
				Marshaler.Read(__msg, out s1_charid);
				Int16 s1_level =default(Int16);
				Marshaler.Read(__msg, out s1_level);
				Int16 s1_enchant =default(Int16);
				Marshaler.Read(__msg, out s1_enchant);
				byte s1_stratery =default(byte);
				Marshaler.Read(__msg, out s1_stratery);
				Int32 s2_charid =default(Int32);
				Marshaler.Read(__msg, out s2_charid);
				Int16 s2_level =default(Int16);
				Marshaler.Read(__msg, out s2_level);
				Int16 s2_enchant =default(Int16);
				Marshaler.Read(__msg, out s2_enchant);
				byte s2_stratery =default(byte);
				Marshaler.Read(__msg, out s2_stratery);
				Int32 s3_charid =default(Int32);
				Marshaler.Read(__msg, out s3_charid);
				Int16 s3_level =default(Int16);
				Marshaler.Read(__msg, out s3_level);
				Int16 s3_enchant =default(Int16);
				Marshaler.Read(__msg, out s3_enchant);
				byte s3_stratery =default(byte);
				Marshaler.Read(__msg, out s3_stratery);
				Int32 s1_item1 =default(Int32);
				Marshaler.Read(__msg, out s1_item1);
				Int32 s1_item2 =default(Int32);
				Marshaler.Read(__msg, out s1_item2);
				Int32 s1_item3 =default(Int32);
				Marshaler.Read(__msg, out s1_item3);
				Int32 s1_item4 =default(Int32);
				Marshaler.Read(__msg, out s1_item4);
				Int32 s2_item1 =default(Int32);
				Marshaler.Read(__msg, out s2_item1);
				Int32 s2_item2 =default(Int32);
				Marshaler.Read(__msg, out s2_item2);
				Int32 s2_item3 =default(Int32);
				Marshaler.Read(__msg, out s2_item3);
				Int32 s2_item4 =default(Int32);
				Marshaler.Read(__msg, out s2_item4);
				Int32 s3_item1 =default(Int32);
				Marshaler.Read(__msg, out s3_item1);
				Int32 s3_item2 =default(Int32);
				Marshaler.Read(__msg, out s3_item2);
				Int32 s3_item3 =default(Int32);
				Marshaler.Read(__msg, out s3_item3);
				Int32 s3_item4 =default(Int32);
				Marshaler.Read(__msg, out s3_item4);
				Int32 s1_skill =default(Int32);
				Marshaler.Read(__msg, out s1_skill);
				Int32 s2_skill =default(Int32);
				Marshaler.Read(__msg, out s2_skill);
				Int32 s3_skill =default(Int32);
				Marshaler.Read(__msg, out s3_skill);
				// Post-read step under the SearchLowRankPVPOpponentResult3 name.
				core.PostCheckReadMessage(__msg,RmiName_SearchLowRankPVPOpponentResult3);
				if (enableNotifyCallFromStub)
				{
				String __text = "";
				__text += result.ToString() + ",";
				__text += usn.ToString() + ",";
				__text += profile_url.ToString() + ",";
				__text += nick.ToString() + ",";
				__text += random_seed1.ToString() + ",";
				__text += random_seed2.ToString() + ",";
				__text += random_seed3.ToString() + ",";
				__text += s1_charid.ToString() + ",";
				__text += s1_level.ToString() + ",";
				__text += s1_enchant.ToString() + ",";
				__text += s1_stratery.ToString() + ",";
				__text += s2_charid.ToString() + ",";
				__text += s2_level.ToString() + ",";
				__text += s2_enchant.ToString() + ",";
				__text += s2_stratery.ToString() + ",";
				__text += s3_charid.ToString() + ",";
				__text += s3_level.ToString() + ",";
				__text += s3_enchant.ToString() + ",";
				__text += s3_stratery.ToString() + ",";
				__text += s1_item1.ToString() + ",";
				__text += s1_item2.ToString() + ",";
				__text += s1_item3.ToString() + ",";
				__text += s1_item4.ToString() + ",";
				__text += s2_item1.ToString() + ",";
				__text += s2_item2.ToString() + ",";
				__text += s2_item3.ToString() + ",";
				__text += s2_item4.ToString() + ",";
				__text += s3_item1.ToString() + ",";
				__text += s3_item2.ToString() + ",";
				__text += s3_item3.ToString() + ",";
				__text += s3_item4.ToString() + ",";
				__text += s1_skill.ToString() + ",";
				__text += s2_skill.ToString() + ",";
				__text += s3_skill.ToString() + ",";
				NotifyCallFromStub((RmiID)4011,RmiName_SearchLowRankPVPOpponentResult3,__text);
				}
				if (enableStubProfiling)
				{
					BeforeRmiSummary _summary = new BeforeRmiSummary();
					_summary.rmiID = (RmiID)4011;
					_summary.rmiName = "SearchLowRankPVPOpponentResult3";
					_summary.hostID = remote;
					_summary.hostTag = hostTag;
					BeforeRmiInvocation(_summary);
				}
				uint __stubProfilingStartTime = (uint)Environment.TickCount;
				// Dispatched to SearchLowRankPVPOpponentResult3, whose default returns false like
				// the others.
				bool __result = SearchLowRankPVPOpponentResult3(remote,__context, result, usn, profile_url, nick, random_seed1, random_seed2, random_seed3, s1_charid, s1_level, s1_enchant, s1_stratery, s2_charid, s2_level, s2_enchant, s2_stratery, s3_charid, s3_level, s3_enchant, s3_stratery, s1_item1, s1_item2, s1_item3, s1_item4, s2_item1, s2_item2, s2_item3, s2_item4, s3_item1, s3_item2, s3_item3, s3_item4, s1_skill, s2_skill, s3_skill );
				if (__result==false) core.ShowNotImplementedRmiWarning(RmiName_SearchLowRankPVPOpponentResult3);
				if (enableStubProfiling)
				{
					AfterRmiSummary _summary = new AfterRmiSummary();
					_summary.rmiID = (RmiID)4011;
					_summary.rmiName = "SearchLowRankPVPOpponentResult3";
					_summary.hostID = remote;
					_summary.hostTag = hostTag;
					_summary.elapsedTime = (uint)(Environment.TickCount - (int)__stubProfilingStartTime);
					AfterRmiInvocation(_summary);
				}
				// Returns true once the 34 values have been handed on.
				return true;
			}
			// ID 4012 carries the layout of 4010 plus one item_elv per slot, 37 values in all.
			case (RmiID)4012:
			{
				RmiContext __context = new RmiContext();
				__context.sentFrom	= pa.RemoteHostID;
				__context.relayed	= pa.IsRelayed;
				__context.hostTag	= hostTag;
				Int32 result =default(Int32);
				Marshaler.Read(__msg, out result);
				Int32 usn =default(Int32);
				Marshaler.Read(__msg, out usn);
				String profile_url =default(String);
				Marshaler.Read(__msg, out profile_url);
				String nick =default(String);
				Marshaler.Read(__msg, out nick);
				Int32 random_seed1 =default(Int32);
				Marshaler.Read(__msg, out random_seed1);
				Int32 random_seed2 =default(Int32);
				Marshaler.Read(__msg, out random_seed2);
				Int32 random_seed3 =default(Int32);
				Marshaler.Read(__msg, out random_seed3);
				Int32 s1_charid =default(Int32);
				Marshaler.Read(__msg, out s1_charid);
				Int16 s1_level =default(Int16);
				Marshaler.Read(__msg, out s1_level);
				Int16 s1_enchant =default(Int16);
				Marshaler.Read(__msg, out s1_enchant);
				byte s1_stratery =default(byte);
				Marshaler.Read(__msg, out s1_stratery);
				Int32 s2_charid =default(Int32);
				Marshaler.Read(__msg, out s2_charid);
				Int16 s2_level =default(Int16);
				Marshaler.Read(__msg, out s2_level);
				Int16 s2_enchant =default(Int16);
				Marshaler.Read(__msg, out s2_enchant);
				byte s2_stratery =default(byte);
				Marshaler.Read(__msg, out s2_stratery);
				Int32 s3_charid =default(Int32);
				Marshaler.Read(__msg, out s3_charid);
				Int16 s3_level =default(Int16);
				Marshaler.Read(__msg, out s3_level);
				Int16 s3_enchant =default(Int16);
				Marshaler.Read(__msg, out s3_enchant);
				byte s3_stratery =default(byte);
				Marshaler.Read(__msg, out s3_stratery);
				Int32 s1_item1 =default(Int32);
				Marshaler.Read(__msg, out s1_item1);
				Int32 s1_item2 =default(Int32);
				Marshaler.Read(__msg, out s1_item2);
				Int32 s1_item3 =default(Int32);
				Marshaler.Read(__msg, out s1_item3);
				Int32 s1_item4 =default(Int32);
				Marshaler.Read(__msg, out s1_item4);
				Int32 s2_item1 =default(Int32);
				Marshaler.Read(__msg, out s2_item1);
				Int32 s2_item2 =default(Int32);
				Marshaler.Read(__msg, out s2_item2);
				Int32 s2_item3 =default(Int32);
				Marshaler.Read(__msg, out s2_item3);
				Int32 s2_item4 =default(Int32);
				Marshaler.Read(__msg, out s2_item4);
				Int32 s3_item1 =default(Int32);
				Marshaler.Read(__msg, out s3_item1);
				Int32 s3_item2 =default(Int32);
				Marshaler.Read(__msg, out s3_item2);
				Int32 s3_item3 =default(Int32);
				Marshaler.Read(__msg, out s3_item3);
				Int32 s3_item4 =default(Int32);
				Marshaler.Read(__msg, out s3_item4);
				Int32 s1_skill =default(Int32);
				Marshaler.Read(__msg, out s1_skill);
				Int32 s2_skill =default(Int32);
				Marshaler.Read(__msg, out s2_skill);
				Int32 s3_skill =default(Int32);
				Marshaler.Read(__msg, out s3_skill);
				// The item_elv values, one per slot, are the last three fields read in this case.
				Int32 s1_item_elv =default(Int32);
				Marshaler.Read(__msg, out s1_item_elv);
				Int32 s2_item_elv =default(Int32);
				Marshaler.Read(__msg, out s2_item_elv);
				Int32 s3_item_elv =default(Int32);
				Marshaler.Read(__msg, out s3_item_elv);
				// Post-read step under the SearchPVPOpponentResult5 name, after s3_item_elv.
				core.PostCheckReadMessage(__msg,RmiName_SearchPVPOpponentResult5);
				if (enableNotifyCallFromStub)
				{
				String __text = "";
				__text += result.ToString() + ",";
				__text += usn.ToString() + ",";
				__text += profile_url.ToString() + ",";
				__text += nick.ToString() + ",";
				__text += random_seed1.ToString() + ",";
				__text += random_seed2.ToString() + ",";
				__text += random_seed3.ToString() + ",";
				__text += s1_charid.ToString() + ",";
				__text += s1_level.ToString() + ",";
				__text += s1_enchant.ToString() + ",";
				__text += s1_stratery.ToString() + ",";
				__text += s2_charid.ToString() + ",";
				__text += s2_level.ToString() + ",";
				__text += s2_enchant.ToString() + ",";
				__text += s2_stratery.ToString() + ",";
				__text += s3_charid.ToString() + ",";
				__text += s3_level.ToString() + ",";
				__text += s3_enchant.ToString() + ",";
				__text += s3_stratery.ToString() + ",";
				__text += s1_item1.ToString() + ",";
				__text += s1_item2.ToString() + ",";
				__text += s1_item3.ToString() + ",";
				__text += s1_item4.ToString() + ",";
				__text += s2_item1.ToString() + ",";
				__text += s2_item2.ToString() + ",";
				__text += s2_item3.ToString() + ",";
				__text += s2_item4.ToString() + ",";
				__text += s3_item1.ToString() + ",";
				__text += s3_item2.ToString() + ",";
				__text += s3_item3.ToString() + ",";
				__text += s3_item4.ToString() + ",";
				__text += s1_skill.ToString() + ",";
				__text += s2_skill.ToString() + ",";
				__text += s3_skill.ToString() + ",";
				// The three item_elv values end the trace, giving 37 comma-terminated values.
				__text += s1_item_elv.ToString() + ",";
				__text += s2_item_elv.ToString() + ",";
				__text += s3_item_elv.ToString() + ",";
				NotifyCallFromStub((RmiID)4012,RmiName_SearchPVPOpponentResult5,__text);
				}
				if (enableStubProfiling)
				{
					BeforeRmiSummary _summary = new BeforeRmiSummary();
					_summary.rmiID = (RmiID)4012;
					_summary.rmiName = "SearchPVPOpponentResult5";
					_summary.hostID = remote;
					_summary.hostTag = hostTag;
					BeforeRmiInvocation(_summary);
				}
				uint __stubProfilingStartTime = (uint)Environment.TickCount;
				// Calls the SearchPVPOpponentResult5 hook with all 37 decoded values.
				bool __result = SearchPVPOpponentResult5(remote,__context, result, usn, profile_url, nick, random_seed1, random_seed2, random_seed3, s1_charid, s1_level, s1_enchant, s1_stratery, s2_charid, s2_level, s2_enchant, s2_stratery, s3_charid, s3_level, s3_enchant, s3_stratery, s1_item1, s1_item2, s1_item3, s1_item4, s2_item1, s2_item2, s2_item3, s2_item4, s3_item1, s3_item2, s3_item3, s3_item4, s1_skill, s2_skill, s3_skill, s1_item_elv, s2_item_elv, s3_item_elv );
				if (__result==false) core.ShowNotImplementedRmiWarning(RmiName_SearchPVPOpponentResult5);
				if (enableStubProfiling)
				{
					AfterRmiSummary _summary = new AfterRmiSummary();
					_summary.rmiID = (RmiID)4012;
					_summary.rmiName = "SearchPVPOpponentResult5";
					_summary.hostID = remote;
					_summary.hostTag = hostTag;
					_summary.elapsedTime = (uint)(Environment.TickCount - (int)__stubProfilingStartTime);
					AfterRmiInvocation(_summary);
				}
				// Returns true for a decoded 4012 message.
				return true;
			}
			// ID 4013 carries the 37-value layout of 4012.
			case (RmiID)4013:
			{
				RmiContext __context = new RmiContext();
				__context.sentFrom	= pa.RemoteHostID;
				__context.relayed	= pa.IsRelayed;
				__context.hostTag	= hostTag;
				Int32 result =default(Int32);
				Marshaler.Read(__msg, out result);
				Int32 usn =default(Int32);
				Marshaler.Read(__msg, out usn);
				String profile_url =default(String);
				Marshaler.Read(__msg, out profile_url);
				String nick =default(String);
				Marshaler.Read(__msg, out nick);
				Int32 random_seed1 =default(Int32);
				Marshaler.Read(__msg, out random_seed1);
				Int32 random_seed2 =default(Int32);
				Marshaler.Read(__msg, out random_seed2);
				Int32 random_seed3 =default(Int32);
				Marshaler.Read(__msg, out random_seed3);
				Int32 s1_charid =default(Int32);
				Marshaler.Read(__msg, out s1_charid);
				Int16 s1_level =default(Int16);
				Marshaler.Read(__msg, out s1_level);
				Int16 s1_enchant =default(Int16);
				Marshaler.Read(__msg, out s1_enchant);
				byte s1_stratery =default(byte);
				Marshaler.Read(__msg, out s1_stratery);
				Int32 s2_charid =default(Int32);
				Marshaler.Read(__msg, out s2_charid);
				Int16 s2_level =default(Int16);
				Marshaler.Read(__msg, out s2_level);
				Int16 s2_enchant =default(Int16);
				Marshaler.Read(__msg, out s2_enchant);
				byte s2_stratery =default(byte);
				Marshaler.Read(__msg, out s2_stratery);
				Int32 s3_charid =default(Int32);
				Marshaler.Read(__msg, out s3_charid);
				Int16 s3_level =default(Int16);
				Marshaler.Read(__msg, out s3_level);
				Int16 s3_enchant =default(Int16);
				Marshaler.Read(__msg, out s3_enchant);
				byte s3_stratery =default(byte);
				Marshaler.Read(__msg, out s3_stratery);
				Int32 s1_item1 =default(Int32);
				Marshaler.Read(__msg, out s1_item1);
				Int32 s1_item2 =default(Int32);
				Marshaler.Read(__msg, out s1_item2);
				Int32 s1_item3 =default(Int32);
				Marshaler.Read(__msg, out s1_item3);
				Int32 s1_item4 =default(Int32);
				Marshaler.Read(__msg, out s1_item4);
				Int32 s2_item1 =default(Int32);
				Marshaler.Read(__msg, out s2_item1);
				Int32 s2_item2 =default(Int32);
				Marshaler.Read(__msg, out s2_item2);
				Int32 s2_item3 =default(Int32);
				Marshaler.Read(__msg, out s2_item3);
				Int32 s2_item4 =default(Int32);
				Marshaler.Read(__msg, out s2_item4);
				Int32 s3_item1 =default(Int32);
				Marshaler.Read(__msg, out s3_item1);
				Int32 s3_item2 =default(Int32);
				Marshaler.Read(__msg, out s3_item2);
				Int32 s3_item3 =default(Int32);
				Marshaler.Read(__msg, out s3_item3);
				Int32 s3_item4 =default(Int32);
				Marshaler.Read(__msg, out s3_item4);
				Int32 s1_skill =default(Int32);
				Marshaler.Read(__msg, out s1_skill);
				Int32 s2_skill =default(Int32);
				Marshaler.Read(__msg, out s2_skill);
				Int32 s3_skill =default(Int32);
				Marshaler.Read(__msg, out s3_skill);
				Int32 s1_item_elv =default(Int32);
				Marshaler.Read(__msg, out s1_item_elv);
				Int32 s2_item_elv =default(Int32);
				Marshaler.Read(__msg, out s2_item_elv);
				Int32 s3_item_elv =default(Int32);
				Marshaler.Read(__msg, out s3_item_elv);
				// Post-read step under the SearchLowRankPVPOpponentResult4 name.
				core.PostCheckReadMessage(__msg,RmiName_SearchLowRankPVPOpponentResult4);
				if (enableNotifyCallFromStub)
				{
				String __text = "";
				__text += result.ToString() + ",";
				__text += usn.ToString() + ",";
				__text += profile_url.ToString() + ",";
				__text += nick.ToString() + ",";
				__text += random_seed1.ToString() + ",";
				__text += random_seed2.ToString() + ",";
				__text += random_seed3.ToString() + ",";
				__text += s1_charid.ToString() + ",";
				__text += s1_level.ToString() + ",";
				__text += s1_enchant.ToString() + ",";
				__text += s1_stratery.ToString() + ",";
				__text += s2_charid.ToString() + ",";
				__text += s2_level.ToString() + ",";
				__text += s2_enchant.ToString() + ",";
				__text += s2_stratery.ToString() + ",";
				__text += s3_charid.ToString() + ",";
				__text += s3_level.ToString() + ",";
				__text += s3_enchant.ToString() + ",";
				__text += s3_stratery.ToString() + ",";
				__text += s1_item1.ToString() + ",";
				__text += s1_item2.ToString() + ",";
				__text += s1_item3.ToString() + ",";
				__text += s1_item4.ToString() + ",";
				__text += s2_item1.ToString() + ",";
				__text += s2_item2.ToString() + ",";
				__text += s2_item3.ToString() + ",";
				__text += s2_item4.ToString() + ",";
				__text += s3_item1.ToString() + ",";
				__text += s3_item2.ToString() + ",";
				__text += s3_item3.ToString() + ",";
				__text += s3_item4.ToString() + ",";
				__text += s1_skill.ToString() + ",";
				__text += s2_skill.ToString() + ",";
				__text += s3_skill.ToString() + ",";
				__text += s1_item_elv.ToString() + ",";
				__text += s2_item_elv.ToString() + ",";
				__text += s3_item_elv.ToString() + ",";
				NotifyCallFromStub((RmiID)4013,RmiName_SearchLowRankPVPOpponentResult4,__text);
				}
				if (enableStubProfiling)
				{
					BeforeRmiSummary _summary = new BeforeRmiSummary();
					_summary.rmiID = (RmiID)4013;
					_summary.rmiName = "SearchLowRankPVPOpponentResult4";
					_summary.hostID = remote;
					_summary.hostTag = hostTag;
					BeforeRmiInvocation(_summary);
				}
				uint __stubProfilingStartTime = (uint)Environment.TickCount;
				// Dispatched to SearchLowRankPVPOpponentResult4, a hook separate from
				// SearchPVPOpponentResult5.
				bool __result = SearchLowRankPVPOpponentResult4(remote,__context, result, usn, profile_url, nick, random_seed1, random_seed2, random_seed3, s1_charid, s1_level, s1_enchant, s1_stratery, s2_charid, s2_level, s2_enchant, s2_stratery, s3_charid, s3_level, s3_enchant, s3_stratery, s1_item1, s1_item2, s1_item3, s1_item4, s2_item1, s2_item2, s2_item3, s2_item4, s3_item1, s3_item2, s3_item3, s3_item4, s1_skill, s2_skill, s3_skill, s1_item_elv, s2_item_elv, s3_item_elv );
				if (__result==false) core.ShowNotImplementedRmiWarning(RmiName_SearchLowRankPVPOpponentResult4);
				if (enableStubProfiling)
				{
					AfterRmiSummary _summary = new AfterRmiSummary();
					_summary.rmiID = (RmiID)4013;
					_summary.rmiName = "SearchLowRankPVPOpponentResult4";
					_summary.hostID = remote;
					_summary.hostTag = hostTag;
					_summary.elapsedTime = (uint)(Environment.TickCount - (int)__stubProfilingStartTime);
					AfterRmiInvocation(_summary);
				}
				// Returns true once the 37 values have been handed on.
				return true;
			}
			// ID 4014 carries the seven leading fields, then three ppcv1 values.
			case (RmiID)4014:
			{
				RmiContext __context = new RmiContext();
				__context.sentFrom	= pa.RemoteHostID;
				__context.relayed	= pa.IsRelayed;
				__context.hostTag	= hostTag;
				Int32 result =default(Int32);
				Marshaler.Read(__msg, out result);
				Int32 usn =default(Int32);
				Marshaler.Read(__msg, out usn);
				String profile_url =default(String);
				Marshaler.Read(__msg, out profile_url);
				String nick =default(String);
				Marshaler.Read(__msg, out nick);
				Int32 random_seed1 =default(Int32);
				Marshaler.Read(__msg, out random_seed1);
				Int32 random_seed2 =default(Int32);
				Marshaler.Read(__msg, out random_seed2);
				Int32 random_seed3 =default(Int32);
				Marshaler.Read(__msg, out random_seed3);
				// c1, c2 and c3 are read with ppmar.Read rather than Marshaler.Read, so their
				// layout in the message is set by ppmar.Read, not by this stub.
				ppcv1 c1 =default(ppcv1);
				ppmar.Read(__msg, out c1);
				ppcv1 c2 =default(ppcv1);
				ppmar.Read(__msg, out c2);
				ppcv1 c3 =default(ppcv1);
				ppmar.Read(__msg, out c3);
				// Post-read step under the SPI_V7_RET name, after c3.
				core.PostCheckReadMessage(__msg,RmiName_SPI_V7_RET);
				if (enableNotifyCallFromStub)
				{
				String __text = "";
				__text += result.ToString() + ",";
				__text += usn.ToString() + ",";
				__text += profile_url.ToString() + ",";
				__text += nick.ToString() + ",";
				__text += random_seed1.ToString() + ",";
				__text += random_seed2.ToString() + ",";
				__text += random_seed3.ToString() + ",";
				// The trace uses ppcv1's ToString for each of the three values.
				__text += c1.ToString() + ",";
				__text += c2.ToString() + ",";
				__text += c3.ToString() + ",";
				NotifyCallFromStub((RmiID)4014,RmiName_SPI_V7_RET,__text);
				}
				if (enableStubProfiling)
				{
					BeforeRmiSummary _summary = new BeforeRmiSummary();
					_summary.rmiID = (RmiID)4014;
					_summary.rmiName = "SPI_V7_RET";
					_summary.hostID = remote;
					_summary.hostTag = hostTag;
					BeforeRmiInvocation(_summary);
				}
				uint __stubProfilingStartTime = (uint)Environment.TickCount;
				// Calls the SPI_V7_RET hook with ten values after the HostID and context.
				bool __result = SPI_V7_RET(remote,__context, result, usn, profile_url, nick, random_seed1, random_seed2, random_seed3, c1, c2, c3 );
				if (__result==false) core.ShowNotImplementedRmiWarning(RmiName_SPI_V7_RET);
				if (enableStubProfiling)
				{
					AfterRmiSummary _summary = new AfterRmiSummary();
					_summary.rmiID = (RmiID)4014;
					_summary.rmiName = "SPI_V7_RET";
					_summary.hostID = remote;
					_summary.hostTag = hostTag;
					_summary.elapsedTime = (uint)(Environment.TickCount - (int)__stubProfilingStartTime);
					AfterRmiInvocation(_summary);
				}
				// Returns true for a decoded 4014 message.
				return true;
			}
			// ID 4015 carries the ten values of 4014 under another ID and handler.
			case (RmiID)4015:
			{
				RmiContext __context = new RmiContext();
				__context.sentFrom	= pa.RemoteHostID;
				__context.relayed	= pa.IsRelayed;
				__context.hostTag	= hostTag;
				Int32 result =default(Int32);
				Marshaler.Read(__msg, out result);
				Int32 usn =default(Int32);
				Marshaler.Read(__msg, out usn);
				String profile_url =default(String);
				Marshaler.Read(__msg, out profile_url);
				String nick =default(String);
				Marshaler.Read(__msg, out nick);
				Int32 random_seed1 =default(Int32);
				Marshaler.Read(__msg, out random_seed1);
				Int32 random_seed2 =default(Int32);
				Marshaler.Read(__msg, out random_seed2);
				Int32 random_seed3 =default(Int32);
				Marshaler.Read(__msg, out random_seed3);
				ppcv1 c1 =default(ppcv1);
				// Same ppmar reads as 4014, in the same c1, c2, c3 order.
				ppmar.Read(__msg, out c1);
				ppcv1 c2 =default(ppcv1);
				ppmar.Read(__msg, out c2);
				ppcv1 c3 =default(ppcv1);
				ppmar.Read(__msg, out c3);
				// Post-read step under the SPI_L_V7_RET name.
				core.PostCheckReadMessage(__msg,RmiName_SPI_L_V7_RET);
				if (enableNotifyCallFromStub)
				{
				String __text = "";
				__text += result.ToString() + ",";
				__text += usn.ToString() + ",";
				__text += profile_url.ToString() + ",";
				__text += nick.ToString() + ",";
				__text += random_seed1.ToString() + ",";
				__text += random_seed2.ToString() + ",";
				__text += random_seed3.ToString() + ",";
				__text += c1.ToString() + ",";
				__text += c2.ToString() + ",";
				__text += c3.ToString() + ",";
				NotifyCallFromStub((RmiID)4015,RmiName_SPI_L_V7_RET,__text);
				}
				if (enableStubProfiling)
				{
					BeforeRmiSummary _summary = new BeforeRmiSummary();
					_summary.rmiID = (RmiID)4015;
					_summary.rmiName = "SPI_L_V7_RET";
					_summary.hostID = remote;
					_summary.hostTag = hostTag;
					BeforeRmiInvocation(_summary);
				}
				uint __stubProfilingStartTime = (uint)Environment.TickCount;
				// Dispatched to SPI_L_V7_RET, which must be assigned separately from SPI_V7_RET.
				bool __result = SPI_L_V7_RET(remote,__context, result, usn, profile_url, nick, random_seed1, random_seed2, random_seed3, c1, c2, c3 );
				if (__result==false) core.ShowNotImplementedRmiWarning(RmiName_SPI_L_V7_RET);
				if (enableStubProfiling)
				{
					AfterRmiSummary _summary = new AfterRmiSummary();
					_summary.rmiID = (RmiID)4015;
					_summary.rmiName = "SPI_L_V7_RET";
					_summary.hostID = remote;
					_summary.hostTag = hostTag;
					_summary.elapsedTime = (uint)(Environment.TickCount - (int)__stubProfilingStartTime);
					AfterRmiInvocation(_summary);
				}
				// Returns true once the last matched case has dispatched its handler.
				return true;
			}
			}
			// Reached only when the ID matched no case. ReadOffset goes back to its value on
			// entry, before the ID read, and false reports the message as not handled here.
			__msg.ReadOffset = __originalReadOffset;
			return false;
		}
		
		/// <summary>
		/// Returns Common.RmiIDList as this stub's ID list. The switch above decides which IDs are
		/// actually handled, so adding or removing a case does not change this list by itself.
		/// </summary>
		public override RmiID[] GetRmiIDList { get { return Common.RmiIDList; } }	
	}
}
