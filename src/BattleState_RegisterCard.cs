/*
 * Entering broadcasts Show_Panel with true for the friend-battle card panel and false for the HUD
 * and district panels, the same messages BattleState_RegisterCard_FriendBattle sends.
 */
using UnityEngine;
using JiniUtilities;

public class BattleState_RegisterCard : FSMState<GlobalDefines.eFSM_Battle_State>
{
    public override void Enter(object param1, object param2, object param3)
    {
        base.Enter(param1, param2, param3);

        EventSystem.Handler.Broadcast(new EventSystem.Msg.Show_Panel(false, "Panel_Hud", true));
        EventSystem.Handler.Broadcast(new EventSystem.Msg.Show_Panel(true, "Panel_RegisterCards_FriendBattle", true));
        EventSystem.Handler.Broadcast(new EventSystem.Msg.Show_Panel(false, "Panel_RegisterDistrict", true));
    }
}
