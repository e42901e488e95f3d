/*
 * Declares fifteen remote-call message IDs of the library's RmiID type as constants, and gathers
 * them into one static array for code that needs every ID at once.
 */
using Nettention.Proud;

namespace PVPServerS2C
{
	public class Common
	{
		//-------------------------
		public const RmiID LoginResult = (RmiID)4001;
		public const RmiID JoinChannelResult = (RmiID)4002;
		public const RmiID Chat = (RmiID)4003;
		public const RmiID SearchPVPOpponentResult = (RmiID)4004;
		public const RmiID SearchPVPOpponentResult2 = (RmiID)4005;
		public const RmiID SearchLowRankPVPOpponentResult = (RmiID)4006;
		public const RmiID SearchPVPOpponentResult3 = (RmiID)4007;
		public const RmiID SearchLowRankPVPOpponentResult2 = (RmiID)4008;
		public const RmiID JoinGuildChannelResult = (RmiID)4009;
		public const RmiID SearchPVPOpponentResult4 = (RmiID)4010;
		public const RmiID SearchLowRankPVPOpponentResult3 = (RmiID)4011;
		public const RmiID SearchPVPOpponentResult5 = (RmiID)4012;
		public const RmiID SearchLowRankPVPOpponentResult4 = (RmiID)4013;
		public const RmiID SPI_V7_RET = (RmiID)4014;
		/// <summary>
		/// This is the last and highest ID; RmiIDList below holds all fifteen constants in the same
		/// ascending order, so a new constant is absent from that array until it is listed there
		/// too.
		/// </summary>
		public const RmiID SPI_L_V7_RET = (RmiID)4015;

		//-------------------------
		public static RmiID[] RmiIDList =
		{
		LoginResult , JoinChannelResult , Chat , SearchPVPOpponentResult , SearchPVPOpponentResult2 , SearchLowRankPVPOpponentResult , SearchPVPOpponentResult3 , SearchLowRankPVPOpponentResult2 , JoinGuildChannelResult , SearchPVPOpponentResult4 , SearchLowRankPVPOpponentResult3 , SearchPVPOpponentResult5 , SearchLowRankPVPOpponentResult4 , SPI_V7_RET , SPI_L_V7_RET };
	}
}
