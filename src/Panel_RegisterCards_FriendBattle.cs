/*
 * Runs a two-player card registration screen. Start picks a summoner for each player, then runs
 * CoRegisterCardForPlayer for 1P and afterwards for 2P. Each run waits until that player's steps
 * (None, Igras, Item, SkillCard1 to SkillCard5, Finish) are done, then hands the result to
 * BattleManager.AddPlayer. Cards arrive in one of two ways: from the camera, where the
 * CoCardDetector loop watches ImgTargetDetector and calls Click_NextStep when the expected card
 * type appears, or from an inventory list filled by the ShowMy*Cards methods and picked through
 * the eventClick handlers. Click_NextStep stores the pending card on playerCurrent, and
 * SetNextStep advances the step, redraws the buttons and restarts detection; most handlers read
 * playerCurrent, so it has to be assigned before those buttons or the detector loop act.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TBDefine;
using CYVATIX.TableRecords;
using CYVATIX.TBL;
using Conditions;
using MivetorUtilities;

public class Panel_RegisterCards_FriendBattle : Panel_Base
{
    /// <summary>
    /// Hidden once both players are done, either by Start after 2P finishes or by Click_NextStep's
    /// completion branch.
    /// </summary>
    [SerializeField]
    GameObject wrapper;

    [SerializeField]
    private UILabel label_details;

    [SerializeField]
    private UIRegisterCardPlayer player1;
    [SerializeField]
    private UIRegisterCardPlayer player2;

    [SerializeField]
    private UILabel label_desc;
    [SerializeField]
    private UILabel label_notice;

    /// <summary>
    /// Confirm button for an inventory pick: ClearScrollbar disables it (collider and state), and
    /// each eventClick handler enables it once selected_item is set.
    /// </summary>
    [SerializeField]
    private UIButton button_select_item_in_inventory;

    [SerializeField]
    private UIGrid grid;
    [SerializeField]
    private UIScrollView scrollview;

    /// <summary>
    /// Highlight marker that the eventClick handlers reparent onto the chosen tile; ClearScrollbar
    /// moves it back under the scroll view before the tiles are destroyed.
    /// </summary>
    [SerializeField]
    private GameObject go_selected;

    [SerializeField]
    private GameObject go_wrapper_scrollmenu;

    [SerializeField]
    private GameObject wrapper_openmycard;

    [SerializeField]
    private GameObject go_button_openmycard;

    [SerializeField]
    private GameObject go_button_no_has_item;

    /// <summary>
    /// Lets the current player stop registering early; UpdateUIState shows it only from SkillCard2
    /// onward.
    /// </summary>
    [SerializeField]
    private GameObject go_button_finishallstep;

    /// <summary>
    /// Shown by the list builders when they add no tile at all.
    /// </summary>
    [SerializeField]
    GameObject go_Label_Alert_HasNoCard;

    /// <summary>
    /// Player whose steps are being registered. Assigned by CoRegisterCardForPlayer and read by
    /// most handlers, so it is null until Start reaches the first registration.
    /// </summary>
    UIRegisterCardPlayer playerCurrent;

    /// <summary>
    /// Set only by Start, after both players finish, in battle types other than the two
    /// random-skill ones; IsComplete needs it to be true.
    /// </summary>
    bool register_process_complete = false;

    ImgTargetDetector imgTargetDetector;

    /// <summary>
    /// Gate for CoCardDetector. SetNextStep sets it true for every card step and false at None or
    /// Finish, and CoRegisterCardForPlayer and Start clear it after each player.
    /// </summary>
    bool check_detect = false;
    /// <summary>
    /// Inventory tile object picked through an eventClick handler. While it is non-null,
    /// Click_NextStep registers it instead of the card the camera sees. ClearScrollbar clears it,
    /// and SetNextStep runs ClearScrollbar at every advance.
    /// </summary>
    object selected_item = null;
    /// <summary>
    /// Set together with selected_item by each eventClick handler. Click_NextStep casts
    /// selected_item according to this type, so the two must match or the cast throws.
    /// </summary>
    GlobalDefines.eImageTargetType selected_item_type;

    /// <summary>
    /// Runs before Start, while playerCurrent is still null; UpdateUIState therefore gets its
    /// default None step, whose branch does not read playerCurrent.
    /// </summary>
    void Awake()
    {
        player1.hide_direction = UIRegisterCardPlayer.HideDirection.Left;
        player2.hide_direction = UIRegisterCardPlayer.HideDirection.Right;
        player1.SetHeadString("1P ");
        player2.SetHeadString("2P ");

        label_details.gameObject.SetActive(false);
        imgTargetDetector = GameManagerContainer.Instance.ImgTargetDetector;
        // Subscribed here and removed in OnDestroy, so detector clear events stop reaching this
        // panel once it is gone.
        imgTargetDetector.eventClearDetected += ClearDetected;
        
        label_notice.text = string.Empty;

        ClearScrollbar();
        UpdateUIState();
    }

    /// <summary>
    /// Runs the whole sequence as one coroutine: 1P, a 1 s pause, a centred notice, a 2 s pause,
    /// then 2P. Each yield on StartCoroutine waits until that CoRegisterCardForPlayer run returns.
    /// </summary>
    IEnumerator Start()
    {
        player1.SetSummoner(BattleUtil.GetRandomSummoner(-1)._key);
        // Player 2's draw is passed player 1's summoner key, while player 1's draw is passed -1.
        player2.SetSummoner(BattleUtil.GetRandomSummoner(player1.SummonerKey)._key);

        yield return StartCoroutine(CoRegisterCardForPlayer(player1));

        yield return new WaitForSeconds(1.0f);

        ShowDesc("1P 카드 등록이 완료되었습니다. 2P 카드 등록을 하세요.", 0, false, true);

        yield return new WaitForSeconds(2.0f);

        yield return StartCoroutine(CoRegisterCardForPlayer(player2));


        wrapper.SetActive(false);
        ShowDesc(TableManager.GetString(107), 0, false, false);
        // Stops CoCardDetector from acting on cards; the loop itself keeps running until it is
        // restarted or OnDestroy stops all coroutines.
        check_detect = false;

        yield return new WaitForSeconds(1f);

        // Random-skill battle types go straight to district registration. Other types set
        // register_process_complete so that the IsComplete check in Click_NextStep passes, since
        // both players are finished by now; Click_NextStep then hides the wrapper and calls
        // RegisterDistrict itself.
        if (GenericSingleton<GamePlayer>.Instance.player_battle_type == GlobalDefines.eBattleType.RandomSkill_Single
         || GenericSingleton<GamePlayer>.Instance.player_battle_type == GlobalDefines.eBattleType.RandomSkill_WithFriend)
        {
            // 필드 선택
            Singleton<BattleManager>.Instance.RegisterDistrict();
        }
        else
        {
            register_process_complete = true;
            Click_NextStep();
        }
    }

    /// <summary>
    /// Registers one player: makes it current, points its cancel callback at this panel, and starts
    /// with Click_NextStep, which advances without a card when the step is None or Finish.
    /// </summary>
    IEnumerator CoRegisterCardForPlayer(UIRegisterCardPlayer player)
    {
        playerCurrent = player;

        UpdateUIState(playerCurrent.CurrentStep);
        playerCurrent.CancelCardProcess = CancelCardProcess;
        Click_NextStep();

        // Polled once per frame. Meanwhile, the step buttons and CoCardDetector drive
        // registration, and the loop ends when IsFinishRegister reads true.
        while (playerCurrent.IsFinishRegister == false)
        {
            yield return new WaitForEndOfFrame();
        }

        check_detect = false;

        go_button_finishallstep.SetActive(false);
        go_button_no_has_item.SetActive(false);
        label_details.gameObject.SetActive(false);
        ClearScrollbar();

        // Slot 0 holds the item card and slots 1 to 5 the skill cards, the same mapping
        // Click_NextStep and Click_NextStep_NoItem use. The third CardInfo argument is the
        // per-slot use_in_inventory flag, which Click_NextStep builds as true for inventory picks.
        Singleton<BattleManager>.Instance.AddPlayer(playerCurrent.SummonerKey, playerCurrent.igras_key, playerCurrent.igras_use_in_inventory, new CardInfo[]
            {
                new CardInfo(playerCurrent.slot_card_type[0], playerCurrent.slot_key[0], playerCurrent.use_in_inventory[0]),
                new CardInfo(playerCurrent.slot_card_type[1], playerCurrent.slot_key[1], playerCurrent.use_in_inventory[1]),
                new CardInfo(playerCurrent.slot_card_type[2], playerCurrent.slot_key[2], playerCurrent.use_in_inventory[2]),
                new CardInfo(playerCurrent.slot_card_type[3], playerCurrent.slot_key[3], playerCurrent.use_in_inventory[3]),
                new CardInfo(playerCurrent.slot_card_type[4], playerCurrent.slot_key[4], playerCurrent.use_in_inventory[4]),
                new CardInfo(playerCurrent.slot_card_type[5], playerCurrent.slot_key[5], playerCurrent.use_in_inventory[5]),
            });


        // In the two random-skill battle types the player panel stays shown after registration.
        if (GenericSingleton<GamePlayer>.Instance.player_battle_type != GlobalDefines.eBattleType.RandomSkill_Single
            && GenericSingleton<GamePlayer>.Instance.player_battle_type != GlobalDefines.eBattleType.RandomSkill_WithFriend)
        {
            playerCurrent.Show(false);
        }
    }
    /// <summary>
    /// Removes the detector subscription made in Awake and stops the endless CoCardDetector loop
    /// along with any running registration coroutine.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        imgTargetDetector.eventClearDetected -= ClearDetected;
        StopAllCoroutines();
    }

    /// <summary>
    /// Card that last triggered an automatic advance in CoCardDetector. Comparing against it keeps
    /// one card left in view from advancing again and again. ClearDetected resets it when the
    /// detector raises its clear event.
    /// </summary>
    ImgTargetInfo last_image_target = new ImgTargetInfo(GlobalDefines.eImageTargetType.None, 0);
    void ClearDetected()
    {
        last_image_target.Init();
    }

    /// <summary>
    /// Loops forever, checking every 0.5 s. SetNextStep stops and restarts it by name at each card
    /// step, so these paths leave one instance running; stopping it by string works because it is
    /// also started by string.
    /// </summary>
    IEnumerator CoCardDetector()
    {
        while (true)
        {
            ImgTargetInfo cardInfo = null;
            bool button_enable = false;

            if (check_detect == true)
            {
                // The implicit bool test on DetectedCard treats a missing or destroyed Unity
                // object as no detection.
                cardInfo = (imgTargetDetector.DetectedCard) ? imgTargetDetector.DetectedCard.GetComponent<ImgTargetInfo>() : null;
                if (cardInfo != null)
                {
                    // A matching card only triggers Click_NextStep, which reads the detector again
                    // and stores the card; a card of the wrong type for the step is ignored.
                    switch (playerCurrent.CurrentStep)
                    {
                        case GlobalDefines.eRegisterCardStep.Igras:
                            {
                                if (cardInfo.CardType == GlobalDefines.eImageTargetType.Igras)
                                {
                                    Click_NextStep();
                                }
                                
                            } break;

                        case GlobalDefines.eRegisterCardStep.Item:
                            {
                                if (cardInfo.CardType == GlobalDefines.eImageTargetType.Item)
                                {
                                    Click_NextStep();
                                }
                            } break;

                        case GlobalDefines.eRegisterCardStep.SkillCard1:
                        case GlobalDefines.eRegisterCardStep.SkillCard2:
                        case GlobalDefines.eRegisterCardStep.SkillCard3:
                        case GlobalDefines.eRegisterCardStep.SkillCard4:
                        case GlobalDefines.eRegisterCardStep.SkillCard5:
                            {
                                if (cardInfo.CardType == GlobalDefines.eImageTargetType.Skill)
                                {
                                    {
                                        // Skips a skill already held in slots 1 to 5, so one skill
                                        // card cannot fill two slots from the camera.
                                        if (IsAlreadyRegisteredCard(cardInfo.TableKey) == false)
                                        {
                                            Click_NextStep();
                                        }
                                    }
                                }
                            } break;
                    }
                }
                else
                {
                    button_enable = false;
                }
            }
            else
            {
                button_enable = true;
            }


            // When check_detect is off, cardInfo stays null, so this branch only clears the
            // notice. When it is on, button_enable stays false and the else branch hides the
            // details label.
            if (button_enable == true)
            {
                label_notice.text = string.Empty;

                if (cardInfo != null)
                {
                    label_details.gameObject.SetActive(true);

                    CYVATIX.TBL.Table_Igras.Data.Values igras = CYVATIX.TBL.Table_Igras.Data.GetItem(cardInfo.TableKey);
                    if (null != igras)
                    {
                    }

                    // 단일 게임 일 경우에는 인식 그대로 정보를 보여준다.
                    if (GenericSingleton<GamePlayer>.Instance.player_battle_type != GlobalDefines.eBattleType.RandomSkill_Single
                        && GenericSingleton<GamePlayer>.Instance.player_battle_type != GlobalDefines.eBattleType.RandomSkill_WithFriend
                        && cardInfo != null && last_image_target.IsEqual(cardInfo) == false)
                    {
                        // The card is remembered before advancing, so on the next pass it compares
                        // equal and does not advance again; the extra 1 s wait adds a pause after
                        // the step change.
                        last_image_target.CopyFrom(cardInfo);

                        Click_NextStep();
                        yield return new WaitForSeconds(1f);
                    }
                }
            }
            else
            {
                label_details.gameObject.SetActive(false);
            }

            yield return new WaitForSeconds(0.5f);
        }
    }

    void Update()
    {
    }

    /// <summary>
    /// True only when Start has set register_process_complete and both players report finished. In
    /// the random-skill battle types Start never sets the flag, so it stays false there.
    /// </summary>
    public bool IsComplete()
    {
        if (register_process_complete == true
            && player1.IsFinishRegister == true
            && player2.IsFinishRegister == true)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Sets button visibility and state for a step. Awake calls it with the default None; other
    /// callers pass playerCurrent.CurrentStep. Only the skill branch reads playerCurrent.
    /// </summary>
    void UpdateUIState(GlobalDefines.eRegisterCardStep step = GlobalDefines.eRegisterCardStep.None)
    {
        switch (step)
        {
            case GlobalDefines.eRegisterCardStep.None:
                label_details.gameObject.SetActive(false);
                go_button_no_has_item.SetActive(false);
                go_button_finishallstep.SetActive(false);
                // At None and Finish the open-my-card button is disabled through both its collider
                // and its UIButton state; the card steps re-enable both.
                go_button_openmycard.GetComponent<BoxCollider>().enabled = false;
                go_button_openmycard.GetComponent<UIButton>().SetState(UIButtonColor.State.Disabled, true);
                
                break;

            case GlobalDefines.eRegisterCardStep.Igras:
                label_details.gameObject.SetActive(false);
                go_button_no_has_item.SetActive(false);
                go_button_finishallstep.SetActive(false);
                go_button_openmycard.GetComponent<BoxCollider>().enabled = true;
                go_button_openmycard.GetComponent<UIButton>().SetState(UIButtonColor.State.Normal, true);

                break;

            case GlobalDefines.eRegisterCardStep.Item:
                label_details.gameObject.SetActive(false);
                go_button_no_has_item.SetActive(true);
                go_button_finishallstep.SetActive(false);
                go_button_openmycard.GetComponent<BoxCollider>().enabled = true;
                go_button_openmycard.GetComponent<UIButton>().SetState(UIButtonColor.State.Normal, true);

                break;

            case GlobalDefines.eRegisterCardStep.SkillCard1:
            case GlobalDefines.eRegisterCardStep.SkillCard2:
            case GlobalDefines.eRegisterCardStep.SkillCard3:
            case GlobalDefines.eRegisterCardStep.SkillCard4:
            case GlobalDefines.eRegisterCardStep.SkillCard5:
                go_button_no_has_item.SetActive(false);
                go_button_finishallstep.SetActive(false);
                go_button_openmycard.GetComponent<BoxCollider>().enabled = true;
                go_button_openmycard.GetComponent<UIButton>().SetState(UIButtonColor.State.Normal, true);

                // The finish button appears from SkillCard2 on, so at least one skill step has
                // been passed. Example: at SkillCard1 it stays hidden; at SkillCard3 it shows,
                // with the player's head string such as "1P " put before the label text.
                if (playerCurrent.CurrentStep == GlobalDefines.eRegisterCardStep.SkillCard2
                    || playerCurrent.CurrentStep == GlobalDefines.eRegisterCardStep.SkillCard3
                    || playerCurrent.CurrentStep == GlobalDefines.eRegisterCardStep.SkillCard4
                    || playerCurrent.CurrentStep == GlobalDefines.eRegisterCardStep.SkillCard5)
                {
                    go_button_finishallstep.SetActive(true);
                    go_button_finishallstep.GetComponentInChildren<UILabel>().text = playerCurrent.GetHeadString() + "셋팅 끝내기";
                }
                break;

            case GlobalDefines.eRegisterCardStep.Finish:
                go_button_openmycard.GetComponent<BoxCollider>().enabled = false;
                go_button_openmycard.GetComponent<UIButton>().SetState(UIButtonColor.State.Disabled, false);
                go_button_no_has_item.SetActive(false);
                go_button_finishallstep.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// Central advance. It clears any inventory list and selection, lets the player move on with
    /// the given card (null when there is none), and redraws the buttons. If the player is not
    /// finished, it re-arms detection for the new step.
    /// </summary>
    void SetNextStep(CardInfo cardinfo)
    {
        ClearScrollbar();
        playerCurrent.SetNextStep(cardinfo);
        UpdateUIState(playerCurrent.CurrentStep);

        if (playerCurrent.IsFinishRegister == false)
        {
            string desc = playerCurrent.GetCurrentStepDesc();
            string button_desc = playerCurrent.GetCurrentStepButtonString();

            label_notice.text = string.Empty;

            // Detection is armed for every card step and disarmed at None and Finish.
            if (playerCurrent.CurrentStep == GlobalDefines.eRegisterCardStep.None
                || playerCurrent.CurrentStep == GlobalDefines.eRegisterCardStep.Finish)
            {
                check_detect = false;
            }
            else
            {
                check_detect = true;
            }

            switch (playerCurrent.CurrentStep)
            {
                case GlobalDefines.eRegisterCardStep.Igras:
                    {
                        ShowDesc(desc, 0, false, false);

                        // StartDetect is given the card type the Igras step expects;
                        // CoCardDetector checks the same type before advancing.
                        GameManagerContainer.Instance.ImgTargetDetector.StartDetect(GlobalDefines.eImageTargetType.Igras);

                        StopCoroutine("CoCardDetector");
                        StartCoroutine("CoCardDetector");
                    }
                    break;

                case GlobalDefines.eRegisterCardStep.Item:
                case GlobalDefines.eRegisterCardStep.SkillCard1:
                case GlobalDefines.eRegisterCardStep.SkillCard2:
                case GlobalDefines.eRegisterCardStep.SkillCard3:
                case GlobalDefines.eRegisterCardStep.SkillCard4:
                case GlobalDefines.eRegisterCardStep.SkillCard5:
                    {
                        // Item and skill prompts start their tweeners after a 1 s delay, while the
                        // Igras prompt starts at once.
                        ShowDesc(desc, 1f, false, false);

                        if (playerCurrent.CurrentStep == GlobalDefines.eRegisterCardStep.Item)
                        {
                            GameManagerContainer.Instance.ImgTargetDetector.StartDetect(GlobalDefines.eImageTargetType.Item);
                            StopCoroutine("CoCardDetector");
                            StartCoroutine("CoCardDetector");
                        }
                        else
                        {
                            // Skill detection is also passed the igras_key stored at the Igras
                            // step.
                            GameManagerContainer.Instance.ImgTargetDetector.StartDetect(GlobalDefines.eImageTargetType.Skill, playerCurrent.igras_key);
                            StopCoroutine("CoCardDetector");
                            StartCoroutine("CoCardDetector");
                        }
                    }
                    break;

                case GlobalDefines.eRegisterCardStep.Finish:
                    {
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Cancel callback handed to the player panel in CoRegisterCardForPlayer. It ignores the
    /// request at None or any step outside the listed ones. Otherwise it steps the player back
    /// through SetCancelStep and runs SetNextStep(null) to redraw the UI and restart detection for
    /// the resulting step.
    /// </summary>
    void CancelCardProcess()
    {

        if (playerCurrent.CurrentStep == GlobalDefines.eRegisterCardStep.Igras
            || playerCurrent.CurrentStep == GlobalDefines.eRegisterCardStep.Item
            || playerCurrent.CurrentStep == GlobalDefines.eRegisterCardStep.SkillCard1
            || playerCurrent.CurrentStep == GlobalDefines.eRegisterCardStep.SkillCard2
            || playerCurrent.CurrentStep == GlobalDefines.eRegisterCardStep.SkillCard3
            || playerCurrent.CurrentStep == GlobalDefines.eRegisterCardStep.SkillCard4
            || playerCurrent.CurrentStep == GlobalDefines.eRegisterCardStep.SkillCard5
            || playerCurrent.CurrentStep == GlobalDefines.eRegisterCardStep.Finish)
        {
        }
        else
        {
            return;
        }

        playerCurrent.SetCancelStep();

        SetNextStep(null);
    }

    public void Click_Cancel()
    {
        GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_btn);
		// The callback passed to the YESNO dialog stops detection before the lobby scene loads.
		ShowMessage(TableManager.GetString(112), Panel_MessageDialog.MessageType.YESNO, () =>
        {
			GameManagerContainer.Instance.ImgTargetDetector.StopDetect();
			Application.LoadLevel("Scene_Lobby");
        });
    }

    /// <summary>
    /// Skips the current slot by setting it to null, using the same mapping as Click_NextStep: Item
    /// goes to slot 0 and SkillCard1 to SkillCard5 go to slots 1 to 5. At other steps no slot
    /// changes, but SetNextStep(null) still advances.
    /// </summary>
    public void Click_NextStep_NoItem()
    {
        GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_btn);
        go_button_no_has_item.SetActive(false);

        switch (playerCurrent.CurrentStep)
        {
            case GlobalDefines.eRegisterCardStep.Item:
                playerCurrent.SetSlot(0, null);
                break;

            case GlobalDefines.eRegisterCardStep.SkillCard1:
                playerCurrent.SetSlot(1, null);
                break;

            case GlobalDefines.eRegisterCardStep.SkillCard2:
                playerCurrent.SetSlot(2, null);
                break;

            case GlobalDefines.eRegisterCardStep.SkillCard3:
                playerCurrent.SetSlot(3, null);
                break;

            case GlobalDefines.eRegisterCardStep.SkillCard4:
                playerCurrent.SetSlot(4, null);
                break;

            case GlobalDefines.eRegisterCardStep.SkillCard5:
                playerCurrent.SetSlot(5, null);
                break;

            default:
                break;
        }

        SetNextStep(null);
    }

    /// <summary>
    /// During skill steps, checks the key against skill slots 1 to 5 only; index 0, the item slot,
    /// is dropped first. Example: slot_key [30, 501, 502, 503, 504, 505] gives true for 502 and
    /// false for 30. At any other step it returns false.
    /// </summary>
    bool IsAlreadyRegisteredCard(int key)
    {
        if (playerCurrent.CurrentStep == GlobalDefines.eRegisterCardStep.SkillCard1
            || playerCurrent.CurrentStep == GlobalDefines.eRegisterCardStep.SkillCard2
            || playerCurrent.CurrentStep == GlobalDefines.eRegisterCardStep.SkillCard3
            || playerCurrent.CurrentStep == GlobalDefines.eRegisterCardStep.SkillCard4
            || playerCurrent.CurrentStep == GlobalDefines.eRegisterCardStep.SkillCard5)
        {
            List<int> card_list = new List<int>(playerCurrent.slot_key);
            card_list.RemoveAt(0);

            return card_list.Contains(key);
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Stores the pending card for the current step and advances. Shown callers include
    /// CoCardDetector on a matching card, CoRegisterCardForPlayer to begin a player, and Start once
    /// both players are done.
    /// </summary>
    public void Click_NextStep()
    {
        GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_btn);

        // After Start's flag is set and both players are finished, any call ends registration and
        // moves on to district selection.
        if (IsComplete() == true)
        {
            wrapper.SetActive(false);

            Singleton<BattleManager>.Instance.RegisterDistrict();

            return;
        }

        if (playerCurrent.IsFinishRegister == false)
        {
			Debug.Log("playerCurrent.CurrentStep " + playerCurrent.CurrentStep);
            // None and Finish take no card, so the step advances with null.
            if (playerCurrent.CurrentStep == GlobalDefines.eRegisterCardStep.None
                || playerCurrent.CurrentStep == GlobalDefines.eRegisterCardStep.Finish)
            {
                SetNextStep(null);
                return;
            }

            // With no inventory pick, it falls back to the card the camera sees; if nothing is
            // detected, the call does nothing.
            if (selected_item == null)
            {
                ImgTargetInfo cardInfo = (imgTargetDetector.DetectedCard) ? imgTargetDetector.DetectedCard.GetComponent<ImgTargetInfo>() : null;

                if( cardInfo == null )
                {
                    return;
                }



                switch (playerCurrent.CurrentStep)
                {
                    case GlobalDefines.eRegisterCardStep.Igras:
                        GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_btn);
                        // Igras goes to SetIgras rather than to a slot. Item goes to slot 0, and
                        // SkillCard1 to SkillCard5 go to slots 1 to 5; other steps just advance
                        // with the card.
                        playerCurrent.SetIgras(cardInfo.ToCardInfo());
                        SetNextStep(cardInfo.ToCardInfo());
                        break;

                    case GlobalDefines.eRegisterCardStep.Item:
                        playerCurrent.SetSlot(0, cardInfo.ToCardInfo());
                        SetNextStep(cardInfo.ToCardInfo());
                        GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_btn);
                        break;

                    case GlobalDefines.eRegisterCardStep.SkillCard1:
                        playerCurrent.SetSlot(1, cardInfo.ToCardInfo());
                        SetNextStep(cardInfo.ToCardInfo());
                        GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_btn);
                        break;

                    case GlobalDefines.eRegisterCardStep.SkillCard2:
                        playerCurrent.SetSlot(2, cardInfo.ToCardInfo());
                        SetNextStep(cardInfo.ToCardInfo());
                        GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_btn);
                        break;

                    case GlobalDefines.eRegisterCardStep.SkillCard3:
                        playerCurrent.SetSlot(3, cardInfo.ToCardInfo());
                        SetNextStep(cardInfo.ToCardInfo());
                        GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_btn);
                        break;

                    case GlobalDefines.eRegisterCardStep.SkillCard4:
                        playerCurrent.SetSlot(4, cardInfo.ToCardInfo());
                        SetNextStep(cardInfo.ToCardInfo());
                        GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_btn);
                        break;

                    case GlobalDefines.eRegisterCardStep.SkillCard5:
                        playerCurrent.SetSlot(5, cardInfo.ToCardInfo());
                        SetNextStep(cardInfo.ToCardInfo());
                        GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_btn);
                        break;

                    default:
                        SetNextStep(cardInfo.ToCardInfo());
                        GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_btn);
                        break;
                }

                return;
            }

            // An inventory pick becomes a CardInfo keyed by its table row's _key. Igras and Item
            // rows are cast by their own table types, and any other type is cast as a skill row.
            // The true flag marks the card as taken from the inventory.
            CardInfo c = new CardInfo(
                                    selected_item_type,
                                    (selected_item_type == GlobalDefines.eImageTargetType.Igras) ? ((CYVATIX.TBL.Table_Igras.Data.Values)selected_item)._key :
                                    (selected_item_type == GlobalDefines.eImageTargetType.Item ? ((CYVATIX.TBL.Table_Item.Data.Values)selected_item)._key : ((CYVATIX.TBL.Table_Skill.Data.Values)selected_item)._key),
                                    true);

            switch (playerCurrent.CurrentStep)
            {
                case GlobalDefines.eRegisterCardStep.Igras:
                    GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_btn);
                    playerCurrent.SetIgras(c);
                    SetNextStep(c);
                    // Igras returns here after advancing, while the slot steps fall through to the
                    // shared SetNextStep(c) below, so each path advances exactly once.
                    return;

                case GlobalDefines.eRegisterCardStep.Item:
                    playerCurrent.SetSlot(0, c);
                    break;

                case GlobalDefines.eRegisterCardStep.SkillCard1:
                    playerCurrent.SetSlot(1, c);
                    break;

                case GlobalDefines.eRegisterCardStep.SkillCard2:
                    playerCurrent.SetSlot(2, c);
                    break;

                case GlobalDefines.eRegisterCardStep.SkillCard3:
                    playerCurrent.SetSlot(3, c);
                    break;

                case GlobalDefines.eRegisterCardStep.SkillCard4:
                    playerCurrent.SetSlot(4, c);
                    break;

                case GlobalDefines.eRegisterCardStep.SkillCard5:
                    playerCurrent.SetSlot(5, c);
                    break;

                default:
                    break;
            }

            SetNextStep(c);
        }
    }


    /// <summary>
    /// Shows the text on label_desc and restarts every UITweener on it with the given delay. With
    /// moveY_animation, LeanTween also scales it to one over 0.5 s and, after 2 s, moves it to
    /// local Y 300. The placement below then sets the scale to zero and the position to the centre
    /// or to Y 300, so visibility comes from the tweens started above.
    /// </summary>
    void ShowDesc(string text, float delay = 0, bool moveY_animation = false, bool show_center = false)
    {
        label_desc.gameObject.SetActive(true);

        label_desc.text = text;

        UITweener[] tps = label_desc.GetComponents<UITweener>();
        foreach (UITweener i in tps)
        {
            i.ResetToBeginning();
            i.delay = delay;
            i.PlayForward();
        }

        if (moveY_animation == true)
        {
            label_desc.transform.localScale = Vector3.zero;
            label_desc.transform.localPosition = Vector3.zero;

            LeanTween.scale(label_desc.gameObject, Vector3.one, 0.5f).setEase(LeanTweenType.easeOutBounce);

            LeanTween.moveLocalY(label_desc.gameObject, 300.0f, 0.5f).setDelay(2f).setEase(LeanTweenType.easeOutBounce);
        }

        if (show_center == true)
        {
            label_desc.transform.localScale = Vector3.zero;
            label_desc.transform.localPosition = Vector3.zero;

        }
        else
        {
            label_desc.transform.localScale = Vector3.zero;
            label_desc.transform.localPosition = Vector3.up * 300.0f;
        }
    }

    void HideDesc()
    {
        label_desc.gameObject.SetActive(false);
    }

    static Panel_MessageDialog.MessageDialogCallBack su;


    /// <summary>
    /// Opens the inventory list that matches the current step; at None or Finish it falls back to
    /// the Igras list.
    /// </summary>
    public void Click_OpenMyCardWrapper()
    {
        GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_btn);

        if (playerCurrent.CurrentStep == GlobalDefines.eRegisterCardStep.Igras)
        {
            ShowMyIgrasCards();
        }
        else if (playerCurrent.CurrentStep == GlobalDefines.eRegisterCardStep.Item)
        {
            ShowMyItemCards();
        }
        else if (playerCurrent.CurrentStep == GlobalDefines.eRegisterCardStep.SkillCard1
            || playerCurrent.CurrentStep == GlobalDefines.eRegisterCardStep.SkillCard2
            || playerCurrent.CurrentStep == GlobalDefines.eRegisterCardStep.SkillCard3
            || playerCurrent.CurrentStep == GlobalDefines.eRegisterCardStep.SkillCard4
            || playerCurrent.CurrentStep == GlobalDefines.eRegisterCardStep.SkillCard5)
        {
            ShowMySkillCards();
        }
        else
        {
            ShowMyIgrasCards();
        }
    }

    public void Click_CloseMyCardWrapper()
    {
        GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_btn);
        ShowMyCards(false);
    }

    void ShowMyCards(bool show)
    {
        wrapper_openmycard.SetActive(show);
    }

    /// <summary>
    /// Resets the inventory picker: clears the selection, disables the confirm button, empties the
    /// grid and hides both the wrapper and the scroll menu.
    /// </summary>
    void ClearScrollbar()
    {
        selected_item = null;
        button_select_item_in_inventory.GetComponent<BoxCollider>().enabled = false;
        button_select_item_in_inventory.SetState(UIButtonColor.State.Disabled, true);
        // The marker has to leave the tile it sits on before the tiles are destroyed, or it would
        // be destroyed with them.
        go_selected.transform.SetParent(scrollview.transform);
        go_selected.SetActive(false);
        foreach (Transform child in grid.transform)
        {
            Destroy(child.gameObject);
        }
        // Destroy takes effect only at the end of the frame, so the children are detached now;
        // Reposition and the later GetChildList counts then see only newly added tiles.
        grid.transform.DetachChildren();
        grid.Reposition();
        scrollview.ResetPosition();
        ShowMyCards(false);
        go_wrapper_scrollmenu.SetActive(false);
    }

    /// <summary>
    /// Each list builder invokes this after Time.fixedDeltaTime seconds, so the layout and the
    /// replayed TweenAlpha fade-in run after all the new tiles are added.
    /// </summary>
    void ResetPosition()
    {
        grid.Reposition();
        scrollview.ResetPosition();

        TweenAlpha tw = scrollview.GetComponent<TweenAlpha>();
        tw.enabled = true;
        tw.ResetToBeginning();
        tw.PlayForward();
    }

    void ShowMySkillCards()
    {
        ClearScrollbar();
        ShowMyCards(true);
        // Consume card ids already shown, so two skill rows sharing one id give a single tile.
        List<int> cached_card_key = new List<int>();

        CYVATIX.TBL.Table_Igras.Data.Values igras = CYVATIX.TBL.Table_Igras.Data.GetItem(playerCurrent.igras_key);
        CYVATIX.TBL.Table_Skill.Data.Values[] skill_cards = GenericSingleton<GamePlayer>.Instance.ConvertSkillCards();

        foreach (CYVATIX.TBL.Table_Skill.Data.Values item in skill_cards)
        {
            // 장착 중인 카드라면
            bool equipped = false;

            // A skill row counts as equipped when any skill in the Igras row's _skills list has a
            // _consume_card_id equal to this row's _key.
            foreach (int skill_key in igras._skills)
            {
                if (CYVATIX.TBL.Table_Skill.Data.GetItem(skill_key)._consume_card_id == item._key)
                {
                    equipped = true;

                    break;
                }
            }

            // A row is listed only if it is equipped or its _owner equals the registered
            // igras_key.
            if ( equipped == true || item._owner == playerCurrent.igras_key )
            {
                TBUserSkillCards card = GenericSingleton<GamePlayer>.Instance.GetSkillCard(item._consume_card_id);

                // Non-default cards need a positive count or remaining time. Example: count 0 with
                // remain_time 0 is skipped, and count 0 with remain_time 120 is shown. Default
                // cards always pass this check.
                if (card.is_default_card == false)
                {
                    if (card.card_count <= 0 && card.remain_time <= 0)
                    {
                        continue;
                    }
                }

                // Cards already held in skill slots 1 to 5 are left out of the list.
                if (IsAlreadyRegisteredCard(item._consume_card_id) == false)
                {
                    if (cached_card_key.Contains(item._consume_card_id) == false)
                    {
                        cached_card_key.Add(item._consume_card_id);

                        GameObject go = NGUITools.AddChild(grid.gameObject, PrefabLoader.GetPrefab("UISingleBattleCardItem"));
                        grid.AddChild(go.transform);

                        // The frame follows the grade: 5 gives SSR, 4 gives SR, and any other
                        // grade gives R.
                        go.GetComponent<UISingleBattleCardItem>().SetCard(item,
                         TableManager.GetString(item._name),
                         GenericSingleton<GamePlayer>.Instance.GetSkillCardCount(item._consume_card_id).ToString(),
                         GenericSingleton<GamePlayer>.Instance.GetSkillCard(item._consume_card_id).remain_time_string, 
                         GameManagerContainer.Instance.ResourceManager.LoadIgrasSkillCard(item._icon),
                         item._grade == 5 ? GlobalDefines.eCardFrameType.SSR : item._grade == 4 ? GlobalDefines.eCardFrameType.SR : GlobalDefines.eCardFrameType.R,
                         eventClickSkillCard);
                    }
                }
            }
        }

        // An empty grid shows the no-card alert; otherwise the alert is hidden.
        if (grid.GetChildList().Count == 0)
        {
            go_Label_Alert_HasNoCard.SetActive(true);
        }
        else
        {
            go_Label_Alert_HasNoCard.SetActive(false);
        }

        scrollview.gameObject.SetActive(true);
        Invoke("ResetPosition", Time.fixedDeltaTime);
        go_selected.SetActive(false);
        // Unlike the Igras list, the item and skill lists re-show the scroll menu that
        // ClearScrollbar hid.
        go_wrapper_scrollmenu.SetActive(true);
    }

    /// <summary>
    /// Builds the item list with the same availability rule as the skill list, but with no Igras or
    /// duplicate filter and always the Bronze frame.
    /// </summary>
    void ShowMyItemCards()
    {
        ClearScrollbar();
        ShowMyCards(true);
        CYVATIX.TBL.Table_Item.Data.Values[] item_cards = GenericSingleton<GamePlayer>.Instance.ConvertItemCards();
        foreach (CYVATIX.TBL.Table_Item.Data.Values item in item_cards)
        {
            TBUserItemCards card = GenericSingleton<GamePlayer>.Instance.GetItemCard(item._key);
    
            if (card.is_default_card == false)
            {
                if (card.card_count <= 0 && card.remain_time <= 0)
                {
                    continue;
                }
            }

            GameObject go = NGUITools.AddChild(grid.gameObject, PrefabLoader.GetPrefab("UISingleBattleCardItem"));
            grid.AddChild(go.transform);

            go.GetComponent<UISingleBattleCardItem>().SetCard(
                                                item, TableManager.GetString(item._name),
                                                GenericSingleton<GamePlayer>.Instance.GetItemCardCount(item._key).ToString(),
                                                 GenericSingleton<GamePlayer>.Instance.GetItemCard(item._key).remain_time_string, 
                                                 GameManagerContainer.Instance.ResourceManager.LoadItemCard(item._icon),
                                                 GlobalDefines.eCardFrameType.Bronze,
                                                eventClickItemCard);
        }

        if (grid.GetChildList().Count == 0)
        {
            go_Label_Alert_HasNoCard.SetActive(true);
        }
        else
        {
            go_Label_Alert_HasNoCard.SetActive(false);
        }

        scrollview.gameObject.SetActive(true);
        Invoke("ResetPosition", Time.fixedDeltaTime);
        go_selected.SetActive(false);
        go_wrapper_scrollmenu.SetActive(true);
    }

    /// <summary>
    /// Builds the Igras list. go_wrapper_scrollmenu stays hidden here because ClearScrollbar hid it
    /// and this method does not show it again.
    /// </summary>
    void ShowMyIgrasCards()
    {
        ClearScrollbar();
        ShowMyCards(true);
        CYVATIX.TBL.Table_Igras.Data.Values[] igras_cards = GenericSingleton<GamePlayer>.Instance.ConvertCharacterCards();

        // select Igras constraints
        List<int> filterList = new List<int>();

        // Paired keys: if the list holds key 1001 and the player has a positive count or remaining
        // time for it, key 1050 is left out. The 1002 and 1051 pair below follows the same rule.
        // Example: a count of 3 for 1001 hides 1050 even when 1050 is owned.
        CYVATIX.TBL.Table_Igras.Data.Values genji = TableUtils.FindIgrasByKey(igras_cards, 1001);
        CYVATIX.TBL.Table_Igras.Data.Values genji_new = TableUtils.FindIgrasByKey(igras_cards, 1050);
        if (genji != null)
        {
            if (GenericSingleton<GamePlayer>.Instance.GetIgrasCardCount(genji._key) > 0
                || GenericSingleton<GamePlayer>.Instance.GetIgrasCard(genji._key).remain_time > 0)
            {
                if (genji_new != null)
                {
                    filterList.Add(genji_new._key);
                }
            }
        }

        CYVATIX.TBL.Table_Igras.Data.Values tolstoi = TableUtils.FindIgrasByKey(igras_cards, 1002);
        CYVATIX.TBL.Table_Igras.Data.Values tolstoi_new = TableUtils.FindIgrasByKey(igras_cards, 1051);
        if (tolstoi != null)
        {
            if (GenericSingleton<GamePlayer>.Instance.GetIgrasCardCount(tolstoi._key) > 0
                || GenericSingleton<GamePlayer>.Instance.GetIgrasCard(tolstoi._key).remain_time > 0)
            {
                if (tolstoi_new != null)
                {
                    filterList.Add(tolstoi_new._key);
                }
            }
        }



        foreach (CYVATIX.TBL.Table_Igras.Data.Values item in igras_cards)
        {
            TBUserIgrasCards card = GenericSingleton<GamePlayer>.Instance.GetIgrasCard(item._key);

            // Same availability rule as the item and skill lists: a non-default card with no count
            // and no remaining time is skipped.
            if (card.is_default_card == false)
            {
                if (card.card_count <= 0 && card.remain_time <= 0)
                {
                    continue;
                }
            }

            // Keys gathered in filterList are skipped only after they pass the availability check.
            if (filterList.Contains(item._key))
            {
                continue;
            }

            GameObject go = NGUITools.AddChild(grid.gameObject, PrefabLoader.GetPrefab("UISingleBattleCardItem"));
            grid.AddChild(go.transform);

            go.GetComponent<UISingleBattleCardItem>().SetCard(item,
             TableManager.GetString(item._name),
             GenericSingleton<GamePlayer>.Instance.GetIgrasCardCount(item._key).ToString(),
             GenericSingleton<GamePlayer>.Instance.GetIgrasCard(item._key).remain_time_string, 
             GameManagerContainer.Instance.ResourceManager.LoadIgrasBible(item._icon.ToString()),
             item._grade == 5 ? GlobalDefines.eCardFrameType.SSR : item._grade == 4 ? GlobalDefines.eCardFrameType.SR : GlobalDefines.eCardFrameType.R,
             eventClickIgrasCard);
        }

        if (grid.GetChildList().Count == 0)
        {
            go_Label_Alert_HasNoCard.SetActive(true);
        }
        else
        {
            go_Label_Alert_HasNoCard.SetActive(false);
        }

        scrollview.gameObject.SetActive(true);
        Invoke("ResetPosition", Time.fixedDeltaTime);
        go_selected.SetActive(false);
    }

    /// <summary>
    /// Selects an item tile: enables the confirm button, records the type and object for
    /// Click_NextStep, and moves the highlight marker.
    /// </summary>
    void eventClickItemCard(UISingleBattleCardItem item)
    {
        button_select_item_in_inventory.GetComponent<BoxCollider>().enabled = true;
        button_select_item_in_inventory.SetState(UIButtonColor.State.Normal, true);
        selected_item_type = GlobalDefines.eImageTargetType.Item;
        selected_item = item.GetCardObject();
        // Resets the scale of the marker's current parent before moving it. That parent is the
        // previously chosen tile, or the scroll view after ClearScrollbar, so only the new tile
        // stays enlarged.
        go_selected.transform.parent.localScale = Vector3.one;
        go_selected.SetActive(true);
        go_selected.transform.SetParent(item.transform);
        go_selected.transform.localPosition = Vector3.zero;

        // The marker's parent is now the clicked tile, which grows to 1.07 times its size.
        go_selected.transform.parent.localScale = Vector3.one * 1.07f;
    }

    /// <summary>
    /// Same flow as eventClickItemCard, but records the Skill type.
    /// </summary>
    void eventClickSkillCard(UISingleBattleCardItem item)
    {
        button_select_item_in_inventory.GetComponent<BoxCollider>().enabled = true;
        button_select_item_in_inventory.SetState(UIButtonColor.State.Normal, true);
        selected_item_type = GlobalDefines.eImageTargetType.Skill;
        selected_item = item.GetCardObject();
        go_selected.transform.parent.localScale = Vector3.one;
        go_selected.SetActive(true);
        go_selected.transform.SetParent(item.transform);
        go_selected.transform.localPosition = Vector3.zero;

        go_selected.transform.parent.localScale = Vector3.one * 1.07f;
    }

    /// <summary>
    /// Same flow as eventClickItemCard, but records the Igras type.
    /// </summary>
    void eventClickIgrasCard(UISingleBattleCardItem item)
    {
        button_select_item_in_inventory.GetComponent<BoxCollider>().enabled = true;
        button_select_item_in_inventory.SetState(UIButtonColor.State.Normal, true);
        selected_item_type = GlobalDefines.eImageTargetType.Igras;
        selected_item = item.GetCardObject();
        go_selected.transform.parent.localScale = Vector3.one;
        go_selected.SetActive(true);
        go_selected.transform.SetParent(item.transform);
        go_selected.transform.localPosition = Vector3.zero;
        
        go_selected.transform.parent.localScale = Vector3.one * 1.07f;
    }

    public void Click_ShowItems()
    {
        GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_btn);
        ShowMyItemCards();
    }

    public void Click_ShowSkills()
    {
        GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_btn);
        ShowMySkillCards();
    }

    /// <summary>
    /// Ends the current player's registration early through SetFinished and hides the step buttons.
    /// The frame loop on IsFinishRegister in CoRegisterCardForPlayer is what then hands the player
    /// to BattleManager.
    /// </summary>
    public void Click_FinishAllStep()
    {
        GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_btn);

        label_details.gameObject.SetActive(false);
        go_button_no_has_item.SetActive(false);
        go_button_finishallstep.SetActive(false);

        playerCurrent.SetFinished();
    }
}
