// Stand-in for MoreMountains Tools' MMMaths: only Approach, which LoadingSceneManager uses.
namespace MoreMountains.Tools
{
    public static class MMMaths
    {
        /// <summary>Moves from towards to by amount, without passing to.</summary>
        public static float Approach(float from, float to, float amount)
        {
            return from < to ? System.Math.Min(from + amount, to) : System.Math.Max(from - amount, to);
        }
    }
}
