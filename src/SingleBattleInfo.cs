using UnityEngine;
using System.Collections.Generic;
using JiniUtilities;
using JiniUtils;

//혼자 플레이 할때 사용하는 정보들
public class SingleBattleInfo
{
    //선택된 케릭터
    public CYVATIX.TBL.Table_Igras.Data.Values selected_igras;

    //카드 슬롯 정보들
    public CardInfo[]    card_slots;

    //최초 셋팅
    public SingleBattleInfo(CYVATIX.TBL.Table_Igras.Data.Values igras, int max_card_slot)
    {
        selected_igras = igras;

        card_slots = new CardInfo[max_card_slot];

        //첫번째는 평타
        card_slots[0] = new CardInfo(GlobalDefines.eImageTargetType.None, 0, false);

        //아래는 무작위 스킬
        for(int i=1;i< max_card_slot; i++)
        {
            card_slots[i] = GetRandomSkillCardInfo();
        }

    }

    //무작위 스킬 가져오기
    CardInfo GetRandomSkillCardInfo()
    {
        return new CardInfo(GlobalDefines.eImageTargetType.Skill, GetRandomSkillCard()._key, false);
    }

    //무작위 아이템 가져오기
    CardInfo GetRandomItemCardInfo()
    {
        return new CardInfo(GlobalDefines.eImageTargetType.Item, GetRandomItemCard()._key, false);
    }

    //무작위로 가져오기
    CYVATIX.TBL.Table_Item.Data.Values GetRandomItemCard()
    {
        return CYVATIX.TBL.Table_Item.Data._list[UnityEngine.Random.Range(0, CYVATIX.TBL.Table_Item.Data._list.Count)];
    }

    //선택된 이그라시의 스킬밖에 뽑지 않음. 스킬은 여러개 있으니 랜덤으로 뽑음
    CYVATIX.TBL.Table_Skill.Data.Values GetRandomSkillCard()
    {
        List<CYVATIX.TBL.Table_Skill.Data.Values> skill_list = new List<CYVATIX.TBL.Table_Skill.Data.Values>();

        foreach (var item in selected_igras._skills)
        {
            var skill = CYVATIX.TBL.Table_Skill.Data.GetItem(item);
            if (skill != null)
                skill_list.Add(skill);
        }

        return skill_list[UnityEngine.Random.Range(0, skill_list.Count)];
    }
}
