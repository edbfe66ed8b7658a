/*
 * Entering this battle state hides the HUD panel and shows the district registration panel, each
 * through a broadcast Show_Panel message.
 */
using UnityEngine;
using EventSystem;

public class BattleState_RegisterDistrict : FSMState<GlobalDefines.eFSM_Battle_State>
{
    public override void Enter(object param1, object param2, object param3)
    {
        base.Enter(param1, param2, param3);

        Msg.Show_Panel showMsg = new Msg.Show_Panel(false, "Panel_Hud", true);
        Handler.Broadcast(showMsg);

        showMsg = new Msg.Show_Panel(true, "Panel_RegisterDistrict", true);
        Handler.Broadcast(showMsg);
    }
}
