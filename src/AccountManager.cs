/*
 * Holds the current account's accountName, accountId, fbName and sign in one AccountObj, created
 * with the manager, and persists it through a QuickSave store named "account". The setters change
 * only the in-memory object; saveAccount writes accountName, accountId and fbName and then calls
 * Save, and loadAccount calls Load before reading those same three keys, so sign is never written
 * or restored.
 */
using System.Text;
using UnityEngine;

namespace NORDEREN
{
    public class AccountManager : SingletonClass<AccountManager>
    {
        public AccountObj account;

        QuickSave SaveUtil;

        // 构造
        public AccountManager()
        {
            SaveUtil = QuickSave.CreateQuickSave("account");
            account = new AccountObj();
        }

        public void setAccountInfo(string accountName, string accountId)
        {
            account.accountName = accountName;
            account.accountId = accountId;
        }


        public void setFBName(string vName)
        {
            account.fbName = vName;
        }

        public void setSign(string sign)
        {
            account.sign = sign;
        }


        public void loadAccount()
        {
            SaveUtil.Load();
            account.accountName = SaveUtil.GetString("accountName");
            account.accountId = SaveUtil.GetString("accountId");
            account.fbName = SaveUtil.GetString("fbName");
        }

        public void saveAccount()
        {
            SaveUtil.SetString("accountName", account.accountName);
            SaveUtil.SetString("accountId", account.accountId);
            SaveUtil.SetString("fbName", account.fbName);

            SaveUtil.Save();
        }
    }
}
