// Stand-in for the social sign-in SDK (namespaces Heater.Facebook, Facebook.Unity and
// Facebook.MiniJSON). Sign-in is not rebuilt: Login signs in at once as a local stand-in user
// (FBManager.StandInUser) and raises LoginCompleteEvent; Snapshot shares nothing and only records
// the call. src/ takes nothing from Facebook.Unity or Facebook.MiniJSON, so those hold only an
// internal placeholder (a referenced namespace exists only if it holds a type).
using System;
using UnityEngine;

namespace Heater.Facebook
{
    public class FBUser
    {
        public string Id, Name, AccessToken;
    }

    public class FBManager
    {
        /// <summary>Stand-in API: who Login signs in as; set it to null to make Login raise ErrorEvent.</summary>
        public static FBUser StandInUser = new FBUser { Id = "standin-user-1", Name = "Stand-in User", AccessToken = "standin-token-1" };

        public event Action<FBUser> LoginCompleteEvent;
        public event Action<string> ErrorEvent;

        public void Login()
        {
            FBUser u = StandInUser;
            if (u == null) { ErrorEvent?.Invoke("sign-in is not available"); return; }
            LoginCompleteEvent?.Invoke(new FBUser { Id = u.Id, Name = u.Name, AccessToken = u.AccessToken });
        }

        public void Snapshot(Texture2D texture, string message, string picName)
        {
            Debug.Log("[stand-in] snapshot not shared: " + picName);
        }
    }
}

namespace Facebook.Unity { internal static class NamespacePlaceholder { } }
namespace Facebook.MiniJSON { internal static class NamespacePlaceholder { } }
