/*
 * Drives the in-game HUD from EventSystem messages. It fills in portraits and names on
 * BattleStarted, shows a skill-type popup per fighter on RoundStarted, and shows damage numbers
 * when HP drops. Item use shows item text and swaps that player's buff icon. A timed steal
 * animation broadcasts EndedItemStealUI when it finishes, and the speech balloons appear for one
 * second. Awake subscribes and hides the transient widgets, and OnDestroy removes the same
 * subscriptions. The item, damage and skill-type spawners reached through their Instance
 * properties are only added as components in Init, which runs on BattleStarted.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 인게임 HUD Controller
/// </summary>
public class Panel_Hud : Panel_Base, EventSystem.Listener
{
	#region SerializeField
	/// <summary>
	/// Round banner label animated by ShowRound; Init hides it at battle start.
	/// </summary>
	[SerializeField] private UILabel					_round				;

    /// <summary>
    /// Parent under which Awake instantiates the three in-game sub-panels.
    /// </summary>
    [SerializeField] private UIWidget                   wrapper             ;
    [SerializeField] private UITexture                  texture_player_left ;
    [SerializeField] private UITexture                  texture_player_right;
    [SerializeField] private UILabel                    label_name_left     ;
    [SerializeField] private UILabel                    label_name_right    ;


    [SerializeField] private GameObject					player_left			;
	[SerializeField] private GameObject					player_right		;


    /// <summary>
    /// Buff icon per side: RefreshBuffIcon maps player _1 to _buffIcons_1 and player _2 to
    /// _buffIcons_2, and CoStealAction clears or moves these textures.
    /// </summary>
    [SerializeField] private UITexture                  _buffIcons_1        ;
    [SerializeField] private UITexture                  _buffIcons_2        ;

	/// <summary>
	/// Steal animation widgets, hidden in Awake and shown only while CoStealAction runs;
	/// _stealedBuffIcons_N carries the icon taken from player N while it is in flight.
	/// </summary>
	[SerializeField] private Camera						_stealEffectCamera	;
	[SerializeField] private UITexture					_stealedBuffIcons_1	;
	[SerializeField] private UITexture					_stealedBuffIcons_2	;
	[SerializeField] private UITexture					_stealEffectTexture_1	;
	[SerializeField] private UITexture					_stealEffectTexture_2	;

    /// <summary>
    /// The two balloons are always shown and hidden together by ShowBallon; their text is set once
    /// in Awake from string table key 50001.
    /// </summary>
    [SerializeField] private GameObject ballon_1;
    [SerializeField] private UILabel    ballon_1_Text;
    [SerializeField] private GameObject ballon_2;
    [SerializeField] private UILabel    ballon_2_Text;

    private ImgTargetDetector imgTargetDetector;
    #endregion

    /// <summary>
    /// Tracks whether the map target is currently found, toggled by the two ImgTargetDetector
    /// callbacks below.
    /// </summary>
    private bool is_MapFocusing;

    private void Awake()
    {
        // The detector is cached so OnDestroy can detach the exact handlers attached here.
        this.imgTargetDetector = GameManagerContainer.Instance.ImgTargetDetector;
        this.imgTargetDetector.eventMapFocusingLost += this.eventMapFocusingLost;
        this.imgTargetDetector.eventMapFocusingFound += this.eventMapFocusingFound;

        // Each registered type reaches OnEvent, which dispatches on msg.Type.
        EventSystem.Handler.RegListner(this, EventSystem.eType.BattleStarted       );
        EventSystem.Handler.RegListner(this, EventSystem.eType.RoundStarted        );
        EventSystem.Handler.RegListner(this, EventSystem.eType.IgrasHpChanged      );
        EventSystem.Handler.RegListner(this, EventSystem.eType.Show_Panel          );
        EventSystem.Handler.RegListner(this, EventSystem.eType.UsedItem            );
        EventSystem.Handler.RegListner(this, EventSystem.eType.ShowItemStealUI     );
        EventSystem.Handler.RegListner(this, EventSystem.eType.ShowBallonUI        );

        // Each sub-panel prefab is instantiated once per HUD, as a child of wrapper.
        NGUITools.AddChild(wrapper.gameObject, PrefabLoader.GetPrefab("Panel_MapControllerInGame"));
        NGUITools.AddChild(wrapper.gameObject, PrefabLoader.GetPrefab("Panel_TimeScaleControllerInGame"));
        NGUITools.AddChild(wrapper.gameObject, PrefabLoader.GetPrefab("Panel_DoubleDamageInGame"));

		// Null checks let a HUD prefab leave out any of the steal widgets; each one present starts
		// hidden until a steal plays.
		if( _stealEffectCamera != null )					_stealEffectCamera.gameObject.SetActive( false );
		if( _stealedBuffIcons_1 != null )					_stealedBuffIcons_1.gameObject.SetActive( false );
		if( _stealedBuffIcons_2 != null )					_stealedBuffIcons_2.gameObject.SetActive( false );
		if( _stealEffectTexture_1 != null )					_stealEffectTexture_1.gameObject.SetActive( false );
		if( _stealEffectTexture_2 != null )					_stealEffectTexture_2.gameObject.SetActive( false );

        if(ballon_1) ballon_1.SetActive(false);
        if(ballon_2) ballon_2.SetActive(false);

        if(ballon_1_Text) ballon_1_Text.text = TableManager.GetString(50001);
        if(ballon_2_Text) ballon_2_Text.text = TableManager.GetString(50001);
	}

    private void Init()
    {
        // Both fighters are read from BattleManager, so GetIgras must return a fighter with table
        // info for _1 and _2 by the time BattleStarted fires.
        texture_player_left.mainTexture = GameManagerContainer.Instance.ResourceManager.LoadIgrasPortrait( BattleManager.Instance.GetIgras( GlobalDefines.ePlayerType._1).TableInfo._icon );
        label_name_left.text            = TableManager.GetString( BattleManager.Instance.GetIgras( GlobalDefines.ePlayerType._1).TableInfo._name);

        texture_player_right.mainTexture = GameManagerContainer.Instance.ResourceManager.LoadIgrasPortrait( BattleManager.Instance.GetIgras( GlobalDefines.ePlayerType._2).TableInfo._icon );
        label_name_right.text            = TableManager.GetString( BattleManager.Instance.GetIgras( GlobalDefines.ePlayerType._2).TableInfo._name);

        if (_round)
        {
            _round.gameObject.SetActive(false);
        }

        // 인게임 화면 안 아이템 스포너들 
        this.gameObject.AddComponent<UIItemSpawner>();
        this.gameObject.AddComponent<UIDamageSpawner>();
        this.gameObject.AddComponent<UISkillTypeSpawner>();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Detaching here stops the detector from calling back into this panel after it is
        // destroyed.
        this.imgTargetDetector.eventMapFocusingFound -= this.eventMapFocusingFound;
        this.imgTargetDetector.eventMapFocusingLost -= this.eventMapFocusingLost;

        EventSystem.Handler.RemoveListner(this);
    }

    #region public method
    public void OnEvent(EventSystem.Msg.Base msg)
    {
        // Kept outside the else-if chain; since a message has a single Type, at most one branch
        // runs per message.
        if( msg.Type == EventSystem.eType.BattleStarted )
        {
            Init();
        }

        if (msg.Type == EventSystem.eType.RoundStarted)
        {
            // One skill-type popup per fighter; ShowSkillType decides whether each one actually
            // appears.
            var igrases = BattleManager.Instance.Igrases;
            for (int i = 0; i < igrases.Length; i++)
            {
                ShowSkillType(igrases[i]);
            }
        }
        else if (msg.Type == EventSystem.eType.IgrasHpChanged)
        {
            // The cast assumes every message with this Type is an IgrasHpChanged; any other
            // subclass would throw InvalidCastException.
            EventSystem.Msg.IgrasHpChanged msgShowCharDamaged = (EventSystem.Msg.IgrasHpChanged)msg;
            ShowDamageText(msgShowCharDamaged);
        }
        else if (msg.Type == EventSystem.eType.UsedItem)
        {
            EventSystem.Msg.UsedItem msgUsedItem = (EventSystem.Msg.UsedItem)msg;
            ShowItemText(msgUsedItem);

            // The floating item text is spawned first, then the target's buff icon is replaced
            // with this item's icon.
            this.RefreshBuffIcon(msgUsedItem.pTarget, msgUsedItem.pItemKey);
        }
        else if (msg.Type == EventSystem.eType.ShowItemStealUI)
        {
            EventSystem.Msg.ShowItemStealUI msgShowSteal = (EventSystem.Msg.ShowItemStealUI)msg;
			// Runs on this panel, so destroying or deactivating the HUD stops the animation and
			// EndedItemStealUI is never broadcast.
			StartCoroutine( CoStealAction( msgShowSteal.pStealer, msgShowSteal.pIsSuccess ) );
        }
        else if (msg.Type == EventSystem.eType.ShowBallonUI)
        {
          StartCoroutine(ShowBallon());
        }

    }

    private void ShowDamageText( EventSystem.Msg.IgrasHpChanged msgShowCharDamaged )
    {
        // Only a drop shows a number; a heal or unchanged HP shows nothing. Example: before 100,
        // after 70 spawns 30, in the Me font for player _1 and the Enemy font for any other side.
        if (msgShowCharDamaged.pBeforeHp > msgShowCharDamaged.pAfterHp)
        {
            int damage = msgShowCharDamaged.pBeforeHp - msgShowCharDamaged.pAfterHp;
            var igrasTransform = BattleManager.Instance.GetIgras(msgShowCharDamaged.pPlayerType).transform;

            UIDamageSpawner.Instance.Spawn(igrasTransform, msgShowCharDamaged.pPlayerType == GlobalDefines.ePlayerType._1 ? UIDamage.DamageFontType.Me : UIDamage.DamageFontType.Enemy, damage);
        }
    }

    private void ShowSkillType(Igras igras)
    {
        // Item rounds never show skill types, and a fighter with no skill info for the current
        // round is skipped.
        if (BattleManager.Instance.IsItemRound)
        {
            return;
        }

        var skillInfo = igras.GetSkillTableInfoInCurRound();
        if (skillInfo == null)
        {
            return;
        }
        UISkillTypeSpawner.Instance.Spawn(igras.transform, skillInfo._attType);
    }

    private void ShowItemText(EventSystem.Msg.UsedItem msgUsedItem)
    {
        var igras = BattleManager.Instance.GetIgras(msgUsedItem.pTarget);
        var itemInfo = CYVATIX.TBL.Table_Item.Data.GetItem(msgUsedItem.pItemKey);

        // An unknown item key or missing fighter shows no text.
        if (igras == null || itemInfo == null)
        {
            return;
        }

        UIItemSpawner.Instance.Spawn(igras.transform, itemInfo._itemEffectType, itemInfo._value);
    }

    /// <summary>
    /// roundNum is zero-based, so 0 displays "R O U N D 1". The label scales from 0.8 to 1.3 over
    /// 0.4 s, then back to 1 over 0.4 s, and hides 1.5 s after that second tween starts (about 1.91
    /// s in all). Without _round the coroutine exits at once and endedDelegate is not called.
    /// </summary>
    private IEnumerator ShowRound(int roundNum, System.Action endedDelegate)
    {
        if (!_round)
        {
            yield break;
        }

        _round.gameObject.SetActive(true);
        _round.text = string.Format("R O U N D {0}", roundNum + 1);

        _round.transform.localScale = Vector3.one * 0.8f;
        LeanTween.scale(_round.gameObject, Vector3.one * 1.3f, .4f).setEase(LeanTweenType.easeOutCubic);

        // The extra 0.01 s lets the first scale tween finish before the second one starts.
        yield return new WaitForSeconds(.4f + 0.01f);

        LeanTween.scale(_round.gameObject, Vector3.one, .4f).setEase(LeanTweenType.easeInCubic);

        yield return new WaitForSeconds(1.5f);
        _round.gameObject.SetActive(false);

        if (endedDelegate != null)
        {
            endedDelegate();
        }
    }
    #endregion
    private void eventMapFocusingFound()
    {
        this.is_MapFocusing = true;
    }

    private void eventMapFocusingLost()
    {
        this.is_MapFocusing = false;
    }

    /// <summary>
    /// Only _1 and _2 have an icon slot; any other player type returns without change. The item is
    /// looked up before that check.
    /// </summary>
    private void RefreshBuffIcon(GlobalDefines.ePlayerType playerType, int itemKey)
    {
        var itemInfo = CYVATIX.TBL.Table_Item.Data.GetItem(itemKey);

        UITexture buffIcons = null;

        switch( playerType )
        {
            case GlobalDefines.ePlayerType._1:
                buffIcons = _buffIcons_1;
                break;

            case GlobalDefines.ePlayerType._2:
                buffIcons = _buffIcons_2;
                break;
        }

        if( buffIcons == null )
        {
            return;
        }

        buffIcons.mainTexture = GameManagerContainer.Instance.ResourceManager.LoadBuffIcon( itemInfo._icon );
    }

	/// <summary>
	/// Waits 0.5 s, then turns on the steal camera and an effect. Stealer Max shows both effect
	/// textures and clears both icons. Stealer _1 on success copies player 2's icon into
	/// _stealedBuffIcons_2, clears both slots and replays its tweens, then after 0.5 s puts that
	/// icon on player 1; on failure it only clears player 1's icon. Every other stealer value takes
	/// the mirrored branch. All paths end by hiding the widgets and broadcasting EndedItemStealUI.
	/// </summary>
	IEnumerator CoStealAction( GlobalDefines.ePlayerType stealer, bool isSuccess )
	{
        yield return new WaitForSeconds( 0.5f );
        if ( _stealEffectCamera )
            _stealEffectCamera.gameObject.SetActive( true );

        if ( _stealEffectCamera )
        {
            var pos = _stealEffectCamera.transform.position;
            var angle = _stealEffectCamera.transform.eulerAngles;
            // The effect spawns at the steal camera's position and rotation, parented to the
            // battle object, and is moved to the RenderTextureOnly layer.
            var effect = ObjectPools.Instance.SpawnEffect("ef_1item_use_009", BattleManager.Instance.BattleObj.transform, pos, angle );
            NGUITools.SetLayer(effect.gameObject, LayerMask.NameToLayer("RenderTextureOnly") );
        }
        if( stealer == GlobalDefines.ePlayerType.Max ) 
        {             
            
            if ( _stealEffectTexture_1 != null )
                _stealEffectTexture_1.gameObject.SetActive( true );

            if ( _stealEffectTexture_2 != null )
                _stealEffectTexture_2.gameObject.SetActive( true );

            yield return new WaitForSeconds( 0.3f );

            if (_buffIcons_1)
                _buffIcons_1.mainTexture = null;

            if (_buffIcons_2)
                _buffIcons_2.mainTexture = null;
            
            yield return new WaitForSeconds( 0.5f );
        }
        else if( stealer == GlobalDefines.ePlayerType._1 )
        {            
            // Stealer _1 waits 0.3 s before its effect texture appears, while the mirrored branch
            // shows its texture at once and waits 0.3 s only on success.
            yield return new WaitForSeconds( 0.3f );

            if ( _stealEffectTexture_1 != null )
					_stealEffectTexture_1.gameObject.SetActive( true );

            if( isSuccess )
            {
                if ( _stealedBuffIcons_2 ) {
							_stealedBuffIcons_2.gameObject.SetActive( true );
							// The victim's icon is copied into the in-flight texture before both
							// slots are cleared below.
							_stealedBuffIcons_2.mainTexture = _buffIcons_2.mainTexture;
						} 
                if (_buffIcons_1)
                    _buffIcons_1.mainTexture = null;

                if (_buffIcons_2)
                    _buffIcons_2.mainTexture = null;

                if ( _stealedBuffIcons_2 )
                {
                    // Resetting before PlayForward makes every steal replay the tweens from their
                    // start.
                    UITweener[] tweens = _stealedBuffIcons_2.GetComponentsInChildren<UITweener>();
                    foreach( var tw in tweens )
                    {
                        tw.ResetToBeginning();
                        tw.PlayForward();
                    }
                }
               
                yield return new WaitForSeconds( 0.5f );


                // After the 0.5 s flight, the carried icon lands on the stealer's slot and the
                // in-flight copy is cleared.
                if( _buffIcons_1 && _stealedBuffIcons_2 )
                    _buffIcons_1.mainTexture = _stealedBuffIcons_2.mainTexture;
				if( _stealedBuffIcons_2)
					_stealedBuffIcons_2.mainTexture = null;
               
                yield return new WaitForSeconds( 0.2f );

                if( _stealedBuffIcons_2 )
					_stealedBuffIcons_2.gameObject.SetActive( false );
            }
            else 
            {
                yield return new WaitForSeconds( 0.3f );
                if (_buffIcons_1)
                    _buffIcons_1.mainTexture = null;

                yield return new WaitForSeconds( 0.5f );
            }




        }
        else
        {
            if ( _stealEffectTexture_2 != null )
					_stealEffectTexture_2.gameObject.SetActive( true );

            if( isSuccess )
            {
                yield return new WaitForSeconds( 0.3f );

                if ( _stealedBuffIcons_1 )
                {
                    _stealedBuffIcons_1.gameObject.SetActive( true );
                    _stealedBuffIcons_1.mainTexture = _buffIcons_1.mainTexture;
                }


                if (_buffIcons_1)							_buffIcons_1.mainTexture = null;
				if (_buffIcons_2)							_buffIcons_2.mainTexture = null;

                if ( _stealedBuffIcons_1 )
                {
                    var tweens = _stealedBuffIcons_1.GetComponentsInChildren<UITweener>();
                    foreach( var tw in tweens )
                    {
                        tw.ResetToBeginning();
                        tw.PlayForward();
                    }
                }


                yield return new WaitForSeconds( 0.5f );
                if (_buffIcons_2 && _stealedBuffIcons_1)					_buffIcons_2.mainTexture = _stealedBuffIcons_1.mainTexture;

                if ( _stealedBuffIcons_1 != null )					_stealedBuffIcons_1.mainTexture = null;

                yield return new WaitForSeconds( 0.2f );

                if ( _stealedBuffIcons_1 )
                    _stealedBuffIcons_1.gameObject.SetActive( false );
            }
            else
            {
                yield return new WaitForSeconds( 0.3f );
                if (_buffIcons_2)							_buffIcons_2.mainTexture = null;

                yield return new WaitForSeconds( 0.5f );
            }


        }

				// Shared cleanup for every branch, followed by the broadcast that tells listeners
				// the steal animation is over.
				if( _stealEffectCamera != null )					_stealEffectCamera.gameObject.SetActive( false );

				if( _stealEffectTexture_1 != null )					_stealEffectTexture_1.gameObject.SetActive( false );
				if( _stealEffectTexture_2 != null )					_stealEffectTexture_2.gameObject.SetActive( false );


		EventSystem.Handler.Broadcast( new EventSystem.Msg.EndedItemStealUI() );
    }

    /// <summary>
    /// Shows both balloons for 1 s, then hides them.
    /// </summary>
    private IEnumerator ShowBallon()
    {
        if(ballon_1)ballon_1.SetActive(true);
        if(ballon_2)ballon_2.SetActive(true);
        yield return new WaitForSeconds(1.0f);
        if(ballon_1) ballon_1.SetActive(false);
        if(ballon_2) ballon_2.SetActive(false);

    }
}
