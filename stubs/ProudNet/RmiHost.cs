// Stand-in for ProudNet's RMI host core (ProudNet stand-in): the part NetClient and NetServer share: attached stubs and proxies, dispatch, error callbacks.
using System;
using System.Collections.Generic;

namespace Nettention.Proud
{
    public abstract class RmiHost
    {
        public delegate void ErrorDelegate(ErrorInfo info);
        public delegate void ExceptionDelegate(HostID remote, Exception e);
        public delegate void NoRmiProcessedDelegate(RmiID rmiID);

        public ErrorDelegate ErrorHandler;
        public ErrorDelegate WarningHandler;
        public ExceptionDelegate ExceptionHandler;
        public NoRmiProcessedDelegate NoRmiProcessedHandler;

        private readonly List<RmiStub> stubs = new List<RmiStub>();

        public void AttachStub(RmiStub stub)
        {
            if (stub.core != null) throw new InvalidOperationException("the stub is already attached");
            stub.core = this;
            lock (stubs) stubs.Add(stub);
        }

        public void AttachProxy(RmiProxy proxy)
        {
            if (proxy.core != null) throw new InvalidOperationException("the proxy is already attached");
            proxy.core = this;
        }

        // Called by the generated stubs after reading an RMI's arguments: the message must have been read exactly.
        public void PostCheckReadMessage(Message msg, string rmiName)
        {
            if (msg.ReadFailed)
                RaiseError(new ErrorInfo(ErrorType.InvalidPacketFormat, HostID.HostID_None, "RMI " + rmiName + ": the message is shorter than its arguments"));
            else if (msg.ReadOffset != msg.Length)
                RaiseError(new ErrorInfo(ErrorType.InvalidPacketFormat, HostID.HostID_None, "RMI " + rmiName + ": " + (msg.Length - msg.ReadOffset) + " bytes left unread"));
        }

        // Called by the generated stubs when the user's function for an RMI returned false.
        public void ShowNotImplementedRmiWarning(string rmiName)
        {
            RaiseWarning(new ErrorInfo(ErrorType.Unexpected, HostID.HostID_None, "RMI " + rmiName + " is not implemented: its stub function returned false"));
        }

        internal void RaiseError(ErrorInfo info) { ErrorHandler?.Invoke(info); }
        internal void RaiseWarning(ErrorInfo info) { WarningHandler?.Invoke(info); }

        internal abstract bool Send(HostID[] remotes, Message msg);

        // Runs a user callback; an exception from it goes to ExceptionHandler when one is set.
        internal void RunUserCode(HostID remote, Action action)
        {
            try { action(); }
            catch (Exception e) when (ExceptionHandler != null) { ExceptionHandler(remote, e); }
        }

        // Hands one received RMI to the attached stubs, in attach order, until one takes it.
        internal void Dispatch(HostID sender, byte[] body)
        {
            var msg = new Message(body, 0, body.Length);
            var received = new ReceivedMessage(sender, msg);
            RmiStub[] list;
            lock (stubs) list = stubs.ToArray();
            foreach (RmiStub stub in list)
            {
                msg.ReadOffset = 0;
                if (stub.ProcessReceivedMessage(received, null)) return;
            }
            msg.ReadOffset = 0;
            msg.Read(out RmiID rmiID);
            NoRmiProcessedHandler?.Invoke(rmiID);
        }
    }
}
