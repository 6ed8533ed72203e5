/*
 * Runs the account and game login flow against the server. Login sends the account login request
 * and shows a waiting box tagged "loading". OnLogin stores the account data and bound platforms,
 * then opens LoginUI. LoginGame and OnLoginGame then set up the player and enter either the main
 * city or the guide level. Bind and unbind replies update the bindes dictionary and raise
 * BindAccount or UnBindAccount events, which other listeners can react to.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;
using SimpleJSON;
using MoreMountains.Tools;

namespace NORDEREN
{
    public class LoginManager : SingletonClass<LoginManager>
    {
        public bool isLogin = false;
        /// <summary>
        /// Platforms bound to the current account. Only keys matter: entries are added as true, and
        /// hasBindFB checks only for the "facebook" key.
        /// </summary>
        public Dictionary<string, bool> bindes = new Dictionary<string, bool>();
        /// <summary>
        /// Set by OnBind from the bind reply and later used by ChangeAccount as the account id when
        /// switching to the bound account.
        /// </summary>
        string bindUid = string.Empty;
        string accountName = string.Empty;

        public void LoginGame()
        {
            PersistentSingleton<NetManager>.Instance.sendLoginGameMessage();
            // The "loading" tag lets OnLoginGame close this waiting box by tag when the reply
            // arrives.
            MessageBox.Show(PersistentSingleton<LanguageManager>.Instance.getLanguage("Waiting"), MessageBox.ShowType.None, null, null, "loading");
        }
        public void OnLoginGame(JSONNode node)
        {
            UIManager uiManager = UIManager.Instance();
            uiManager.close("LoginUI");

            MessageBox.RemoveByTag("loading");
            PersistentSingleton<GameManager>.Instance.initPlayer(node["p"]);
            // This must run after initPlayer, because SendChangeName reads the freshly loaded
            // player name.
            SendChangeName();

            if (PersistentSingleton<GameManager>.Instance.LevelGuideComplete())
            {
                EnterMainCity();
            }
            else
            {
                EnterGuide();
            }
        }
        void EnterMainCity()
        {
            UIManager uiManager = UIManager.Instance();
            uiManager.open("MainUI");

            PersistentSingleton<GameManager>.Instance.initPurchaseCache();
            PersistentSingleton<GameManager>.Instance.RefreshCurrency();
            PersistentSingleton<NetManager>.Instance.sendAcceptTaskMessage();
            PersistentSingleton<NetManager>.Instance.sendLoadMailMessage();
            PersistentSingleton<NetManager>.Instance.sendGetVedioCountMessage();
            
            Singleton<ShipManager>.Instance.startLookAtShip();
            PersistentSingleton<GameManager>.Instance.GuideTip();
        }
        void EnterGuide()
        {
            PersistentSingleton<GameManager>.Instance.EnterLevelByMapID(201);
        }

        public void Login()
        {
            // Any call made while isLogin is true sends nothing. ChangeAccount resets the flag so
            // it can log in again.
            if(!isLogin)
            {
                isLogin = true;
                PersistentSingleton<NetManager>.Instance.sendLoginMessage();
                MessageBox.Show(PersistentSingleton<LanguageManager>.Instance.getLanguage("Waiting"), MessageBox.ShowType.None, null, null, "loading");
            }
        }
        public void OnLogin(JSONNode node)
        {
            Debug.Log("LoginSuccessed!!! accountName=" + node["accountName"] + "，accountId=" + node["accountId"]);
            MessageBox.RemoveByTag("loading");
            SingletonClass<AccountManager>.Instance.setAccountInfo(node["accountName"], node["accountId"]);
            SingletonClass<AccountManager>.Instance.setSign(node["sign"]);
            SingletonClass<AccountManager>.Instance.saveAccount();

            UIManager uiManager = UIManager.Instance();
            // The dictionary is cleared before it is rebuilt, so platforms missing from this reply
            // do not carry over. A missing, non-array or empty "binds" field leaves the dictionary
            // empty.
            bindes.Clear();
            JSONArray bindPlatforms = node["binds"] as JSONArray;
            if(bindPlatforms != null && bindPlatforms.Count > 0)
            {
                for(int i=0;i<bindPlatforms.Count;i++)
                {
                    string platform = bindPlatforms[i].AsString;
                    bindes[platform] = true;
                }
            }
            uiManager.open("LoginUI");
        }
        public bool hasBindFB() 
        {
            if (bindes.ContainsKey("facebook"))
            {
                return true;
            }
            return false;
        }
        public void OnLoginError(int cmd)
        {
            Debug.Log("LoginError!!! CMD:" + cmd);
            MessageBox.RemoveByTag("loading");
            // The stored account name is cleared before login is re-sent. isLogin stays true, so
            // this path goes straight to NetManager instead of through Login.
            SingletonClass<AccountManager>.Instance.account.accountName = string.Empty;
            PersistentSingleton<NetManager>.Instance.sendLoginMessage();
        }

        public void OnBind(JSONNode node)
        {
            string platform = node["platform"].AsString;
            bindUid = node["bindUid"].AsString;
            accountName = node["accountName"].AsString;
            MessageBox.RemoveByTag("loading");
            Debug.Log("OnBindAccountName:" + accountName);
            Debug.Log("CurrentAccountName:" + SingletonClass<AccountManager>.Instance.account.accountName);
            // If the bound account name matches the current one, the bind went to this account.
            // Otherwise it belongs to another account, and confirming the box switches to that
            // account through ChangeAccount.
            if (SingletonClass<AccountManager>.Instance.account.accountName.Equals(accountName))
            {
                MessageBox.Show(PersistentSingleton<LanguageManager>.Instance.getLanguage("MessageTip6"), MessageBox.ShowType.Normal);
                bindes[platform] = true;
                MoreMountains.Tools.MMEventManager.TriggerEvent(Event.BindAccount);

            }else
            {
                MessageBox.Show(PersistentSingleton<LanguageManager>.Instance.getLanguage("MessageTip7"), MessageBox.ShowType.Confirm, ChangeAccount);
            }
        }
        void ChangeAccount()
        {
            // The flag is reset first because Login() does nothing while it is true.
            LoginManager.Instance.isLogin = false;
            Debug.Log("ChangeAccount");
            SingletonClass<AccountManager>.Instance.setAccountInfo(accountName, bindUid);
            SingletonClass<AccountManager>.Instance.saveAccount();
            LoginManager.Instance.Login();
            MoreMountains.Tools.MMEventManager.TriggerEvent(Event.BindAccount);

        }

        public void OnUnBind(JSONNode node)
        {
            bool unbind = node["unbind"].AsBool;
            // When "unbind" is false, nothing happens and any "loading" box stays open.
            if(unbind)
            {
                MessageBox.RemoveByTag("loading");
                MessageBox.Show(PersistentSingleton<LanguageManager>.Instance.getLanguage("MessageTip8"), MessageBox.ShowType.Normal);
                // Only the "facebook" entry is removed, whatever platform the reply concerns.
                bindes.Remove("facebook");
                MoreMountains.Tools.MMEventManager.TriggerEvent(Event.UnBindAccount);
            }
        }
        void SendChangeName()
        {
            string nickname = PersistentSingleton<GameManager>.Instance.player.name;
            // A literal "null" string counts as no name. Only then, if Facebook is bound and a
            // non-empty Facebook name is stored, does a rename request go out.
            if (string.IsNullOrEmpty(nickname) || nickname.Equals("null"))
            {
                if(hasBindFB())
                {
                    string fbName = SingletonClass<AccountManager>.Instance.account.fbName;
                    if (!string.IsNullOrEmpty(fbName))
                    { 
                        PersistentSingleton<NetManager>.Instance.sendChangeNameMessage(fbName);
                    }
                }
            }
        }

        public void OnChangeName(JSONNode jnode)
        {
            PersistentSingleton<GameManager>.Instance.player.LoadNameFromJSON(jnode);
        }
    }
}
