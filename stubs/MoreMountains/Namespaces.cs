// Stand-in for the MoreMountains engines' namespaces that src/ imports but takes no type from (CorgiEngine, InventoryEngine, TopDownEngine): a referenced namespace exists only if it holds a type, so each holds an internal placeholder.
namespace MoreMountains.CorgiEngine { internal static class NamespacePlaceholder { } }
namespace MoreMountains.InventoryEngine { internal static class NamespacePlaceholder { } }
namespace MoreMountains.TopDownEngine { internal static class NamespacePlaceholder { } }
