public enum SHOP_TAB {
	GACHA = 1,
	EXP,
	COIN,
	STAMINA,
	CASH,
	HONOR,
}

public enum SHOP_SLOT_TYPE {
	NONE = 0,
	CHAR_CARD = 1,
}
