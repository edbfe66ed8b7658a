/*
 * Loads every game table when it is added: each comes from the TextAsset "Tables/<table class>" in
 * Resources and is read by that table's own Loader. A missing table is logged and skipped.
 * GetString gives a Table_String text in the language of GameOption.gameLanguage.
 */
using System;
using System.IO;
using CYVATIX.TBL;
using UnityEngine;

public class TableManager : MonoBehaviour
{
    private void Awake()
    {
        Load(nameof(Table_Igras), Table_Igras.Loader.ReadTbl);
        Load(nameof(Table_Item), Table_Item.Loader.ReadTbl);
        Load(nameof(Table_Gacha_Info), Table_Gacha_Info.Loader.ReadTbl);
        Load(nameof(Table_Projectile), Table_Projectile.Loader.ReadTbl);
        Load(nameof(Table_Skill), Table_Skill.Loader.ReadTbl);
        Load(nameof(Table_Map), Table_Map.Loader.ReadTbl);
        Load(nameof(Table_String), Table_String.Loader.ReadTbl);
        Load(nameof(Table_Summoner), Table_Summoner.Loader.ReadTbl);
        Load(nameof(Table_Ban), Table_Ban.Loader.ReadTbl);
        Load(nameof(Table_BattleResult), Table_BattleResult.Loader.ReadTbl);
    }

    private static void Load(string tableName, Action<MemoryStream> read)
    {
        TextAsset asset = Resources.Load<TextAsset>("Tables/" + tableName);
        if (asset == null)
        {
            Debug.LogError("Table not found: " + tableName);
            return;
        }
        read(new MemoryStream(asset.bytes));
    }

    /// <summary>An id without a row gives the id itself as text.</summary>
    public static string GetString(int key)
    {
        Table_String.Data.Values row = Table_String.Data.GetItem(key);
        if (row == null)
        {
            return key.ToString();
        }
        switch (GameOption.gameLanguage)
        {
            case "English": return row._en_US;
            case "Japanese": return row._ja_JP;
            default: return row._ko_KR;
        }
    }
}
