// The game's server stand-in: per-user state of the PVP games' results: the newbie league's rating and the last result.
namespace GameServer
{
    public sealed partial class Account
    {
        // The newbie league's rating (pvpnewbieend; the league's is PvpRating) and the last PVP game's result (1 win, 2 loss, 0 draw).
        public int PvpNewbieRating = 1000;
        public int LastPvpWin = -1;
    }
}
