/*
 * Exposes three serialized cameras and maps a world position seen by the main camera onto the UI
 * or gold camera, so it lands at the same spot on screen.
 */
using UnityEngine;
using UnityEngine.Events;
using MoreMountains.Tools;

namespace NORDEREN
{
    /// <summary>
    /// 摄像机管理 // 获取相机
    /// </summary>
    public class CameraManager : Singleton<CameraManager>
    {
        [SerializeField]
        Camera Camera_Main;
        [SerializeField]
        Camera Camera_UI;
        [SerializeField]
        Camera Camera_Gold;

        public Camera MainCamera
        {
            get
            {
                return Camera_Main;
            }
        }
        public Camera UICamera
        {
            get
            {
                return Camera_UI;
            }
        }
        public Camera GoldCamera
        {
            get
            {
                return Camera_Gold;
            }
        }

        public Vector3 SwitchWorldPos_WorldToUI(Vector3 targetPos)
        {
            Vector3 screen_Pos = targetPos;
            // Viewport x and y run 0 to 1 across the main camera's view and z is the distance from
            // it; e.g. a point at screen centre 10 units ahead becomes (0.5, 0.5, 10), which the
            // UI camera turns into the point 10 units ahead of its own centre.
            screen_Pos = MainCamera.WorldToViewportPoint(screen_Pos);
            screen_Pos = UICamera.ViewportToWorldPoint(screen_Pos);

            return screen_Pos;
        }

        public Vector3 SwitchWorldPos_WorldToGold(Vector3 targetPos)
        {
            Vector3 screen_Pos = targetPos;
            screen_Pos = MainCamera.WorldToViewportPoint(screen_Pos);
            screen_Pos = GoldCamera.ViewportToWorldPoint(screen_Pos);

            return screen_Pos;
        }
    }
}
