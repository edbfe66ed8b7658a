using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.IO;
using JiniUtilities;
using System;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using CYVATIX.TBL;

public class WebAgent : MonoSingleton<WebAgent>
{
	string sessionkey;
	string maintenanceUrl = "http://game-cdn.example/maintenance.json";
	string url = System.Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? "https://game-api.example/jungle/api/";

	public string GetSessionkey
	{
		get{ return sessionkey; }
	}

	public static bool ValidateServerCertificate( object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors) 
	{
		return sslPolicyErrors == SslPolicyErrors.None;
	}
		
	IEnumerator processRequest(string api, IDictionary <string, object> dataParams, WebClientDelegate<IResult> eventSuccess=null, WebErrorDelegate eventFail=null, RestartDelegate restartDelegate=null )
	{
		yield return null;

		StreamReader _LoadResult = null;
		bool hasError = false;

		#if UNITY_EDITOR
		UnityEngine.Debug.LogFormat ("Restart Count: {0}-{1}", restartDelegate.Count(), api);
		#endif

		if(restartDelegate == null)
		{
			restartDelegate = (RestartDelegate)GameManagerContainer.Instance.SendRestartWebclient;
		}
		else if (restartDelegate.Count () >= 7)
		{
			GameManagerContainer.Instance.eventDisconnected ();
			yield break;
		}
		else
		{
			restartDelegate += (RestartDelegate)GameManagerContainer.Instance.SendRestartWebclient;
		}

		#if LOGIN_UI_TEST
		EventSystem.Handler.Broadcast(new EventSystem.Msg.GamePauseRequest(true));
		#endif

		string bindUrl = url + api;

		string BuildParam(IDictionary<string, object> parameters)
		{
			bool first = true;
			StringBuilder sbParam = new StringBuilder("?");
			foreach (KeyValuePair<string, object> p in parameters)
			{
				if (first)
					first = false;
				else
					sbParam.Append("&");

				sbParam.Append(p.Key);
				sbParam.Append("=");
				sbParam.Append(Uri.EscapeDataString(Convert.ToString(p.Value)));
			}

			return sbParam.ToString();
		}

		void appendParamString(string key, object value)
		{
			dataParams[key] = value;
		}

		void removeParamString(string key)
		{
			if (dataParams.ContainsKey(key))
				dataParams.Remove(key);
		}

		#region start Request
		{
			DateTime GetUtcGmt()
			{
				return DateTime.Now.Date.AddDays(-1);
			}

			void SetMobileTime(long vaildTime, long localTimeMsec)
			{
				GameManagerContainer.Instance.validTime = vaildTime;
				GameManagerContainer.Instance.localTimeMsec = localTimeMsec;

				System.DateTime utcGmt = GetUtcGmt();
				GameManagerContainer.Instance.MobileLocalTimeSig.Value = (long)(localTimeMsec - (System.DateTime.Now - utcGmt).TotalMilliseconds);
			}

			if (dataParams == null) dataParams = new Dictionary<string, object>();

			lock (dataParams)
			{
				appendParamString("os", SystemInfo.operatingSystem);
				appendParamString("app", Application.bundleIdentifier == null ? "" : Application.bundleIdentifier); //예: default.app
				appendParamString("version", AppDataManager.Instance.GetCurAppVerCode);
				appendParamString("screen_size", Screen.width + "x" + Screen.height);
#if !UNITY_EDITOR && UNITY_ANDROID
			appendParamString("device", SystemInfo.deviceModel);
#elif !UNITY_EDITOR && UNITY_IOS
		appendParamString("device", UnityEngine.iOS.Device.generation.ToString());
#else
				if (dataParams.ContainsKey("device"))
					removeParamString("device");
#endif
				appendParamString("ads_id", AppDataManager.Instance.Get_Ads_ID());
				appendParamString("k", dataParams.Hash(true));
				if (!dataParams.ContainsKey("mobile_local_time"))
				{
					System.DateTime utcGmt = GetUtcGmt().AddMilliseconds(GameManagerContainer.Instance.MobileLocalTimeSig.Value);
					appendParamString("mobile_local_time", Utils.DateTimeFormatString(utcGmt));
				}
			}

			BigDouble.convString = "0.##";
			string queryParam = BuildParam(dataParams);

			try
			{
				SetMobileTime(GameManagerContainer.Instance.MobileLocalTimeSig.Value, GameManagerContainer.Instance.localTimeMsec);

				using (WebClient _Web = new WebClient())
				{
#if UNITY_EDITOR
					_Web.Encoding = System.Text.Encoding.Unicode;
#else
				_Web.Encoding = System.Text.Encoding.UTF8;
#endif
					_LoadResult = new StreamReader(_Web.OpenRead(bindUrl + queryParam));
				}
			}
			catch (System.Exception)
			{
				hasError = true;
				UnityEngine.Debug.Log("processRequest  : " + hasError);
			}
		}
		#endregion

		if (_LoadResult != null)
		{
			if (_LoadResult.BaseStream.CanTimeout) _LoadResult.BaseStream.ReadTimeout = 1000;
			while (_LoadResult.Peek() == -1)
			{
				yield return null;
			}
		}
		UnityEngine.Debug.Log("recv  : " + _LoadResult);
		CYVATIX.WebResult result = null;
		
		if (hasError == false )
		{
			char[] buffer = new char[2048];
			StringBuilder sb = new StringBuilder();
			for (int ct = _LoadResult.Read(buffer, 0, buffer.Length); ct > 0; ct = _LoadResult.Read(buffer, 0, buffer.Length))
			{
				bool IsNotEmpty = false;
				for (int i = 0; i < 2048; i++)
				{
					if (buffer[i] != '\0')
					{
						IsNotEmpty = true;
						break;
					}
				}
				if (IsNotEmpty == false)
					break;

				sb.Append(buffer, 0, ct);
			}
			string resultData = sb.ToString();
			_LoadResult.Dispose();
			var splitResult = resultData.Split(new char[] { '&' }, 2);
			string resultCode = splitResult[0];

			if (resultCode == "88888") // 세션 끊어짐 (120분 경과)
			{
				SendSessionOut();
			}
			else if (resultCode == "33333") // 네트웍 단선
			{
				SendNetworkDisconnect();
			}
			else
			{
				#if UNITY_EDITOR
				UnityEngine.Debug.LogFormat("resultCode[{0}] - {1}", resultCode, resultData);
				#endif
				result = new CYVATIX.WebResult(resultData);
				UnityEngine.Debug.LogFormat("resultCode[{0}] - {1}", resultCode, result);

				if (result.resultCode == 0)
				{
					if (result is IWebResult)
						(result as IWebResult).Handling();

					if (eventSuccess != null)
						eventSuccess(result);
				}
				else
				{
					var windows = LayerManager.Instance.FindWindowsForName("popup_connect_lost");
					if( windows == null )
					{
						result.DefaultHandling();
					}
					else 
					{
						UnityEngine.Debug.Log("Non Default Handling ! : WebAgent.Recv");
					}
				}
			}
		}
		else
		{
			int restartCount = restartDelegate.Count();

			#if UNITY_EDITOR
			UnityEngine.Debug.LogFormat ("Restart Count: {0}-{1}", restartDelegate.Count(), api);
			#endif

			if( restartCount >= 5 && eventFail != null )
			{
				eventFail(result);
			}
			else
			{
				restartDelegate();
			}
		}

		#if LOGIN_UI_TEST 
		EventSystem.Handler.Broadcast(new EventSystem.Msg.GamePauseRequest(false));
		#endif
    }

	public void SendSessionOut()
	{
        GameManagerContainer.Instance.isLoadingCompleted = false;
        EventSystem.Handler.Broadcast(new EventSystem.Msg.GotoLoading("서버와의 접속이 오래되어,\n연결이 끊겼습니다.\n아래 확인 버튼을 터치하여\n다시 시작해주세요."));
    }

    public void SendNetworkDisconnect()
    {
        GameManagerContainer.Instance.isLoadingCompleted = false;
        EventSystem.Handler.Broadcast(new EventSystem.Msg.GotoLoading("네트웍 연결이 불안정 하여, 다시 시작합니다."));
    }


	public void CheckAppVersion(int major, int minor, WebClientDelegate<IResult> eventSuccess = null, WebErrorDelegate eventFail = null, RestartDelegate eventRestart = null)
	{
		Dictionary<string, object> param = new Dictionary<string, object>( );
		param.Add("major", string.Empty + major);		
		param.Add("minor", string.Empty + minor);		
		StartCoroutine(processRequest( "check_version.do", param, eventSuccess, eventFail, eventRestart) );
	}

	public void Login(string userid, WebClientDelegate<IResult> eventSuccess = null, WebErrorDelegate eventFail = null, RestartDelegate eventRestart = null)
	{
		string token = PlayerPrefs.GetString("TOKEN", null);
		string player_Id = PlayerPrefs.GetString("ONESIGNAL", null);

		Dictionary<string, object> param = new Dictionary<string, object>();
		param.Add("userid", userid);
		param.Add("player_id", player_Id);
		param.Add("token", token);

        StartCoroutine(processRequest("get_account.do", param, eventSuccess, eventFail, eventRestart));
	}

	public void CheckDuplicateAccountSync(string userid, WebClientDelegate<IResult> eventSuccess = null, WebErrorDelegate eventFail = null, RestartDelegate eventRestart = null )
	{
  		Dictionary<string, object> param = new Dictionary<string, object>();
		param.Add("account_id", userid);
		StartCoroutine(processRequest("check_account_id.do", param, eventSuccess, eventFail, eventRestart));
	}

	public void AccountSync(string guestid, string userid, WebClientDelegate<IResult> eventSuccess = null, WebErrorDelegate eventFail = null, RestartDelegate eventRestart = null )
	{
  		Dictionary<string, object> param = new Dictionary<string, object>();
		param.Add("guest_id", guestid);
		param.Add("account_id", userid);

		StartCoroutine(processRequest("account_connect.do", param, eventSuccess, eventFail, eventRestart));
	}

	public void VerifyName(string player_name, WebClientDelegate<IResult> eventSuccess = null, WebErrorDelegate eventFail = null, RestartDelegate eventRestart = null)
	{
		byte[] bytes = System.Text.Encoding.UTF8.GetBytes (player_name);

		Dictionary<string, object> param = new Dictionary<string, object>();
		param.Add("player_name", Convert.ToBase64String(bytes));
		StartCoroutine(processRequest("verify_player_name.do", param, eventSuccess, eventFail, eventRestart));
	}

	public void GetUserData(string sid, WebClientDelegate<IResult> eventSuccess = null, WebErrorDelegate eventFail = null, RestartDelegate eventRestart = null)
	{
		Dictionary<string, object> param = new Dictionary<string, object>();
		param.Add("sid", sid);
		StartCoroutine(processRequest("get_user.do", param, eventSuccess, eventFail, eventRestart));
	}
		
	public void UpdateJunglePoint(string sid, int point, WebClientDelegate<IResult> eventSuccess = null, WebErrorDelegate eventFail = null, RestartDelegate eventRestart = null)
	{
	}

	public void ChangePlayerAvatar(string sid, int avatar_type, string new_name, WebClientDelegate<IResult> eventSuccess = null, WebErrorDelegate eventFail = null, RestartDelegate eventRestart = null)
	{
		byte[] bytes = System.Text.Encoding.UTF8.GetBytes (new_name);

		Dictionary<string, object> param = new Dictionary<string, object>();
		param.Add("sid", sid);
		param.Add("avatar_type", avatar_type);
		param.Add("new_name", Convert.ToBase64String(bytes));
		StartCoroutine(processRequest("change_player_avatar.do", param, eventSuccess, eventFail, eventRestart));
	}

	public void RegisterIgrasCard(string sid, int card_id, WebClientDelegate<IResult> eventSuccess = null, WebErrorDelegate eventFail = null, RestartDelegate eventRestart = null)
	{
		Dictionary<string, object> param = new Dictionary<string, object>();
		param.Add("sid", sid);
		param.Add("card_id", card_id);
		StartCoroutine(processRequest("register_igras_card.do", param, eventSuccess, eventFail, eventRestart));
	}

	public void RegisterSkillCard(string sid, int card_id, WebClientDelegate<IResult> eventSuccess = null, WebErrorDelegate eventFail = null, RestartDelegate eventRestart = null)
	{
		Dictionary<string, object> param = new Dictionary<string, object>();
		param.Add("sid", sid);
		param.Add("card_id", card_id);
		StartCoroutine(processRequest("register_skill_card.do", param, eventSuccess, eventFail, eventRestart));
	}

	public void RegisterItemCard(string sid, int card_id, WebClientDelegate<IResult> eventSuccess = null, WebErrorDelegate eventFail = null, RestartDelegate eventRestart = null)
	{
		Dictionary<string, object> param = new Dictionary<string, object>();
		param.Add("sid", sid);
		param.Add("card_id", card_id);
		StartCoroutine(processRequest("register_item_card.do", param, eventSuccess, eventFail, eventRestart));
	}

	public void BuyIgrasCard(string sid, string card_id, WebClientDelegate<IResult> eventSuccess = null, WebErrorDelegate eventFail = null, RestartDelegate eventRestart = null)
	{
		Dictionary<string, object> param = new Dictionary<string, object>();
		param.Add("sid", sid);
		param.Add("card_id", card_id);
		StartCoroutine(processRequest("buy_igras_card.do", param, eventSuccess, eventFail, eventRestart));
	}

	public void BuySkillCard(string sid, int card_id = 0, WebClientDelegate<IResult> eventSuccess = null, WebErrorDelegate eventFail = null, RestartDelegate eventRestart = null)
	{
		Dictionary<string, object> param = new Dictionary<string, object>();
		param.Add("sid", sid);
		param.Add("card_id", card_id);
		StartCoroutine(processRequest("buy_skill_card.do", param, eventSuccess, eventFail, eventRestart));
	}

	public void BuyItemCard(string sid, int card_id = 0, WebClientDelegate<IResult> eventSuccess = null, WebErrorDelegate eventFail = null, RestartDelegate eventRestart = null)
	{
		Dictionary<string, object> param = new Dictionary<string, object>();
		param.Add("sid", sid);
		param.Add("card_id", card_id.ToString());
		StartCoroutine(processRequest("buy_item_card.do", param, eventSuccess, eventFail, eventRestart));
	}

	public void DeleteSkillCard(string sid, int card_id, int count, WebClientDelegate<IResult> eventSuccess = null, WebErrorDelegate eventFail = null, RestartDelegate eventRestart = null)
	{
		Dictionary<string, object> param = new Dictionary<string, object>();
		param.Add("sid", sid);
		param.Add("card_id", card_id);
		param.Add("count", count);
		StartCoroutine(processRequest("delete_skill_card.do", param, eventSuccess, eventFail, eventRestart));
	}	

	public void DeleteItemCard(string sid, string card_id, int count, WebClientDelegate<IResult> eventSuccess = null, WebErrorDelegate eventFail = null, RestartDelegate eventRestart = null)
	{
		Dictionary<string, object> param = new Dictionary<string, object>();
		param.Add("sid", sid);
		param.Add("card_id", card_id);
		param.Add("count", count);
		StartCoroutine(processRequest("delete_item_card.do", param, eventSuccess, eventFail, eventRestart));
	}
	public void GetRank(int count, int offset, WebClientDelegate<IResult> eventSuccess = null, WebErrorDelegate eventFail = null, RestartDelegate eventRestart = null)
	{
		Dictionary<string, object> param = new Dictionary<string, object>();
		param.Add("count", count);
		param.Add("offset", offset);
		StartCoroutine(processRequest( "get_rank.do", param, eventSuccess, eventFail, eventRestart) );
	}

	public void CheckMaintenance(WebClientDelegate<IResult> eventSuccess = null, WebErrorDelegate eventFail = null, RestartDelegate eventRestart = null)
	{
		Dictionary<string, object> param = new Dictionary<string, object>();
		StartCoroutine(processRequest("check_maintenance.do", param, eventSuccess, eventFail, eventRestart));
	}

	public void GetNotice(WebClientDelegate<IResult> eventSuccess = null, WebErrorDelegate eventFail = null, RestartDelegate eventRestart = null)
	{
		Dictionary<string, object> param = new Dictionary<string, object>();
		StartCoroutine(processRequest("get_notice.do", param, eventSuccess, eventFail, eventRestart));
	}

    public void UpdateSingleGameResult(string sid, bool win, Table_BattleResult.Data.Values reward, WebClientDelegate<IResult> eventSuccess = null, WebErrorDelegate eventFail = null, RestartDelegate eventRestart = null)
    {
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("sid", sid);
        param.Add("win", win ? "1" : "0");
        param.Add("battle_result_id", reward._key);
        StartCoroutine(processRequest("update_single_game_result.do", param, eventSuccess, eventFail, eventRestart));
    }

    string[] ToStringArray(int[] array)
    {
        var list = new List<string>();
        foreach (var v in array)
        {
            list.Add(v.ToString());
        }
        return list.ToArray();
    }

    public void UseCards(string sid, int[] igras_keys, int[] item_keys, int[] skill_keys, WebClientDelegate<IResult> eventSuccess = null, WebErrorDelegate eventFail = null, RestartDelegate eventRestart = null)
    {
        UseCards(sid, ToStringArray(igras_keys), ToStringArray(item_keys), ToStringArray(skill_keys), eventSuccess, eventFail, eventRestart);
    }

    public void UseCards(string sid, string[] igras_keys, string[] item_keys, string[] skill_keys, WebClientDelegate<IResult> eventSuccess = null, WebErrorDelegate eventFail = null, RestartDelegate eventRestart = null)
    {
		Dictionary<string, object> param = new Dictionary<string, object>();
		param.Add("sid", sid);
        param.Add("igras_keys", string.Join(",", igras_keys));
        param.Add("item_keys", string.Join(",", item_keys));
        param.Add("skill_keys", string.Join(",", skill_keys));
		StartCoroutine(processRequest( "use_cards.do", param, eventSuccess, eventFail, eventRestart) );
	}


	public void GetLetterbox(string sid, WebClientDelegate<IResult> eventSuccess = null, WebErrorDelegate eventFail = null, RestartDelegate eventRestart = null)
	{
		Dictionary<string, object> param = new Dictionary<string, object>();
		param.Add("sid", sid);
		StartCoroutine(processRequest("get_user_mailbox.do", param, eventSuccess, eventFail, eventRestart));
	}

	public void SetLetterbox(string sid, int letterId, WebClientDelegate<IResult> eventSuccess = null, WebErrorDelegate eventFail = null, RestartDelegate eventRestart = null)
	{
		Dictionary<string, object> param = new Dictionary<string, object>();
		param.Add("sid", sid);
		param.Add("mailbox_id", letterId);
		StartCoroutine(processRequest("receive_user_mailbox.do", param, eventSuccess, eventFail, eventRestart));
	}
    public void SetLetterbox_All(string sid, WebClientDelegate<IResult> eventSuccess = null, WebErrorDelegate eventFail = null, RestartDelegate eventRestart = null)
    {
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("sid", sid);
        StartCoroutine(processRequest("receive_all_user_mailbox.do", param, eventSuccess, eventFail, eventRestart));
    }

}
