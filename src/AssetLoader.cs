/*
 * Sits in front of AssetBundleLoader. It records each AssertRequest in a list and passes only the
 * path and LoadCallback to AssetBundleLoader. When a load completes, the path is matched back to
 * every recorded request.
 */
using UnityEngine;
using System.Collections.Generic;

namespace NORDEREN
{
    public class AssertRequest
    {
        public enum AssetType
        {
            AssetBundleType = 1,
            TextureType,
            AudioType
        }

        public AssetType type;
        public string filePath = string.Empty;
        public string callbackScript = string.Empty;
    }

    public class AssetLoader : PersistentSingleton<AssetLoader>
    {
        public AssetLoader() {}

        private string mLoadScript;
        private List<AssertRequest> mRequestList = new List<AssertRequest>();

        public void SetCallback(string callback)
        {
            // A null callback name is stored as an empty string, and LoadAsset copies it into each
            // new request.
            mLoadScript = callback != null ? callback : string.Empty;
        }

        public void Load(AssertRequest req)
        {
            // The request is recorded even when AssetBundleLoader.Load returns false for an
            // already-queued path, so one completed load serves every recorded request for that
            // path.
            mRequestList.Add(req);
            AssetBundleLoader.Instance.Load(req.filePath, LoadCallback);
        }

        public void LoadAsset(string filePath)
        {
            AssertRequest req = new AssertRequest();
            req.filePath = filePath;
            req.callbackScript = mLoadScript;
            req.type = AssertRequest.AssetType.AssetBundleType;
            Load(req);
        }

        private void LoadCallback(string filePath, WWW www, string errMsg)
        { 
            // Walks backwards so RemoveAt does not skip entries. Every request with a matching
            // path is removed, but only AssetBundleType requests reach LoadAssetCallback.
            for (int i = mRequestList.Count - 1; i >= 0; --i)
            {
                if (mRequestList[i].filePath == filePath)
                {
                    var type = mRequestList[i].type;
                    if (type == AssertRequest.AssetType.AssetBundleType)
                    {
                        LoadAssetCallback(mRequestList[i], www, errMsg);
                    }
                    mRequestList.RemoveAt(i);
                }
            }
        }


        private void LoadAssetCallback(AssertRequest req, WWW www, string errMsg)
        {
            print("asdasdadsad");
        }
    }
}
