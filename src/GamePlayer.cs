/*
 * Holds the signed-in player's server record and card inventory as one shared instance, and runs
 * the login, account-sync and logout flows that fill and clear it. Both login entry points end in
 * LoginProcess, which wipes local state, trades a guest or social id for a session id through
 * WebAgent, stores that id and a guest flag in PlayerPrefs, then loads the user record and three
 * card lists. Each card kind is kept twice: a list gives ordered views and a dictionary keyed by
 * card_id gives lookups, and the add and set paths write both together. The stat properties read
 * userData directly, so they need SetPlayer or a finished login first. Account sync turns a stored
 * guest session into a social one by checking for a duplicate account and then linking the guest
 * id to the social id.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System.Collections.ObjectModel;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using JiniUtilities;

public class GamePlayer : GenericSingleton<GamePlayer> 
{
    public GlobalDefines.eBattleType player_battle_type;
    public int player_max_skill_card_slot;
    /// <summary>
    /// Starts at 1, while player_max_skill_card_slot starts at the int default of 0; neither is
    /// read or written anywhere else in this class.
    /// </summary>
    public int player_max_item_card_slot = 1;

    /// <summary>
    /// Null until SetPlayer runs and null again after Reset; the setter is protected, so outside
    /// code can change it only through SetPlayer.
    /// </summary>
    public TBUser userData { get; protected set; }
    /// <summary>
    /// Lets callers test for a loaded record before touching the properties below, which
    /// dereference userData without checking it.
    /// </summary>
    public bool IsValidUser
    {
        get { return userData != null; }
    }

    public string SID
    {
        get
        {
            return this.userData.sid.ToString();
        }
    }

    public string NAME
    {
        get
        {
            if (this.userData.player_name != null)
            {
                return this.userData.player_name.ToString();
            }
            else
            {
                return string.Empty;
            }
        }
    }

    public int SUMMONER
    {
        get { return this.userData.player_avatar; }
    }

    public int START_IGRAS_KEY
    {
        get { 
            // A value of 0 is logged as an error but still returned, so callers get 0 rather than
            // an exception.
            if(userData.player_start_igras_key == 0) {
                Debug.LogError("SET IGRAS KEY");
            }
            return userData.player_start_igras_key;
        }
    }

    public int GOLD
    {
        get { return this.userData.player_jpoint; }
    }

    /// <summary>
    /// The comparison is inclusive: with GOLD at 100, HasGold(100) is true and HasGold(101) is
    /// false.
    /// </summary>
    public bool HasGold(int point)
    {
        return GOLD >= point;
    }

    public void SetGold(int point)
    {
        // Hands the value to userData.SetJunglePoint; GOLD reads player_jpoint from that same
        // record, and nothing is cached in this class.
        this.userData.SetJunglePoint(point);
    }

    public int LEVEL 
    {
        get { return this.userData.player_level; }
    }

    public int PLAYCOUNT
    {
        get { return this.userData.player_playcount; }
    }

    public int WINCOUNT
    {
        get { return this.userData.player_wincount; }
    }

    public int RANK
    {
        get { return this.userData.player_rank; }
    }

    public int SCORE
    {
        get { return this.userData.player_score; }
    }

    public void SetSinglePlayInfo(int player_playscore, int player_playcount, int player_wincount, int player_rank)
    {
        // Updates the record that SCORE, PLAYCOUNT, WINCOUNT and RANK read, so those properties
        // show the change on their next read.
        userData.SetSinglePlayInfo(player_playscore, player_playcount, player_wincount, player_rank);
    }

    public SingleBattleInfo single_battle_info;
    #region Card List

    /// <summary>
    /// The lists keep insertion order for the read-only views and the Convert methods; the
    /// dictionaries below hold the same objects keyed by card_id for fast lookup.
    /// </summary>
    List<TBUserIgrasCards> userIgrasCardList = new List<TBUserIgrasCards>();
    List<TBUserSkillCards> userSkillCardList = new List<TBUserSkillCards>();
    List<TBUserItemCards> userItemCardList = new List<TBUserItemCards>();

    /// <summary>
    /// Keyed by long card_id; the int ids taken by the Use and Get methods widen implicitly to long
    /// for these lookups. Each key matches exactly one list entry, because the add and set methods
    /// insert into both at once.
    /// </summary>
    Dictionary<long, TBUserIgrasCards> userIgrasCardDic = new Dictionary<long, TBUserIgrasCards>();
    Dictionary<long, TBUserSkillCards> userSkillCardDic = new Dictionary<long, TBUserSkillCards>();
    Dictionary<long, TBUserItemCards> userItemCardDic = new Dictionary<long, TBUserItemCards>();

    public void SetPlayer(TBUser userData)
    {
        // Replaces only the record and leaves the card collections as they are; LoginProcess runs
        // Reset before it calls this.
        this.userData = userData;
    }

    public int GetAllCardsCount()
    {
        // Starts at 1 before any row is seen. A row counts when it has copies left or remaining
        // time. Example: igras rows with counts 3 and 0 (remain_time 0), plus one skill row with
        // count 0 and remain_time 10, give 1 + 1 + 1 = 3.
        int count = 1; // gras
        foreach(TBUserIgrasCards row in userIgrasCardList) {
            if(row.card_count > 0 || row.remain_time > 0) {
                count++;
            }
        }

        foreach(TBUserSkillCards row in userSkillCardList) {
            if(row.card_count > 0 || row.remain_time > 0) {
                count++;
            }
        } 
        foreach(TBUserItemCards row in userItemCardList) {
            if(row.card_count > 0 || row.remain_time > 0) {
                count++;
            }
        }

        return count;
    }


    public void AddCard(TBUserIgrasCards card)
    {
        // A repeated card_id adds exactly one to the stored entry, whatever card_count the
        // incoming object carries, and the incoming object is dropped. A new id stores the passed
        // object itself in both collections, so later AddCount calls change the caller's instance.
        if (userIgrasCardDic.ContainsKey(card.card_id))
        {
            userIgrasCardDic[card.card_id].AddCount(1);
        }
        else
        {
            userIgrasCardList.Add(card);
            userIgrasCardDic.Add(card.card_id, card);
        }
    }


    public void UseIgrasCard(int key)
    {
        // Spends one copy only when the card is known and its count is above 0, so repeated calls
        // stop at 0; an unknown key does nothing and logs nothing.
        if (userIgrasCardDic.ContainsKey(key) && userIgrasCardDic[key].card_count > 0)
        {
            userIgrasCardDic[key].AddCount(-1);
        }
    }

    public void AddCard(TBUserSkillCards card)
    {
        // Uses the same merge rule as the igras overload: a repeated id gains one, and a new id is
        // stored by reference.
        if (userSkillCardDic.ContainsKey(card.card_id))
        {
            userSkillCardDic[card.card_id].AddCount(1);
        }
        else
        {
            userSkillCardList.Add(card);
            userSkillCardDic.Add(card.card_id, card);
        }
    }

    public void UseSkillCard(int key)
    {
        // Same guard as UseIgrasCard: the count stops at 0, and an unknown key is ignored.
        if (userSkillCardDic.ContainsKey(key) && userSkillCardDic[key].card_count > 0)
        {
            userSkillCardDic[key].AddCount(-1);
        }
    }

    public void AddCard(TBUserItemCards card)
    {
        if (userItemCardDic.ContainsKey(card.card_id))
        {
            userItemCardDic[card.card_id].AddCount(1);
        }
        else
        {
            userItemCardList.Add(card);
            userItemCardDic.Add(card.card_id, card);
        }
    }

    public void UseItemCard(int key)
    {
        // Same guard as UseIgrasCard, applied to item cards.
        if (userItemCardDic.ContainsKey(key) && userItemCardDic[key].card_count > 0)
        {
            userItemCardDic[key].AddCount(-1);
        }
    }

    public void SetCard(TBUserIgrasCards card)
    {
        // Unlike AddCard, an existing entry takes the incoming card_count and timelimit as
        // absolute values instead of gaining one. The passed object is kept only when the id is
        // new. Example: holding 5, SetCard with card_count 2 leaves 2, where AddCard would leave
        // 6.
        if (userIgrasCardDic.ContainsKey(card.card_id))
        {
            userIgrasCardDic[card.card_id].SetCount(card.card_count);
            userIgrasCardDic[card.card_id].SetTimelimit(card.timelimit);
        }
        else
        {
            userIgrasCardList.Add(card);
            userIgrasCardDic.Add(card.card_id, card);
        }
    }

    public void SetCard(TBUserSkillCards card)
    {
        // Uses the same overwrite rule as the igras overload.
        if (userSkillCardDic.ContainsKey(card.card_id))
        {
            userSkillCardDic[card.card_id].SetCount(card.card_count);
            userSkillCardDic[card.card_id].SetTimelimit(card.timelimit);
        }
        else
        {
            userSkillCardList.Add(card);
            userSkillCardDic.Add(card.card_id, card);
        }
    }

    public void SetCard(TBUserItemCards card)
    {
        // Uses the same overwrite rule as the igras overload.
        if (userItemCardDic.ContainsKey(card.card_id))
        {
            userItemCardDic[card.card_id].SetCount(card.card_count);
            userItemCardDic[card.card_id].SetTimelimit(card.timelimit);
        }
        else
        {
            userItemCardList.Add(card);
            userItemCardDic.Add(card.card_id, card);
        }
    }

    public CYVATIX.TBL.Table_Igras.Data.Values[] ConvertCharacterCards()
    {
        // Maps each owned card to its table row in list order and silently skips ids missing from
        // the table map, so the array can be shorter than the list. Cards whose count has dropped
        // to 0 are still included.
        List<CYVATIX.TBL.Table_Igras.Data.Values> values = new List<CYVATIX.TBL.Table_Igras.Data.Values>();
        foreach (TBUserIgrasCards row in userIgrasCardList)
        {
            if(CYVATIX.TBL.Table_Igras.Data._map.ContainsKey(row.card_id)) {
                values.Add(CYVATIX.TBL.Table_Igras.Data._map[row.card_id] );
            }            
        }
        return values.ToArray();
    }

    public CYVATIX.TBL.Table_Igras.Data.Values ConvertCharacterCard(TBUserIgrasCards card)
    {
        // Logs and returns null for an id that is not in the table, so callers must check the
        // result.
        if(CYVATIX.TBL.Table_Igras.Data._map.ContainsKey(card.card_id)) {
            return CYVATIX.TBL.Table_Igras.Data._map[card.card_id];
        }
        Debug.LogError("HAS NO ITEM : GetCharacterCard CARD ID "+card.card_id);
        return null;
    }


    public CYVATIX.TBL.Table_Skill.Data.Values[] ConvertSkillCards()
    {
        // Same mapping as ConvertCharacterCards, over skill cards and the skill table.
        List<CYVATIX.TBL.Table_Skill.Data.Values> values = new List<CYVATIX.TBL.Table_Skill.Data.Values>();
        foreach (TBUserSkillCards row in userSkillCardList)
        {
            if(CYVATIX.TBL.Table_Skill.Data._map.ContainsKey(row.card_id)) {
                values.Add(CYVATIX.TBL.Table_Skill.Data._map[row.card_id] );
            }            
        }
        return values.ToArray();
    }

    public CYVATIX.TBL.Table_Skill.Data.Values ConvertSkillCard(TBUserSkillCards card)
    {
        // Returns null with an error log when the skill table lacks the id.
        if(CYVATIX.TBL.Table_Skill.Data._map.ContainsKey(card.card_id)) {
            return CYVATIX.TBL.Table_Skill.Data._map[card.card_id];
        }
        Debug.LogError("HAS NO ITEM : GetSkillCard CARD ID "+card.card_id);
        return null;
    }

    public CYVATIX.TBL.Table_Item.Data.Values[] ConvertItemCards()
    {
        // Same mapping as ConvertCharacterCards, over item cards and the item table.
        List<CYVATIX.TBL.Table_Item.Data.Values> values = new List<CYVATIX.TBL.Table_Item.Data.Values>();
        foreach (TBUserItemCards row in userItemCardList)
        {
            if(CYVATIX.TBL.Table_Item.Data._map.ContainsKey(row.card_id)) {
                values.Add(CYVATIX.TBL.Table_Item.Data._map[row.card_id] );
            }            
        }
        return values.ToArray();
    }

     public CYVATIX.TBL.Table_Item.Data.Values ConvertItemCard(TBUserItemCards card)
    {
        // Returns null with an error log when the item table lacks the id.
        if(CYVATIX.TBL.Table_Item.Data._map.ContainsKey(card.card_id)) {
            return CYVATIX.TBL.Table_Item.Data._map[card.card_id];
        }
        Debug.LogError("HAS NO ITEM : GetItemCard CARD ID "+card.card_id);
        return null;
    }

    public bool HasIgrasCard(int card_id)
    {
        // True for any stored id, even one whose count has been spent down to 0 through
        // UseIgrasCard.
        if (userIgrasCardDic.ContainsKey(card_id))
        {
            return true;
        }
        return false;
    }

    public TBUserIgrasCards GetIgrasCard(int card_id)
    {
        // Returns the stored instance itself, so any change made to it shows in both the list and
        // the dictionary.
        if (userIgrasCardDic.ContainsKey(card_id))
        {
            return userIgrasCardDic[card_id];
        }
        Debug.LogError("CAN NOT FIND CARD " + card_id);
        return null;
    }

    public int GetIgrasCardCount(int card_id)
    {
        // An unknown id returns 0 with an error log, and a held card spent down to 0 also returns
        // 0 without one, so the count alone cannot tell the two apart.
        if (userIgrasCardDic.ContainsKey(card_id))
        {
            return userIgrasCardDic[card_id].card_count;
        }
        Debug.LogError("CAN NOT FIND CARD " + card_id);
        return 0;
    }

    public TBUserSkillCards GetSkillCard(int card_id)
    {
        if (userSkillCardDic.ContainsKey(card_id))
        {
            return userSkillCardDic[card_id];
        }
        Debug.LogError("CAN NOT FIND CARD " + card_id);
        return null;
    }

    public int GetSkillCardCount(int card_id)
    {
        // Same lookup rule as GetIgrasCardCount: an unknown id returns 0 and logs.
        if (userSkillCardDic.ContainsKey(card_id))
        {
            return userSkillCardDic[card_id].card_count;
        }
        Debug.LogError("CAN NOT FIND CARD " + card_id);
        return 0;
    }

    public TBUserItemCards GetItemCard(int card_id)
    {
        if (userItemCardDic.ContainsKey(card_id))
        {
            return userItemCardDic[card_id];
        }
        Debug.LogError("CAN NOT FIND CARD " + card_id);
        return null;
    }

    public int GetItemCardCount(int card_id)
    {
        // Same lookup rule as GetIgrasCardCount: an unknown id returns 0 and logs.
        if (userItemCardDic.ContainsKey(card_id))
        {
            return userItemCardDic[card_id].card_count;
        }
        Debug.LogError("CAN NOT FIND CARD " + card_id);
        return 0;
    }

    public ReadOnlyCollection<TBUserIgrasCards> UserIgrasCardList
    {
        get
        {
            // AsReadOnly wraps the live list without copying, so later adds or a Reset show
            // through a view that was already returned; the card objects inside can still be
            // changed.
            return userIgrasCardList.AsReadOnly();
        }
    }

    public ReadOnlyCollection<TBUserSkillCards> UserSkillCardList
    {
        get
        {
            return userSkillCardList.AsReadOnly();
        }
    }

    public ReadOnlyCollection<TBUserItemCards> UserItemCardList
    {
        get
        {
            return userItemCardList.AsReadOnly();
        }
    }
    #endregion

    #region Google Login

    /// <summary>
    /// Stops InitGooglePlay from activating twice. Reset clears it, so the first InitGooglePlay
    /// after a login or logout builds and activates the platform again.
    /// </summary>
    bool is_googleInitialized = false;

    public void InitGooglePlay()
    {
        if (is_googleInitialized)
        {
            return;
        }

        // Installs the default builder configuration, turns off plugin debug logging and makes
        // Play Games the active Social platform, which Social.localUser.Authenticate in Login and
        // AccountSync depends on.
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();
        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.DebugLogEnabled = false;
        PlayGamesPlatform.Activate();
        is_googleInitialized = true;
    }

    /// <summary>
    /// 앱 유니크 아이디를 돌려준다. 
    /// 안드로이드 8.0부터는 GUEST PLAYER ID 를 획득할 수 없으므로 앱유니크 아이디로 대체한다.
    /// </summary>
    public string GetSocialUniqueId(bool is_guest)
    {
        // Guest ids come from GameUtils.GetUniqueID rather than the social layer, so a guest login
        // works without Authenticate; the non-guest id means something only after Social.localUser
        // has authenticated.
        if (is_guest)
        {
            return GameUtils.GetUniqueID(false);
        }
        return Social.localUser.id;
    }

    #endregion

    #region Login / Logout

    public bool IsSigned
    {
        get
        {
            // Reads only PlayerPrefs and never userData, so the result survives restarts and can
            // be true before any record is loaded. Example: a guest flag of 1 with a non-empty sid
            // gives false; a flag of 0, or a missing key that defaults to 0, with a sid set gives
            // true.
            bool isGuest = PlayerPrefs.GetInt("PLAYER_IS_GUEST", 0) == 1;
            string sid = PlayerPrefs.GetString("PLAYER_SID", string.Empty);
            return (!isGuest && !string.IsNullOrEmpty(sid));
        }
    }

    public void GuestLogin(System.Action loginSuccess = null, System.Action loginFail = null)
    {
        // Skips Social authentication and goes straight to the server login with the
        // device-derived id.
        LoginProcess(true, loginSuccess, loginFail);
    }

    public void Login(System.Action loginSuccess = null, System.Action loginFail = null, bool is_guest = false)
    {
        // LoginProcess runs only after authentication succeeds; a failed authentication calls
        // loginFail without touching local state or PlayerPrefs.
        Social.localUser.Authenticate((bool success) =>
        {
            Debug.Log("GoogleLogin cb Authenticate");
            if (success == true)
            {
                Debug.Log("Social.localUser.Authenticate success");
                LoginProcess(is_guest, loginSuccess, loginFail);
            }
            else
            {
                if (loginFail != null)
                {
                    loginFail();
                }
            }
        });
    }

    private void LoginProcess(bool is_guest = false, System.Action loginSuccess = null, System.Action loginFail = null)
    {
        // Clears the previous record and cards first. Without this step, AddCard would merge the
        // new server lists into the old ones and add one to every card_id already held.
        Reset();
        Debug.Log("Social.localUser.id " + GetSocialUniqueId(is_guest) + " Social.localUser.userName " + Social.localUser.userName);

        MonoSingleton<WebAgent>.Instance.Login(GetSocialUniqueId(is_guest), result =>
        {
            // Result
            if (result.Error == 0)
            {
                string sid = result.ResultDictionary["sid"].ToString();

                Debug.Log("WebAgent sid received");
                // Saved before the user data is fetched, so a later GetUserData failure still
                // leaves the sid and guest flag stored, and IsSigned can then be true.
                PlayerPrefs.SetInt("PLAYER_IS_GUEST", is_guest ? 1 : 0);
                PlayerPrefs.SetString("PLAYER_SID", sid);
                PlayerPrefs.Save();

                MonoSingleton<WebAgent>.Instance.GetUserData(sid,
                    resultUserData =>
                    {
                        if (resultUserData.Error == 0)
                        {
                            // The record is set before any card is added, and all three lists load
                            // before loginSuccess runs, so success handlers see a complete
                            // inventory.
                            var userDic = (IDictionary<string, object>)resultUserData.ResultDictionary["userdata"];
                            var userData = new TBUser(userDic);
                            SetPlayer(userData);
                            Debug.Log("loginSuccess");
                            IList<object> list = (IList<object>)resultUserData.ResultDictionary["igras_cards"];
                            Debug.Log("igras_cards " + list.Count);
                            foreach (object row in list)
                            {
                                // On an inventory that has just been reset, each row is stored as
                                // new; a card_id repeated within one server list would instead add
                                // one to the first row.
                                AddCard(new TBUserIgrasCards((IDictionary<string, object>)row));
                            }
                            list = (IList<object>)resultUserData.ResultDictionary["item_cards"];
                            Debug.Log("item_cards " + list.Count);
                            foreach (object row in list)
                            {
                                AddCard(new TBUserItemCards((IDictionary<string, object>)row));
                            }
                            list = (IList<object>)resultUserData.ResultDictionary["skill_cards"];
                            Debug.Log("skill_cards " + list.Count);
                            foreach (object row in list)
                            {
                                AddCard(new TBUserSkillCards((IDictionary<string, object>)row));
                            }

                            if (loginSuccess != null)
                            {
                                loginSuccess();
                            }
                        }
                        else
                        {
                            Debug.LogError("GetUserData ERROR : " + resultUserData.Error);
                            if (loginFail != null)
                            {
                                loginFail();
                            }
                        }
                    },
                    (error) =>
                    {
                        Debug.LogError("ERROR REQUEST ID " + error.RequestID);
                        Debug.LogError(error.WebErrorMessage);
                        if (loginFail != null)
                        {
                            loginFail();
                        }
                    }
                );
            }
            else
            {
                Debug.Log("LOGIN ERROR : " + result.Error);
                if (loginFail != null)
                {
                    loginFail();
                }
            }
        },
        (error) =>
        {
            Debug.LogError("ERROR REQUEST ID " + error.RequestID);
            Debug.LogError(error.WebErrorMessage);
            if (loginFail != null)
            {
                loginFail();
            }
        });
    }

    /// <summary>
    /// 계정 동기화 
    /// </summary>
    public void AccountSync(System.Action loginSuccess = null, System.Action loginFail = null, System.Action loginDuplicate = null)
    {
        // A stored non-guest sid skips Social authentication. Otherwise authentication comes
        // first, so that GetSocialUniqueId(false) returns the social id the duplicate check sends.
        if (IsSigned)
        {
            CheckDuplicateAccountSync(loginSuccess, loginFail, loginDuplicate);
        }
        else
        {
            Social.localUser.Authenticate((bool success) =>
            {
                Debug.Log("GoogleLogin cb Authenticate");
                if (success == true)
                {
                    Debug.Log("GAMEPLAYER :: Social.localUser.Authenticate success");
                    CheckDuplicateAccountSync(loginSuccess, loginFail, loginDuplicate);
                }
                else
                {
                    if (loginFail != null)
                    {
                        loginFail();
                    }
                }
            });
        }


    }

    /// <summary>
    /// 중복여부 체크하고 동기화를 진행합니다. 
    /// </summary>
    private void CheckDuplicateAccountSync(System.Action loginSuccess = null, System.Action loginFail = null, System.Action loginDuplicate = null)
    {
        // Sends only the social id; the server's result field decides which callback runs.
        MonoSingleton<WebAgent>.Instance.CheckDuplicateAccountSync(GetSocialUniqueId(false), result =>
        {
            // Result
            if (result.Error == 0)
            {
                // Matches only the spellings true and True; any other value, including false,
                // means no duplicate and goes on to the sync. When a duplicate is found,
                // loginDuplicate wins, and loginFail is used only if no duplicate handler was
                // passed.
                string resultState = result.ResultDictionary["result"].ToString();

                Debug.Log("resultState = " + resultState);
                if (resultState == "true" || resultState == "True")
                {
                    if (loginDuplicate != null)
                    {
                        loginDuplicate();
                    }
                    else if (loginFail != null)
                    {
                        loginFail();
                    }
                }
                else
                {
                    AccountSyncProcess(loginSuccess, loginFail);
                }
            }
            else
            {
                Debug.Log("LOGIN ERROR : " + result.Error);
                if (loginFail != null)
                {
                    loginFail();
                }
            }
        },
        (error) =>
        {
            Debug.LogError("ERROR REQUEST ID " + error.RequestID);
            Debug.LogError(error.WebErrorMessage);
            if (loginFail != null)
            {
                loginFail();
            }
        });
    }

    /// <summary>
    /// 이미 계정이 있음을 알려 주고 그럼에도 계정 동기화를 진행 하는 경우
    /// </summary>
    public void SetDuplicateAccountSync(System.Action loginSuccess = null, System.Action loginFail = null)
    {
        // Skips the duplicate check and links the accounts directly.
        AccountSyncProcess(loginSuccess, loginFail);
    }

    private void AccountSyncProcess(System.Action loginSuccess = null, System.Action loginFail = null)
    {
        Debug.Log("Social.guestid " + GetSocialUniqueId(true) + "Social.localUser.id " + GetSocialUniqueId(false) + " Social.localUser.userName " + Social.localUser.userName);

        // Sends the guest id and the social id together to link them; the stored sid is not
        // changed here.
        MonoSingleton<WebAgent>.Instance.AccountSync(GetSocialUniqueId(true), GetSocialUniqueId(false), result =>
        {
            // Result
            if (result.Error == 0)
            {
                string resultState = result.ResultDictionary["result"].ToString();

                Debug.Log("resultState = " + resultState);
                if (resultState == "true" || resultState == "True")
                {
                    // Clearing the guest flag while the existing sid stays in place is what makes
                    // IsSigned true after a guest session is synced.
                    PlayerPrefs.SetInt("PLAYER_IS_GUEST", 0);
                    PlayerPrefs.Save();
                    if (loginSuccess != null)
                    {
                        loginSuccess();
                    }
                }
                else
                {
                    if (loginFail != null)
                    {
                        loginFail();
                    }
                }
            }
            else
            {
                Debug.Log("LOGIN ERROR : " + result.Error);
                if (loginFail != null)
                {
                    loginFail();
                }
            }
        },
        (error) =>
        {
            Debug.LogError("ERROR REQUEST ID " + error.RequestID);
            Debug.LogError(error.WebErrorMessage);
            if (loginFail != null)
            {
                loginFail();
            }
        });
    }

    public void PlayGamesLogout()
    {
        PlayGamesPlatform.Instance.SignOut();
    }

    public void Logout()
    {
        // Signs out of Play Games, clears in-memory state and removes both PlayerPrefs keys, so
        // IsSigned is false afterwards.
        PlayGamesLogout();
        Reset();

        PlayerPrefs.DeleteKey("PLAYER_IS_GUEST");
        PlayerPrefs.DeleteKey("PLAYER_SID");
        PlayerPrefs.Save();
    }


    #endregion

    public System.Collections.IEnumerator GetLetterbox()
    {
        // Works as a coroutine: it starts the request, then yields at each frame end until either
        // callback sets get_result, so a caller that yields on it resumes only after the letters
        // are added. It uses this instance's SID, so a loaded user record is required.
        bool get_result = false;
        MonoSingleton<WebAgent>.Instance.GetLetterbox(GenericSingleton<GamePlayer>.Instance.SID, result =>
        {
            // Convert.ToBoolean accepts a bool or the strings True and False in any case; when the
            // result is false, nothing is added but the wait still ends.
            if (System.Convert.ToBoolean(result.ResultDictionary["result"]))
            {
                IList<object> maillist = (IList<object>)result.ResultDictionary["mailbox"];
                foreach (object row in maillist)
                {
                    var data = new TBLetter((IDictionary<string, object>)row);
                    MonoSingleton<GameLetterboxManager>.Instance.AddLetter(data);
                }
            }
            get_result = true;
                    
        },
        (error) =>
        {
            get_result = true;
            Debug.LogError("GetLetterbox" + error.WebErrorMessage);
        });

        while (!get_result)
        {
            yield return new WaitForEndOfFrame();
        }
    }




    void Reset()
    {
        // Empties the record, all six collections and the Google init flag. PlayerPrefs are left
        // alone here; Logout deletes those keys itself.
        userData = null;
        userIgrasCardList.Clear();
        userSkillCardList.Clear();
        userItemCardList.Clear();

        userIgrasCardDic.Clear();
        userSkillCardDic.Clear();
        userItemCardDic.Clear();

        is_googleInitialized = false;
    }


}
