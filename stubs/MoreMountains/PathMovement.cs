// Stand-in for the Corgi Engine's PathMovement: only the component that Wounder turns on and off;
// no scene or view gives it a path.
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
    public class PathMovement : MonoBehaviour { }
}
