/*
 * Represents one owned item. Its serial, item id and enchant level sit in NmssSv wrappers, and
 * equip and set data are fetched from EquipDataManager on first read and then cached. Changing
 * item_id later does not refresh either cache.
 */
using NMSSSV;

public class InventoryData
{
	public bool canEquipment;
	public bool equipped;
	public bool isNew;
	EquipData data_;
	private NMSSSV.NmssSvLong isn_ = new NMSSSV.NmssSvLong(0);
	private NMSSSV.NmssSvInt item_id_ = new NMSSSV.NmssSvInt(0);
	private NMSSSV.NmssSvInt _enchant_lv = new NMSSSV.NmssSvInt(0);
	SetAbilData setData_ = null;
	int setId_ = -1;

	public long isn
	{
		get
		{
			return isn_.Get();
		}
		set
		{
			isn_.Set(value);
		}
	}

	public int item_id
	{
		get
		{
			return item_id_.Get();
		}
		set
		{
			item_id_.Set(value);
		}
	}

	public int enchant_lv
	{
		get
		{
			return _enchant_lv.Get();
		}
		set
		{
			_enchant_lv.Set(value);
		}
	}

	public EquipData data
	{
		get
		{
			if(data_ == null)
				data_ = EquipDataManager.GetEquipData(this.item_id);

			return data_;
		}
	}

	public SetAbilData setData
	{
		get
		{
			// -1 means the set id has not been looked up yet. A set id of 0 leaves setData null,
			// and since the field is no longer -1, the lookup is never retried.
			if(setId_ == -1)
			{
				setId_ = EquipDataManager.GetSetId(this.item_id);
				if(setId_ != 0)
				{
					setData_ = EquipDataManager.GetSetData(setId_);
				}
			}
			
			return setData_;
		}
	}
}
