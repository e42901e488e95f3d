/*
 * Routes each incoming remote call in a Nettention ProudNet message to an application-supplied
 * handler delegate. ProcessReceivedMessage reads an RmiID and switches on it. For a known ID it
 * builds an RmiContext and reads that call's arguments in a fixed order. It then optionally logs
 * them through NotifyCallFromStub, brackets the handler with the BeforeRmiInvocation and
 * AfterRmiInvocation profiling hooks when profiling is on, and invokes the matching public
 * delegate field. Every delegate field starts as an anonymous method returning false, which makes
 * the stub emit a not-implemented warning until real handlers are assigned. An unreadable or
 * unknown ID rewinds the message's read offset and returns false; a known ID returns true whatever
 * the handler returned.
 */
namespace PVPServerC2S
{
	/// <summary>
	/// Holds one public handler field per remote call plus the dispatch method that feeds them:
	/// application code replaces the fields, and the network core hands each received message to
	/// ProcessReceivedMessage. Arguments are read positionally, so names, IDs, read order and
	/// parameter types here must stay in step with whatever writes these messages on the other
	/// side.
	/// </summary>
	public class Stub : Nettention.Proud.RmiStub
	{
		#region For Actual RMI Stub class
		// Beginning of the RMI name declaration part.
		private const string RmiName_Login = "Login";
		/// <summary>
		/// Holds the same text as RmiName_Login, so either constant yields "Login"; it is not a
		/// call of its own and no case in the dispatch switch uses it.
		/// </summary>
		private const string RmiName_First = "Login";		// the first one in the list.
		/// <summary>
		/// Each name below is passed as the rmiName to NotifyCallFromStub, to both profiling
		/// summaries and to ShowNotImplementedRmiWarning for its call. Renaming a constant changes
		/// only what logs and profilers show; which branch runs is decided by the Common RmiID
		/// values, not by these strings.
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
		/// <summary>
		/// SPI_V7 and SPI_L_V7 differ from the party-info calls in carrying one ppv1 value read
		/// through ppmar instead of dozens of separately marshaled fields.
		/// </summary>
		private const string RmiName_SPI_V7 = "SPI_V7";
		private const string RmiName_SPI_L_V7 = "SPI_L_V7";
		/// <summary>
		/// KBLogin has the same argument layout as LoginByHash, with openid in the position where
		/// LoginByHash has usn.
		/// </summary>
		private const string RmiName_KBLogin = "KBLogin";
		// End of the RMI name declaration part.

		// RMI call statistics processing callback procedures.
		public Nettention.Proud.RmiStub.AfterRmiInvocationDelegate AfterRmiInvocation = new Nettention.Proud.RmiStub.AfterRmiInvocationDelegate(
			delegate (Nettention.Proud.AfterRmiSummary summary) { return; }
			);
		/// <summary>
		/// Both profiling hooks, this one and AfterRmiInvocation above, default to empty anonymous
		/// methods, so with enableStubProfiling on the summaries are still allocated and passed but
		/// nothing is recorded until these fields are replaced. The before hook fires after the
		/// arguments are read and logged; the after hook fires once the handler and any
		/// not-implemented warning have run.
		/// </summary>
		public Nettention.Proud.RmiStub.BeforeRmiInvocationDelegate BeforeRmiInvocation = new Nettention.Proud.RmiStub.BeforeRmiInvocationDelegate(
			delegate (Nettention.Proud.BeforeRmiSummary summary) { return; }
			);
		// The empty stub procedures: you must override these to fill the procedure stub bodies.
		public LoginDelegate Login = new LoginDelegate(
			delegate (Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, string sid) { return false; }
			);
		/// <summary>
		/// Every handler field, Login above included, defaults to an anonymous method returning
		/// false; ProcessReceivedMessage treats false as not implemented and emits a warning, yet
		/// still reports the message as consumed. Assign a method that returns true to handle a
		/// call quietly. The fields are public and read at the moment a message is dispatched, so
		/// reassigning one takes effect for the next message.
		/// </summary>
		public SendChatDelegate SendChat = new SendChatDelegate(
			delegate (Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, string msg_type, string chat_msg) { return false; }
			);
		/// <summary>
		/// channel_idx is a single int passed through as received, with no range check in this
		/// class; any bounds rule belongs in the assigned handler.
		/// </summary>
		public JoinChannelDelegate JoinChannel = new JoinChannelDelegate(
			delegate (Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, int channel_idx) { return false; }
			);
		/// <summary>
		/// CloseMe carries nothing beyond the sender and context, so its handler learns only who
		/// asked.
		/// </summary>
		public CloseMeDelegate CloseMe = new CloseMeDelegate(
			delegate (Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext) { return false; }
			);
		/// <summary>
		/// The first party-info layout: profile_url and elo, then three slots s1 to s3, each as
		/// charid (int), level (short), enchant (short) and stratery (byte), giving 14 arguments.
		/// Later layouts reuse these slot fields and append more, so handlers for several layouts
		/// can share code for the common part.
		/// </summary>
		public SendMyPartyInfoDelegate SendMyPartyInfo = new SendMyPartyInfoDelegate(
			delegate (Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, string profile_url, int elo, int s1_charid, short s1_level, short s1_enchant, byte s1_stratery, int s2_charid, short s2_level, short s2_enchant, byte s2_stratery, int s3_charid, short s3_level, short s3_enchant, byte s3_stratery) { return false; }
			);
		/// <summary>
		/// Adds two item ints per slot after all three slot blocks, ordered s1_item1, s1_item2,
		/// s2_item1 and so on, for 20 arguments; elo still follows profile_url directly in this
		/// layout.
		/// </summary>
		public SendMyPartyInfo2Delegate SendMyPartyInfo2 = new SendMyPartyInfo2Delegate(
			delegate (Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, string profile_url, int elo, int s1_charid, short s1_level, short s1_enchant, byte s1_stratery, int s2_charid, short s2_level, short s2_enchant, byte s2_stratery, int s3_charid, short s3_level, short s3_enchant, byte s3_stratery, int s1_item1, int s1_item2, int s2_item1, int s2_item2, int s3_item1, int s3_item2) { return false; }
			);
		/// <summary>
		/// Inserts pscore between profile_url and elo, shifting every later argument one place
		/// compared with SendMyPartyInfo2, for 21 arguments.
		/// </summary>
		public SendMyPartyInfo3Delegate SendMyPartyInfo3 = new SendMyPartyInfo3Delegate(
			delegate (Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, string profile_url, int pscore, int elo, int s1_charid, short s1_level, short s1_enchant, byte s1_stratery, int s2_charid, short s2_level, short s2_enchant, byte s2_stratery, int s3_charid, short s3_level, short s3_enchant, byte s3_stratery, int s1_item1, int s1_item2, int s2_item1, int s2_item2, int s3_item1, int s3_item2) { return false; }
			);
		/// <summary>
		/// Takes exactly the same 21 arguments in the same order as SendMyPartyInfo3; only the
		/// RmiID and handler field differ, so a message lands here or there purely by its ID.
		/// </summary>
		public SendMyLowRankPartyInfoDelegate SendMyLowRankPartyInfo = new SendMyLowRankPartyInfoDelegate(
			delegate (Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, string profile_url, int pscore, int elo, int s1_charid, short s1_level, short s1_enchant, byte s1_stratery, int s2_charid, short s2_level, short s2_enchant, byte s2_stratery, int s3_charid, short s3_level, short s3_enchant, byte s3_stratery, int s1_item1, int s1_item2, int s2_item1, int s2_item2, int s3_item1, int s3_item2) { return false; }
			);
		/// <summary>
		/// Widens the item block to four ints per slot, grouped slot by slot, giving 27 arguments
		/// with pscore kept.
		/// </summary>
		public SendMyPartyInfo4Delegate SendMyPartyInfo4 = new SendMyPartyInfo4Delegate(
			delegate (Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, string profile_url, int pscore, int elo, int s1_charid, short s1_level, short s1_enchant, byte s1_stratery, int s2_charid, short s2_level, short s2_enchant, byte s2_stratery, int s3_charid, short s3_level, short s3_enchant, byte s3_stratery, int s1_item1, int s1_item2, int s1_item3, int s1_item4, int s2_item1, int s2_item2, int s2_item3, int s2_item4, int s3_item1, int s3_item2, int s3_item3, int s3_item4) { return false; }
			);
		/// <summary>
		/// Same 27-argument layout as SendMyPartyInfo4, dispatched under its own ID.
		/// </summary>
		public SendMyLowRankPartyInfo2Delegate SendMyLowRankPartyInfo2 = new SendMyLowRankPartyInfo2Delegate(
			delegate (Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, string profile_url, int pscore, int elo, int s1_charid, short s1_level, short s1_enchant, byte s1_stratery, int s2_charid, short s2_level, short s2_enchant, byte s2_stratery, int s3_charid, short s3_level, short s3_enchant, byte s3_stratery, int s1_item1, int s1_item2, int s1_item3, int s1_item4, int s2_item1, int s2_item2, int s2_item3, int s2_item4, int s3_item1, int s3_item2, int s3_item3, int s3_item4) { return false; }
			);
		/// <summary>
		/// Like CloseMe, this call has no payload; the handler gets only the sender and its
		/// context.
		/// </summary>
		public JoinGuildChannelDelegate JoinGuildChannel = new JoinGuildChannelDelegate(
			delegate (Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext) { return false; }
			);
		/// <summary>
		/// Shares SendChat's two-string layout but has its own ID and field, so guild chat and
		/// ordinary chat can be handled by different methods.
		/// </summary>
		public SendGuildChatDelegate SendGuildChat = new SendGuildChatDelegate(
			delegate (Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, string msg_type, string chat_msg) { return false; }
			);
		/// <summary>
		/// The hash argument is never written to the notify log, while the other four values are;
		/// gid is the only non-string argument.
		/// </summary>
		public LoginByHashDelegate LoginByHash = new LoginByHashDelegate(
			delegate (Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, string hash, int gid, string usn, string nick, string time_stamp) { return false; }
			);
		/// <summary>
		/// Appends one skill int per slot after the twelve item ints, for 30 arguments.
		/// </summary>
		public SendMyPartyInfo5Delegate SendMyPartyInfo5 = new SendMyPartyInfo5Delegate(
			delegate (Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, string profile_url, int pscore, int elo, int s1_charid, short s1_level, short s1_enchant, byte s1_stratery, int s2_charid, short s2_level, short s2_enchant, byte s2_stratery, int s3_charid, short s3_level, short s3_enchant, byte s3_stratery, int s1_item1, int s1_item2, int s1_item3, int s1_item4, int s2_item1, int s2_item2, int s2_item3, int s2_item4, int s3_item1, int s3_item2, int s3_item3, int s3_item4, int s1_skill, int s2_skill, int s3_skill) { return false; }
			);
		/// <summary>
		/// Same 30-argument layout as SendMyPartyInfo5.
		/// </summary>
		public SendMyLowRankPartyInfo3Delegate SendMyLowRankPartyInfo3 = new SendMyLowRankPartyInfo3Delegate(
			delegate (Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, string profile_url, int pscore, int elo, int s1_charid, short s1_level, short s1_enchant, byte s1_stratery, int s2_charid, short s2_level, short s2_enchant, byte s2_stratery, int s3_charid, short s3_level, short s3_enchant, byte s3_stratery, int s1_item1, int s1_item2, int s1_item3, int s1_item4, int s2_item1, int s2_item2, int s2_item3, int s2_item4, int s3_item1, int s3_item2, int s3_item3, int s3_item4, int s1_skill, int s2_skill, int s3_skill) { return false; }
			);
		/// <summary>
		/// Appends one item_elv int per slot after the skills, for 33 arguments, the longest layout
		/// in this class.
		/// </summary>
		public SendMyPartyInfo6Delegate SendMyPartyInfo6 = new SendMyPartyInfo6Delegate(
			delegate (Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, string profile_url, int pscore, int elo, int s1_charid, short s1_level, short s1_enchant, byte s1_stratery, int s2_charid, short s2_level, short s2_enchant, byte s2_stratery, int s3_charid, short s3_level, short s3_enchant, byte s3_stratery, int s1_item1, int s1_item2, int s1_item3, int s1_item4, int s2_item1, int s2_item2, int s2_item3, int s2_item4, int s3_item1, int s3_item2, int s3_item3, int s3_item4, int s1_skill, int s2_skill, int s3_skill, int s1_item_elv, int s2_item_elv, int s3_item_elv) { return false; }
			);
		/// <summary>
		/// Same 33-argument layout as SendMyPartyInfo6.
		/// </summary>
		public SendMyLowRankPartyInfo4Delegate SendMyLowRankPartyInfo4 = new SendMyLowRankPartyInfo4Delegate(
			delegate (Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, string profile_url, int pscore, int elo, int s1_charid, short s1_level, short s1_enchant, byte s1_stratery, int s2_charid, short s2_level, short s2_enchant, byte s2_stratery, int s3_charid, short s3_level, short s3_enchant, byte s3_stratery, int s1_item1, int s1_item2, int s1_item3, int s1_item4, int s2_item1, int s2_item2, int s2_item3, int s2_item4, int s3_item1, int s3_item2, int s3_item3, int s3_item4, int s1_skill, int s2_skill, int s3_skill, int s1_item_elv, int s2_item_elv, int s3_item_elv) { return false; }
			);
		/// <summary>
		/// Receives one ppv1 value whose decoding is decided by ppmar.Read, not by the Marshaler
		/// overloads used for the other calls.
		/// </summary>
		public SPI_V7Delegate SPI_V7 = new SPI_V7Delegate(
			delegate (Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, ppv1 info) { return false; }
			);
		/// <summary>
		/// Same single-ppv1 layout as SPI_V7 under its own ID.
		/// </summary>
		public SPI_L_V7Delegate SPI_L_V7 = new SPI_L_V7Delegate(
			delegate (Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, ppv1 info) { return false; }
			);
		/// <summary>
		/// Same shape as LoginByHash with openid as the third string; its hash is likewise kept out
		/// of the notify log.
		/// </summary>
		public KBLoginDelegate KBLogin = new KBLoginDelegate(
			delegate (Nettention.Proud.HostID remote, Nettention.Proud.RmiContext rmiContext, string hash, int gid, string openid, string nick, string time_stamp) { return false; }
			);

		// Constructor
		public Stub()
		{
		}

		// Invoke RMI Call
		public override bool ProcessReceivedMessage( Nettention.Proud.ReceivedMessage pa, object hostTag )
		{
			// remote is the handler's first argument and the hostID in both profiling summaries;
			// every case also copies the same RemoteHostID into rmiContext.sentFrom.
			Nettention.Proud.HostID remote = pa.RemoteHostID;
			// A message without a sender ID only triggers a warning; processing continues and the
			// handler still receives HostID_None as remote.
			if (remote == Nettention.Proud.HostID.HostID_None)
			{
				ShowUnknownHostIDWarning(remote);
			}

			// Every argument read below advances this message's read offset, so the sequence of
			// Read calls inside a case is the wire format for that call.
			Nettention.Proud.Message __msg = pa.ReadOnlyMessage;

			// The offset is saved before the RmiID is read so that both failure exits can rewind
			// to exactly where the message was handed in, letting the caller offer the same bytes
			// to another stub.
			int __messageReadOffset = __msg.ReadOffset;

			// Figure out what the RMI is to give execution to.
			Nettention.Proud.RmiID __RmiID = Nettention.Proud.RmiID.RmiID_None;
			// The RmiID is read first because every case expects its arguments to begin right
			// after it; if it cannot be read, no case runs.
			if (!__msg.Read(out __RmiID))
			{
				// Restore the read position to be able to retry.
				__msg.ReadOffset = __messageReadOffset;
				// Returning false after the rewind signals that this stub did not take the
				// message.
				return false;
			}

			// Each case runs the same sequence: build the context, read the arguments, run the
			// post-read check, optionally log, optionally fire the before hook, time and call the
			// handler, warn on a false return, optionally fire the after hook, and return true.
			// This order means logging and profiling only ever see fully read arguments.
			switch(__RmiID)
			{
				// Login carries one string, sid. This case passes the literal "Login" to the
				// summaries and the warning instead of RmiName_Login; the text is identical, so
				// the output matches the other cases.
				case Common.Login:
				{
					// A new RmiContext is built for every dispatched call; this class never reuses
					// one context across messages.
					Nettention.Proud.RmiContext __rmiContext = new Nettention.Proud.RmiContext();
					__rmiContext.sentFrom = pa.RemoteHostID;
					// relayed and hostTag are copied from the received message and from the
					// caller's argument, so handlers can tell relayed traffic apart and reach
					// whatever tag the caller attached to the host.
					__rmiContext.relayed = pa.IsRelayed;
					__rmiContext.hostTag = hostTag;
					string sid = default(string);
					// sid starts as null from default(string) and is filled by the marshaler,
					// which moves the read offset past the string.
					Nettention.Proud.Marshaler.Read(__msg,out sid);
					// Called only after every argument of this call has been read, so it sees the
					// final read position for the whole payload.
					core.PostCheckReadMessage(__msg, RmiName_Login);

					// The log string is built only when notification is enabled, so the
					// concatenation costs nothing in the usual path.
					if (enableNotifyCallFromStub) {
						// Declare a placeholder variable and fill it before RMI invocation.
						string _strLog = string.Empty;
						// The sid is replaced by placeholder text, so the notify log reads
						// "(hidden)," rather than the session string.
						_strLog += "(hidden),";
						NotifyCallFromStub( Common.Login, RmiName_Login, _strLog );
					}

					// Processing RMI call statistics.
					if (this.enableStubProfiling)
					{
						// This summary carries the call's ID, name, host and tag but no timing,
						// because the clock is read only after this hook returns.
						Nettention.Proud.BeforeRmiSummary __summary = new Nettention.Proud.BeforeRmiSummary();
						__summary.rmiID = Common.Login;
						__summary.rmiName = "Login";
						__summary.hostID = remote;
						__summary.hostTag = hostTag;
						BeforeRmiInvocation(__summary);
					}

					// The start tick is taken after the before hook, so that hook's own cost is
					// not counted in elapsedTime.
					uint __rmiProfilingStartTime = (uint)System.Environment.TickCount;

					// Invoke the RMI
					bool __ret = Login(remote,__rmiContext, sid );
					// A false return only produces a warning; the message is still counted as
					// handled and the method returns true below.
					if (!__ret)
					{
						core.ShowNotImplementedRmiWarning("Login");
					}

					// Processing RMI call statistics.
					if (this.enableStubProfiling)
					{
						Nettention.Proud.AfterRmiSummary __summary = new Nettention.Proud.AfterRmiSummary();
						__summary.rmiID = Common.Login;
						__summary.rmiName = "Login";
						__summary.hostID = remote;
						__summary.hostTag = hostTag;
						// TickCount is an int that wraps; storing it as uint and casting back
						// restores the same bits, and the int subtraction wraps too in the default
						// unchecked context. Example: start 2147483640, end -2147483640 after the
						// wrap; end minus start is -4294967280, which wraps to 16, so elapsedTime
						// is 16 ms.
						__summary.elapsedTime = (uint)(System.Environment.TickCount - (int)__rmiProfilingStartTime);
						AfterRmiInvocation(__summary);
					}

					// true tells the caller this stub consumed the message, whether a real handler
					// or the default ran.
					return true;
				}
				// SendChat reads msg_type and then chat_msg; both are strings, so swapping the two
				// reads would compile and hand each value to the wrong parameter.
				case Common.SendChat:
				{
					// The context is filled exactly as in the Login case, from the received
					// message and the caller's tag.
					Nettention.Proud.RmiContext __rmiContext = new Nettention.Proud.RmiContext();
					__rmiContext.sentFrom = pa.RemoteHostID;
					__rmiContext.relayed = pa.IsRelayed;
					__rmiContext.hostTag = hostTag;
					string msg_type = default(string);
					Nettention.Proud.Marshaler.Read(__msg,out msg_type);
					string chat_msg = default(string);
					Nettention.Proud.Marshaler.Read(__msg,out chat_msg);
					// The check follows chat_msg, the second and last argument.
					core.PostCheckReadMessage(__msg, RmiName_SendChat);

					if (enableNotifyCallFromStub) {
						// Declare a placeholder variable and fill it before RMI invocation.
						string _strLog = string.Empty;
						// Each value is followed by a comma, leaving a trailing one. Example:
						// msg_type "a" and chat_msg "hi" produce "a,hi,".
						_strLog += msg_type.ToString() + ",";
						_strLog += chat_msg.ToString() + ",";
						NotifyCallFromStub( Common.SendChat, RmiName_SendChat, _strLog );
					}

					// Processing RMI call statistics.
					if (this.enableStubProfiling)
					{
						Nettention.Proud.BeforeRmiSummary __summary = new Nettention.Proud.BeforeRmiSummary();
						__summary.rmiID = Common.SendChat;
						__summary.rmiName = RmiName_SendChat;
						__summary.hostID = remote;
						__summary.hostTag = hostTag;
						// Runs after NotifyCallFromStub, so notification output for a call
						// precedes any profiling record for it.
						BeforeRmiInvocation(__summary);
					}

					uint __rmiProfilingStartTime = (uint)System.Environment.TickCount;

					// Invoke the RMI
					bool __ret = SendChat(remote,__rmiContext, msg_type,chat_msg );
					if (!__ret)
					{
						// The warning names the call with the same constant as the log and
						// summaries, so all three can be matched by name.
						core.ShowNotImplementedRmiWarning(RmiName_SendChat);
					}

					// Processing RMI call statistics.
					if (this.enableStubProfiling)
					{
						Nettention.Proud.AfterRmiSummary __summary = new Nettention.Proud.AfterRmiSummary();
						__summary.rmiID = Common.SendChat;
						__summary.rmiName = RmiName_SendChat;
						__summary.hostID = remote;
						__summary.hostTag = hostTag;
						// Same wrap-tolerant subtraction as in Login; the figure covers the
						// handler call and, when it returned false, the warning too.
						__summary.elapsedTime = (uint)(System.Environment.TickCount - (int)__rmiProfilingStartTime);
						AfterRmiInvocation(__summary);
					}

					return true;
				}
				// JoinChannel carries one int, channel_idx, read with the int overload of
				// Marshaler.Read.
				case Common.JoinChannel:
				{
					Nettention.Proud.RmiContext __rmiContext = new Nettention.Proud.RmiContext();
					__rmiContext.sentFrom = pa.RemoteHostID;
					__rmiContext.relayed = pa.IsRelayed;
					__rmiContext.hostTag = hostTag;
					int channel_idx = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out channel_idx);
					core.PostCheckReadMessage(__msg, RmiName_JoinChannel);

					if (enableNotifyCallFromStub) {
						// Declare a placeholder variable and fill it before RMI invocation.
						string _strLog = string.Empty;
						// Example: channel_idx 3 gives the log text "3,".
						_strLog += channel_idx.ToString() + ",";
						NotifyCallFromStub( Common.JoinChannel, RmiName_JoinChannel, _strLog );
					}

					// Processing RMI call statistics.
					if (this.enableStubProfiling)
					{
						Nettention.Proud.BeforeRmiSummary __summary = new Nettention.Proud.BeforeRmiSummary();
						__summary.rmiID = Common.JoinChannel;
						__summary.rmiName = RmiName_JoinChannel;
						__summary.hostID = remote;
						__summary.hostTag = hostTag;
						BeforeRmiInvocation(__summary);
					}

					// Timing again starts after the before hook and before the handler call.
					uint __rmiProfilingStartTime = (uint)System.Environment.TickCount;

					// Invoke the RMI
					bool __ret = JoinChannel(remote,__rmiContext, channel_idx );
					if (!__ret)
					{
						core.ShowNotImplementedRmiWarning(RmiName_JoinChannel);
					}

					// Processing RMI call statistics.
					if (this.enableStubProfiling)
					{
						Nettention.Proud.AfterRmiSummary __summary = new Nettention.Proud.AfterRmiSummary();
						__summary.rmiID = Common.JoinChannel;
						__summary.rmiName = RmiName_JoinChannel;
						__summary.hostID = remote;
						__summary.hostTag = hostTag;
						__summary.elapsedTime = (uint)(System.Environment.TickCount - (int)__rmiProfilingStartTime);
						AfterRmiInvocation(__summary);
					}

					return true;
				}
				// CloseMe has no arguments, so the post-read check follows directly after the
				// context is built.
				case Common.CloseMe:
				{
					Nettention.Proud.RmiContext __rmiContext = new Nettention.Proud.RmiContext();
					__rmiContext.sentFrom = pa.RemoteHostID;
					__rmiContext.relayed = pa.IsRelayed;
					__rmiContext.hostTag = hostTag;
					// With nothing read, the check sees the offset just past the RmiID.
					core.PostCheckReadMessage(__msg, RmiName_CloseMe);

					if (enableNotifyCallFromStub) {
						// Declare a placeholder variable and fill it before RMI invocation.
						string _strLog = string.Empty;
						// The log text stays empty, so the notification carries only the ID and
						// name.
						NotifyCallFromStub( Common.CloseMe, RmiName_CloseMe, _strLog );
					}

					// Processing RMI call statistics.
					if (this.enableStubProfiling)
					{
						Nettention.Proud.BeforeRmiSummary __summary = new Nettention.Proud.BeforeRmiSummary();
						__summary.rmiID = Common.CloseMe;
						__summary.rmiName = RmiName_CloseMe;
						__summary.hostID = remote;
						__summary.hostTag = hostTag;
						BeforeRmiInvocation(__summary);
					}

					// The handler for this call receives only remote and the context, so
					// elapsedTime measures nothing but the handler's own work and any warning.
					uint __rmiProfilingStartTime = (uint)System.Environment.TickCount;

					// Invoke the RMI
					bool __ret = CloseMe(remote,__rmiContext );
					if (!__ret)
					{
						core.ShowNotImplementedRmiWarning(RmiName_CloseMe);
					}

					// Processing RMI call statistics.
					if (this.enableStubProfiling)
					{
						Nettention.Proud.AfterRmiSummary __summary = new Nettention.Proud.AfterRmiSummary();
						__summary.rmiID = Common.CloseMe;
						__summary.rmiName = RmiName_CloseMe;
						__summary.hostID = remote;
						__summary.hostTag = hostTag;
						__summary.elapsedTime = (uint)(System.Environment.TickCount - (int)__rmiProfilingStartTime);
						AfterRmiInvocation(__summary);
					}

					return true;
				}
				// Oldest party-info layout, 14 values: profile_url, elo, then for each of s1, s2
				// and s3 the charid, level, enchant and stratery.
				case Common.SendMyPartyInfo:
				{
					Nettention.Proud.RmiContext __rmiContext = new Nettention.Proud.RmiContext();
					__rmiContext.sentFrom = pa.RemoteHostID;
					__rmiContext.relayed = pa.IsRelayed;
					__rmiContext.hostTag = hostTag;
					// The Read overload chosen by each variable's type decides how the next bytes
					// are decoded; changing s1_level from short to int, or swapping any two reads,
					// shifts every later field.
					string profile_url = default(string);
					Nettention.Proud.Marshaler.Read(__msg,out profile_url);
					int elo = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out elo);
					int s1_charid = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s1_charid);
					short s1_level = default(short);
					Nettention.Proud.Marshaler.Read(__msg,out s1_level);
					short s1_enchant = default(short);
					Nettention.Proud.Marshaler.Read(__msg,out s1_enchant);
					byte s1_stratery = default(byte);
					Nettention.Proud.Marshaler.Read(__msg,out s1_stratery);
					int s2_charid = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s2_charid);
					short s2_level = default(short);
					Nettention.Proud.Marshaler.Read(__msg,out s2_level);
					short s2_enchant = default(short);
					Nettention.Proud.Marshaler.Read(__msg,out s2_enchant);
					byte s2_stratery = default(byte);
					Nettention.Proud.Marshaler.Read(__msg,out s2_stratery);
					int s3_charid = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s3_charid);
					short s3_level = default(short);
					Nettention.Proud.Marshaler.Read(__msg,out s3_level);
					short s3_enchant = default(short);
					Nettention.Proud.Marshaler.Read(__msg,out s3_enchant);
					byte s3_stratery = default(byte);
					Nettention.Proud.Marshaler.Read(__msg,out s3_stratery);
					// The check follows s3_stratery, the 14th and last value of this layout.
					core.PostCheckReadMessage(__msg, RmiName_SendMyPartyInfo);

					if (enableNotifyCallFromStub) {
						// Declare a placeholder variable and fill it before RMI invocation.
						string _strLog = string.Empty;
						// Values are logged in read order, so a log line maps field by field onto
						// the wire order. Example: profile_url "p", elo 1200 and s1_charid 7 start
						// the line as "p,1200,7,".
						_strLog += profile_url.ToString() + ",";
						_strLog += elo.ToString() + ",";
						_strLog += s1_charid.ToString() + ",";
						_strLog += s1_level.ToString() + ",";
						_strLog += s1_enchant.ToString() + ",";
						_strLog += s1_stratery.ToString() + ",";
						_strLog += s2_charid.ToString() + ",";
						_strLog += s2_level.ToString() + ",";
						_strLog += s2_enchant.ToString() + ",";
						_strLog += s2_stratery.ToString() + ",";
						_strLog += s3_charid.ToString() + ",";
						_strLog += s3_level.ToString() + ",";
						_strLog += s3_enchant.ToString() + ",";
						_strLog += s3_stratery.ToString() + ",";
						NotifyCallFromStub( Common.SendMyPartyInfo, RmiName_SendMyPartyInfo, _strLog );
					}

					// Processing RMI call statistics.
					if (this.enableStubProfiling)
					{
						Nettention.Proud.BeforeRmiSummary __summary = new Nettention.Proud.BeforeRmiSummary();
						__summary.rmiID = Common.SendMyPartyInfo;
						__summary.rmiName = RmiName_SendMyPartyInfo;
						__summary.hostID = remote;
						__summary.hostTag = hostTag;
						BeforeRmiInvocation(__summary);
					}

					// elapsedTime for this call is computed after both the handler and the
					// optional warning, so both count toward it.
					uint __rmiProfilingStartTime = (uint)System.Environment.TickCount;

					// Invoke the RMI
					bool __ret = SendMyPartyInfo(remote,__rmiContext, profile_url,elo,s1_charid,s1_level,s1_enchant,s1_stratery,s2_charid,s2_level,s2_enchant,s2_stratery,s3_charid,s3_level,s3_enchant,s3_stratery );
					if (!__ret)
					{
						core.ShowNotImplementedRmiWarning(RmiName_SendMyPartyInfo);
					}

					// Processing RMI call statistics.
					if (this.enableStubProfiling)
					{
						Nettention.Proud.AfterRmiSummary __summary = new Nettention.Proud.AfterRmiSummary();
						__summary.rmiID = Common.SendMyPartyInfo;
						__summary.rmiName = RmiName_SendMyPartyInfo;
						__summary.hostID = remote;
						__summary.hostTag = hostTag;
						__summary.elapsedTime = (uint)(System.Environment.TickCount - (int)__rmiProfilingStartTime);
						AfterRmiInvocation(__summary);
					}

					return true;
				}
				// Second party-info layout: the 14 SendMyPartyInfo values followed by six item
				// ints, 20 in all.
				case Common.SendMyPartyInfo2:
				{
					Nettention.Proud.RmiContext __rmiContext = new Nettention.Proud.RmiContext();
					__rmiContext.sentFrom = pa.RemoteHostID;
					__rmiContext.relayed = pa.IsRelayed;
					__rmiContext.hostTag = hostTag;
					string profile_url = default(string);
					Nettention.Proud.Marshaler.Read(__msg,out profile_url);
					int elo = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out elo);
					int s1_charid = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s1_charid);
					short s1_level = default(short);
					Nettention.Proud.Marshaler.Read(__msg,out s1_level);
					short s1_enchant = default(short);
					Nettention.Proud.Marshaler.Read(__msg,out s1_enchant);
					byte s1_stratery = default(byte);
					Nettention.Proud.Marshaler.Read(__msg,out s1_stratery);
					int s2_charid = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s2_charid);
					short s2_level = default(short);
					Nettention.Proud.Marshaler.Read(__msg,out s2_level);
					short s2_enchant = default(short);
					Nettention.Proud.Marshaler.Read(__msg,out s2_enchant);
					byte s2_stratery = default(byte);
					Nettention.Proud.Marshaler.Read(__msg,out s2_stratery);
					int s3_charid = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s3_charid);
					short s3_level = default(short);
					Nettention.Proud.Marshaler.Read(__msg,out s3_level);
					short s3_enchant = default(short);
					Nettention.Proud.Marshaler.Read(__msg,out s3_enchant);
					byte s3_stratery = default(byte);
					Nettention.Proud.Marshaler.Read(__msg,out s3_stratery);
					// Items are read after all three slot blocks rather than inside each slot, so
					// s1_item1 directly follows s3_stratery on the wire.
					int s1_item1 = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s1_item1);
					int s1_item2 = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s1_item2);
					int s2_item1 = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s2_item1);
					int s2_item2 = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s2_item2);
					int s3_item1 = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s3_item1);
					int s3_item2 = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s3_item2);
					// The check follows s3_item2, the last field of this layout.
					core.PostCheckReadMessage(__msg, RmiName_SendMyPartyInfo2);

					if (enableNotifyCallFromStub) {
						// Declare a placeholder variable and fill it before RMI invocation.
						string _strLog = string.Empty;
						_strLog += profile_url.ToString() + ",";
						_strLog += elo.ToString() + ",";
						_strLog += s1_charid.ToString() + ",";
						_strLog += s1_level.ToString() + ",";
						_strLog += s1_enchant.ToString() + ",";
						_strLog += s1_stratery.ToString() + ",";
						_strLog += s2_charid.ToString() + ",";
						_strLog += s2_level.ToString() + ",";
						_strLog += s2_enchant.ToString() + ",";
						_strLog += s2_stratery.ToString() + ",";
						_strLog += s3_charid.ToString() + ",";
						_strLog += s3_level.ToString() + ",";
						_strLog += s3_enchant.ToString() + ",";
						_strLog += s3_stratery.ToString() + ",";
						_strLog += s1_item1.ToString() + ",";
						_strLog += s1_item2.ToString() + ",";
						_strLog += s2_item1.ToString() + ",";
						_strLog += s2_item2.ToString() + ",";
						_strLog += s3_item1.ToString() + ",";
						_strLog += s3_item2.ToString() + ",";
						// The notify line for this call has 20 comma-terminated values, in the
						// same order as the reads above.
						NotifyCallFromStub( Common.SendMyPartyInfo2, RmiName_SendMyPartyInfo2, _strLog );
					}

					// Processing RMI call statistics.
					if (this.enableStubProfiling)
					{
						Nettention.Proud.BeforeRmiSummary __summary = new Nettention.Proud.BeforeRmiSummary();
						__summary.rmiID = Common.SendMyPartyInfo2;
						__summary.rmiName = RmiName_SendMyPartyInfo2;
						__summary.hostID = remote;
						__summary.hostTag = hostTag;
						BeforeRmiInvocation(__summary);
					}

					uint __rmiProfilingStartTime = (uint)System.Environment.TickCount;

					// Invoke the RMI
					bool __ret = SendMyPartyInfo2(remote,__rmiContext, profile_url,elo,s1_charid,s1_level,s1_enchant,s1_stratery,s2_charid,s2_level,s2_enchant,s2_stratery,s3_charid,s3_level,s3_enchant,s3_stratery,s1_item1,s1_item2,s2_item1,s2_item2,s3_item1,s3_item2 );
					if (!__ret)
					{
						core.ShowNotImplementedRmiWarning(RmiName_SendMyPartyInfo2);
					}

					// Processing RMI call statistics.
					if (this.enableStubProfiling)
					{
						Nettention.Proud.AfterRmiSummary __summary = new Nettention.Proud.AfterRmiSummary();
						__summary.rmiID = Common.SendMyPartyInfo2;
						__summary.rmiName = RmiName_SendMyPartyInfo2;
						__summary.hostID = remote;
						__summary.hostTag = hostTag;
						__summary.elapsedTime = (uint)(System.Environment.TickCount - (int)__rmiProfilingStartTime);
						AfterRmiInvocation(__summary);
					}

					return true;
				}
				// Third layout, differing from the second only by pscore, read second, right after
				// profile_url.
				case Common.SendMyPartyInfo3:
				{
					Nettention.Proud.RmiContext __rmiContext = new Nettention.Proud.RmiContext();
					__rmiContext.sentFrom = pa.RemoteHostID;
					__rmiContext.relayed = pa.IsRelayed;
					__rmiContext.hostTag = hostTag;
					string profile_url = default(string);
					Nettention.Proud.Marshaler.Read(__msg,out profile_url);
					// pscore precedes elo; a payload written in the second layout but sent under
					// this ID would have its elo read as pscore and every later field shifted by
					// one.
					int pscore = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out pscore);
					int elo = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out elo);
					int s1_charid = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s1_charid);
					short s1_level = default(short);
					Nettention.Proud.Marshaler.Read(__msg,out s1_level);
					short s1_enchant = default(short);
					Nettention.Proud.Marshaler.Read(__msg,out s1_enchant);
					byte s1_stratery = default(byte);
					Nettention.Proud.Marshaler.Read(__msg,out s1_stratery);
					int s2_charid = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s2_charid);
					short s2_level = default(short);
					Nettention.Proud.Marshaler.Read(__msg,out s2_level);
					short s2_enchant = default(short);
					Nettention.Proud.Marshaler.Read(__msg,out s2_enchant);
					byte s2_stratery = default(byte);
					Nettention.Proud.Marshaler.Read(__msg,out s2_stratery);
					int s3_charid = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s3_charid);
					short s3_level = default(short);
					Nettention.Proud.Marshaler.Read(__msg,out s3_level);
					short s3_enchant = default(short);
					Nettention.Proud.Marshaler.Read(__msg,out s3_enchant);
					byte s3_stratery = default(byte);
					Nettention.Proud.Marshaler.Read(__msg,out s3_stratery);
					int s1_item1 = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s1_item1);
					int s1_item2 = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s1_item2);
					int s2_item1 = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s2_item1);
					int s2_item2 = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s2_item2);
					int s3_item1 = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s3_item1);
					int s3_item2 = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s3_item2);
					// The check follows s3_item2, the 21st value.
					core.PostCheckReadMessage(__msg, RmiName_SendMyPartyInfo3);

					if (enableNotifyCallFromStub) {
						// Declare a placeholder variable and fill it before RMI invocation.
						string _strLog = string.Empty;
						_strLog += profile_url.ToString() + ",";
						_strLog += pscore.ToString() + ",";
						_strLog += elo.ToString() + ",";
						_strLog += s1_charid.ToString() + ",";
						_strLog += s1_level.ToString() + ",";
						_strLog += s1_enchant.ToString() + ",";
						_strLog += s1_stratery.ToString() + ",";
						_strLog += s2_charid.ToString() + ",";
						_strLog += s2_level.ToString() + ",";
						_strLog += s2_enchant.ToString() + ",";
						_strLog += s2_stratery.ToString() + ",";
						_strLog += s3_charid.ToString() + ",";
						_strLog += s3_level.ToString() + ",";
						_strLog += s3_enchant.ToString() + ",";
						_strLog += s3_stratery.ToString() + ",";
						_strLog += s1_item1.ToString() + ",";
						_strLog += s1_item2.ToString() + ",";
						_strLog += s2_item1.ToString() + ",";
						_strLog += s2_item2.ToString() + ",";
						_strLog += s3_item1.ToString() + ",";
						_strLog += s3_item2.ToString() + ",";
						// The log gains pscore in second place, matching the read order.
						NotifyCallFromStub( Common.SendMyPartyInfo3, RmiName_SendMyPartyInfo3, _strLog );
					}

					// Processing RMI call statistics.
					if (this.enableStubProfiling)
					{
						Nettention.Proud.BeforeRmiSummary __summary = new Nettention.Proud.BeforeRmiSummary();
						__summary.rmiID = Common.SendMyPartyInfo3;
						__summary.rmiName = RmiName_SendMyPartyInfo3;
						__summary.hostID = remote;
						__summary.hostTag = hostTag;
						BeforeRmiInvocation(__summary);
					}

					uint __rmiProfilingStartTime = (uint)System.Environment.TickCount;

					// Invoke the RMI
					bool __ret = SendMyPartyInfo3(remote,__rmiContext, profile_url,pscore,elo,s1_charid,s1_level,s1_enchant,s1_stratery,s2_charid,s2_level,s2_enchant,s2_stratery,s3_charid,s3_level,s3_enchant,s3_stratery,s1_item1,s1_item2,s2_item1,s2_item2,s3_item1,s3_item2 );
					if (!__ret)
					{
						core.ShowNotImplementedRmiWarning(RmiName_SendMyPartyInfo3);
					}

					// Processing RMI call statistics.
					if (this.enableStubProfiling)
					{
						Nettention.Proud.AfterRmiSummary __summary = new Nettention.Proud.AfterRmiSummary();
						__summary.rmiID = Common.SendMyPartyInfo3;
						__summary.rmiName = RmiName_SendMyPartyInfo3;
						__summary.hostID = remote;
						__summary.hostTag = hostTag;
						__summary.elapsedTime = (uint)(System.Environment.TickCount - (int)__rmiProfilingStartTime);
						AfterRmiInvocation(__summary);
					}

					return true;
				}
				// Low-rank variant that reads the same 21 fields in the same order as
				// SendMyPartyInfo3; only the RmiID picks this branch.
				case Common.SendMyLowRankPartyInfo:
				{
					Nettention.Proud.RmiContext __rmiContext = new Nettention.Proud.RmiContext();
					__rmiContext.sentFrom = pa.RemoteHostID;
					__rmiContext.relayed = pa.IsRelayed;
					__rmiContext.hostTag = hostTag;
					string profile_url = default(string);
					Nettention.Proud.Marshaler.Read(__msg,out profile_url);
					int pscore = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out pscore);
					int elo = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out elo);
					int s1_charid = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s1_charid);
					short s1_level = default(short);
					Nettention.Proud.Marshaler.Read(__msg,out s1_level);
					short s1_enchant = default(short);
					Nettention.Proud.Marshaler.Read(__msg,out s1_enchant);
					byte s1_stratery = default(byte);
					Nettention.Proud.Marshaler.Read(__msg,out s1_stratery);
					int s2_charid = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s2_charid);
					short s2_level = default(short);
					Nettention.Proud.Marshaler.Read(__msg,out s2_level);
					short s2_enchant = default(short);
					Nettention.Proud.Marshaler.Read(__msg,out s2_enchant);
					byte s2_stratery = default(byte);
					Nettention.Proud.Marshaler.Read(__msg,out s2_stratery);
					int s3_charid = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s3_charid);
					short s3_level = default(short);
					Nettention.Proud.Marshaler.Read(__msg,out s3_level);
					short s3_enchant = default(short);
					Nettention.Proud.Marshaler.Read(__msg,out s3_enchant);
					byte s3_stratery = default(byte);
					Nettention.Proud.Marshaler.Read(__msg,out s3_stratery);
					int s1_item1 = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s1_item1);
					int s1_item2 = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s1_item2);
					int s2_item1 = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s2_item1);
					int s2_item2 = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s2_item2);
					int s3_item1 = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s3_item1);
					int s3_item2 = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s3_item2);
					// Apart from the RMI name, this check and everything after it mirror the
					// SendMyPartyInfo3 case.
					core.PostCheckReadMessage(__msg, RmiName_SendMyLowRankPartyInfo);

					if (enableNotifyCallFromStub) {
						// Declare a placeholder variable and fill it before RMI invocation.
						string _strLog = string.Empty;
						_strLog += profile_url.ToString() + ",";
						_strLog += pscore.ToString() + ",";
						_strLog += elo.ToString() + ",";
						_strLog += s1_charid.ToString() + ",";
						_strLog += s1_level.ToString() + ",";
						_strLog += s1_enchant.ToString() + ",";
						_strLog += s1_stratery.ToString() + ",";
						_strLog += s2_charid.ToString() + ",";
						_strLog += s2_level.ToString() + ",";
						_strLog += s2_enchant.ToString() + ",";
						_strLog += s2_stratery.ToString() + ",";
						_strLog += s3_charid.ToString() + ",";
						_strLog += s3_level.ToString() + ",";
						_strLog += s3_enchant.ToString() + ",";
						_strLog += s3_stratery.ToString() + ",";
						_strLog += s1_item1.ToString() + ",";
						_strLog += s1_item2.ToString() + ",";
						_strLog += s2_item1.ToString() + ",";
						_strLog += s2_item2.ToString() + ",";
						_strLog += s3_item1.ToString() + ",";
						_strLog += s3_item2.ToString() + ",";
						NotifyCallFromStub( Common.SendMyLowRankPartyInfo, RmiName_SendMyLowRankPartyInfo, _strLog );
					}

					// Processing RMI call statistics.
					if (this.enableStubProfiling)
					{
						Nettention.Proud.BeforeRmiSummary __summary = new Nettention.Proud.BeforeRmiSummary();
						__summary.rmiID = Common.SendMyLowRankPartyInfo;
						__summary.rmiName = RmiName_SendMyLowRankPartyInfo;
						__summary.hostID = remote;
						__summary.hostTag = hostTag;
						BeforeRmiInvocation(__summary);
					}

					uint __rmiProfilingStartTime = (uint)System.Environment.TickCount;

					// Invoke the RMI
					bool __ret = SendMyLowRankPartyInfo(remote,__rmiContext, profile_url,pscore,elo,s1_charid,s1_level,s1_enchant,s1_stratery,s2_charid,s2_level,s2_enchant,s2_stratery,s3_charid,s3_level,s3_enchant,s3_stratery,s1_item1,s1_item2,s2_item1,s2_item2,s3_item1,s3_item2 );
					if (!__ret)
					{
						core.ShowNotImplementedRmiWarning(RmiName_SendMyLowRankPartyInfo);
					}

					// Processing RMI call statistics.
					if (this.enableStubProfiling)
					{
						Nettention.Proud.AfterRmiSummary __summary = new Nettention.Proud.AfterRmiSummary();
						__summary.rmiID = Common.SendMyLowRankPartyInfo;
						__summary.rmiName = RmiName_SendMyLowRankPartyInfo;
						__summary.hostID = remote;
						__summary.hostTag = hostTag;
						__summary.elapsedTime = (uint)(System.Environment.TickCount - (int)__rmiProfilingStartTime);
						AfterRmiInvocation(__summary);
					}

					return true;
				}
				// Fourth layout: pscore kept and four items per slot, read as s1_item1 to
				// s1_item4, then s2, then s3, for 27 fields.
				case Common.SendMyPartyInfo4:
				{
					Nettention.Proud.RmiContext __rmiContext = new Nettention.Proud.RmiContext();
					__rmiContext.sentFrom = pa.RemoteHostID;
					__rmiContext.relayed = pa.IsRelayed;
					__rmiContext.hostTag = hostTag;
					string profile_url = default(string);
					Nettention.Proud.Marshaler.Read(__msg,out profile_url);
					int pscore = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out pscore);
					int elo = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out elo);
					int s1_charid = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s1_charid);
					short s1_level = default(short);
					Nettention.Proud.Marshaler.Read(__msg,out s1_level);
					short s1_enchant = default(short);
					Nettention.Proud.Marshaler.Read(__msg,out s1_enchant);
					byte s1_stratery = default(byte);
					Nettention.Proud.Marshaler.Read(__msg,out s1_stratery);
					int s2_charid = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s2_charid);
					short s2_level = default(short);
					Nettention.Proud.Marshaler.Read(__msg,out s2_level);
					short s2_enchant = default(short);
					Nettention.Proud.Marshaler.Read(__msg,out s2_enchant);
					byte s2_stratery = default(byte);
					Nettention.Proud.Marshaler.Read(__msg,out s2_stratery);
					int s3_charid = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s3_charid);
					short s3_level = default(short);
					Nettention.Proud.Marshaler.Read(__msg,out s3_level);
					short s3_enchant = default(short);
					Nettention.Proud.Marshaler.Read(__msg,out s3_enchant);
					byte s3_stratery = default(byte);
					Nettention.Proud.Marshaler.Read(__msg,out s3_stratery);
					// The item block grows from six ints to twelve here, so a version-3 handler
					// cannot be reused without changing its parameter list.
					int s1_item1 = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s1_item1);
					int s1_item2 = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s1_item2);
					int s1_item3 = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s1_item3);
					int s1_item4 = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s1_item4);
					int s2_item1 = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s2_item1);
					int s2_item2 = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s2_item2);
					int s2_item3 = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s2_item3);
					int s2_item4 = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s2_item4);
					int s3_item1 = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s3_item1);
					int s3_item2 = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s3_item2);
					int s3_item3 = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s3_item3);
					int s3_item4 = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s3_item4);
					// The check follows s3_item4, the 27th value.
					core.PostCheckReadMessage(__msg, RmiName_SendMyPartyInfo4);

					if (enableNotifyCallFromStub) {
						// Declare a placeholder variable and fill it before RMI invocation.
						string _strLog = string.Empty;
						_strLog += profile_url.ToString() + ",";
						_strLog += pscore.ToString() + ",";
						_strLog += elo.ToString() + ",";
						_strLog += s1_charid.ToString() + ",";
						_strLog += s1_level.ToString() + ",";
						_strLog += s1_enchant.ToString() + ",";
						_strLog += s1_stratery.ToString() + ",";
						_strLog += s2_charid.ToString() + ",";
						_strLog += s2_level.ToString() + ",";
						_strLog += s2_enchant.ToString() + ",";
						_strLog += s2_stratery.ToString() + ",";
						_strLog += s3_charid.ToString() + ",";
						_strLog += s3_level.ToString() + ",";
						_strLog += s3_enchant.ToString() + ",";
						_strLog += s3_stratery.ToString() + ",";
						_strLog += s1_item1.ToString() + ",";
						_strLog += s1_item2.ToString() + ",";
						_strLog += s1_item3.ToString() + ",";
						_strLog += s1_item4.ToString() + ",";
						_strLog += s2_item1.ToString() + ",";
						_strLog += s2_item2.ToString() + ",";
						_strLog += s2_item3.ToString() + ",";
						_strLog += s2_item4.ToString() + ",";
						_strLog += s3_item1.ToString() + ",";
						_strLog += s3_item2.ToString() + ",";
						_strLog += s3_item3.ToString() + ",";
						_strLog += s3_item4.ToString() + ",";
						NotifyCallFromStub( Common.SendMyPartyInfo4, RmiName_SendMyPartyInfo4, _strLog );
					}

					// Processing RMI call statistics.
					if (this.enableStubProfiling)
					{
						Nettention.Proud.BeforeRmiSummary __summary = new Nettention.Proud.BeforeRmiSummary();
						__summary.rmiID = Common.SendMyPartyInfo4;
						__summary.rmiName = RmiName_SendMyPartyInfo4;
						__summary.hostID = remote;
						__summary.hostTag = hostTag;
						BeforeRmiInvocation(__summary);
					}

					uint __rmiProfilingStartTime = (uint)System.Environment.TickCount;

					// Invoke the RMI
					bool __ret = SendMyPartyInfo4(remote,__rmiContext, profile_url,pscore,elo,s1_charid,s1_level,s1_enchant,s1_stratery,s2_charid,s2_level,s2_enchant,s2_stratery,s3_charid,s3_level,s3_enchant,s3_stratery,s1_item1,s1_item2,s1_item3,s1_item4,s2_item1,s2_item2,s2_item3,s2_item4,s3_item1,s3_item2,s3_item3,s3_item4 );
					if (!__ret)
					{
						core.ShowNotImplementedRmiWarning(RmiName_SendMyPartyInfo4);
					}

					// Processing RMI call statistics.
					if (this.enableStubProfiling)
					{
						Nettention.Proud.AfterRmiSummary __summary = new Nettention.Proud.AfterRmiSummary();
						__summary.rmiID = Common.SendMyPartyInfo4;
						__summary.rmiName = RmiName_SendMyPartyInfo4;
						__summary.hostID = remote;
						__summary.hostTag = hostTag;
						__summary.elapsedTime = (uint)(System.Environment.TickCount - (int)__rmiProfilingStartTime);
						AfterRmiInvocation(__summary);
					}

					return true;
				}
				// Low-rank counterpart of SendMyPartyInfo4, with the identical 27-field read
				// sequence.
				case Common.SendMyLowRankPartyInfo2:
				{
					Nettention.Proud.RmiContext __rmiContext = new Nettention.Proud.RmiContext();
					__rmiContext.sentFrom = pa.RemoteHostID;
					__rmiContext.relayed = pa.IsRelayed;
					__rmiContext.hostTag = hostTag;
					string profile_url = default(string);
					Nettention.Proud.Marshaler.Read(__msg,out profile_url);
					int pscore = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out pscore);
					int elo = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out elo);
					int s1_charid = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s1_charid);
					short s1_level = default(short);
					Nettention.Proud.Marshaler.Read(__msg,out s1_level);
					short s1_enchant = default(short);
					Nettention.Proud.Marshaler.Read(__msg,out s1_enchant);
					byte s1_stratery = default(byte);
					Nettention.Proud.Marshaler.Read(__msg,out s1_stratery);
					int s2_charid = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s2_charid);
					short s2_level = default(short);
					Nettention.Proud.Marshaler.Read(__msg,out s2_level);
					short s2_enchant = default(short);
					Nettention.Proud.Marshaler.Read(__msg,out s2_enchant);
					byte s2_stratery = default(byte);
					Nettention.Proud.Marshaler.Read(__msg,out s2_stratery);
					int s3_charid = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s3_charid);
					short s3_level = default(short);
					Nettention.Proud.Marshaler.Read(__msg,out s3_level);
					short s3_enchant = default(short);
					Nettention.Proud.Marshaler.Read(__msg,out s3_enchant);
					byte s3_stratery = default(byte);
					Nettention.Proud.Marshaler.Read(__msg,out s3_stratery);
					int s1_item1 = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s1_item1);
					int s1_item2 = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s1_item2);
					int s1_item3 = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s1_item3);
					int s1_item4 = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s1_item4);
					int s2_item1 = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s2_item1);
					int s2_item2 = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s2_item2);
					int s2_item3 = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s2_item3);
					int s2_item4 = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s2_item4);
					int s3_item1 = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s3_item1);
					int s3_item2 = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s3_item2);
					int s3_item3 = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s3_item3);
					int s3_item4 = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s3_item4);
					// Everything from this check on mirrors the SendMyPartyInfo4 case except for
					// the names and IDs passed along.
					core.PostCheckReadMessage(__msg, RmiName_SendMyLowRankPartyInfo2);

					if (enableNotifyCallFromStub) {
						// Declare a placeholder variable and fill it before RMI invocation.
						string _strLog = string.Empty;
						_strLog += profile_url.ToString() + ",";
						_strLog += pscore.ToString() + ",";
						_strLog += elo.ToString() + ",";
						_strLog += s1_charid.ToString() + ",";
						_strLog += s1_level.ToString() + ",";
						_strLog += s1_enchant.ToString() + ",";
						_strLog += s1_stratery.ToString() + ",";
						_strLog += s2_charid.ToString() + ",";
						_strLog += s2_level.ToString() + ",";
						_strLog += s2_enchant.ToString() + ",";
						_strLog += s2_stratery.ToString() + ",";
						_strLog += s3_charid.ToString() + ",";
						_strLog += s3_level.ToString() + ",";
						_strLog += s3_enchant.ToString() + ",";
						_strLog += s3_stratery.ToString() + ",";
						_strLog += s1_item1.ToString() + ",";
						_strLog += s1_item2.ToString() + ",";
						_strLog += s1_item3.ToString() + ",";
						_strLog += s1_item4.ToString() + ",";
						_strLog += s2_item1.ToString() + ",";
						_strLog += s2_item2.ToString() + ",";
						_strLog += s2_item3.ToString() + ",";
						_strLog += s2_item4.ToString() + ",";
						_strLog += s3_item1.ToString() + ",";
						_strLog += s3_item2.ToString() + ",";
						_strLog += s3_item3.ToString() + ",";
						_strLog += s3_item4.ToString() + ",";
						// The notify call receives the 27 logged values in read order.
						NotifyCallFromStub( Common.SendMyLowRankPartyInfo2, RmiName_SendMyLowRankPartyInfo2, _strLog );
					}

					// Processing RMI call statistics.
					if (this.enableStubProfiling)
					{
						Nettention.Proud.BeforeRmiSummary __summary = new Nettention.Proud.BeforeRmiSummary();
						__summary.rmiID = Common.SendMyLowRankPartyInfo2;
						__summary.rmiName = RmiName_SendMyLowRankPartyInfo2;
						__summary.hostID = remote;
						__summary.hostTag = hostTag;
						BeforeRmiInvocation(__summary);
					}

					uint __rmiProfilingStartTime = (uint)System.Environment.TickCount;

					// Invoke the RMI
					bool __ret = SendMyLowRankPartyInfo2(remote,__rmiContext, profile_url,pscore,elo,s1_charid,s1_level,s1_enchant,s1_stratery,s2_charid,s2_level,s2_enchant,s2_stratery,s3_charid,s3_level,s3_enchant,s3_stratery,s1_item1,s1_item2,s1_item3,s1_item4,s2_item1,s2_item2,s2_item3,s2_item4,s3_item1,s3_item2,s3_item3,s3_item4 );
					if (!__ret)
					{
						core.ShowNotImplementedRmiWarning(RmiName_SendMyLowRankPartyInfo2);
					}

					// Processing RMI call statistics.
					if (this.enableStubProfiling)
					{
						Nettention.Proud.AfterRmiSummary __summary = new Nettention.Proud.AfterRmiSummary();
						__summary.rmiID = Common.SendMyLowRankPartyInfo2;
						__summary.rmiName = RmiName_SendMyLowRankPartyInfo2;
						__summary.hostID = remote;
						__summary.hostTag = hostTag;
						__summary.elapsedTime = (uint)(System.Environment.TickCount - (int)__rmiProfilingStartTime);
						AfterRmiInvocation(__summary);
					}

					return true;
				}
				// JoinGuildChannel, like CloseMe, has no payload to read.
				case Common.JoinGuildChannel:
				{
					Nettention.Proud.RmiContext __rmiContext = new Nettention.Proud.RmiContext();
					__rmiContext.sentFrom = pa.RemoteHostID;
					__rmiContext.relayed = pa.IsRelayed;
					__rmiContext.hostTag = hostTag;
					// No argument is read, so the check sees the offset just past the RmiID.
					core.PostCheckReadMessage(__msg, RmiName_JoinGuildChannel);

					if (enableNotifyCallFromStub) {
						// Declare a placeholder variable and fill it before RMI invocation.
						string _strLog = string.Empty;
						// The notification carries only the ID and name, with empty log text.
						NotifyCallFromStub( Common.JoinGuildChannel, RmiName_JoinGuildChannel, _strLog );
					}

					// Processing RMI call statistics.
					if (this.enableStubProfiling)
					{
						Nettention.Proud.BeforeRmiSummary __summary = new Nettention.Proud.BeforeRmiSummary();
						__summary.rmiID = Common.JoinGuildChannel;
						__summary.rmiName = RmiName_JoinGuildChannel;
						__summary.hostID = remote;
						__summary.hostTag = hostTag;
						BeforeRmiInvocation(__summary);
					}

					uint __rmiProfilingStartTime = (uint)System.Environment.TickCount;

					// Invoke the RMI
					bool __ret = JoinGuildChannel(remote,__rmiContext );
					if (!__ret)
					{
						core.ShowNotImplementedRmiWarning(RmiName_JoinGuildChannel);
					}

					// Processing RMI call statistics.
					if (this.enableStubProfiling)
					{
						Nettention.Proud.AfterRmiSummary __summary = new Nettention.Proud.AfterRmiSummary();
						__summary.rmiID = Common.JoinGuildChannel;
						__summary.rmiName = RmiName_JoinGuildChannel;
						__summary.hostID = remote;
						__summary.hostTag = hostTag;
						__summary.elapsedTime = (uint)(System.Environment.TickCount - (int)__rmiProfilingStartTime);
						AfterRmiInvocation(__summary);
					}

					// As in every case, true is returned even when the default handler ran.
					return true;
				}
				// Same read sequence as SendChat, msg_type then chat_msg, routed to the guild
				// handler field instead.
				case Common.SendGuildChat:
				{
					Nettention.Proud.RmiContext __rmiContext = new Nettention.Proud.RmiContext();
					__rmiContext.sentFrom = pa.RemoteHostID;
					__rmiContext.relayed = pa.IsRelayed;
					__rmiContext.hostTag = hostTag;
					string msg_type = default(string);
					Nettention.Proud.Marshaler.Read(__msg,out msg_type);
					string chat_msg = default(string);
					Nettention.Proud.Marshaler.Read(__msg,out chat_msg);
					core.PostCheckReadMessage(__msg, RmiName_SendGuildChat);

					if (enableNotifyCallFromStub) {
						// Declare a placeholder variable and fill it before RMI invocation.
						string _strLog = string.Empty;
						// Example: msg_type "g" and chat_msg "ok" log as "g,ok,".
						_strLog += msg_type.ToString() + ",";
						_strLog += chat_msg.ToString() + ",";
						NotifyCallFromStub( Common.SendGuildChat, RmiName_SendGuildChat, _strLog );
					}

					// Processing RMI call statistics.
					if (this.enableStubProfiling)
					{
						Nettention.Proud.BeforeRmiSummary __summary = new Nettention.Proud.BeforeRmiSummary();
						__summary.rmiID = Common.SendGuildChat;
						__summary.rmiName = RmiName_SendGuildChat;
						__summary.hostID = remote;
						__summary.hostTag = hostTag;
						BeforeRmiInvocation(__summary);
					}

					uint __rmiProfilingStartTime = (uint)System.Environment.TickCount;

					// Invoke the RMI
					bool __ret = SendGuildChat(remote,__rmiContext, msg_type,chat_msg );
					if (!__ret)
					{
						core.ShowNotImplementedRmiWarning(RmiName_SendGuildChat);
					}

					// Processing RMI call statistics.
					if (this.enableStubProfiling)
					{
						Nettention.Proud.AfterRmiSummary __summary = new Nettention.Proud.AfterRmiSummary();
						__summary.rmiID = Common.SendGuildChat;
						__summary.rmiName = RmiName_SendGuildChat;
						__summary.hostID = remote;
						__summary.hostTag = hostTag;
						__summary.elapsedTime = (uint)(System.Environment.TickCount - (int)__rmiProfilingStartTime);
						AfterRmiInvocation(__summary);
					}

					return true;
				}
				// LoginByHash reads hash, gid, usn, nick and time_stamp; time_stamp arrives as a
				// string and is passed on unparsed.
				case Common.LoginByHash:
				{
					Nettention.Proud.RmiContext __rmiContext = new Nettention.Proud.RmiContext();
					__rmiContext.sentFrom = pa.RemoteHostID;
					__rmiContext.relayed = pa.IsRelayed;
					__rmiContext.hostTag = hostTag;
					string hash = default(string);
					Nettention.Proud.Marshaler.Read(__msg,out hash);
					int gid = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out gid);
					string usn = default(string);
					Nettention.Proud.Marshaler.Read(__msg,out usn);
					string nick = default(string);
					Nettention.Proud.Marshaler.Read(__msg,out nick);
					string time_stamp = default(string);
					Nettention.Proud.Marshaler.Read(__msg,out time_stamp);
					// The check follows time_stamp, the fifth and last value.
					core.PostCheckReadMessage(__msg, RmiName_LoginByHash);

					if (enableNotifyCallFromStub) {
						// Declare a placeholder variable and fill it before RMI invocation.
						string _strLog = string.Empty;
						// The hash is replaced by "(hidden)," while the rest are written as
						// received. Example: gid 5, usn "u", nick "n" and time_stamp "t" give
						// "(hidden),5,u,n,t,".
						_strLog += "(hidden),";
						_strLog += gid.ToString() + ",";
						_strLog += usn.ToString() + ",";
						_strLog += nick.ToString() + ",";
						_strLog += time_stamp.ToString() + ",";
						NotifyCallFromStub( Common.LoginByHash, RmiName_LoginByHash, _strLog );
					}

					// Processing RMI call statistics.
					if (this.enableStubProfiling)
					{
						Nettention.Proud.BeforeRmiSummary __summary = new Nettention.Proud.BeforeRmiSummary();
						__summary.rmiID = Common.LoginByHash;
						__summary.rmiName = RmiName_LoginByHash;
						__summary.hostID = remote;
						__summary.hostTag = hostTag;
						BeforeRmiInvocation(__summary);
					}

					uint __rmiProfilingStartTime = (uint)System.Environment.TickCount;

					// Invoke the RMI
					bool __ret = LoginByHash(remote,__rmiContext, hash,gid,usn,nick,time_stamp );
					if (!__ret)
					{
						core.ShowNotImplementedRmiWarning(RmiName_LoginByHash);
					}

					// Processing RMI call statistics.
					if (this.enableStubProfiling)
					{
						Nettention.Proud.AfterRmiSummary __summary = new Nettention.Proud.AfterRmiSummary();
						__summary.rmiID = Common.LoginByHash;
						__summary.rmiName = RmiName_LoginByHash;
						__summary.hostID = remote;
						__summary.hostTag = hostTag;
						__summary.elapsedTime = (uint)(System.Environment.TickCount - (int)__rmiProfilingStartTime);
						AfterRmiInvocation(__summary);
					}

					return true;
				}
				// Fifth layout: the fourth layout's 27 fields plus one skill int per slot, 30 in
				// all.
				case Common.SendMyPartyInfo5:
				{
					Nettention.Proud.RmiContext __rmiContext = new Nettention.Proud.RmiContext();
					__rmiContext.sentFrom = pa.RemoteHostID;
					__rmiContext.relayed = pa.IsRelayed;
					__rmiContext.hostTag = hostTag;
					string profile_url = default(string);
					Nettention.Proud.Marshaler.Read(__msg,out profile_url);
					int pscore = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out pscore);
					int elo = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out elo);
					int s1_charid = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s1_charid);
					short s1_level = default(short);
					Nettention.Proud.Marshaler.Read(__msg,out s1_level);
					short s1_enchant = default(short);
					Nettention.Proud.Marshaler.Read(__msg,out s1_enchant);
					byte s1_stratery = default(byte);
					Nettention.Proud.Marshaler.Read(__msg,out s1_stratery);
					int s2_charid = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s2_charid);
					short s2_level = default(short);
					Nettention.Proud.Marshaler.Read(__msg,out s2_level);
					short s2_enchant = default(short);
					Nettention.Proud.Marshaler.Read(__msg,out s2_enchant);
					byte s2_stratery = default(byte);
					Nettention.Proud.Marshaler.Read(__msg,out s2_stratery);
					int s3_charid = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s3_charid);
					short s3_level = default(short);
					Nettention.Proud.Marshaler.Read(__msg,out s3_level);
					short s3_enchant = default(short);
					Nettention.Proud.Marshaler.Read(__msg,out s3_enchant);
					byte s3_stratery = default(byte);
					Nettention.Proud.Marshaler.Read(__msg,out s3_stratery);
					int s1_item1 = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s1_item1);
					int s1_item2 = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s1_item2);
					int s1_item3 = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s1_item3);
					int s1_item4 = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s1_item4);
					int s2_item1 = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s2_item1);
					int s2_item2 = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s2_item2);
					int s2_item3 = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s2_item3);
					int s2_item4 = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s2_item4);
					int s3_item1 = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s3_item1);
					int s3_item2 = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s3_item2);
					int s3_item3 = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s3_item3);
					int s3_item4 = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s3_item4);
					// Skills come after all twelve items, in slot order s1, s2, s3.
					int s1_skill = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s1_skill);
					int s2_skill = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s2_skill);
					int s3_skill = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s3_skill);
					// The check follows s3_skill, the 30th value.
					core.PostCheckReadMessage(__msg, RmiName_SendMyPartyInfo5);

					if (enableNotifyCallFromStub) {
						// Declare a placeholder variable and fill it before RMI invocation.
						string _strLog = string.Empty;
						_strLog += profile_url.ToString() + ",";
						_strLog += pscore.ToString() + ",";
						_strLog += elo.ToString() + ",";
						_strLog += s1_charid.ToString() + ",";
						_strLog += s1_level.ToString() + ",";
						_strLog += s1_enchant.ToString() + ",";
						_strLog += s1_stratery.ToString() + ",";
						_strLog += s2_charid.ToString() + ",";
						_strLog += s2_level.ToString() + ",";
						_strLog += s2_enchant.ToString() + ",";
						_strLog += s2_stratery.ToString() + ",";
						_strLog += s3_charid.ToString() + ",";
						_strLog += s3_level.ToString() + ",";
						_strLog += s3_enchant.ToString() + ",";
						_strLog += s3_stratery.ToString() + ",";
						_strLog += s1_item1.ToString() + ",";
						_strLog += s1_item2.ToString() + ",";
						_strLog += s1_item3.ToString() + ",";
						_strLog += s1_item4.ToString() + ",";
						_strLog += s2_item1.ToString() + ",";
						_strLog += s2_item2.ToString() + ",";
						_strLog += s2_item3.ToString() + ",";
						_strLog += s2_item4.ToString() + ",";
						_strLog += s3_item1.ToString() + ",";
						_strLog += s3_item2.ToString() + ",";
						_strLog += s3_item3.ToString() + ",";
						_strLog += s3_item4.ToString() + ",";
						_strLog += s1_skill.ToString() + ",";
						_strLog += s2_skill.ToString() + ",";
						_strLog += s3_skill.ToString() + ",";
						// Three skill values close the log line, after the twelve items.
						NotifyCallFromStub( Common.SendMyPartyInfo5, RmiName_SendMyPartyInfo5, _strLog );
					}

					// Processing RMI call statistics.
					if (this.enableStubProfiling)
					{
						Nettention.Proud.BeforeRmiSummary __summary = new Nettention.Proud.BeforeRmiSummary();
						__summary.rmiID = Common.SendMyPartyInfo5;
						__summary.rmiName = RmiName_SendMyPartyInfo5;
						__summary.hostID = remote;
						__summary.hostTag = hostTag;
						BeforeRmiInvocation(__summary);
					}

					uint __rmiProfilingStartTime = (uint)System.Environment.TickCount;

					// Invoke the RMI
					bool __ret = SendMyPartyInfo5(remote,__rmiContext, profile_url,pscore,elo,s1_charid,s1_level,s1_enchant,s1_stratery,s2_charid,s2_level,s2_enchant,s2_stratery,s3_charid,s3_level,s3_enchant,s3_stratery,s1_item1,s1_item2,s1_item3,s1_item4,s2_item1,s2_item2,s2_item3,s2_item4,s3_item1,s3_item2,s3_item3,s3_item4,s1_skill,s2_skill,s3_skill );
					if (!__ret)
					{
						core.ShowNotImplementedRmiWarning(RmiName_SendMyPartyInfo5);
					}

					// Processing RMI call statistics.
					if (this.enableStubProfiling)
					{
						Nettention.Proud.AfterRmiSummary __summary = new Nettention.Proud.AfterRmiSummary();
						__summary.rmiID = Common.SendMyPartyInfo5;
						__summary.rmiName = RmiName_SendMyPartyInfo5;
						__summary.hostID = remote;
						__summary.hostTag = hostTag;
						__summary.elapsedTime = (uint)(System.Environment.TickCount - (int)__rmiProfilingStartTime);
						AfterRmiInvocation(__summary);
					}

					return true;
				}
				// Low-rank counterpart of SendMyPartyInfo5, with the same 30 fields in the same
				// order.
				case Common.SendMyLowRankPartyInfo3:
				{
					Nettention.Proud.RmiContext __rmiContext = new Nettention.Proud.RmiContext();
					__rmiContext.sentFrom = pa.RemoteHostID;
					__rmiContext.relayed = pa.IsRelayed;
					__rmiContext.hostTag = hostTag;
					string profile_url = default(string);
					Nettention.Proud.Marshaler.Read(__msg,out profile_url);
					int pscore = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out pscore);
					int elo = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out elo);
					int s1_charid = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s1_charid);
					short s1_level = default(short);
					Nettention.Proud.Marshaler.Read(__msg,out s1_level);
					short s1_enchant = default(short);
					Nettention.Proud.Marshaler.Read(__msg,out s1_enchant);
					byte s1_stratery = default(byte);
					Nettention.Proud.Marshaler.Read(__msg,out s1_stratery);
					int s2_charid = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s2_charid);
					short s2_level = default(short);
					Nettention.Proud.Marshaler.Read(__msg,out s2_level);
					short s2_enchant = default(short);
					Nettention.Proud.Marshaler.Read(__msg,out s2_enchant);
					byte s2_stratery = default(byte);
					Nettention.Proud.Marshaler.Read(__msg,out s2_stratery);
					int s3_charid = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s3_charid);
					short s3_level = default(short);
					Nettention.Proud.Marshaler.Read(__msg,out s3_level);
					short s3_enchant = default(short);
					Nettention.Proud.Marshaler.Read(__msg,out s3_enchant);
					byte s3_stratery = default(byte);
					Nettention.Proud.Marshaler.Read(__msg,out s3_stratery);
					int s1_item1 = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s1_item1);
					int s1_item2 = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s1_item2);
					int s1_item3 = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s1_item3);
					int s1_item4 = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s1_item4);
					int s2_item1 = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s2_item1);
					int s2_item2 = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s2_item2);
					int s2_item3 = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s2_item3);
					int s2_item4 = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s2_item4);
					int s3_item1 = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s3_item1);
					int s3_item2 = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s3_item2);
					int s3_item3 = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s3_item3);
					int s3_item4 = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s3_item4);
					int s1_skill = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s1_skill);
					int s2_skill = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s2_skill);
					int s3_skill = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s3_skill);
					// From here on the case mirrors SendMyPartyInfo5 except for the names and IDs.
					core.PostCheckReadMessage(__msg, RmiName_SendMyLowRankPartyInfo3);

					if (enableNotifyCallFromStub) {
						// Declare a placeholder variable and fill it before RMI invocation.
						string _strLog = string.Empty;
						_strLog += profile_url.ToString() + ",";
						_strLog += pscore.ToString() + ",";
						_strLog += elo.ToString() + ",";
						_strLog += s1_charid.ToString() + ",";
						_strLog += s1_level.ToString() + ",";
						_strLog += s1_enchant.ToString() + ",";
						_strLog += s1_stratery.ToString() + ",";
						_strLog += s2_charid.ToString() + ",";
						_strLog += s2_level.ToString() + ",";
						_strLog += s2_enchant.ToString() + ",";
						_strLog += s2_stratery.ToString() + ",";
						_strLog += s3_charid.ToString() + ",";
						_strLog += s3_level.ToString() + ",";
						_strLog += s3_enchant.ToString() + ",";
						_strLog += s3_stratery.ToString() + ",";
						_strLog += s1_item1.ToString() + ",";
						_strLog += s1_item2.ToString() + ",";
						_strLog += s1_item3.ToString() + ",";
						_strLog += s1_item4.ToString() + ",";
						_strLog += s2_item1.ToString() + ",";
						_strLog += s2_item2.ToString() + ",";
						_strLog += s2_item3.ToString() + ",";
						_strLog += s2_item4.ToString() + ",";
						_strLog += s3_item1.ToString() + ",";
						_strLog += s3_item2.ToString() + ",";
						_strLog += s3_item3.ToString() + ",";
						_strLog += s3_item4.ToString() + ",";
						_strLog += s1_skill.ToString() + ",";
						_strLog += s2_skill.ToString() + ",";
						_strLog += s3_skill.ToString() + ",";

						NotifyCallFromStub( Common.SendMyLowRankPartyInfo3, RmiName_SendMyLowRankPartyInfo3, _strLog );
					}

					// Processing RMI call statistics.
					if (this.enableStubProfiling)
					{
						Nettention.Proud.BeforeRmiSummary __summary = new Nettention.Proud.BeforeRmiSummary();
						__summary.rmiID = Common.SendMyLowRankPartyInfo3;
						__summary.rmiName = RmiName_SendMyLowRankPartyInfo3;
						__summary.hostID = remote;
						__summary.hostTag = hostTag;
						BeforeRmiInvocation(__summary);
					}

					uint __rmiProfilingStartTime = (uint)System.Environment.TickCount;

					// Invoke the RMI
					bool __ret = SendMyLowRankPartyInfo3(remote,__rmiContext, profile_url,pscore,elo,s1_charid,s1_level,s1_enchant,s1_stratery,s2_charid,s2_level,s2_enchant,s2_stratery,s3_charid,s3_level,s3_enchant,s3_stratery,s1_item1,s1_item2,s1_item3,s1_item4,s2_item1,s2_item2,s2_item3,s2_item4,s3_item1,s3_item2,s3_item3,s3_item4,s1_skill,s2_skill,s3_skill );
					if (!__ret)
					{
						core.ShowNotImplementedRmiWarning(RmiName_SendMyLowRankPartyInfo3);
					}

					// Processing RMI call statistics.
					if (this.enableStubProfiling)
					{
						Nettention.Proud.AfterRmiSummary __summary = new Nettention.Proud.AfterRmiSummary();
						__summary.rmiID = Common.SendMyLowRankPartyInfo3;
						__summary.rmiName = RmiName_SendMyLowRankPartyInfo3;
						__summary.hostID = remote;
						__summary.hostTag = hostTag;
						__summary.elapsedTime = (uint)(System.Environment.TickCount - (int)__rmiProfilingStartTime);
						AfterRmiInvocation(__summary);
					}

					return true;
				}
				// Sixth layout: the fifth layout's 30 fields plus one item_elv int per slot, 33 in
				// all.
				case Common.SendMyPartyInfo6:
				{
					Nettention.Proud.RmiContext __rmiContext = new Nettention.Proud.RmiContext();
					__rmiContext.sentFrom = pa.RemoteHostID;
					__rmiContext.relayed = pa.IsRelayed;
					__rmiContext.hostTag = hostTag;
					string profile_url = default(string);
					Nettention.Proud.Marshaler.Read(__msg,out profile_url);
					int pscore = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out pscore);
					int elo = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out elo);
					int s1_charid = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s1_charid);
					short s1_level = default(short);
					Nettention.Proud.Marshaler.Read(__msg,out s1_level);
					short s1_enchant = default(short);
					Nettention.Proud.Marshaler.Read(__msg,out s1_enchant);
					byte s1_stratery = default(byte);
					Nettention.Proud.Marshaler.Read(__msg,out s1_stratery);
					int s2_charid = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s2_charid);
					short s2_level = default(short);
					Nettention.Proud.Marshaler.Read(__msg,out s2_level);
					short s2_enchant = default(short);
					Nettention.Proud.Marshaler.Read(__msg,out s2_enchant);
					byte s2_stratery = default(byte);
					Nettention.Proud.Marshaler.Read(__msg,out s2_stratery);
					int s3_charid = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s3_charid);
					short s3_level = default(short);
					Nettention.Proud.Marshaler.Read(__msg,out s3_level);
					short s3_enchant = default(short);
					Nettention.Proud.Marshaler.Read(__msg,out s3_enchant);
					byte s3_stratery = default(byte);
					Nettention.Proud.Marshaler.Read(__msg,out s3_stratery);
					int s1_item1 = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s1_item1);
					int s1_item2 = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s1_item2);
					int s1_item3 = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s1_item3);
					int s1_item4 = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s1_item4);
					int s2_item1 = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s2_item1);
					int s2_item2 = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s2_item2);
					int s2_item3 = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s2_item3);
					int s2_item4 = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s2_item4);
					int s3_item1 = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s3_item1);
					int s3_item2 = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s3_item2);
					int s3_item3 = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s3_item3);
					int s3_item4 = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s3_item4);
					int s1_skill = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s1_skill);
					int s2_skill = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s2_skill);
					int s3_skill = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s3_skill);
					// The three item_elv values are the last fields of the payload; the post-read
					// check comes right after the third.
					int s1_item_elv = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s1_item_elv);
					int s2_item_elv = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s2_item_elv);
					int s3_item_elv = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s3_item_elv);
					// The check follows s3_item_elv, the 33rd value.
					core.PostCheckReadMessage(__msg, RmiName_SendMyPartyInfo6);

					if (enableNotifyCallFromStub) {
						// Declare a placeholder variable and fill it before RMI invocation.
						string _strLog = string.Empty;
						_strLog += profile_url.ToString() + ",";
						_strLog += pscore.ToString() + ",";
						_strLog += elo.ToString() + ",";
						_strLog += s1_charid.ToString() + ",";
						_strLog += s1_level.ToString() + ",";
						_strLog += s1_enchant.ToString() + ",";
						_strLog += s1_stratery.ToString() + ",";
						_strLog += s2_charid.ToString() + ",";
						_strLog += s2_level.ToString() + ",";
						_strLog += s2_enchant.ToString() + ",";
						_strLog += s2_stratery.ToString() + ",";
						_strLog += s3_charid.ToString() + ",";
						_strLog += s3_level.ToString() + ",";
						_strLog += s3_enchant.ToString() + ",";
						_strLog += s3_stratery.ToString() + ",";
						_strLog += s1_item1.ToString() + ",";
						_strLog += s1_item2.ToString() + ",";
						_strLog += s1_item3.ToString() + ",";
						_strLog += s1_item4.ToString() + ",";
						_strLog += s2_item1.ToString() + ",";
						_strLog += s2_item2.ToString() + ",";
						_strLog += s2_item3.ToString() + ",";
						_strLog += s2_item4.ToString() + ",";
						_strLog += s3_item1.ToString() + ",";
						_strLog += s3_item2.ToString() + ",";
						_strLog += s3_item3.ToString() + ",";
						_strLog += s3_item4.ToString() + ",";
						_strLog += s1_skill.ToString() + ",";
						_strLog += s2_skill.ToString() + ",";
						_strLog += s3_skill.ToString() + ",";
						_strLog += s1_item_elv.ToString() + ",";
						_strLog += s2_item_elv.ToString() + ",";
						_strLog += s3_item_elv.ToString() + ",";

						NotifyCallFromStub( Common.SendMyPartyInfo6, RmiName_SendMyPartyInfo6, _strLog );
					}

					// Processing RMI call statistics.
					if (this.enableStubProfiling)
					{
						Nettention.Proud.BeforeRmiSummary __summary = new Nettention.Proud.BeforeRmiSummary();
						__summary.rmiID = Common.SendMyPartyInfo6;
						__summary.rmiName = RmiName_SendMyPartyInfo6;
						__summary.hostID = remote;
						__summary.hostTag = hostTag;
						BeforeRmiInvocation(__summary);
					}

					uint __rmiProfilingStartTime = (uint)System.Environment.TickCount;

					// Invoke the RMI
					bool __ret = SendMyPartyInfo6(remote,__rmiContext, profile_url,pscore,elo,s1_charid,s1_level,s1_enchant,s1_stratery,s2_charid,s2_level,s2_enchant,s2_stratery,s3_charid,s3_level,s3_enchant,s3_stratery,s1_item1,s1_item2,s1_item3,s1_item4,s2_item1,s2_item2,s2_item3,s2_item4,s3_item1,s3_item2,s3_item3,s3_item4,s1_skill,s2_skill,s3_skill,s1_item_elv,s2_item_elv,s3_item_elv );
					if (!__ret)
					{
						core.ShowNotImplementedRmiWarning(RmiName_SendMyPartyInfo6);
					}

					// Processing RMI call statistics.
					if (this.enableStubProfiling)
					{
						Nettention.Proud.AfterRmiSummary __summary = new Nettention.Proud.AfterRmiSummary();
						__summary.rmiID = Common.SendMyPartyInfo6;
						__summary.rmiName = RmiName_SendMyPartyInfo6;
						__summary.hostID = remote;
						__summary.hostTag = hostTag;
						__summary.elapsedTime = (uint)(System.Environment.TickCount - (int)__rmiProfilingStartTime);
						AfterRmiInvocation(__summary);
					}

					return true;
				}
				// Low-rank counterpart of SendMyPartyInfo6, with the same 33 fields in the same
				// order.
				case Common.SendMyLowRankPartyInfo4:
				{
					Nettention.Proud.RmiContext __rmiContext = new Nettention.Proud.RmiContext();
					__rmiContext.sentFrom = pa.RemoteHostID;
					__rmiContext.relayed = pa.IsRelayed;
					__rmiContext.hostTag = hostTag;
					string profile_url = default(string);
					Nettention.Proud.Marshaler.Read(__msg,out profile_url);
					int pscore = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out pscore);
					int elo = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out elo);
					int s1_charid = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s1_charid);
					short s1_level = default(short);
					Nettention.Proud.Marshaler.Read(__msg,out s1_level);
					short s1_enchant = default(short);
					Nettention.Proud.Marshaler.Read(__msg,out s1_enchant);
					byte s1_stratery = default(byte);
					Nettention.Proud.Marshaler.Read(__msg,out s1_stratery);
					int s2_charid = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s2_charid);
					short s2_level = default(short);
					Nettention.Proud.Marshaler.Read(__msg,out s2_level);
					short s2_enchant = default(short);
					Nettention.Proud.Marshaler.Read(__msg,out s2_enchant);
					byte s2_stratery = default(byte);
					Nettention.Proud.Marshaler.Read(__msg,out s2_stratery);
					int s3_charid = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s3_charid);
					short s3_level = default(short);
					Nettention.Proud.Marshaler.Read(__msg,out s3_level);
					short s3_enchant = default(short);
					Nettention.Proud.Marshaler.Read(__msg,out s3_enchant);
					byte s3_stratery = default(byte);
					Nettention.Proud.Marshaler.Read(__msg,out s3_stratery);
					int s1_item1 = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s1_item1);
					int s1_item2 = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s1_item2);
					int s1_item3 = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s1_item3);
					int s1_item4 = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s1_item4);
					int s2_item1 = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s2_item1);
					int s2_item2 = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s2_item2);
					int s2_item3 = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s2_item3);
					int s2_item4 = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s2_item4);
					int s3_item1 = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s3_item1);
					int s3_item2 = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s3_item2);
					int s3_item3 = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s3_item3);
					int s3_item4 = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s3_item4);
					int s1_skill = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s1_skill);
					int s2_skill = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s2_skill);
					int s3_skill = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s3_skill);
					int s1_item_elv = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s1_item_elv);
					int s2_item_elv = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s2_item_elv);
					int s3_item_elv = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out s3_item_elv);
					// Everything from this check on mirrors SendMyPartyInfo6 except for the names
					// and IDs.
					core.PostCheckReadMessage(__msg, RmiName_SendMyLowRankPartyInfo4);

					if (enableNotifyCallFromStub) {
						// Declare a placeholder variable and fill it before RMI invocation.
						string _strLog = string.Empty;
						_strLog += profile_url.ToString() + ",";
						_strLog += pscore.ToString() + ",";
						_strLog += elo.ToString() + ",";
						_strLog += s1_charid.ToString() + ",";
						_strLog += s1_level.ToString() + ",";
						_strLog += s1_enchant.ToString() + ",";
						_strLog += s1_stratery.ToString() + ",";
						_strLog += s2_charid.ToString() + ",";
						_strLog += s2_level.ToString() + ",";
						_strLog += s2_enchant.ToString() + ",";
						_strLog += s2_stratery.ToString() + ",";
						_strLog += s3_charid.ToString() + ",";
						_strLog += s3_level.ToString() + ",";
						_strLog += s3_enchant.ToString() + ",";
						_strLog += s3_stratery.ToString() + ",";
						_strLog += s1_item1.ToString() + ",";
						_strLog += s1_item2.ToString() + ",";
						_strLog += s1_item3.ToString() + ",";
						_strLog += s1_item4.ToString() + ",";
						_strLog += s2_item1.ToString() + ",";
						_strLog += s2_item2.ToString() + ",";
						_strLog += s2_item3.ToString() + ",";
						_strLog += s2_item4.ToString() + ",";
						_strLog += s3_item1.ToString() + ",";
						_strLog += s3_item2.ToString() + ",";
						_strLog += s3_item3.ToString() + ",";
						_strLog += s3_item4.ToString() + ",";
						_strLog += s1_skill.ToString() + ",";
						_strLog += s2_skill.ToString() + ",";
						_strLog += s3_skill.ToString() + ",";
						_strLog += s1_item_elv.ToString() + ",";
						_strLog += s2_item_elv.ToString() + ",";
						_strLog += s3_item_elv.ToString() + ",";

						NotifyCallFromStub( Common.SendMyLowRankPartyInfo4, RmiName_SendMyLowRankPartyInfo4, _strLog );
					}

					// Processing RMI call statistics.
					if (this.enableStubProfiling)
					{
						Nettention.Proud.BeforeRmiSummary __summary = new Nettention.Proud.BeforeRmiSummary();
						__summary.rmiID = Common.SendMyLowRankPartyInfo4;
						__summary.rmiName = RmiName_SendMyLowRankPartyInfo4;
						__summary.hostID = remote;
						__summary.hostTag = hostTag;
						BeforeRmiInvocation(__summary);
					}

					uint __rmiProfilingStartTime = (uint)System.Environment.TickCount;

					// Invoke the RMI
					bool __ret = SendMyLowRankPartyInfo4(remote,__rmiContext, profile_url,pscore,elo,s1_charid,s1_level,s1_enchant,s1_stratery,s2_charid,s2_level,s2_enchant,s2_stratery,s3_charid,s3_level,s3_enchant,s3_stratery,s1_item1,s1_item2,s1_item3,s1_item4,s2_item1,s2_item2,s2_item3,s2_item4,s3_item1,s3_item2,s3_item3,s3_item4,s1_skill,s2_skill,s3_skill,s1_item_elv,s2_item_elv,s3_item_elv );
					if (!__ret)
					{
						core.ShowNotImplementedRmiWarning(RmiName_SendMyLowRankPartyInfo4);
					}

					// Processing RMI call statistics.
					if (this.enableStubProfiling)
					{
						Nettention.Proud.AfterRmiSummary __summary = new Nettention.Proud.AfterRmiSummary();
						__summary.rmiID = Common.SendMyLowRankPartyInfo4;
						__summary.rmiName = RmiName_SendMyLowRankPartyInfo4;
						__summary.hostID = remote;
						__summary.hostTag = hostTag;
						__summary.elapsedTime = (uint)(System.Environment.TickCount - (int)__rmiProfilingStartTime);
						AfterRmiInvocation(__summary);
					}

					return true;
				}
				// SPI_V7 reads a single ppv1 through ppmar.Read rather than
				// Nettention.Proud.Marshaler, so its field layout is set in ppmar and any change
				// there affects both SPI cases.
				case Common.SPI_V7:
				{
					Nettention.Proud.RmiContext __rmiContext = new Nettention.Proud.RmiContext();
					__rmiContext.sentFrom = pa.RemoteHostID;
					__rmiContext.relayed = pa.IsRelayed;
					__rmiContext.hostTag = hostTag;
					// info starts as default(ppv1) and is replaced by whatever ppmar.Read
					// produces.
					ppv1 info = default(ppv1);
					ppmar.Read(__msg,out info);
					// Runs after ppmar.Read has consumed info, the only argument of this call.
					core.PostCheckReadMessage(__msg, RmiName_SPI_V7);

					if (enableNotifyCallFromStub) {
						// Declare a placeholder variable and fill it before RMI invocation.
						string _strLog = string.Empty;
						// The log shows the text from info's ToString, so how much of the value
						// appears depends on ppv1 itself.
						_strLog += info.ToString() + ",";
						NotifyCallFromStub( Common.SPI_V7, RmiName_SPI_V7, _strLog );
					}

					// Processing RMI call statistics.
					if (this.enableStubProfiling)
					{
						Nettention.Proud.BeforeRmiSummary __summary = new Nettention.Proud.BeforeRmiSummary();
						__summary.rmiID = Common.SPI_V7;
						__summary.rmiName = RmiName_SPI_V7;
						__summary.hostID = remote;
						__summary.hostTag = hostTag;
						BeforeRmiInvocation(__summary);
					}

					uint __rmiProfilingStartTime = (uint)System.Environment.TickCount;

					// Invoke the RMI
					bool __ret = SPI_V7(remote,__rmiContext, info );
					if (!__ret)
					{
						core.ShowNotImplementedRmiWarning(RmiName_SPI_V7);
					}

					// Processing RMI call statistics.
					if (this.enableStubProfiling)
					{
						Nettention.Proud.AfterRmiSummary __summary = new Nettention.Proud.AfterRmiSummary();
						__summary.rmiID = Common.SPI_V7;
						__summary.rmiName = RmiName_SPI_V7;
						__summary.hostID = remote;
						__summary.hostTag = hostTag;
						__summary.elapsedTime = (uint)(System.Environment.TickCount - (int)__rmiProfilingStartTime);
						AfterRmiInvocation(__summary);
					}

					return true;
				}
				// SPI_L_V7 shares SPI_V7's single-ppv1 layout and reader; only the ID, name and
				// handler differ.
				case Common.SPI_L_V7:
				{
					Nettention.Proud.RmiContext __rmiContext = new Nettention.Proud.RmiContext();
					__rmiContext.sentFrom = pa.RemoteHostID;
					__rmiContext.relayed = pa.IsRelayed;
					__rmiContext.hostTag = hostTag;
					ppv1 info = default(ppv1);
					ppmar.Read(__msg,out info);
					// Same post-read check as SPI_V7, under this call's name.
					core.PostCheckReadMessage(__msg, RmiName_SPI_L_V7);

					if (enableNotifyCallFromStub) {
						// Declare a placeholder variable and fill it before RMI invocation.
						string _strLog = string.Empty;
						_strLog += info.ToString() + ",";
						NotifyCallFromStub( Common.SPI_L_V7, RmiName_SPI_L_V7, _strLog );
					}

					// Processing RMI call statistics.
					if (this.enableStubProfiling)
					{
						Nettention.Proud.BeforeRmiSummary __summary = new Nettention.Proud.BeforeRmiSummary();
						__summary.rmiID = Common.SPI_L_V7;
						__summary.rmiName = RmiName_SPI_L_V7;
						__summary.hostID = remote;
						__summary.hostTag = hostTag;
						BeforeRmiInvocation(__summary);
					}

					uint __rmiProfilingStartTime = (uint)System.Environment.TickCount;

					// Invoke the RMI
					bool __ret = SPI_L_V7(remote,__rmiContext, info );
					if (!__ret)
					{
						core.ShowNotImplementedRmiWarning(RmiName_SPI_L_V7);
					}

					// Processing RMI call statistics.
					if (this.enableStubProfiling)
					{
						Nettention.Proud.AfterRmiSummary __summary = new Nettention.Proud.AfterRmiSummary();
						__summary.rmiID = Common.SPI_L_V7;
						__summary.rmiName = RmiName_SPI_L_V7;
						__summary.hostID = remote;
						__summary.hostTag = hostTag;
						__summary.elapsedTime = (uint)(System.Environment.TickCount - (int)__rmiProfilingStartTime);
						AfterRmiInvocation(__summary);
					}

					return true;
				}
				// KBLogin reads the same five-field sequence as LoginByHash, with openid where
				// that call has usn.
				case Common.KBLogin:
				{
					Nettention.Proud.RmiContext __rmiContext = new Nettention.Proud.RmiContext();
					__rmiContext.sentFrom = pa.RemoteHostID;
					__rmiContext.relayed = pa.IsRelayed;
					__rmiContext.hostTag = hostTag;
					string hash = default(string);
					Nettention.Proud.Marshaler.Read(__msg,out hash);
					int gid = default(int);
					Nettention.Proud.Marshaler.Read(__msg,out gid);
					string openid = default(string);
					// openid is the third value, read as a string between gid and nick.
					Nettention.Proud.Marshaler.Read(__msg,out openid);
					string nick = default(string);
					Nettention.Proud.Marshaler.Read(__msg,out nick);
					string time_stamp = default(string);
					Nettention.Proud.Marshaler.Read(__msg,out time_stamp);
					// The check follows time_stamp, the fifth and last value.
					core.PostCheckReadMessage(__msg, RmiName_KBLogin);

					if (enableNotifyCallFromStub) {
						// Declare a placeholder variable and fill it before RMI invocation.
						string _strLog = string.Empty;
						// As in LoginByHash, the hash never reaches the log, but openid is logged
						// in full. Example: gid 2, openid "o", nick "k" and time_stamp "t" give
						// "(hidden),2,o,k,t,".
						_strLog += "(hidden),";
						_strLog += gid.ToString() + ",";
						_strLog += openid.ToString() + ",";
						_strLog += nick.ToString() + ",";
						_strLog += time_stamp.ToString() + ",";
						NotifyCallFromStub( Common.KBLogin, RmiName_KBLogin, _strLog );
					}

					// Processing RMI call statistics.
					if (this.enableStubProfiling)
					{
						Nettention.Proud.BeforeRmiSummary __summary = new Nettention.Proud.BeforeRmiSummary();
						__summary.rmiID = Common.KBLogin;
						__summary.rmiName = RmiName_KBLogin;
						__summary.hostID = remote;
						__summary.hostTag = hostTag;
						BeforeRmiInvocation(__summary);
					}

					uint __rmiProfilingStartTime = (uint)System.Environment.TickCount;

					// Invoke the RMI
					bool __ret = KBLogin(remote,__rmiContext, hash,gid,openid,nick,time_stamp );
					if (!__ret)
					{
						core.ShowNotImplementedRmiWarning(RmiName_KBLogin);
					}

					// Processing RMI call statistics.
					if (this.enableStubProfiling)
					{
						Nettention.Proud.AfterRmiSummary __summary = new Nettention.Proud.AfterRmiSummary();
						__summary.rmiID = Common.KBLogin;
						__summary.rmiName = RmiName_KBLogin;
						__summary.hostID = remote;
						__summary.hostTag = hostTag;
						__summary.elapsedTime = (uint)(System.Environment.TickCount - (int)__rmiProfilingStartTime);
						AfterRmiInvocation(__summary);
					}

					return true;
				}
			}

			// Restore the read position to be able to retry.
			__msg.ReadOffset = __messageReadOffset;
			// Reached only for an RmiID with no case in the switch; after the rewind above, false
			// lets the caller pass the message to a stub that handles this ID.
			return false;
		}
		// Returns the RMI ID list.
		public override Nettention.Proud.RmiID[] GetRmiIDList { get { return Common.RmiIDList; } }
		#endregion

		// User-defined interface methods
		#region User defined interface procedures
				// User-defined delegates.

		public delegate bool CloseMeDelegate(Nettention.Proud.HostID remote,Nettention.Proud.RmiContext rmiContext);
		/// <summary>
		/// Each delegate type fixes one handler's parameter list, in the same order as that call's
		/// reads and as the arguments passed in its case. Adding a field therefore means changing
		/// the delegate, its default field and the case together.
		/// </summary>
		public delegate bool JoinChannelDelegate(Nettention.Proud.HostID remote,Nettention.Proud.RmiContext rmiContext,int channel_idx);
		public delegate bool JoinGuildChannelDelegate(Nettention.Proud.HostID remote,Nettention.Proud.RmiContext rmiContext);
		/// <summary>
		/// KBLoginDelegate and LoginByHashDelegate differ only in naming the third string openid or
		/// usn.
		/// </summary>
		public delegate bool KBLoginDelegate(Nettention.Proud.HostID remote,Nettention.Proud.RmiContext rmiContext,string hash,int gid,string openid,string nick,string time_stamp);
		public delegate bool LoginByHashDelegate(Nettention.Proud.HostID remote,Nettention.Proud.RmiContext rmiContext,string hash,int gid,string usn,string nick,string time_stamp);
		/// <summary>
		/// LoginDelegate takes only sid after the sender and context.
		/// </summary>
		public delegate bool LoginDelegate(Nettention.Proud.HostID remote,Nettention.Proud.RmiContext rmiContext,string sid);
		/// <summary>
		/// Both SPI delegates take one ppv1 and nothing else.
		/// </summary>
		public delegate bool SPI_L_V7Delegate(Nettention.Proud.HostID remote,Nettention.Proud.RmiContext rmiContext,ppv1 info);
		public delegate bool SPI_V7Delegate(Nettention.Proud.HostID remote,Nettention.Proud.RmiContext rmiContext,ppv1 info);
		/// <summary>
		/// SendChatDelegate and SendGuildChatDelegate have identical signatures, so one method
		/// could serve both fields.
		/// </summary>
		public delegate bool SendChatDelegate(Nettention.Proud.HostID remote,Nettention.Proud.RmiContext rmiContext,string msg_type,string chat_msg);
		public delegate bool SendGuildChatDelegate(Nettention.Proud.HostID remote,Nettention.Proud.RmiContext rmiContext,string msg_type,string chat_msg);
		/// <summary>
		/// Each low-rank delegate has the same signature as a party-info delegate: the second as
		/// the fourth party-info, the third as the fifth, the fourth as the sixth.
		/// </summary>
		public delegate bool SendMyLowRankPartyInfo2Delegate(Nettention.Proud.HostID remote,Nettention.Proud.RmiContext rmiContext,string profile_url,int pscore,int elo,int s1_charid,short s1_level,short s1_enchant,byte s1_stratery,int s2_charid,short s2_level,short s2_enchant,byte s2_stratery,int s3_charid,short s3_level,short s3_enchant,byte s3_stratery,int s1_item1,int s1_item2,int s1_item3,int s1_item4,int s2_item1,int s2_item2,int s2_item3,int s2_item4,int s3_item1,int s3_item2,int s3_item3,int s3_item4);
		public delegate bool SendMyLowRankPartyInfo3Delegate(Nettention.Proud.HostID remote,Nettention.Proud.RmiContext rmiContext,string profile_url,int pscore,int elo,int s1_charid,short s1_level,short s1_enchant,byte s1_stratery,int s2_charid,short s2_level,short s2_enchant,byte s2_stratery,int s3_charid,short s3_level,short s3_enchant,byte s3_stratery,int s1_item1,int s1_item2,int s1_item3,int s1_item4,int s2_item1,int s2_item2,int s2_item3,int s2_item4,int s3_item1,int s3_item2,int s3_item3,int s3_item4,int s1_skill,int s2_skill,int s3_skill);
		public delegate bool SendMyLowRankPartyInfo4Delegate(Nettention.Proud.HostID remote,Nettention.Proud.RmiContext rmiContext,string profile_url,int pscore,int elo,int s1_charid,short s1_level,short s1_enchant,byte s1_stratery,int s2_charid,short s2_level,short s2_enchant,byte s2_stratery,int s3_charid,short s3_level,short s3_enchant,byte s3_stratery,int s1_item1,int s1_item2,int s1_item3,int s1_item4,int s2_item1,int s2_item2,int s2_item3,int s2_item4,int s3_item1,int s3_item2,int s3_item3,int s3_item4,int s1_skill,int s2_skill,int s3_skill,int s1_item_elv,int s2_item_elv,int s3_item_elv);
		/// <summary>
		/// SendMyLowRankPartyInfoDelegate matches SendMyPartyInfo3Delegate, pscore included.
		/// </summary>
		public delegate bool SendMyLowRankPartyInfoDelegate(Nettention.Proud.HostID remote,Nettention.Proud.RmiContext rmiContext,string profile_url,int pscore,int elo,int s1_charid,short s1_level,short s1_enchant,byte s1_stratery,int s2_charid,short s2_level,short s2_enchant,byte s2_stratery,int s3_charid,short s3_level,short s3_enchant,byte s3_stratery,int s1_item1,int s1_item2,int s2_item1,int s2_item2,int s3_item1,int s3_item2);
		/// <summary>
		/// SendMyPartyInfo2Delegate is the only item-carrying layout without pscore.
		/// </summary>
		public delegate bool SendMyPartyInfo2Delegate(Nettention.Proud.HostID remote,Nettention.Proud.RmiContext rmiContext,string profile_url,int elo,int s1_charid,short s1_level,short s1_enchant,byte s1_stratery,int s2_charid,short s2_level,short s2_enchant,byte s2_stratery,int s3_charid,short s3_level,short s3_enchant,byte s3_stratery,int s1_item1,int s1_item2,int s2_item1,int s2_item2,int s3_item1,int s3_item2);
		public delegate bool SendMyPartyInfo3Delegate(Nettention.Proud.HostID remote,Nettention.Proud.RmiContext rmiContext,string profile_url,int pscore,int elo,int s1_charid,short s1_level,short s1_enchant,byte s1_stratery,int s2_charid,short s2_level,short s2_enchant,byte s2_stratery,int s3_charid,short s3_level,short s3_enchant,byte s3_stratery,int s1_item1,int s1_item2,int s2_item1,int s2_item2,int s3_item1,int s3_item2);
		public delegate bool SendMyPartyInfo4Delegate(Nettention.Proud.HostID remote,Nettention.Proud.RmiContext rmiContext,string profile_url,int pscore,int elo,int s1_charid,short s1_level,short s1_enchant,byte s1_stratery,int s2_charid,short s2_level,short s2_enchant,byte s2_stratery,int s3_charid,short s3_level,short s3_enchant,byte s3_stratery,int s1_item1,int s1_item2,int s1_item3,int s1_item4,int s2_item1,int s2_item2,int s2_item3,int s2_item4,int s3_item1,int s3_item2,int s3_item3,int s3_item4);
		public delegate bool SendMyPartyInfo5Delegate(Nettention.Proud.HostID remote,Nettention.Proud.RmiContext rmiContext,string profile_url,int pscore,int elo,int s1_charid,short s1_level,short s1_enchant,byte s1_stratery,int s2_charid,short s2_level,short s2_enchant,byte s2_stratery,int s3_charid,short s3_level,short s3_enchant,byte s3_stratery,int s1_item1,int s1_item2,int s1_item3,int s1_item4,int s2_item1,int s2_item2,int s2_item3,int s2_item4,int s3_item1,int s3_item2,int s3_item3,int s3_item4,int s1_skill,int s2_skill,int s3_skill);
		public delegate bool SendMyPartyInfo6Delegate(Nettention.Proud.HostID remote,Nettention.Proud.RmiContext rmiContext,string profile_url,int pscore,int elo,int s1_charid,short s1_level,short s1_enchant,byte s1_stratery,int s2_charid,short s2_level,short s2_enchant,byte s2_stratery,int s3_charid,short s3_level,short s3_enchant,byte s3_stratery,int s1_item1,int s1_item2,int s1_item3,int s1_item4,int s2_item1,int s2_item2,int s2_item3,int s2_item4,int s3_item1,int s3_item2,int s3_item3,int s3_item4,int s1_skill,int s2_skill,int s3_skill,int s1_item_elv,int s2_item_elv,int s3_item_elv);
		/// <summary>
		/// SendMyPartyInfoDelegate is the shortest party layout, with no pscore, items, skills or
		/// item_elv.
		/// </summary>
		public delegate bool SendMyPartyInfoDelegate(Nettention.Proud.HostID remote,Nettention.Proud.RmiContext rmiContext,string profile_url,int elo,int s1_charid,short s1_level,short s1_enchant,byte s1_stratery,int s2_charid,short s2_level,short s2_enchant,byte s2_stratery,int s3_charid,short s3_level,short s3_enchant,byte s3_stratery);
		#endregion
	};
}
