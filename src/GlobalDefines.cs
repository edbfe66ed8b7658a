/*
 * Enums shared across the game. ePlayerType and eBattleType give some values several names; the
 * aliases mean the same value. IgrasAnimationType's order is the order in which
 * IgrasAnimator.GetCurrentAnimType tests the states; none, the "not playing" value, is last.
 */
namespace GlobalDefines
{
    public enum ePlayerType
    {
        _1 = 0,
        _2 = 1,
        Max = 2,

        Left = _1,
        Right = _2,
        Player1 = _1,
        Player2 = _2,
        PLAYER_1P = _1,
        PLAYER_2P = _2,
    }

    /// <summary>Max comes last: it sizes per-type arrays and also stands for "no action".</summary>
    public enum eActionType
    {
        Att,
        Charge,
        Counter,
        Evasion,
        RangeCharge,
        Max,
    }

    [System.Flags]
    public enum eImageTargetType
    {
        None = 0,
        Igras = 1,
        Skill = 2,
        Item = 4,
        Map = 8,
        EventZone = 16,
        EventPhotoZone = 32,
    }

    public enum eFSM_Battle_State
    {
        RegisterDistrict,
        RegisterCard_WithFriend,
        RegisterCard_Single,
        ReadyToGame,
        Summon,
        RoundStarting,
        UseItem,
        Battle,
        ForceDraw,
        RoundEnding,
        BattleEnding,
    }

    public enum eFSM_Igras_State
    {
        Idle,
        NormalAttack,
        Charge,
        Counter,
        Evasion,
        RangeCharge,
        Item,
        KnockBack,
        Grabbed,
        Victory,
        Lose,
    }

    public enum eFSM_Summoner_State
    {
        Idle,
        Move,
        Cheer,
        Victory,
        Lose,
    }

    public enum eRegisterCardStep
    {
        None,
        Igras,
        Item,
        SkillCard1,
        SkillCard2,
        SkillCard3,
        SkillCard4,
        SkillCard5,
        Finish,
    }

    public enum IgrasAnimationType
    {
        idle,
        move,
        victory,
        victory_to_idle,
        lose,
        item,
        recov,
        eva,
        def,
        skill1,
        skill2,
        skill3,
        skill4,
        skill5,
        skill6,
        skill7,
        att1,
        att2,
        dam1,
        dam2,
        grabbed,
        none,
    }

    public enum SummonerAnimationType
    {
        idle,
        Move,
        Cheer,
        Victory,
        Lose,
        Summon,
        Lobby,
    }

    /// <summary>Bronze, Silver and Gold are 0, 1 and 2, the frames of card grades 3, 4 and 5; R, SR and SSR name the same frames.</summary>
    public enum eCardFrameType
    {
        Bronze = 0,
        Silver = 1,
        Gold = 2,
        R = Bronze,
        SR = Silver,
        SSR = Gold,
    }

    public enum eBattleType
    {
        None,
        Online,
        Single,
        eBT_Training,
        eBT_Training_Random,
        BATTLE_FRIEND_RANDOM_SKILL,
        BATTLE_FRIEND_RANDOM_SET,

        UserSetSkill_Single = eBT_Training,
        RandomSkill_Single = eBT_Training_Random,
        RandomSkill_WithFriend = BATTLE_FRIEND_RANDOM_SKILL,
        UserSetSkill_WithFriend = BATTLE_FRIEND_RANDOM_SET,
    }

    public enum eStatusType
    {
        Att,
        Def,
    }

    public enum eKnockType
    {
        Fall,
        Thrown,
        Pushed,
        Def,
        DefAndNotPushed,
    }

    public enum eRoundResult
    {
        Draw,
        Player_1_Win,
        Player_2_Win,
    }

    public enum eBuffType
    {
        None,
        Hp,
        Att,
        Def,
        Charge_RangeCharge,
        Counter,
        Evasion,
        Double,
        Steal,
    }
}
