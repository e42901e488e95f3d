/*
 * Singleton component whose behavior comes entirely from SingletonMono_DestoryType.
 */
using UnityEngine;

public class EffectRootObject : SingletonMono_DestoryType< EffectRootObject >
{
}
