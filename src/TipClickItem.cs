/*
 * Attaches a marker loaded from the UI/TipClickItem resource to a RectTransform and returns an
 * action that destroys it, or null when nothing loaded.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace NORDEREN
{
public class TipClickItem : MonoBehaviour
{
        public static UnityAction Add(RectTransform vRect)
        {
            GameObject itemGo = null;

            itemGo = PersistentSingleton<ResManager>.Instance.Load("UI/TipClickItem");
            if (itemGo != null)
            {
                if (!itemGo.activeInHierarchy)
                {
                    itemGo.SetActive(true);
                }
                RectTransform itemRect = itemGo.GetComponent<RectTransform>();
                itemRect.SetParent(vRect);

                // Anchors and pivot are centered, then the marker is placed half of vRect's
                // sizeDelta height below vRect's position, which is its lower edge when vRect's
                // pivot is centered and its world scale is 1.
                itemRect.localScale = Vector3.one;
                itemRect.anchorMax = Vector2.one * 0.5f; ;
                itemRect.anchorMin = Vector2.one * 0.5f;
                itemRect.pivot = Vector2.one * 0.5f;

                itemRect.position = vRect.position + new Vector3(0f, -vRect.sizeDelta.y * 0.5f, 0f);
            }

            if (itemGo == null)
            {
                return null;
            }
            else
            {
                // Callers keep this action and invoke it to remove the marker; it captures itemGo.
                return delegate
                {
                    Destroy(itemGo);
                };
            }
        }
}
}
