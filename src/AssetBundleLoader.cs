/*
 * Queues file load requests and starts them from FixedUpdate, with at most maxTaskCount loads
 * running at once. Load rejects a path that is already waiting in the queue. Each fixed step
 * dequeues at most one request and starts a coroutine for it. The coroutine reads the file through
 * WWW, hands the path, the WWW and the error text to the request's callback, disposes the WWW and
 * then frees its task slot.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace NORDEREN
{
    public class AssetBundleLoader : PersistentSingleton<AssetBundleLoader> {
        /// <summary>
        /// Pending requests in arrival order; FixedUpdate removes them as they start, so Exist only
        /// sees requests that have not started yet.
        /// </summary>
        private Queue<AssertBundleRequest> m_assert_req_queue = new Queue<AssertBundleRequest>();
        public int maxTaskCount = 5;

        private int m_taskCount = 0;

        void FixedUpdate()
        {
            // With the default of 5, a sixth request stays queued until some coroutine finishes
            // and lowers m_taskCount.
            if (m_taskCount >= maxTaskCount)
            {
                return;
            }

            if (m_assert_req_queue.Count != 0)
            {
                var request = m_assert_req_queue.Dequeue();

                LoadImp(request);
                m_taskCount++;    
            }
        }

        /// <summary>
        /// Loads from file.
        /// </summary>
        /// <returns><c>true</c>, if the request was queued, <c>false</c> if it is already queued.
        /// Callback receives the file path, the www and the error message
        /// </returns>
        /// <param name="filepath">Filepath.</param>
        /// <param name="callback">Callback.</param>
        public bool Load(string filepath, AssetLoaderCallBack callback)
        {
            if (Exist(filepath))
            {
                return false;
            }

            var request = new AssertBundleRequest();

            request.m_filepath = filepath;
            request.m_callback = callback;

            m_assert_req_queue.Enqueue(request);
            
            return true;
        }

        private void LoadImp(AssertBundleRequest req)
        {
             StartCoroutine(StartLoadAsset(req));
        }


        private bool Exist(string filepath)
        {
            foreach (var req in m_assert_req_queue)
            {
                if (req.m_filepath == filepath)
                {
                    return true;
                }
            }

            return false;
        }

        private IEnumerator StartLoadAsset(AssertBundleRequest req)
        {
            if (req.m_filepath != string.Empty) {
                
                string error_msg = string.Empty;
                print(req.m_filepath);
                string wwwpath = FileUtil.GetWWWReadPath(req.m_filepath);
                var local_www = new WWW(wwwpath);
                // Waits through WWWRequest until the load has finished, so the error check below
                // sees the final result.
                yield return StartCoroutine(new WWWRequest(local_www));

                if (local_www.error != null)
                {
                    error_msg = local_www.error;
                    Debug.LogError("[AssertBundleLoader StartLoadAsset] errorMessage:" + error_msg + ", path:"+wwwpath);
                }
                
                // The callback runs before Dispose, so it must take what it needs from the WWW
                // during the call; error_msg stays empty on success.
                req.m_callback(req.m_filepath, local_www, error_msg);
                local_www.Dispose();
                m_taskCount--;
                // Clamps the count so it never drops below zero.
                m_taskCount = m_taskCount < 0 ? 0 : m_taskCount;
            }
        }
    }
}
