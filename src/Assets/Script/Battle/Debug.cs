/*
 * Global-namespace class that shadows UnityEngine.Debug for code that resolves to it. isDebugBuild
 * forwards to Unity, while the log, draw, assert and break methods have empty bodies, so calls to
 * them have no effect.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using UnityEngine;

public static class Debug{
 
    public static bool isDebugBuild{	get{ return UnityEngine.Debug.isDebugBuild; } }
    
    public static void Log( object message ) {}
    public static void Log( object message, UnityEngine.Object context ) {}
    public static void LogError( object message ) {}
    public static void LogError( object message, UnityEngine.Object context ) {}
	public static void LogWarning( object message ) {}
	public static void LogWarning( object message, UnityEngine.Object context ) {}
	
    public static void DrawLine(Vector3 start, Vector3 end, [Optional] Color color, float duration = 0f, bool depthTest = true) {}
	public static void DrawRay(Vector3 start, Vector3 dir, [Optional] Color color, float duration = 0f, bool depthTest = true) {}
	
	public static void Assert( bool condition){}

	public static void Break(){}
}
