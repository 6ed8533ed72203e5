/*
 * Takes screenshots and can write them as PNG files under Util.DataPath. CaptureByRect and
 * CaptureByCamera are coroutines that wait for the end of the frame before reading pixels, and
 * each hands the texture to an optional callback. Only CaptureByCamera keeps its texture in
 * PhotoTexture, which Save encodes later. CloseUp and CaptureByCamera place clones of the assigned
 * cameras at a given position.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;
using System.IO;
using System;

namespace NORDEREN
{
    /// <summary>
    /// 截图管理
    /// </summary>
    public class CaptureManager : PersistentSingleton<CaptureManager>
    {
        public Camera shotCamera;
        public Camera closeUpCamera;

        Texture2D PhotoTexture;

        //特写（专门用于截图的camera）
        public void CloseUp(Vector3 pos)
        {
            Camera mCamera = GameObject.Instantiate(closeUpCamera).GetComponent<Camera>();
            mCamera.transform.position = pos;
        }

        //截图(Unity方式) 存储到本地
        public void CaptureByUnity(string mFileName)
        {
            Application.CaptureScreenshot(mFileName);
        }

        //截图(Rect Window方式)
        public IEnumerator CaptureByRect(Rect mRect, UnityAction<Texture2D> OnCapture, string fileName = null)
        {
            // Waiting for the end of frame lets ReadPixels read the finished frame.
            yield return new WaitForEndOfFrame();
            // The texture has the rect's size, so ReadPixels fills it whole.
            Texture2D mTexture = new Texture2D((int)mRect.width, (int)mRect.height, TextureFormat.RGB24, false);
            mTexture.ReadPixels(mRect, 0, 0);
            mTexture.Apply();

            if (OnCapture != null) { OnCapture(mTexture); }
            if (fileName != null)
            {
                byte[] bytes = mTexture.EncodeToPNG();
                File.WriteAllBytes(Util.DataPath + fileName, bytes);
            }
        }

        //截图(摄像机截图方式)
        //若报错，请关闭目标camera
        public IEnumerator CaptureByCamera(Vector3 pos, Rect mRect, UnityAction<Texture2D> OnCapture, float delay = 0)
        {
            // Cleared first, so Save writes nothing while a capture is still waiting or rendering.
            this.PhotoTexture = null;

            if (delay > 0)
            {
                yield return new WaitForSeconds(delay);
            }

            Camera mCamera = GameObject.Instantiate(shotCamera).GetComponent<Camera>();
            mCamera.transform.position = pos;
            // Disabled so the clone draws only through the explicit Render call below.
            mCamera.enabled = false;

            yield return new WaitForEndOfFrame();

            // The target spans from the origin to the rect's far corner so the read area lies
            // inside it; e.g. rect (100, 50, 200, 100) needs a 300 by 150 texture.
            RenderTexture mRender = new RenderTexture((int)(mRect.x + mRect.width), (int)(mRect.y + mRect.height), 0);
            mCamera.targetTexture = mRender;
            mCamera.Render();
            RenderTexture.active = mRender;
            this.PhotoTexture = new Texture2D((int)mRect.width, (int)mRect.height, TextureFormat.RGB24, false);
            this.PhotoTexture.ReadPixels(mRect, 0, 0);
            this.PhotoTexture.Apply();

            // Target and active texture are released before the render texture and the camera's
            // object are destroyed.
            mCamera.targetTexture = null;
            RenderTexture.active = null;
            UnityEngine.Object.Destroy(mRender);
            UnityEngine.Object.Destroy(mCamera.gameObject);

            if (OnCapture != null) { OnCapture(this.PhotoTexture); }
        }

        //存储到本地(if u want)
        public void Save(string fileName = null)
        {
            // Does nothing without a file name or before a camera capture has produced a texture.
            if (fileName != null && this.PhotoTexture != null)
            {
                byte[] bytes = this.PhotoTexture.EncodeToPNG();
                File.WriteAllBytes(Util.DataPath + fileName, bytes);
            }
        }
    }
}
