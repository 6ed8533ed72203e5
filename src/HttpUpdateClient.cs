/*
 * Fetches a file list from a local HTTP server and saves it. For each "name|md5" line it compares
 * the remote hash with the writable copy, or with the read-only copy when there is no writable
 * one, and downloads files that differ one at a time. The coroutine waits on each download until
 * that file's write path appears in the static downloadFiles list. Both the success handler and
 * the error handler add to that list. Downloads go through HttpRequestManager, with a DownloadInfo
 * carrying the caller's callbacks as userData.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace NORDEREN
{
    public class HttpUpdateClient : PersistentSingleton<HttpUpdateClient> {
	
    	/// <summary>
    	/// Full write paths of finished downloads, whether they succeeded or failed. The list is
    	/// static and shared, and StartUpdate clears it before each run.
    	/// </summary>
    	static List<string> downloadFiles = new List<string>();
    
    
        //-----------------------------------
        public void StartUpdate(OnDownloadSuccessCallback successCallback,
                                    OnDownloadErrorCallback errorCallback,
                                    OnDowningCallback downingCallback) {
            downloadFiles.Clear();
    		StartCoroutine(UpdateResources(successCallback, errorCallback, downingCallback));
    	}
        //-----------------------------------
    
        //对比资源
        IEnumerator UpdateResources (OnDownloadSuccessCallback successCallback,
                                    OnDownloadErrorCallback errorCallback,
                                    OnDowningCallback downingCallback) {
            string dataPath = FileUtil.GetWritePath("");
            string url = "http://localhost/";
            string message = "";
            // Appended as the v= query parameter to the list URL and to every file URL in this
            // run.
            string random = System.DateTime.Now.ToString("yyyymmddhhmmss");
            string listUrl = url + "files.txt?v=" + random;
            Debug.LogWarning("LoadUpdate---->>>" + listUrl);
            WWW www = new WWW(listUrl);
            yield return www;
            // On failure the coroutine stops before any directory or file is written.
            if (www.error != null) {
                OnUpdateFailed(string.Empty);
				yield break;
            }
            
            if(!Directory.Exists(dataPath))
            {
                Directory.CreateDirectory(dataPath);
            }
            File.WriteAllBytes(dataPath + "files.txt", www.bytes);
            string filesText = www.text;
            string[] files = filesText.Split('\n');
    
            for (int i = 0; i < files.Length; i ++) {
                // Skips blank lines and lines without '|'. For a line such as "a/b.dat|<hash>",
                // keyValue[0] is the relative path and keyValue[1] is the hash, which always
                // exists once '|' is present.
                if (string.IsNullOrEmpty(files[i]) || files[i].IndexOf('|') < 0)
                {
                    continue;
                }
                
                string[] keyValue = files[i].Split('|');
                string f = keyValue[0];
                // Trim applies to the joined path, but fileUrl below uses the untrimmed name.
                string localfile = (dataPath + f).Trim();
                // Skips entries whose resolved path lands outside dataPath, such as names starting
                // with "../".
                if (!IsInsideFolder(dataPath, localfile))
                {
                    Debug.LogWarning("Skipping entry outside of write path: " + f);
                    continue;
                }
                string path = Path.GetDirectoryName(localfile);
                if(!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }

                string fileUrl = url  + f + "?v=" + random;
                bool canUpdate = false;
                // A differing writable copy is deleted before the download. With no writable copy,
                // a read-only copy whose hash matches means no download.
                if (File.Exists(localfile)) {
                    string remoteMd5 = keyValue[1].Trim();
                    string localMd5 = Util.md5file(localfile);
                    canUpdate = !remoteMd5.Equals(localMd5);
                    if (canUpdate) File.Delete(localfile);
                } else {
                    string remoteMd5 = keyValue[1].Trim();
                    string localMd5 = Util.md5file(FileUtil.GetReadOnlyPath(f));
                    canUpdate = !remoteMd5.Equals(localMd5);
                }

                if (canUpdate) {           //本地缺少文件
                    message = "downloading>>" + fileUrl;
                    Down(fileUrl, f, successCallback, errorCallback, downingCallback);

                    // The handlers record FileUtil.GetWritePath(f), so this loop only ends once
                    // that string equals localfile. Because errors are recorded too, a failed
                    // download does not hold up later entries.
                    while (!IsDownOK(localfile)) { yield return new WaitForEndOfFrame(); }
                }
            }
            yield return new WaitForEndOfFrame();

            message = "更新完成!!";
            print(message);
        }
    
        void OnUpdateFailed(string file) {
            string message = "更新失败!>" + file;
        }
    
        bool IsDownOK(string file) {
            return downloadFiles.Contains(file);
        }

        /// <summary>
        /// Resolves both paths to absolute form and requires the file to start with the root plus a
        /// separator, so a sibling folder like "data2" does not count as inside "data". Case is
        /// ignored, and any exception from GetFullPath counts as outside.
        /// </summary>
        private static bool IsInsideFolder(string baseDir, string file) {
            try {
                string root = Path.GetFullPath(string.IsNullOrEmpty(baseDir) ? "." : baseDir);
                if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()) &&
                    !root.EndsWith(Path.AltDirectorySeparatorChar.ToString())) {
                    root += Path.DirectorySeparatorChar;
                }
                string full = Path.GetFullPath(file);
                return full.StartsWith(root, System.StringComparison.OrdinalIgnoreCase);
            } catch (System.Exception) {
                return false;
            }
        }

    	/// <summary>
    	/// Packs the caller's callbacks into DownloadInfo and passes it as userData, so the static
    	/// handlers can recover them from the RequestState.
    	/// </summary>
    	static public void Down(string uri, string filePath, OnDownloadSuccessCallback onSuccessCallBack, 
            OnDownloadErrorCallback onErrorCallBack, OnDowningCallback onDowningCallBack)
    	{
            DownloadInfo down = new DownloadInfo ();
            down.uri = uri; 
            down.filePath = filePath; 
            down.successCallback = onSuccessCallBack;
            down.errorCallback = onErrorCallBack;
            down.downingCallback = onDowningCallBack;
            down.url = uri;

            HttpRequestManager.Instance.Get(down.url, OnDownSuccess, OnDownError, OnDowning, down);
        }
    
    	static public void OnDownSuccess(RequestState req)
        {
            DownloadInfo down = (DownloadInfo)req.userData;

            // Copies the received bytes into a stream, clears the request's buffer and saves the
            // data under the relative name through FileUtil.Save.
            MemoryStream m = new MemoryStream();
            m.Write(req.bytes.ToArray(), 0, req.bytes.Count);
            m.Position = 0;
            req.bytes.Clear();
            m.Position = 0;
            FileUtil.Save(m, down.filePath);
            m.Close();
            // The caller's success callback runs before the path is recorded, so the waiting loop
            // resumes only after it returns.
            down.successCallback(down);		//回调
            downloadFiles.Add(FileUtil.GetWritePath(down.filePath));
            Debug.Log("OnDownSuccess " + down.filePath);
        }

    	static public void OnDowning(RequestState req, int down, long current, long total)
        {
            DownloadInfo info = (DownloadInfo)req.userData;
            // Forwards progress counts unchanged to the caller's callback.
            info.downingCallback(info, down, current, total);
            Debug.Log("OnDowning " + info.filePath);
    	}
	
    	static public void OnDownError(RequestState req)
        {
            DownloadInfo down = (DownloadInfo)req.userData;
            down.errorCallback(down);
            // Recorded just like a success, so the update coroutine moves on to the next entry.
            downloadFiles.Add(FileUtil.GetWritePath(down.filePath));
            Debug.Log("OnDownError");
    	}
    }
}
