/*
 * Plain pair of a requirement's text and an integer state value.
 */
using UnityEngine;

namespace NORDEREN
{
    public class TechnologyRequireData
    {
        public string content;
        public int state;
    }
}
