/*
 * Wraps an FBManager for Facebook login and photo sharing; Login and Snapshot work only after
 * Start has created it. A completed login stores the user, saves the name to the account, and
 * sends the access token to the server for binding. An error closes the loading message box.
 */
using UnityEngine;
using Facebook.MiniJSON;
using Heater.Facebook;

namespace NORDEREN {
	public class FaceBookManager : PersistentSingleton<FaceBookManager>
	{
	
		private FBManager fbManager;
		private FBUser fbUserData;
		
		void Start ()
		{
			fbManager = new FBManager ();
			fbManager.LoginCompleteEvent += OnFBLoginComplete; 
			fbManager.ErrorEvent += OnFBError; 
		}
		
		public void Login ()
		{
			fbManager.Login ();
		}
		
		public void Snapshot (Texture2D texture2D, string message, string picName)
		{
			fbManager.Snapshot (texture2D, message, picName);
		}
		
		private void OnFBLoginComplete (FBUser fbUser)
		{
			print ("fbID:" + fbUser.Id);
			print ("fbName:" + fbUser.Name);
			// Logs only whether a token exists, never its value.
			print ("fbAccessToken:" + (string.IsNullOrEmpty (fbUser.AccessToken) ? "<none>" : "<hidden>"));	
			
			fbUserData = fbUser;
			SingletonClass<AccountManager>.Instance.setFBName (fbUser.Name);
			SingletonClass<AccountManager>.Instance.saveAccount();
			PersistentSingleton<NetManager>.Instance.sendBindMessage (fbUser.AccessToken);
			
		}
		
		private void OnFBError (string error)
		{
			print ("error:" + error);	
			MessageBox.RemoveByTag ("loading");
		}
	}
}
