/*
 * Holds the single-battle reward rows and moves them to and from a binary file. BattleManager picks
 * the row whose _SkillMode names the battle's skill mode ("Skill" for user-set skills, "Normal"
 * for random skills) and whose _Difficult equals the opponent Igras's grade minus 2; its _key is
 * sent to the server with the result. Same pattern as the other tables: ReadTbl reads an Int32
 * count and then that many records into the shared static _list and _map, and WriteTbl writes
 * _list back in the same field order.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace CYVATIX
{
    namespace TBL
    {
        /// <summary>
        /// 싱글 배틀 결과(보상) 데이터
        /// </summary>
        public class Table_BattleResult
        {
            public class Data
            {
                public class Values
                {
                    public int      _key        = 0;
                    public string   _SkillMode  = string.Empty;
                    public int      _Difficult  = 0;
                }

                public static List<Values> _list = new List<Values>();
                public static Dictionary<int, Values> _map = new Dictionary<int, Values>();

                public static void Add(Values values)
                {
                    _list.Add(values);
                    _map.Add(values._key, values);
                }
                public static void Clear()
                {
                    _list.Clear();
                    _map.Clear();
                }

                /// <summary>
                /// Returns null when the key is absent.
                /// </summary>
                public static Values GetItem(int key)
                {
                    if (_map.ContainsKey(key))
                    {
                        return _map[key];
                    }

                    return null;
                }
            }

            public class Loader
            {
                public const string _fileName = "Table_BattleResult.tbl";

                /// <summary>
                /// Joins the path with a backslash, reads the whole file and parses it from memory.
                /// Throws if the file does not exist.
                /// </summary>
                public static void ReadTbl(string directoryPath)
                {
                    if (!File.Exists(directoryPath + @"\" + _fileName))
                    {
                        throw new Exception("File not found, path : " + directoryPath + @"\" + _fileName);
                    }

                    FileStream fs = new FileStream(directoryPath + @"\" + _fileName, System.IO.FileMode.Open);
                    Byte[] Buffer = new Byte[fs.Length];
                    fs.Read(Buffer, 0, Buffer.Length);
                    fs.Close();

                    MemoryStream ms = new MemoryStream(Buffer);
                    ReadTbl(ms);
                    ms.Close();
                }

                /// <summary>
                /// Replaces the whole table. Each record is an Int32 key, a length-prefixed
                /// UTF-8 string and an Int32. Closing the reader also closes the stream.
                /// </summary>
                public static void ReadTbl(System.IO.MemoryStream memoryStream)
                {
                    BinaryReader reader = new BinaryReader(memoryStream);
                    TBL.Table_BattleResult.Data._list.Clear();
                    TBL.Table_BattleResult.Data._map.Clear();

                    int count = reader.ReadInt32();
                    for (int i = 0; i < count; ++i)
                    {
                        TBL.Table_BattleResult.Data.Values val = new TBL.Table_BattleResult.Data.Values();
                        val._key        = reader.ReadInt32();
                        val._SkillMode  = reader.ReadString();
                        val._Difficult  = reader.ReadInt32();

                        TBL.Table_BattleResult.Data._list.Add(val);
                        TBL.Table_BattleResult.Data._map.Add(val._key, val);
                    }

                    reader.Close();
                }

                public static void WriteTbl(string directoryPath)
                {
                    MemoryStream ms = new MemoryStream();
                    BinaryWriter writer = new BinaryWriter(ms);

                    writer.Write(TBL.Table_BattleResult.Data._list.Count);

                    foreach (Table_BattleResult.Data.Values val in TBL.Table_BattleResult.Data._list)
                    {
                        writer.Write(val._key);
                        writer.Write(val._SkillMode);
                        writer.Write(val._Difficult);
                    }

                    // Only ms.Length bytes of the internal buffer are data.
                    FileStream fs = new FileStream(directoryPath + @"\" + _fileName, System.IO.FileMode.Create);
                    fs.Write(ms.GetBuffer(), 0, (int)ms.Length);
                    fs.Close();

                    writer.Close();
                    ms.Close();
                }
            }
        }
    }
}
