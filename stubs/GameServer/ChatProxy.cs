// The chat server's side of the game's ProudNet protocol (chat server stand-in): the PVPServerS2C proxy that sends what the game's PVPServerS2C.Stub reads.
using Nettention.Proud;

namespace PVPServerS2C
{
    // RmiID, then the arguments in the order and types PVPServerS2C.Stub reads them.
    public class Proxy : RmiProxy
    {
        public bool LoginResult(HostID remote, RmiContext rmiContext, int result, int recommendChannelIndex, string message)
        {
            var msg = new Message();
            msg.Write(Common.LoginResult);
            Marshaler.Write(msg, result);
            Marshaler.Write(msg, recommendChannelIndex);
            Marshaler.Write(msg, message);
            return RmiSend(new[] { remote }, rmiContext, msg, "LoginResult", Common.LoginResult);
        }

        public bool JoinChannelResult(HostID remote, RmiContext rmiContext, int result, int channelIdx)
        {
            var msg = new Message();
            msg.Write(Common.JoinChannelResult);
            Marshaler.Write(msg, result);
            Marshaler.Write(msg, channelIdx);
            return RmiSend(new[] { remote }, rmiContext, msg, "JoinChannelResult", Common.JoinChannelResult);
        }

        public bool Chat(HostID[] remotes, RmiContext rmiContext, string chatMsg)
        {
            var msg = new Message();
            msg.Write(Common.Chat);
            Marshaler.Write(msg, chatMsg);
            return RmiSend(remotes, rmiContext, msg, "Chat", Common.Chat);
        }

        public override RmiID[] GetRmiIDList => Common.RmiIDList;
    }
}
