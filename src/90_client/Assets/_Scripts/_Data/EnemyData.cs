/*
 * Holds an opponent's profile strings and party buffs, three slot csn values in NmssSv wrappers,
 * and the opponent's character list.
 */
using System.Collections.Generic;
using NMSSSV;

public class EnemyData
{
	private NMSSSV.NmssSvInt csn_ = new NMSSSV.NmssSvInt(0);
	private NMSSSV.NmssSvInt slot2csn_ = new NMSSSV.NmssSvInt(0);
	private NMSSSV.NmssSvInt slot3csn_ = new NMSSSV.NmssSvInt(0);

	public string openid;
	public string name;
	public string profile_image_url;
	public string nick;
	public PARTY_BUFF partyBuff1;
	public PARTY_BUFF partyBuff2;

	public int csn
	{
		get
		{
			return csn_.Get();
		}
		set
		{
			csn_.Set(value);
		}
	}


	public int slot2csn
	{
		get
		{
			return slot2csn_.Get();
		}
		set
		{
			slot2csn_.Set(value);
		}
	}

	public int slot3csn
	{
		get
		{
			return slot3csn_.Get();
		}
		set
		{
			slot3csn_.Set(value);
		}
	}

	public List<CharacterData> character_list = new List<CharacterData>();
	public int character
	{
		get
		{
			// Scans the list for the entry whose csn matches this csn and returns its character
			// id. It returns 0 when the list is empty or nothing matches.
			for (int i = 0; i < character_list.Count; i++)
			{
				if (character_list[i].csn == csn)
				{
					return character_list[i].character;
				}
			}
			return 0;
		}
	}
}
