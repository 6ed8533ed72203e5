/*
 * Declares callback signatures for download progress, download errors, download success and asset
 * loading, along with small enums and UI event delegates in the NORDEREN namespace; it holds no
 * state or logic.
 */
using NORDEREN.SDK;
using Facebook.Unity;
using GameSDK;
using MoreMountains.Tools;
using System;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;
namespace NORDEREN
{
    public delegate void OnDowningCallback(DownloadInfo info, int down, long current, long total);

    public delegate void OnDownloadErrorCallback(DownloadInfo info);
    public delegate void OnDownloadSuccessCallback(DownloadInfo info);
    public delegate void AssetLoaderCallBack(string filepath, WWW www, string err_msg);
    /// <summary>
    /// 滚动类型
    /// </summary>
    public enum ScrollType
    {
        /// <summary>
        /// Explicit values make the int form 0 or 10, not 0 or 1, so casts and saved numbers must
        /// use these.
        /// </summary>
        Horizontal = 0, //水平
        Vertical = 10//垂直
    }
    /// <summary>
    /// 翻页条件
    /// </summary>
    public enum PageTurnType
    {
        OnItem = 0, //拖拽页签时,满足最大位移触发翻页
        OnPage = 10, //拖拽当前页时,满足最大位移触发翻页
    }
    public enum UIType
    {
        type1,
        type2
    }
    public enum ResidentState
    {
        MOVING,
        THINKING
    }
    public enum WounderType
    {
        ElectricNet,
        Enemy,
        Missile
    }
    public enum uiScene
    {
        None,
        Maincity,
        Level,
    }
    /// <summary>
    /// With params, callers may pass any number of arguments, including none, and handlers must
    /// cast each object themselves.
    /// </summary>
    public delegate void UI_Delegate(params object[] args);

    public delegate void NoArgDelegate();


    public delegate void DressItemEvent(DressItem dDItem);

}
