// Stand-in for the DOTween library (namespace DG.Tweening). src/ imports the namespace but starts
// no tween and calls nothing from it, so it holds nothing: a referenced namespace exists only if it
// holds a type, hence one internal placeholder.
namespace DG.Tweening { internal static class NamespacePlaceholder { } }
