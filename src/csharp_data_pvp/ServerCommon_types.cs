/*
 * Declares remote call identifiers for messages sent from client to server, numbered consecutively
 * from 3001 to 3020, plus an array that lists them all.
 */
namespace PVPServerC2S
{

	/// <summary>
	/// c2s : client to server 의 약자입니다. 서버로 요청 시 쓰는 RMI를 정의합니다.
	/// </summary>
	public class Common
	{
		/// <summary>
		/// These values are const, so callers compile the numbers in; each number must match the
		/// one the receiving side expects for that call.
		/// </summary>
		public const Nettention.Proud.RmiID Login = (Nettention.Proud.RmiID)3001;
		public const Nettention.Proud.RmiID SendChat = (Nettention.Proud.RmiID)3002;
		public const Nettention.Proud.RmiID JoinChannel = (Nettention.Proud.RmiID)3003;
		public const Nettention.Proud.RmiID CloseMe = (Nettention.Proud.RmiID)3004;
		public const Nettention.Proud.RmiID SendMyPartyInfo = (Nettention.Proud.RmiID)3005;
		public const Nettention.Proud.RmiID SendMyPartyInfo2 = (Nettention.Proud.RmiID)3006;
		public const Nettention.Proud.RmiID SendMyPartyInfo3 = (Nettention.Proud.RmiID)3007;
		public const Nettention.Proud.RmiID SendMyLowRankPartyInfo = (Nettention.Proud.RmiID)3008;
		public const Nettention.Proud.RmiID SendMyPartyInfo4 = (Nettention.Proud.RmiID)3009;
		public const Nettention.Proud.RmiID SendMyLowRankPartyInfo2 = (Nettention.Proud.RmiID)3010;
		public const Nettention.Proud.RmiID JoinGuildChannel = (Nettention.Proud.RmiID)3011;
		public const Nettention.Proud.RmiID SendGuildChat = (Nettention.Proud.RmiID)3012;
		public const Nettention.Proud.RmiID LoginByHash = (Nettention.Proud.RmiID)3013;
		public const Nettention.Proud.RmiID SendMyPartyInfo5 = (Nettention.Proud.RmiID)3014;
		public const Nettention.Proud.RmiID SendMyLowRankPartyInfo3 = (Nettention.Proud.RmiID)3015;
		public const Nettention.Proud.RmiID SendMyPartyInfo6 = (Nettention.Proud.RmiID)3016;
		public const Nettention.Proud.RmiID SendMyLowRankPartyInfo4 = (Nettention.Proud.RmiID)3017;
		public const Nettention.Proud.RmiID SPI_V7 = (Nettention.Proud.RmiID)3018;
		public const Nettention.Proud.RmiID SPI_L_V7 = (Nettention.Proud.RmiID)3019;
		public const Nettention.Proud.RmiID KBLogin = (Nettention.Proud.RmiID)3020;
		
		/// <summary>
		/// Holds all twenty ids in ascending order, matching the declarations above; a constant
		/// that is not listed here is absent from this array.
		/// </summary>
		public static Nettention.Proud.RmiID[] RmiIDList = 
		{
			Login,
			SendChat,
			JoinChannel,
			CloseMe,
			SendMyPartyInfo,
			SendMyPartyInfo2,
			SendMyPartyInfo3,
			SendMyLowRankPartyInfo,
			SendMyPartyInfo4,
			SendMyLowRankPartyInfo2,
			JoinGuildChannel,
			SendGuildChat,
			LoginByHash,
			SendMyPartyInfo5,
			SendMyLowRankPartyInfo3,
			SendMyPartyInfo6,
			SendMyLowRankPartyInfo4,
			SPI_V7,
			SPI_L_V7,
			KBLogin,
		};
	}
}
