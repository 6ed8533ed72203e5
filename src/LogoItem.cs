/*
 * Holds how many seconds LogoUI keeps this logo on screen.
 */
using UnityEngine;

namespace NORDEREN
{
    public class LogoItem : MonoBehaviour
    {
        public float logoTime = 2.0f;
    }
}
