// Stand-in for SDK namespaces that src/ imports but takes nothing from: BSG, GameSDK and
// NORDEREN.SDK. A referenced namespace exists only if it holds a type, so each holds an internal
// placeholder. (Other libraries' empty namespaces sit in their own folders: MoreMountains,
// DOTween, Facebook, Umeng.)
namespace BSG { internal static class NamespacePlaceholder { } }
namespace GameSDK { internal static class NamespacePlaceholder { } }
namespace NORDEREN.SDK { internal static class NamespacePlaceholder { } }
