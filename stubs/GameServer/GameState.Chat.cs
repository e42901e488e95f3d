// The game's server stand-in: what an account holds for the chat server (the login hash getchatloginhash gives).
namespace GameServer
{
    public sealed partial class Account
    {
        public string ChatLoginKey;
        public string ChatLoginTimestamp;
        public long ChatLoginExpiresAt;   // unix time after which the chat server refuses the key
    }
}
