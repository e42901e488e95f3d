/// <summary>
/// Item price kinds 1 to 6, with FREE set apart at 100.
/// </summary>
public enum ITEM_PRICE_TYPE
{
    COIN            = 1,
    CASH            = 2,
    FRIENDPOINT     = 3,
    GOOGLEPLAY      = 4, 
    APPSTORE        = 5,
    HONOR           = 6,
    FREE            = 100
}
