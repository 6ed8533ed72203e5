using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using SimpleJSON;

namespace NORDEREN
{
	/// <summary>
	/// Sends the game's messages and hands each reply to its handler on the main thread.
	/// A message is a POST of a JSON object of string fields (HttpPostData, with the session cookie)
	/// to the server's URL followed by the message name: the login server for login, binding and
	/// unbinding, the pay server for a purchase, the game server for the rest. The reply is a JSON
	/// object whose "code" is 0 with the fields its handler reads, or an ErrorCMDData code.
	/// Requests go out one after another, each once the previous reply has been handled, so the
	/// server sees them in the order they were sent.
	/// </summary>
	public class NetManager : PersistentSingleton<NetManager>
	{
		const int ERROR_SYSTEM = 1001;

		Coroutine lastRequest;

		GameManager Game { get { return PersistentSingleton<GameManager>.Instance; } }

		#region login server

		/// <summary>
		/// The saved account logs in; an empty name asks for a new account. The reply's sign becomes
		/// the session cookie of every later request.
		/// </summary>
		public void sendLoginMessage()
		{
			AccountObj account = SingletonClass<AccountManager>.Instance.account;
			Send(AppConst.LoginServerUrl, "login", Data("accountName", account.accountName ?? "", "accountId", account.accountId ?? ""), node =>
			{
				HttpPostData.SetCacheSessionID("sid=" + node["sign"].AsString);
				LoginManager.Instance.OnLogin(node);
			}, code => LoginManager.Instance.OnLoginError(code));
		}

		public void sendBindMessage(string token)
		{
			Send(AppConst.LoginServerUrl, "bind", Data("token", token ?? ""), node => LoginManager.Instance.OnBind(node));
		}

		public void sendUnBindMessage()
		{
			Send(AppConst.LoginServerUrl, "unBind", Data(), node => LoginManager.Instance.OnUnBind(node));
		}

		#endregion

		#region game server

		public void sendLoginGameMessage()
		{
			Send(AppConst.GameServerUrl, "loginGame", Data(), node => LoginManager.Instance.OnLoginGame(node));
		}

		public void sendChangeNameMessage(string name)
		{
			Send(AppConst.GameServerUrl, "changeName", Data("name", name ?? ""), node => LoginManager.Instance.OnChangeName(node));
		}

		public void sendAcceptTaskMessage()
		{
			Send(AppConst.GameServerUrl, "acceptTask", Data(), node => Game.initTask(node));
		}

		/// <summary>
		/// type 0 refreshes the task for treasure, 1 refreshes it for free, 2 clears the slot's cooldown.
		/// </summary>
		public void sendUpdateTaskMessage(int index, int type)
		{
			Send(AppConst.GameServerUrl, "updateTask", Data("index", index, "type", type), node => Game.updateTask(node));
		}

		public void sendSubmitTaskMessage(int[] datas, int levelData)
		{
			Send(AppConst.GameServerUrl, "submitTask", Data("datas", Ints(datas), "levelData", levelData), node => Game.updateTask(node));
		}

		public void sendSubmitAchievementMessage(int[] datas)
		{
			Send(AppConst.GameServerUrl, "submitAchievement", Data("datas", Ints(datas)), node => Game.updateAchievement(node));
		}

		public void sendRewardAchievementMessage(int id)
		{
			Send(AppConst.GameServerUrl, "rewardAchievement", Data("id", id), node => Game.updateAchievement(node));
		}

		/// <summary>
		/// type 0 opens the box for free once its time is up, 1 pays treasure for the time left.
		/// </summary>
		public void sendOpenPrizeBoxMessage(int type)
		{
			Send(AppConst.GameServerUrl, "openPrizeBox", Data("type", type), node => Game.updatePrizeBox(node));
		}

		public void sendEnterLevelMessage(int levelID)
		{
			Send(AppConst.GameServerUrl, "enterLevel", Data("levelID", levelID), node => Game.OnEnterLevel(node));
		}

		/// <summary>
		/// The animals saved, the gold and prize cages collected, the score and the revives paid in
		/// gold during the level.
		/// </summary>
		public void sendExitLevelMessage(int[] animals, int gold, int cage, int score, int revive)
		{
			Send(AppConst.GameServerUrl, "exitLevel", Data("animals", Ints(animals), "gold", gold, "cage", cage, "score", score, "revive", revive), node => Game.OnExiteLevel(node));
		}

		public void sendBuyPetMessage(int id)
		{
			Send(AppConst.GameServerUrl, "buyPet", Data("id", id), node => Game.OnBuyPet(node));
		}

		public void sendUsePetMessage(int id)
		{
			Send(AppConst.GameServerUrl, "usePet", Data("id", id), node => Game.OnUsePet(node));
		}

		public void sendCancleUsePetMessage()
		{
			Send(AppConst.GameServerUrl, "cancelUsePet", Data(), node => Game.OnUsePet(node));
		}

		public void sendLevelUpTechnologyMessage()
		{
			Send(AppConst.GameServerUrl, "levelUpTechnology", Data(), node => Game.OnLevelUpTechnology(node));
		}

		public void sendAddGoldMessage(int amount)
		{
			Send(AppConst.GameServerUrl, "addGold", Data("amount", amount), node => Game.OnAddGold(node));
		}

		public void sendAddTreasurMessage(int amount)
		{
			Send(AppConst.GameServerUrl, "addTreasure", Data("amount", amount), node => Game.OnAddTreasure(node));
		}

		public void sendLevelUpAnimalMessage(int speciesID)
		{
			Send(AppConst.GameServerUrl, "levelUpAnimal", Data("id", speciesID), node => Game.OnUpdateSpecies(node));
		}

		public void sendRideSpeciesMessage(int speciesID)
		{
			Send(AppConst.GameServerUrl, "rideSpecies", Data("id", speciesID), node => Game.OnRideSpecies(node));
		}

		public void sendGetVedioPrizeMessage()
		{
			Send(AppConst.GameServerUrl, "getVedioPrize", Data(), node => Game.OnLoadVedioPrize(node));
		}

		public void sendGetVedioCountMessage()
		{
			Send(AppConst.GameServerUrl, "getVedioCount", Data(), node => Game.OnLoadVedioTimes(node));
		}

		public void sendLoadMailMessage()
		{
			Send(AppConst.GameServerUrl, "loadMail", Data(), node => Game.OnLoadMail(node));
		}

		public void sendBuyFashionMessage(int id)
		{
			Send(AppConst.GameServerUrl, "buyFashion", Data("id", id), node => Game.OnBuyFashion(node));
		}

		public void sendEquipFashionMessage(int id)
		{
			Send(AppConst.GameServerUrl, "equipFashion", Data("id", id), node => Game.OnEquipFashion(node));
		}

		public void sendUnEquipFashionMessage(int id)
		{
			Send(AppConst.GameServerUrl, "unEquipFashion", Data("id", id), node => Game.OnUnEquipFashion(node));
		}

		public void sendLevelGuideMessage(int id)
		{
			Send(AppConst.GameServerUrl, "levelGuide", Data("id", id), node => Game.OnSendLevelGuide(node));
		}

		/// <summary>
		/// id is the ProductsData row (type 1) that trades treasure for gold.
		/// </summary>
		public void sendExchangeGoldMessage(int id)
		{
			Send(AppConst.GameServerUrl, "exchangeGold", Data("id", id), node => Game.OnExchangeGold(node));
		}

		/// <summary>
		/// gold is the amount missing; the server takes treasure at the EXCHANGE_GOLD_RATE.
		/// </summary>
		public void sendExchangeGoldByTreausureMessage(int gold)
		{
			Send(AppConst.GameServerUrl, "exchangeGoldByTreasure", Data("gold", gold), node => Game.OnExchangeGold(node));
		}

		public void sendGetRankListMessage(int map)
		{
			Send(AppConst.GameServerUrl, "getRankList", Data("map", map), node => Game.OnRequestRank(node));
		}

		#endregion

		#region pay server

		/// <summary>
		/// Sent once the store reports the purchase; the server pays only with the store's receipt
		/// and signature. The stored order is cleared once the server has accepted it.
		/// </summary>
		public void sendPurchaseMessage(string productID, string orderID, string signedData, string signature)
		{
			Send(AppConst.PayServerUrl, "purchase", Data("productID", productID ?? "", "orderID", orderID ?? "", "signedData", signedData ?? "", "signature", signature ?? ""), node =>
			{
				Game.clearPurchaseCache();
				if (UIManager.Instance() != null)
				{
					UIManager.Instance().ShowFullScreenMask(false);
				}
				Game.OnLoadTreasure(node);
			});
		}

		#endregion

		static HttpPostData Data(params object[] fields)
		{
			HttpPostData data = HttpPostData.CreateHttpPostData();
			for (int i = 0; i + 1 < fields.Length; i += 2)
			{
				data.Add((string)fields[i], fields[i + 1]);
			}
			return data;
		}

		/// <summary>
		/// An int array as the text of a JSON array, e.g. "[1,2,3]"; null gives "[]".
		/// </summary>
		static string Ints(int[] values)
		{
			return "[" + (values == null ? "" : string.Join(",", values)) + "]";
		}

		void Send(string server, string message, HttpPostData data, Action<JSONNode> onReply, Action<int> onError = null)
		{
			lastRequest = StartCoroutine(Request(lastRequest, server + message, data, onReply, onError));
		}

		IEnumerator Request(Coroutine previous, string url, HttpPostData data, Action<JSONNode> onReply, Action<int> onError)
		{
			if (previous != null)
			{
				yield return previous;
			}

			// The headers are read now, so a session set by the previous reply goes with this request.
			Dictionary<string, string> headers = data.GetHeaders();
			headers["Content-Type"] = "application/json";
			WWW www = new WWW(url, Encoding.UTF8.GetBytes(data.GetJsonData()), headers);
			yield return www;

			JSONNode node = null;
			if (string.IsNullOrEmpty(www.error))
			{
				try
				{
					node = JSON.Parse(www.text);
				}
				catch (Exception e)
				{
					Debug.LogError("NetManager: bad reply from " + url + ": " + e.Message);
				}
			}
			else
			{
				Debug.LogError("NetManager: " + url + ": " + www.error);
			}

			if (node == null)
			{
				ShowError(ERROR_SYSTEM);
			}
			else if (node["code"].AsInt == 0)
			{
				onReply(node);
			}
			else if (onError != null)
			{
				onError(node["code"].AsInt);
			}
			else
			{
				ShowError(node["code"].AsInt);
			}
		}

		/// <summary>
		/// Takes down the waiting box and the input mask that a request may have put up, and shows the
		/// error's text.
		/// </summary>
		void ShowError(int code)
		{
			Debug.Log("NetManager: error " + code);
			MessageBox.RemoveByTag(MessageBoxTag.LOADING);
			if (UIManager.Instance() != null)
			{
				UIManager.Instance().ShowFullScreenMask(false);
			}
			MessageBox.Show(PersistentSingleton<ConfigManager>.Instance.getError(code), MessageBox.ShowType.Normal, null, null, MessageBoxTag.NET_MESSAGE);
		}
	}
}
