/*
 * Plain record holding a type and three dungeon fields.
 */
using UnityEngine;

public class DilayDungeonStageData
{
	public int type;
	public int dungeon1;
	public int dungeon2;
	public int dungeon3;
}
