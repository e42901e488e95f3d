// Stand-in for ProudNet's Nettention.Proud.RmiStub and RmiProxy (ProudNet stand-in): the bases of the generated RMI stubs and proxies.
using System;

namespace Nettention.Proud
{
    // Receives RMIs: the generated subclass reads the RmiID and arguments and calls its delegates.
    public abstract class RmiStub
    {
        public delegate void BeforeRmiInvocationDelegate(BeforeRmiSummary summary);
        public delegate void AfterRmiInvocationDelegate(AfterRmiSummary summary);

        public bool enableNotifyCallFromStub;
        public bool enableStubProfiling;

        // The NetClient or NetServer this stub is attached to.
        public RmiHost core { get; internal set; }

        public abstract bool ProcessReceivedMessage(ReceivedMessage pa, object hostTag);

        public abstract RmiID[] GetRmiIDList { get; }

        public virtual void NotifyCallFromStub(RmiID rmiID, string methodName, string parameters)
        {
            Console.WriteLine("[ProudNet] stub call " + methodName + "(" + parameters + ") #" + (int)rmiID);
        }

        public void ShowUnknownHostIDWarning(HostID remoteHostID)
        {
            core?.RaiseWarning(new ErrorInfo(ErrorType.Unexpected, remoteHostID, "RMI received from an unknown host " + (int)remoteHostID));
        }
    }

    // Sends RMIs: the generated subclass writes the RmiID and arguments into a Message and calls RmiSend.
    public abstract class RmiProxy
    {
        // The NetClient or NetServer this proxy is attached to.
        public RmiHost core { get; internal set; }

        public abstract RmiID[] GetRmiIDList { get; }

        // Sends msg (RmiID first, then the arguments) to each of remotes; false if it could not go to all of them.
        protected bool RmiSend(HostID[] remotes, RmiContext rmiContext, Message msg, string rmiName, RmiID rmiID)
        {
            if (core == null) throw new InvalidOperationException("RMI " + rmiName + ": the proxy is not attached to a NetClient or NetServer");
            bool ok = core.Send(remotes, msg);
            if (!ok) core.RaiseWarning(new ErrorInfo(ErrorType.Unexpected, HostID.HostID_None, "RMI " + rmiName + " (#" + (int)rmiID + ") could not be sent to every remote"));
            return ok;
        }
    }
}
