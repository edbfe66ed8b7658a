/*
 * Runs one battle as a singleton, keeping one entry per player type. Init attaches helper
 * components, listens for time-scale changes and registers the battle states. Callers then
 * register each player's summoner row, creature key and cards into two index-aligned lists, load
 * the map with InitMap and call StartBattle. StartBattle spawns summoners, creatures and Rocky
 * from those lists, resets round bookkeeping, checks whether the match can ever end, enters
 * Summon, picks a reward row and, in single-player modes, reports spent inventory cards to the
 * server. State classes read and append per-round results here.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using JiniUtilities;
using UnityEngine;
using CYVATIX.TBL;

public class BattleManager : Singleton<BattleManager>, EventSystem.Listener {
    private TimeScaler _timeScaler;
    public SingleBattleInfo single_battle_info;

    private GameObject _battleObj;
    private GameObject _summonersParentObj;
    private GameObject _igrasParentObj;
    private Rocky _rocky;
    private CollisionChecker _collisionChecker;
    private int _skillRound;
    private ProjectileManager _projectileManager;
    private bool _pauseAtLostMapFocusing = true;
    /// <summary>
    /// Set at the end of InitMap and never cleared here, so every later InitMap call returns at
    /// once and the maps load only once per manager.
    /// </summary>
    private bool _isMapLoading;
    private bool _isBattleStarted;
    private bool _isEndlessGame;

    /// <summary>
    /// Stays 5 unless Init sees the RandomSkill_WithFriend battle type, which sets it to 0.
    /// </summary>
    public int max_card_slot = 5;

    public TimeScaler TimeScaler
    {
        get
        {
            return this._timeScaler;
        }
    }

    public bool PauseAtLostMapFocusing
    {
        set
        {
            this._pauseAtLostMapFocusing = value;
        }
    }

    /// <summary>
    /// One registered player: the creature table key, whether that creature card came from the
    /// player's inventory (ConsumeCard reads this), and the player's cards. CreateIgras and
    /// InitIgrasWithRandomSkill replace cardInfos in place.
    /// </summary>
    public class IgrasInfo
    {
        public int igras_key;
        public bool igras_use_in_inventory;
        public CardInfo[] cardInfos;

        public IgrasInfo() { }
        public IgrasInfo(int igras_key, bool use_in_inventory, CardInfo[] cardInfos)
        {
            this.igras_key = igras_key;
            this.igras_use_in_inventory = use_in_inventory;
            this.cardInfos = cardInfos;
        }
    }

    /// <summary>
    /// Holds the summoner table row found for a key. The row can be null, and CreateSummoner then
    /// returns no summoner for that slot.
    /// </summary>
    public class IgrasSummoner
    {
        public IgrasSummoner(Table_Summoner.Data.Values summoner)
        {
            this.summoner = summoner;
        }

        public CYVATIX.TBL.Table_Summoner.Data.Values summoner { get; private set; }
    }

    /// <summary>
    /// Holds one state per eFSM_Battle_State registered in InitStates. ChangeState is only called
    /// with ids that InitStates adds.
    /// </summary>
    private FSMSystem<GlobalDefines.eFSM_Battle_State> _fsm = new FSMSystem<GlobalDefines.eFSM_Battle_State>();
    /// <summary>
    /// AddPlayer appends here and to _listIgras in the same call, so entry i of both lists belongs
    /// to player type i.
    /// </summary>
    private List<IgrasSummoner> _listIgrasSummonor = new List<IgrasSummoner>();
    private List<IgrasInfo> _listIgras = new List<IgrasInfo>();

    /// <summary>
    /// Indexed by player type cast to int. A slot stays null when its creation step returns null or
    /// never runs.
    /// </summary>
    private Igras[] _igrases = new Igras[(int)GlobalDefines.ePlayerType.Max];
    private Summoner[] _summoners = new Summoner[(int)GlobalDefines.ePlayerType.Max];
    private bool _isItemRound = true;
    /// <summary>
    /// Appended once per round, so an entry's position is its round number for GetRoundResult.
    /// </summary>
    private List<RoundResult> _roundResultList = new List<RoundResult>();
    /// <summary>
    /// Keys 1 and 2 are the two models that InitMap loads for the same map key. ChangeMap shows one
    /// of them.
    /// </summary>
    private Dictionary<int, GameObject> map_battle_map = new Dictionary<int, GameObject>(); 

    public GlobalDefines.eFSM_Battle_State CurrentStateID
    {
        get
        {
            return _fsm.GetCurrentStateID();
        }
    }

    public GameObject BattleObj
    {
        get
        {
            return _battleObj;
        }
    }

    public GameObject IgrasParentObj
    {
        get
        {
            return _igrasParentObj;
        }
    }

    /// <summary>
    /// Max is the count sentinel and returns null. Any other value indexes the list directly, so
    /// that player must already be registered or ArgumentOutOfRangeException is thrown.
    /// </summary>
    public IgrasInfo GetIgrasInList(GlobalDefines.ePlayerType playerType)
    {
        if (playerType != GlobalDefines.ePlayerType.Max)
        {
            return _listIgras[(int)playerType]; 
        }
        else
        {
            return null;
        }
    }

    public Igras[] Igrases
    {
        get
        {
            return _igrases;
        }
    }

    /// <summary>
    /// Returns null for Max, and also before GenerateAllIgras has filled the slot.
    /// </summary>
    public Igras GetIgras(GlobalDefines.ePlayerType playerType)
    {
        if (playerType != GlobalDefines.ePlayerType.Max)
        {
            return _igrases[(int)playerType];
        }
        else
        {
            return null;
        }
    }

    public Summoner[] Summoners
    {
        get
        {
            return _summoners;
        }
    }

    public Summoner GetSummoner(GlobalDefines.ePlayerType playerType)
    {
        if (playerType != GlobalDefines.ePlayerType.Max)
        {
            return _summoners[(int)playerType];
        }
        else
        {
            return null;
        }
    }

    public Rocky GetRocky()
    {
        return _rocky;
    }

	public CollisionChecker CollisionChecker
	{
		get
		{
			return _collisionChecker;
		}
	}

    /// <summary>
    /// StartBattle sets this to true.
    /// </summary>
    public bool IsItemRound
    {
        get
        {
            return _isItemRound;
        }
        set
        {
            _isItemRound = value;
        }
    }

    /// <summary>
    /// StartBattle resets this to 0.
    /// </summary>
    public int SkillRound 
    {
        get
        {
            return _skillRound;
        }
        set
        {
            _skillRound = value;
        }
    }

    public ProjectileManager ProjectileManager
    {
        get
        {
            return _projectileManager;
        }
    }

    public void AddRoundResult(RoundResult result)
    {
        _roundResultList.Add(result);
    }

    public List<RoundResult> RoundResultList
    {
        get
        {
            return _roundResultList;
        }
    }

    /// <summary>
    /// Returns null for rounds not yet recorded. With two results stored, round 1 gives the second
    /// result and round 2 gives null. A negative round throws.
    /// </summary>
    public RoundResult GetRoundResult(int round)
    {
        return round < _roundResultList.Count ? _roundResultList[round] : null;
    }

    public bool IsBattleStarted
    {
        get
        {
            return _isBattleStarted;
        }
    }

    public bool IsEndlessGame
    {
        get
        {
            return _isEndlessGame;
        }
    }

    public Table_BattleResult.Data.Values single_battle_reward { get; private set; }

	protected override void OnDestroy()
    {
        base.OnDestroy();

        // The focus handlers are detached only while the container still exists. The time scale is
        // then put back to 1 so normal speed applies after the battle.
        if (GameManagerContainer.IsThisClassExist() == true)
        {
            GameManagerContainer.Instance.ImgTargetDetector.StopMapFocusingChecking();

            GameManagerContainer.Instance.ImgTargetDetector.eventMapFocusingLost -= OnMapCardLost;
            GameManagerContainer.Instance.ImgTargetDetector.eventMapFocusingFound -= OnMapCardFound;
        }

        _timeScaler.DefaultTimeScale = 1.0f;
        _timeScaler.Set_AtDefalut();

        EventSystem.Handler.RemoveListner(this);
    }

    /// <summary>
    /// The order matters. The time scaler and the event registration exist before the battle-type
    /// check. A None battle type returns early and leaves out the collision checker, pools, states
    /// and projectile manager.
    /// </summary>
    public void Init(GameObject battleObj)
	{
        _battleObj = battleObj;

        _timeScaler = gameObject.AddComponent<TimeScaler>();

        EventSystem.Handler.RegListner(this, EventSystem.eType.ChangedTimeScale);

        if (GenericSingleton<GamePlayer>.Instance.player_battle_type == GlobalDefines.eBattleType.None)
        {
            Debug.Log("테스트할거면 Scene_Game 에서 test_battle_type 을 설정할 것.");
            return;
        }

        if (GenericSingleton<GamePlayer>.Instance.player_battle_type == GlobalDefines.eBattleType.RandomSkill_WithFriend)
        {
            // The friend random-skill mode gets no card slots.
            max_card_slot = 0;
        }

        
        gameObject.AddComponent<BattleRoundEndChecker>();
        gameObject.AddComponent<HighLightDirector>();

        _collisionChecker = gameObject.AddComponent<CollisionChecker>();

        var objPools = gameObject.AddComponent<ObjectPools>();
        // The pools are rooted under the battle object passed in here.
        objPools.Init(_battleObj.transform);

        // The states are attached to this object, which the early return above would skip.
        InitStates();
        InitProjectileManager();
    }

    private void InitStates()
    {
        // Clearing first means a repeated Init does not register the same state twice.
        _fsm.RemoveAllState();
        _fsm.AddState<BattleState_RegisterDistrict>(gameObject, GlobalDefines.eFSM_Battle_State.RegisterDistrict);
        _fsm.AddState<BattleState_RegisterCard_FriendBattle>(gameObject, GlobalDefines.eFSM_Battle_State.RegisterCard_WithFriend);
        _fsm.AddState<BattleState_RegisterCard_Single>(gameObject, GlobalDefines.eFSM_Battle_State.RegisterCard_Single);
        _fsm.AddState<BattleState_ReadyToGame>(gameObject, GlobalDefines.eFSM_Battle_State.ReadyToGame);
        _fsm.AddState<BattleState_Summon>(gameObject, GlobalDefines.eFSM_Battle_State.Summon);
        _fsm.AddState<BattleState_RoundStarting>(gameObject, GlobalDefines.eFSM_Battle_State.RoundStarting);
        _fsm.AddState<BattleState_UseItem>(gameObject, GlobalDefines.eFSM_Battle_State.UseItem);
        _fsm.AddState<BattleState_Battle>(gameObject, GlobalDefines.eFSM_Battle_State.Battle);
        _fsm.AddState<BattleState_ForceDraw>(gameObject, GlobalDefines.eFSM_Battle_State.ForceDraw);
        _fsm.AddState<BattleState_RoundEnding>(gameObject, GlobalDefines.eFSM_Battle_State.RoundEnding);
        _fsm.AddState<BattleState_BattleEnding>(gameObject, GlobalDefines.eFSM_Battle_State.BattleEnding);
    }

    private void InitProjectileManager()
    {
        // The projectile root sits at identity local position, rotation and scale under the battle
        // object, so projectile transforms are in battle-object space.
        GameObject projectileRootObj = new GameObject("Projectiles");
        Transform trans = projectileRootObj.transform;
        trans.parent = _battleObj.transform;
        trans.localPosition = Vector3.zero;
        trans.localEulerAngles = Vector3.zero;
        trans.localScale = Vector3.one;

        _projectileManager = projectileRootObj.AddComponent<ProjectileManager>();
    }

    public void SetSingleBattleInfo(SingleBattleInfo single_battle_info)
    {
        this.single_battle_info = single_battle_info;
    }

    public void RegisterDistrict()
    {
        _fsm.ChangeState(GlobalDefines.eFSM_Battle_State.RegisterDistrict);
    }

    public void RegisterCard()
    {
        // Clears the registered creatures so the registration state starts from an empty list. A
        // set single_battle_info selects the single-player registration state.
        ResetAllIgras();

        Debug.Log("single_battle_info " + single_battle_info);

        if (single_battle_info != null)
        {
            _fsm.ChangeState(GlobalDefines.eFSM_Battle_State.RegisterCard_Single);
        }
        else
        {
            _fsm.ChangeState(GlobalDefines.eFSM_Battle_State.RegisterCard_WithFriend);
        }
    }

    public void ResetAllIgras()
    {
        _listIgras.Clear();
    }

    public void ResetLastIgras()
    {
        // Drops the most recent entry. The list must not be empty, because RemoveAt(-1) throws.
        _listIgras.RemoveAt(_listIgras.Count - 1);
    }

    /// <summary>
    /// Registration order sets the player type: the first call becomes index 0. Cards of type None
    /// are removed, so [Skill, None, Item] is stored as [Skill, Item].
    /// </summary>
    public void AddPlayer(int summoner_key, int key, bool use_in_inventory, params CardInfo[] cardinfos)
    {
        List<CardInfo> new_cardinfos = new List<CardInfo>(cardinfos);
        List<CardInfo> empty_card_infos = new_cardinfos.FindAll(x => x._cardType == GlobalDefines.eImageTargetType.None);

        foreach (CardInfo empty_card_info in empty_card_infos)
        {
            new_cardinfos.Remove(empty_card_info);
        }

        _listIgrasSummonor.Add(new IgrasSummoner(Table_Summoner.Data.GetItem(summoner_key)));
        AddIgras(key, use_in_inventory, new_cardinfos.ToArray());
    }

    protected void AddIgras(int key, bool use_in_inventory, CardInfo[] cardinfos)
    {
        IgrasInfo new_info = new IgrasInfo(key, use_in_inventory, cardinfos);
        _listIgras.Add(new_info);
    }

    /// <summary>
    /// Appends only to _listIgras and not to the summoner list, so the caller must keep the two
    /// lists aligned.
    /// </summary>
    public void AddIgras(IgrasInfo info)
    {
        _listIgras.Add(info);
    }

    public int GetRegisteredIgrasCount()
    {
        return _listIgras.Count;
    }

    /// <summary>
    /// Loads both map models under the battle object and hides them. It then sets up Terrain with
    /// the key, subscribes the focus handlers, starts focus checking and asks for model 2 when
    /// _isViewMap is nonzero, else model 1.
    /// </summary>
    public void InitMap(int mapKey)
    {
        if (_isMapLoading == true)
        {
            return;
        }

        Table_Map.Data.Values map_table = Table_Map.Data.GetItem(mapKey);

        // An unknown key is replaced by a random table entry. Random.Range with int bounds
        // excludes the maximum, so the index runs from 0 to Count-1. If the table is empty, the
        // original key is used.
        if (map_table == null && Table_Map.Data._list.Count > 0)
        {
            mapKey = Table_Map.Data._list[UnityEngine.Random.Range(0, Table_Map.Data._list.Count)]._key;
        }

        map_battle_map.Clear();

        map_battle_map.Add(1, GameManagerContainer.Instance.ResourceManager.LoadMap(mapKey, 1, _battleObj.transform));
        map_battle_map.Add(2, GameManagerContainer.Instance.ResourceManager.LoadMap(mapKey, 2, _battleObj.transform));

        map_battle_map[1].SetActive(false);
        map_battle_map[2].SetActive(false);

        Terrain.Instance.Init(mapKey);
        
        // These subscriptions are undone in StopMapFocusing and OnDestroy.
        GameManagerContainer.Instance.ImgTargetDetector.eventMapFocusingLost += OnMapCardLost;
        GameManagerContainer.Instance.ImgTargetDetector.eventMapFocusingFound += OnMapCardFound;

        GameManagerContainer.Instance.ImgTargetDetector.StartMapFocusingChecking();


        ChangeMap(GameOption._isViewMap == 0 ? 1 : 2);

        _isMapLoading = true;
    }

    /// <summary>
    /// An unloaded model logs an error and leaves visibility unchanged. Otherwise every non-null
    /// model is hidden before the requested one is activated.
    /// </summary>
    public void ChangeMap(int model = 1)
    {
        if (!map_battle_map.ContainsKey(model))
        {
            Debug.LogError("DID NOT LOAD A MAP");
            return;
        }

        foreach (KeyValuePair<int, GameObject> map_tuple in map_battle_map)
        {
            if (map_tuple.Value != null)
            {
                map_tuple.Value.SetActive(false);
            }
        }
        
        if (map_battle_map.ContainsKey(model))
        {
            map_battle_map[model].SetActive(true);
        }

        map_battle_map[1].SetActive(false);
    }


    /// <summary>
    /// Runs only while the summoner root does not exist yet, and only when exactly one summoner
    /// entry per player type is registered. Otherwise it logs and creates nothing.
    /// </summary>
    public void GenerateAllSummoners()
    {
        if (_summonersParentObj == null)
        {
            if (_listIgrasSummonor.Count == (int)GlobalDefines.ePlayerType.Max)
            {
                InitSummoners(_listIgrasSummonor.ToArray());
            }
            else
            {
                Debug.LogError("소환사가 부족하다");
            }
        }
    }

    private void InitSummoners(IgrasSummoner[] summonerInfos)
    {
        // The root is created before the input is checked, so on bad input it still exists and
        // later GenerateAllSummoners calls do nothing.
        _summonersParentObj = new GameObject("Summoners");
        var tr = _summonersParentObj.transform;
        tr.parent = _battleObj.transform;
        tr.localPosition = Vector3.zero;
        tr.localEulerAngles = Vector3.zero;
        tr.localScale = Vector3.one;

        if (summonerInfos == null || summonerInfos.Length != (int)GlobalDefines.ePlayerType.Max)
        {
            return;
        }

        for (int i = 0; i < (int)GlobalDefines.ePlayerType.Max; ++i)
        {
            _summoners[i] = CreateSummoner(tr, (GlobalDefines.ePlayerType)i, summonerInfos[i]);
        }
    }

    private Summoner CreateSummoner(Transform summonersParent, GlobalDefines.ePlayerType playerType, IgrasSummoner summonerInfo)
    {
        if (summonerInfo.summoner == null)
            return null;

        GameObject summonerObj = new GameObject(string.Format("summoner{0}", playerType.ToString()));
        summonerObj.transform.SetParent(summonersParent);

        Summoner summoner = summonerObj.AddComponent<Summoner>();
        // Passes the creature key registered at the same index, or 0 when that player has no
        // creature entry yet.
        summoner.Init(summonerInfo.summoner, (int)playerType < _listIgras.Count ? _listIgras[(int)playerType].igras_key : 0, playerType);

        return summoner;
    }

    /// <summary>
    /// Same pattern as InitSummoners: the Characters root is created first, then one creature per
    /// player type if the array length matches.
    /// </summary>
    private void InitIgras(IgrasInfo[] igrasInfos)
    {
        _igrasParentObj = new GameObject("Characters");
        var tr = _igrasParentObj.transform;
        tr.parent = _battleObj.transform;
        tr.localPosition = Vector3.zero;
        tr.localEulerAngles = Vector3.zero;
        tr.localScale = Vector3.one;

        if (igrasInfos == null || igrasInfos.Length != (int)GlobalDefines.ePlayerType.Max)
        {
            return;
        }

        for (int i = 0; i < (int)GlobalDefines.ePlayerType.Max; ++i)
        {
            _igrases[i] = CreateIgras(tr, (GlobalDefines.ePlayerType)i, igrasInfos[i]);
        }

        // When both players chose the same creature key, both show the shadow mark. Otherwise both
        // hide it.
        if (igrasInfos[0].igras_key == igrasInfos[1].igras_key)
        {
            for (int i = 0; i < (int)GlobalDefines.ePlayerType.Max; ++i)
			{
                _igrases[i].ShowShadowMark(true);
			}
        }
        else
        {
            for (int i = 0; i < (int)GlobalDefines.ePlayerType.Max; ++i)
            {
                _igrases[i].ShowShadowMark(false);
            }
        }
    }

    /// <summary>
    /// Builds 100 rounds of skill cards per player. Each round shuffles each player's usable skill
    /// indices. A skill is usable when its row exists and _use is nonzero. Player 0 takes the first
    /// shuffled skill, or key 0 when none is usable. Player 1 takes its first shuffled skill that
    /// does not make a Counter-Counter or Evasion-Evasion pair. For example, if player 0 drew a
    /// Counter skill and player 1's shuffle is [Counter A, Evasion B], player 1 gets B.
    /// </summary>
    private void InitIgrasWithRandomSkill(List<IgrasInfo> igrasInfos)
    {
        if (igrasInfos.Count != (int)GlobalDefines.ePlayerType.Max)
            return;

        // The table rows are read by the keys at indexes 0 and 1, so exactly two players are
        // assumed here.
        CYVATIX.TBL.Table_Igras.Data.Values[] igrasTables = new CYVATIX.TBL.Table_Igras.Data.Values[2]
        {
            CYVATIX.TBL.Table_Igras.Data.GetItem(igrasInfos[0].igras_key),
            CYVATIX.TBL.Table_Igras.Data.GetItem(igrasInfos[1].igras_key)
        };

        // Capacity 101 covers 100 skill cards plus one optional item card.
        List<CardInfo> firstArr = new List<CardInfo>(101);
        List<CardInfo> secondArr = new List<CardInfo>(101);
        for (int total = 0; total < 100; ++total)
        {
            List<int>[] randomSkillList = new List<int>[2]
            {
                new List<int>(),
                new List<int>()
            };

            for (int j = 0; j < (int)GlobalDefines.ePlayerType.Max; ++j)
            {
                List<int> allSkillList = new List<int>();
                for (int i = 0; i < igrasTables[j]._skills.Length; ++i)
                {
                    CYVATIX.TBL.Table_Skill.Data.Values skill = CYVATIX.TBL.Table_Skill.Data.GetItem(igrasTables[j]._skills[i]);
                    if (skill == null || skill._use == 0)
                        continue;

                    allSkillList.Add(i);
                }

                // Drawing without replacement gives a uniformly random order of the usable
                // indices.
                while (allSkillList.Count > 0)
                {
                    int selected = UnityEngine.Random.Range(0, allSkillList.Count);
                    randomSkillList[j].Add(allSkillList[selected]);
                    allSkillList.RemoveAt(selected);
                }
            }

            int firstKey = randomSkillList[0].Count > 0 ? igrasTables[0]._skills[randomSkillList[0][0]] : 0;
            // When this lookup yields null, no second skill is searched and secondKey stays 0.
            CYVATIX.TBL.Table_Skill.Data.Values firstSkill = CYVATIX.TBL.Table_Skill.Data.GetItem(firstKey);

            int secondKey = 0;
            if (firstSkill != null)
            {
                for (int j = 0; j < randomSkillList[1].Count; ++j)
                {
                    int key = igrasTables[1]._skills[randomSkillList[1][j]];
                    CYVATIX.TBL.Table_Skill.Data.Values second = CYVATIX.TBL.Table_Skill.Data.GetItem(key);

                    if (second == null)
                        continue;
                    
                    if ((firstSkill._attType == CYVATIX.TBL.Table_Enum.eAttType._Counter && second._attType == CYVATIX.TBL.Table_Enum.eAttType._Counter)
                        || (firstSkill._attType == CYVATIX.TBL.Table_Enum.eAttType._Evasion && second._attType == CYVATIX.TBL.Table_Enum.eAttType._Evasion))
                        continue;
                    
                    // 첫번째가 유효한 카드이니 두번쨰는 그냥 넣어도 적어도 비틀링은 하지 않는다.
                    secondKey = key;
                    break;
                }
            }

            // The generated cards are not from the inventory, so ConsumeCard never spends them.
            firstArr.Add(new CardInfo(GlobalDefines.eImageTargetType.Skill, firstKey, false));
            secondArr.Add(new CardInfo(GlobalDefines.eImageTargetType.Skill, secondKey, false));
        }

        // Only an Item at position 0 of the registered cards is kept, and it goes in front of the
        // 100 skills, giving 101 cards.
        if (igrasInfos[0].cardInfos.Length > 0 && igrasInfos[0].cardInfos[0]._cardType == GlobalDefines.eImageTargetType.Item)
            firstArr.Insert(0, igrasInfos[0].cardInfos[0]);

        if (igrasInfos[1].cardInfos.Length > 0 && igrasInfos[1].cardInfos[0]._cardType == GlobalDefines.eImageTargetType.Item)
            secondArr.Insert(0, igrasInfos[1].cardInfos[0]);

        // These IgrasInfo objects are the same ones held in _listIgras, so the generated cards
        // also replace what GetIgrasInList and ConsumeCard see.
        igrasInfos[0].cardInfos = firstArr.ToArray();
        igrasInfos[1].cardInfos = secondArr.ToArray();

        InitIgras(igrasInfos.ToArray());
    }
    
    private Igras CreateIgras(Transform igrasParent, GlobalDefines.ePlayerType playerType, IgrasInfo igrasInfo)
    {
        // Returns null for a creature key missing from the table or for a null card array, which
        // leaves the slot empty.
        if (Table_Igras.Data._map.ContainsKey(igrasInfo.igras_key) == false)
			return null;

        if (igrasInfo.cardInfos == null)
        {
            return null;
        }

        // 아이템 두개와 셑 하나 나오는 것 수정
        List<CardInfo> new_cards = new List<CardInfo>(igrasInfo.cardInfos);
        // Keeps only Skill and Item cards and writes the result back to the shared info.
        new_cards.RemoveAll((item) => { return item._cardType != GlobalDefines.eImageTargetType.Skill && item._cardType != GlobalDefines.eImageTargetType.Item; });
        igrasInfo.cardInfos = new_cards.ToArray();

        GameObject igrasObj = new GameObject(string.Format("igras{0}", playerType.ToString()));
        igrasObj.transform.SetParent(igrasParent);

        CYVATIX.TBL.Table_Summoner.Data.Values summonerTable = null;
        // A summoner row is used only when the summoner list is complete. Otherwise it is null, an
        // error is logged, and the creature is still created.
        if (_listIgrasSummonor.Count == (int)GlobalDefines.ePlayerType.Max)
            summonerTable = _listIgrasSummonor[(int)playerType].summoner;

        if (summonerTable == null)
            Debug.LogError("summoner table not found");

        Igras igras = igrasObj.AddComponent<Igras>();
        igras.Init(igrasInfo.igras_key, summonerTable, igrasInfo.cardInfos, playerType);

        return igras;
    }

    /// <summary>
    /// Runs once, while the Characters root is missing, and needs one registered creature per
    /// player type. Random-skill modes generate cards first; other modes use the registered cards
    /// as they are.
    /// </summary>
    public void GenerateAllIgras()
    {
        if (_igrasParentObj == null)
        {
            if (_listIgras.Count == (int)GlobalDefines.ePlayerType.Max)
            {
                if (GenericSingleton<GamePlayer>.Instance.player_battle_type == GlobalDefines.eBattleType.RandomSkill_Single || GenericSingleton<GamePlayer>.Instance.player_battle_type == GlobalDefines.eBattleType.RandomSkill_WithFriend)
                {
                    int[] motherIgras = new int[2];
                    motherIgras[0] = _listIgras[0].igras_key;
                    motherIgras[1] = _listIgras[1].igras_key;

                    InitIgrasWithRandomSkill(_listIgras);
                }
                else
                {
                    InitIgras(_listIgras.ToArray());
                }
            }
            else
            {
                Debug.LogError("이그라스가 부족하다");
            }
        }
    }

    private void CreateRocky()
    {
        // Rocky sits at identity local transform under the battle object.
        GameObject rockyObj = new GameObject("Rocky");
        rockyObj.transform.parent = _battleObj.transform;
        rockyObj.transform.localPosition = Vector3.zero;
        rockyObj.transform.localEulerAngles = Vector3.zero;
        rockyObj.transform.localScale = Vector3.one;
        _rocky = rockyObj.AddComponent<Rocky>();
    }

	// 여기서 배틀이 시작
    public void StartBattle()
    {
        // Applies the in-game time scale and restarts focus checking. It enters ReadyToGame before
        // anything is spawned.
        _timeScaler.DefaultTimeScale = GameOption._timeScaleInGame;
        _timeScaler.Set_AtDefalut();

        GameManagerContainer.Instance.ImgTargetDetector.StartMapFocusingChecking();

        _fsm.ChangeState(GlobalDefines.eFSM_Battle_State.ReadyToGame);

        GenerateAllSummoners(); 
        
        // Every summoner slot must be filled here, since MoveByIgras is called on each entry.
        foreach (var summoner in _summoners)
            summoner.MoveByIgras();

        GenerateAllIgras();
        gameObject.AddComponent<IgrasTouchChecker>();
        CreateRocky();
        // This component is added in Init, so StartBattle requires that Init passed its
        // battle-type check.
        GetComponent<BattleRoundEndChecker>().Init();
        _roundResultList.Clear();

        // Resets the round counters so each battle starts on an item round and skill round 0.
        _isBattleStarted = true;
        _isItemRound = true;
        _skillRound = 0;

        // Runs after GenerateAllIgras because it reads the spawned creatures' skill lists.
        _isEndlessGame = CheckEndlessGame();

        // Listeners hear BattleStarted before the state machine moves to Summon.
        EventSystem.Handler.Broadcast(new EventSystem.Msg.BattleStarted());
        _fsm.ChangeState(GlobalDefines.eFSM_Battle_State.Summon);

        UpdateRewardInformation();
        ConsumeCard();
    }

    /// <summary>
    /// Walks both skill lists in lockstep, wrapping each index. It returns true only if every
    /// compared pair is Counter-Counter or Evasion-Evasion; an empty list returns false. Equal
    /// lengths n compare n pairs, otherwise n*m pairs. For example, [Counter, Evasion] against
    /// [Counter, Evasion, Counter] runs 6 steps: (C,C), (E,E), (C,C), then (E,C), which returns
    /// false.
    /// </summary>
    private bool CheckEndlessGame()
    {
        ReadOnlyCollection<CYVATIX.TBL.Table_Skill.Data.Values> first_skills = _igrases[0].SkillTableInfos;
        ReadOnlyCollection<CYVATIX.TBL.Table_Skill.Data.Values> second_skills = _igrases[1].SkillTableInfos;

        if (first_skills.Count == 0 || second_skills.Count == 0)
            return false;

        int count = first_skills.Count == second_skills.Count ? first_skills.Count : first_skills.Count * second_skills.Count;

        int index1 = 0;
        int index2 = 0;
        for (int i = 0; i < count; ++i)
        {
            var first = first_skills[index1];
            var second = second_skills[index2];

            if (!((first._attType == CYVATIX.TBL.Table_Enum.eAttType._Counter && second._attType == CYVATIX.TBL.Table_Enum.eAttType._Counter)
                || (first._attType == CYVATIX.TBL.Table_Enum.eAttType._Evasion && second._attType == CYVATIX.TBL.Table_Enum.eAttType._Evasion)))
                return false;

            ++index1;
            if (index1 >= first_skills.Count)
                index1 = 0;

            ++index2;
            if (index2 >= second_skills.Count)
                index2 = 0;
        }

        return true;
    }

    /// <summary>
    /// Applies only to single-player modes. Only cards whose own inventory flag is set are
    /// collected, and only when their table row has _default_card 0. For skills the skill's
    /// _consume_card_id is sent, not its table key.
    /// </summary>
    private void ConsumeCard()
    {
        if (GenericSingleton<GamePlayer>.Instance.player_battle_type == GlobalDefines.eBattleType.RandomSkill_Single || GenericSingleton<GamePlayer>.Instance.player_battle_type == GlobalDefines.eBattleType.UserSetSkill_Single)
        {
            List<int> igras_keys = new List<int>();
            List<int> item_keys = new List<int>();
            List<int> skill_keys = new List<int>();

            foreach (IgrasInfo info in _listIgras)
            {
                if (info.igras_use_in_inventory == true)
                {
                    Table_Igras.Data.Values data = Table_Igras.Data.GetItem(info.igras_key);

                    if (data._default_card == 0)
                    {
                        igras_keys.Add(info.igras_key);
                    }
                }

                foreach (CardInfo cardinfo in info.cardInfos)
                {
                    if (cardinfo._use_in_inventory == true)
                    {
                        if (cardinfo._cardType == GlobalDefines.eImageTargetType.Item)
                        {
                            var data = Table_Item.Data.GetItem(cardinfo._tableKey);

                            if (data._default_card == 0)
                            {
                                item_keys.Add(cardinfo._tableKey);
                            }
                        }
                        else if (cardinfo._cardType == GlobalDefines.eImageTargetType.Skill)
                        {
                            var data = Table_Skill.Data.GetItem(cardinfo._tableKey);

                            if (data._default_card == 0)
                            {
                                skill_keys.Add(Table_Skill.Data.GetItem(cardinfo._tableKey)._consume_card_id);
                            }
                        }
                    }
                }
            }

            // The three key lists are captured by the callbacks. The local inventory is reduced
            // only after the server reports success; a failure just logs and leaves local counts
            // unchanged.
            WebAgent.Instance.UseCards(GenericSingleton<GamePlayer>.Instance.SID, igras_keys.ToArray(), item_keys.ToArray(), skill_keys.ToArray(),
                delegate (IResult result)
                {
                    Debug.Log("SUCCESS USE CARD");

                    foreach (int igras_key in igras_keys)
                    {
                        GenericSingleton<GamePlayer>.Instance.UseIgrasCard(igras_key);
                    }

                    foreach (int item_key in item_keys)
                    {
                        GenericSingleton<GamePlayer>.Instance.UseItemCard(item_key);
                    }

                    foreach (int skill_key in skill_keys)
                    {
                        GenericSingleton<GamePlayer>.Instance.UseSkillCard(skill_key);
                    }
                },
                delegate (WebError error)
                {
                    Debug.LogError(error);
                });
        }
    }

    /// <summary>
    /// Picks the reward row whose mode text matches the battle type and whose difficulty equals the
    /// opponent's (index 1) creature grade minus 2. For example, grade 4 matches difficulty 2. The
    /// loop does not stop on a match, so the last matching row wins. Other battle types leave the
    /// reward null.
    /// </summary>
    private void UpdateRewardInformation()
    {
        single_battle_reward = null;

        foreach (Table_BattleResult.Data.Values values in Table_BattleResult.Data._list)
        {
            if (GenericSingleton<GamePlayer>.Instance.player_battle_type == GlobalDefines.eBattleType.UserSetSkill_Single)
            {
                if (values._SkillMode.Contains("Skill") && CYVATIX.TBL.Table_Igras.Data.GetItem(this._listIgras[1].igras_key)._grade - 2 == values._Difficult)
                {
                    single_battle_reward = values;
                }
            }
            else if (GenericSingleton<GamePlayer>.Instance.player_battle_type == GlobalDefines.eBattleType.RandomSkill_Single)
            {
                if (values._SkillMode.Contains("Normal") && CYVATIX.TBL.Table_Igras.Data.GetItem(this._listIgras[1].igras_key)._grade - 2 == values._Difficult)
                {
                    single_battle_reward = values;
                }
            }
        }
    }

    /// <summary>
    /// Reverses the subscriptions and the checking that InitMap started.
    /// </summary>
    public void StopMapFocusing()
    {
        GameManagerContainer.Instance.ImgTargetDetector.eventMapFocusingLost -= OnMapCardLost;
        GameManagerContainer.Instance.ImgTargetDetector.eventMapFocusingFound -= OnMapCardFound;

        GameManagerContainer.Instance.ImgTargetDetector.StopMapFocusingChecking();
    }

	/// <summary>
	/// ChangedTimeScale is the only type registered in Init. It reapplies the current in-game scale
	/// as the default.
	/// </summary>
	public void OnEvent(EventSystem.Msg.Base msg)
	{
        if (msg.Type == EventSystem.eType.ChangedTimeScale)
        {
            _timeScaler.DefaultTimeScale = GameOption._timeScaleInGame;
            _timeScaler.Set_AtDefalut();
        }
	}

    public void OnMapCardFound()
    {
    }

    public void OnMapCardLost()
    {
    }

    /// <summary>
    /// Draws the Terrain bounds as a magenta rectangle on the y=0 plane. The corners are
    /// (Left,Top), (Right,Top), (Right,Bottom) and (Left,Bottom).
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = new Color(1.0f, 0.0f, 1.0f, 1.0f);
        Gizmos.DrawLine(new Vector3(Terrain.Instance.Left, 0, Terrain.Instance.Top), new Vector3(Terrain.Instance.Right, 0, Terrain.Instance.Top));
        Gizmos.DrawLine(new Vector3(Terrain.Instance.Right, 0, Terrain.Instance.Top), new Vector3(Terrain.Instance.Right, 0, Terrain.Instance.Bottom));
        Gizmos.DrawLine(new Vector3(Terrain.Instance.Left, 0, Terrain.Instance.Bottom), new Vector3(Terrain.Instance.Right, 0, Terrain.Instance.Bottom));
        Gizmos.DrawLine(new Vector3(Terrain.Instance.Left, 0, Terrain.Instance.Top), new Vector3(Terrain.Instance.Left, 0, Terrain.Instance.Bottom));
    }
}
