// Stand-in for the Crittercism crash-report SDK's Android binding (CrittercismAndroid): reports go to the log.
using System;
using UnityEngine;

public static class CrittercismAndroid
{
    static string appId;
    static string username;

    public static void Init(string id)
    {
        appId = id;
        Debug.Log("[Crittercism] init " + id);
    }

    public static void SetUsername(string name)
    {
        username = name;
        Debug.Log("[Crittercism] username " + name);
    }

    public static void LogHandledException(Exception e)
    {
        Debug.LogError(string.Format("[Crittercism] handled exception (app {0}, user {1}): {2}", appId, username, e));
    }
}
