/*
 * Every method here has an empty body, so calls do nothing.
 */
using UnityEngine;

public class ConsoleLog {
 
    public static void Init()
    {
    }

    public static void Terminate()
    {
    }
	
	public static void Log(string log, ushort color = 15)
	{

	}


}
