/*
 * Returns a random Table_Summoner row whose _key differs from except_key and whose _icon is not
 * empty, with each such row equally likely. An empty candidate list is logged as an error.
 */
using System.Collections.Generic;
using CYVATIX.TBL;
using UnityEngine;

public class BattleUtil
{
    public static Table_Summoner.Data.Values GetRandomSummoner(int except_key)
    {
        List<Table_Summoner.Data.Values> temp_list = new List<Table_Summoner.Data.Values>();

        foreach (Table_Summoner.Data.Values info in Table_Summoner.Data._list)
        {
            if (info._key != except_key
                && !string.IsNullOrEmpty(info._icon))
            {
                temp_list.Add(info);
            }
        }

        if (temp_list.Count == 0)
            Debug.LogError("NO SUMMONER!");

        return temp_list[Random.Range(0, temp_list.Count)];
    }
}
