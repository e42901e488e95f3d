/// <summary>
/// Codes 1 to 219 are numbered without gaps, and 1101 to 1110 form a separate block. Nothing is 0,
/// so default(ErrorCode) has no name and ToString returns "0".
/// </summary>
public enum ErrorCode
{
    // New codes must be added at the end of the list

    // common
    missingfopenid              = 1,
    userdberror                 = 2,
    fuserdberror                = 3,
    /// <summary>
    /// dberr, dberr1, dberr2, dberror, dberror1 and dberr3 are separate codes (4, 59, 60, 65, 157,
    /// 213); matching one does not match the others.
    /// </summary>
    dberr                       = 4,
    
    maxfriend                   = 5,    // 친구 최대
    friendcannotrecv            = 6,    // 해당 친구는 하트를 지급할 수 없음.
    
    missingnick                 = 7,
    nouser                      = 8,    // 존재하지 않은 유저. 메일 발송 시 사용
    alreadyfriend               = 9,    // 이미 친구입니다.

    alreadyrequest              = 10,   // 이미 요청 중입니다.
    maxrequest                  = 11,   // 보낼 수 있는 친구 요청 수가 최대치입니다.

    cooltime                    = 12,   // 요청 시간이 유효하지 않음.

    missingtid                  = 13,   // 구글 계정 연동 구글토큰
    missingstoretype            = 14,   // 구글 계정 연동 스토어 타입
    missingpurchases            = 15,   // 구글 계정 연동 - 결재 정보 
    invalidpurchases            = 16,   // 구글 계정 연동 - 결재 정보 이상
    missingitemid               = 17,   // 구글 계정 연동 - 결재 아이템 알수 없음

    verifyerr1                  = 18,   // 구글 계정 연동 - 토큰
    verifyerr2                  = 19,   // 구글 계정 연동 - 아이템
    verifyerr3                  = 20,   // 구글 계정 연동 - 기타
    verifyerr4                  = 21,   // 구글 계정 연동 - 구글 서버 에러

    missinggamekey              = 22,   // startgame messageid 사용 - game 정보 없음
    gameoverinvalidgamekey      = 23,   // startgame messageid 사용 - game 정보 이상
    gameoverdberrscore          = 24,   // startgame messageid 사용 - game 정보 갱신 실패

    notplayendstage             = 25,   // 스테이지 오픈이 되지 않음
    breaktime                   = 26,   // 날기가 풀릴 때까지 시간 남음
    punishedplay                = 27,

    bossnotavailable            = 28,   // 이벤트 시간이 지남
    startgamesessionexpired     = 29,
    
    /// <summary>
    /// toomanygamestartrequest is 30 and toomanygame_start_request is 177; the two names are not
    /// interchangeable.
    /// </summary>
    toomanygamestartrequest     = 30,   // startgame 동시요청 - 클라의 startgame 상태값 오류.
    startgamenoexistitem        = 31,   // startgame 인벤에 없는 아이템 사용요청
    startgamenotenoughmoney     = 32,   // startgame 돈이 부족
    startgameplaylimit          = 33,   // startgame 보스 이벤트 참여 횟수 부족
    paytokenerror1018           = 34,   // 인앱 결제 서버, 게임서버 토큰 정보 불일치
    tokenexpired                = 35,   // 인앱 결제 토큰이 만료됨 

    missedcategory              = 36,   // shopinfo 구글코인 구매 카테고리 정보 부족
    missedindex                 = 37,   // shopinfo 구글코인 구매 인덱스 정보 부족
    noexistitem                 = 38,   // 아이템 정보가 없음
    notcategoryitem             = 39,   // 구매 정보와 카테고리 정보 일치 되지 않음
    notshopitem                 = 40,   // 아이템 정보가 shot_item_data 에 없음
    notgoodsindexitem           = 41,   // item의 goods_index가 다름
    notenoughcash               = 42,   // 캐시 부족
    notenoughfriendshippnt      = 43,   // 친구 포인트 부족
    buyitemdberr                = 44,
    /// <summary>
    /// A lack of both character and inventory slots has its own code, 186, rather than 45 or 46.
    /// </summary>
    notenoughcharacterslot      = 45,   // 겹치기 가능한 캐릭터 보유 슬롯 부족
    notenoughinventoryslot      = 46,   // 아이템 슬롯 부
    notenoughcoin               = 47,   // 코인 부족
    notenoughitemslot           = 48,   // 아이템 슬롯 분족

    gachacounterror             = 49,   // 가챠 카운트 정보가 없음
    gachadberror                = 50,

    /// <summary>
    /// error, 51, is the catch-all code, separate from systemerror at 83 and systemfail at 85.
    /// </summary>
    error                       = 51,   // 알수 없는 에러

    maxlife                     = 52,   // 최대 스태미나 이상 구매할 수 없음
    missingstep                 = 53,   // 스태미나 버프 금액 정보가 없음
    buylifelimit                = 54,   // 구매 횟수를 넘김
    invalidstep                 = 55,   // 스태미나 금액 정보가 이상함
    alreadymaxlife              = 56,   // 이미 최대 스태미나
    nosale                      = 57,   // sale 하지 않는 아이템임
    notenoughmoney              = 58,   // 돈 부족
    dberr1                      = 59,   // bp 정보 갱신 실패
    dberr2                      = 60,   // 아이템 정보 갱신 실
    buylimit                    = 61,   // 아이템 구매 횟수 제한
    nogcid                      = 62,
    nocn                        = 63,
    dbsystemerr                 = 64,
    dberror                     = 65,
    maxcharinvencnt             = 66,   // 최대 캐릭터 보관수에 도달함
    /// <summary>
    /// missingcsn is 67 and missing_csn is 68; the underscore alone tells them apart.
    /// </summary>
    missingcsn                  = 67,   // 캐릭터 맵기기 csn 인자가 없음
    missing_csn                 = 68,   // 캐릭터 강화 csn 인자가 없음
    characterinparty            = 69,   // 캐릭터가 파티에 장착되어 있음.  
    noexistcharacter            = 70,   // 보유중이지 않은 캐릭  

    notsamegrade                = 71,   // 등급이 다름
    notmaxlevel                 = 72,   // 등급 진화 캐릭터 레벨이 만랩이 아님
    notmaxenchant               = 73,   // 강화 단계가 다음 단계와 같음  
    alreadymaxgrade             = 74,   // 이미 진화할 수 있는 최대 등급임  
    cannotgetnextgradecharacter = 75,   // 진화 대상 캐릭터를 찾을 수 없음  
    deletecountover             = 76,   // 캐릭터 삭제 개수 제한 초과하여 사용할 수 없음

    invalidcsn                  = 77, //장비 
    invalidmcsn                 = 78,

    noenchantinfo               = 79, //최대 강화 달성한 캐릭터가 아님 
    missingmcsn                 = 80,

    //강화   
    charactergradeerror         = 81, // 강화 시 최대 등급 캐릭터 아님 
    m_csnconut                  = 82, // 강화 재료 개수 초과
    systemerror                 = 83, // 또르를 찾지 못함 
    csngradelow                 = 84, // 강화 재료 캐릭터의 등급이 너무 낮음
    systemfail                  = 85, // 캐릭터 정보 갱신에 실패했거나 

    noenhanceinfo               = 86, // 리더보드 클리어한 스테이지 정보가 없음

    leaderboardinfoerror        = 87, // 클릭어 스테이지 정보 실패

    //장비    
    missiongisn                 = 88, // 장비 장착 시 선택되지 않음
    alreadyequipped             = 89, // 이미 장착된 장비
    noiteminfo                  = 90, // 장비가 없음
    notmaxEnchatlevel           = 91, // 최대 강화단계임

    //진화 
    notevolvecharacter          = 92, // 진화 하지 않았음



    neednotcost                 = 93, // 비용을 지불하지 않음!! 밞기, 기부?


    noduanevent                 = 94, // 해당하는 DUEL 이벤트가 없음   
    


    missingtype                 = 95, // type 인자가 없음  

    //강력한 한방  
    invalidtype                 = 96,

    //발랄 이벤트
    notenoughemblem             = 97, // 발랄 이벤트 - exo 가메달이 부족함  

    //상점 이벤트
    missinggoods_index          = 98, // 상점 이벤트 - goods_index가 없음
    invalidgoods_index          = 99, // 상점 이벤트 - goods_index가 유효하지 않음  

    notenoughhonorpnt           = 100,

    noeventfortune              = 101, // 해당하는 운세 이벤트가 없음
    nofortunedata               = 102, // 운세 이벤트 정보가 없음
    notenoughfortune_qty        = 103, // 운세 이벤트 기프티콘 개수 부족

    notavailabletoday           = 104,

    //친구
    nofriendfound               = 105, // 친구 정보 못 찾음
    friendinfodberrchar         = 106,
    friendinfodberr             = 107,

    //서비스 종료
    serviceclosed               = 108,

    //gameover
    gameovertimeerror           = 109, // 게임 시간이 너무 짧음
    gameovernotingame           = 110,
    cannotupdatecharlist        = 111,
    dbupdatechar1               = 112,
    dbupdatechar2               = 113,
    dbupdatechar3               = 114,

    //스테이지 
    missingpoints               = 115, // 스테이지 클리어 하데 point 가 비어 있음
    invalid                     = 116, // sn 정보 이상함

    missingpage                 = 117, // 페이지 정보가 없음
    punishedincome              = 118, // 불량 유저임 (게임 보상 없음)
    noreward                    = 119,
    alreadyrewarded             = 120,

    missingtheme                = 121,
    notgetallchar               = 122,
    alreadygetreward            = 123, // 이미 보상을 받았음

    //explore  
    sessionnotfound             = 124,
    sessionexpired              = 125,

    missingstage                = 126, //stage 인자가 없음

    nofriendshippnt             = 127, // 선물할 친구 목록 없음  
    maxtodaypnt                 = 128, // 하루 선물 제한 도달
    nofrienshippnt              = 129, // 선물할 포인트가 없음  

    cannotgetloginreward        = 130, // 받을 수 없는 로그인 보상  

    //mission
    noexistmissionopenIdopenIdidmissionID = 131, //mission id 를 찾지 못함
    cannotgetreward             = 132, // 보상을 받을 수 없는 상태
    noexistmissioninfo          = 133, // 자동 미션 발견 업데이트에 필요한 farm id mission info 없음 /

    nofriendshiprecvcnt         = 134, // 이미 다 받았음

    notused                     = 135,

    nodata                      = 136, // 강화 캐릭터 정보가 없음

    startgamegradeover          = 137, // 게임 참여 불가능한 단계 // pvp 
    nomatchingdata              = 138,
    noitem                      = 139, //아이템 슬롯에 아이템이 없음

    missingplatform             = 140, // 플랫폼 정보 없음
    missingver                  = 141, // 버젼 정보 없음
    invalid_reward_type         = 142, // 요청한 리워드 타입의 이벤트 없음 // Mission 이벤트 타입 인 경우 사용
    gcidlengthiszero            = 143, // GCID가 없음
    missingfid                  = 144, // 이벤트 요청에 이벤트 ID 가 없음

    dailylimit                  = 145,
    monthlylimitsameuser        = 146,

    maxiteminvencnt             = 147,

    missiongmyfbid              = 148,
    cacheerror                  = 149, // cache에 필요한 정보가 없음. openid 가 없거나 cache에 정보가 조작되어 변경됨
    alreadymaxlevel             = 150,

    noexistuserinfo             = 151,
    notchange                   = 152, // 닉네임과 같음

    tempkeyisempty              = 153, // 임시키가 비어 있음

    sameplatform                = 154, // 같은 플랫폼 요청

    tempkeynotfound             = 155, // tempkeynotfound
    cnisempty                   = 156, // cn이 비어있음

    dberror1                    = 157, // db -계정 연동 실패 용
    missingopenid               = 158, // 계정 연동 openid 없음
    ver                         = 159, // 서버 버젼 정보 정상적이지 않음
    logindberr                  = 160, // 로그인 db 에러

    logininputnick              = 161, // 첫 로그인 ID 입력 하지 않음
    loginalreadyexistnick       = 162, // 해당 닉내은 이미 존재함

    logindberrjoin              = 163, // 로그인 DB 에러
    logindberrupdate            = 164, // 로그인 DB업데이트 에러
    messagesdberr               = 165,
    loginlimitover              = 166, // 서버 접속 제한
    waitingTime                 = 167,

    /// <summary>
    /// cnisempty 156, cnisnull 168 and cnlengthiszero 212 are three separate codes for an unusable
    /// cn.
    /// </summary>
    cnisnull                    = 168,
    openidisnull                = 169,
    
    gameovernotpvp              = 170,  // PVP 게임이 아닌 경우
    invaliddata                 = 171,  // 요청한 정보가 올바르지 않은 경우
    nomatchdata                 = 172,  // 요청한 정보에 해당 되는 정보가 없는 경우
    missingwin                  = 173,
    invalidwin                  = 174,

    pvpnotavailable             = 175,  // PVP 게임 할 수 없음
    pvpnewbienotenabled         = 176,  // PVP 지원하지 않음
    toomanygame_start_request   = 177,  // 게임 시작에 너무 많은 요청이 있음 / GameMode를 구별짓기 위해 추가(번호 중복됨)
    fopenid                     = 178,  // Farm id 생성 중 오류 

    deckisnotlowgrade           = 179,

    startgamenolife             = 180,

    pvpnewbieonlyenabled        = 181,  // PVP 초보만 지원함

    pvpdatafail                 = 182,

    missingsn                   = 183,

    readmessagedberrget         = 184,
    nomessages                  = 185,

    notenoughcharacterandinventoryslot = 186,   // 캐릭터 슬롯과 인벤 슬롯 공간 부족
    readmessagedberr                   = 187,

    missingbattletype1          = 188,
    missingbattletype2          = 189,
    missingbattletype3          = 190,

    selectchardberrlist         = 191,
    selectcharnotfound          = 192,
    selectcharnowallowedsametype = 193,
    selectchardberrstatus        = 194,
    selectchardberrupdate        = 195,
    selectchardberrupdatestatus  = 196,

    cannotsellitem              = 197,
    sendfriendshipmax           = 198,  // 보낼 수 있는 갯수가 초과함    
    sendfriendshipcooltime      = 199,  // 선물할 수 있는 쿨타임이 더 남음   

    missingentry                = 200,  // step 있는뎅 entry 가 없을 때 

    notopenedstage              = 201,  // 열지 않은 스테이지의 배치를 하려고할 때
    notopenedstage1             = 202,
    notopenedstage2             = 203,

    startgameeventdisabled      = 204,  // 이벤트가 활성화 되어 있지 않은 상태
    startgamepickupcooltime     = 205,  // 이벤트 뽑기 쿨타임이 지나지 않음
    startgamedberrupdate        = 206,  // 이벤트 뽑기 시 갱신 

    ultimateenchantnotavailable = 207,

    enchantmonsternotallow      = 208, //  강화 재료에 선택되지 않은 몬스터임 // 캐슬 몬스터를 사용함
    notenoughgrade              = 209, //  강화 재료 등급 부족
    notenoughenchantlv          = 210, //  강화 재료 강화 레벨 부족
    notenoughcharacterlv        = 211, //  강화 재료 레벨 부족

    cnlengthiszero              = 212,
    dberr3                      = 213, // dbed

    missinguserid               = 214,
    
    dologout                    = 215,
    
    missingsid                  = 216, // Revek 요청에 선물 ID가 없음

    punishMsg                   = 217, // 서버 점검 문구용

    dberrgetuser                = 218,

    lowversion                  = 219, // 낮은 버전 사용중임

    #region ProudNet
    /// <summary>
    /// ProudNet codes start at 1101, well above 219, so codes appended after lowversion cannot
    /// clash with them until that range is reached.
    /// </summary>
    verifyerror              = 1101,     // 접속 보안 오류.
    getversionerror          = 1102,     // 버전정보 조회 오류.
    noticeerror              = 1103,     // 공지사항 조회 오류.
    retrycountover           = 1104,     // 재 접속 시도 횟수가 초과됨(Max 값은 MAX_CLIENT_RETRY_COUNT_DEFAULT define 체크)
    prelogininvalidresponse  = 1105,     // 사전 로그인시 서버로부터 잘못된 응답을 수신함
    allinvalidresponse       = 1106,     // 처음 초기화된 상태에서 서버로부터 잘못된 응답을 수신함
    allpacketdecodingfailed  = 1107,     // 서버에서 보낸 패킷을 클라이언트에서 인코딩/디코딩 도중 오류가 발생함
    allretry                 = 1108,     // 프라우드넷 서버와 통신 중 네트워크 문제로 통신이 원활하지 못하여 재시도 메시지를 받음
    checkretrypostssl        = 1109,     // SSL 통신을 진행하며 접속 시도 중 실패한 경우. PS: Error 206/Error 207(Read 도중에 끊어진경우)
    timeout                  = 1110,     // 통신 타임아웃
#endregion
}
