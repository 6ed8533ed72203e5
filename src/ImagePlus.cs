using UnityEngine;
using UnityEngine.UI;

namespace NORDEREN
{
    public class ImagePlus : Image
    {
        private PolygonCollider2D pCollider;

        //用来实现自定义的射线检测
        public ImagePlus()
        {
            
        }
        protected override void Awake()
        {
            pCollider = GetComponent<PolygonCollider2D>();
        }

        /// <summary>
        /// Clicks only count where sp falls inside the outline of the PolygonCollider2D fetched in
        /// Awake.
        /// </summary>
        public override bool IsRaycastLocationValid (Vector2 sp, Camera eventCamera)
        {

            return ContainsPoint(pCollider.points, sp);
            
        }

        private bool ContainsPoint(Vector2[] polyPoints, Vector2 p)
        {
            var j = polyPoints.Length - 1;
            var inside = false;
            // p is moved back by the object's position once, so every edge, the first one too, is
            // tested against the outline as placed at that position.
            p.x -= transform.position.x;
            p.y -= transform.position.y;
            for (int i = 0; i < polyPoints.Length; j = i++)
            {
			    // Even-odd test: an edge whose y-range holds p.y (half-open, so a shared vertex
			    // counts once) and that crosses right of p flips inside.
			    if (((polyPoints[i].y <= p.y && p.y < polyPoints[j].y) || (polyPoints[j].y <= p.y && p.y < polyPoints[i].y)) && (p.x < (polyPoints[j].x - polyPoints[i].x) * (p.y - polyPoints[i].y) / (polyPoints[j].y - polyPoints[i].y) + polyPoints[i].x))
                {
                    inside = !inside;
                }
                    
            }
            return inside;
        }
    }
}
