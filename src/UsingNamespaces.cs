// Namespaces that first-commit files name in `using` lines and take nothing from
// (ArabicSupport and AssetBundles are outside code's; the rest are the project's own).
namespace ArabicSupport { }
namespace AssetBundles { }
namespace Grimoire.Game { }
namespace GrowthDefine { }
namespace NetMessages { }
namespace NSTest { }
namespace Privetor { }
namespace ProudNetClient { }
namespace Tables { }
namespace TutorialDic { }
