// Stand-in for the Java class com.galnevia.unityplugins.UnityPluginFenretoSecurity (the app-integrity SDK).
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace com.galnevia.unityplugins
{
    public static class UnityPluginFenretoSecurity
    {
        static string securityKey;

        public static void initSecurity(string key, string ssvUrl, string ssdUrl)
        {
            securityKey = key;
            Debug.Log("[Security] init for " + securityKey + " (" + ssvUrl + ", " + ssdUrl + ")");
        }

        // The app is run from its own build here: nothing to find.
        public static void detectAppFalsification(bool checkSignature, bool checkRooting)
        {
            Debug.Log("[Security] falsification check (signature " + checkSignature + ", rooting " + checkRooting + "): none found");
        }

        // The certificate answer to the server's token: lowercase hex SHA-256 of the token's UTF-8 bytes.
        public static string getCertValue(string serverToken)
        {
            byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(serverToken ?? string.Empty));
            return Convert.ToHexString(hash).ToLowerInvariant();
        }
    }
}
