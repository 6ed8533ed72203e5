/*
 * Static quality numbers; Middle has no initializer, so it is 0.
 */
using UnityEngine;

namespace NORDEREN
{
public class QualityName
{
    static public int Low = 1;
    static public int Middle;
    static public int High = 2;
}

}
