public enum ePackageType
{
    PT_NEWBIEPACK1 = 201,
    PT_NEWBIEPACK2 = 205,
    PT_EVENT_RAMADAN1 = 206,
    PT_EVENT_RAMADAN2 = 207,
    PT_LEGENDARY_PACKAGE = 208,
    PT_WELCOME = 209,
    PT_STAR = 210,

    // 운영에서 코드 마이그레이션 끝난 항목

    PT_NONE = int.MaxValue,

}
