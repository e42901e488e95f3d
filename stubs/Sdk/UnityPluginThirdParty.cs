// Stand-in for the Java class com.galnevia.unityplugins.UnityPluginThirdParty (the Adjust attribution SDK): events go to the log.
using UnityEngine;

namespace com.galnevia.unityplugins
{
    public static class UnityPluginThirdParty
    {
        public static void adjustTrackEvent(int eventId)
        {
            Debug.Log("[Adjust] event " + eventId);
        }

        public static void adjustTrackRevenue(double amountInCents)
        {
            Debug.Log("[Adjust] revenue " + amountInCents);
        }
    }
}
