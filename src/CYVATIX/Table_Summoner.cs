/*
 * Holds the summoner table in memory and moves it to and from a binary file. Loader.ReadTbl reads
 * a count and then that many records. It clears and refills the shared static _list and _map in
 * Data, and WriteTbl writes _list back in the same field order. _list keeps file order while _map
 * gives lookup by _key, so every insert goes into both. A change to the record layout must be made
 * in Values, ReadTbl and WriteTbl together, or existing files will be misread.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace CYVATIX
{
    namespace TBL
    {
        /// <summary>
        /// 소환사 데이터
        /// </summary>
        public class Table_Summoner
        {
            public class Data
            {
                public class Values
                {
                    public int		_key			= 0;
                    public int		_card_cash		= 0;
                    public int		_card_gold		= 0;
                    public int		_name			= 0;
                    public int		_Desc			= 0;
                    public string	_model			= string.Empty;
                    public string	_weapon_default	= string.Empty;
                    public string	_icon			= string.Empty;
                    public int		_hp				= 0;
                    public short	_att			= 0;
                    public short	_def			= 0;
                    public int		_igras1			= 0;
                    public int		_igras2			= 0;
                    public int		_AttValue		= 0;
                    public int		_DefValue		= 0;
                    public int		_HpValue		= 0;
                }

                /// <summary>
                /// Static and shared by the whole program, so there is one table per process,
                /// filled by Add or by the loader.
                /// </summary>
                public static List<Values> _list = new List<Values>();
                public static Dictionary<int, Values> _map = new Dictionary<int, Values>();

                /// <summary>
                /// Adds to both collections. A key already in _map throws ArgumentException after
                /// the entry has already been appended to _list.
                /// </summary>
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
                /// Returns null rather than throwing when the key is absent, so callers must check
                /// for null.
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
                public const string _fileName = "Table_Summoner.tbl";

                /// <summary>
                /// Joins the path with a backslash and reads the whole file into memory before
                /// parsing, so the file is closed before any record is decoded. Throws if the file
                /// does not exist.
                /// </summary>
                public static void ReadTbl(string directoryPath)
                {
                    if (!File.Exists(directoryPath + @"\" + _fileName))
                    {
                        throw new Exception("File not found, path : " + directoryPath + @"\" + _fileName);
                    }

                    FileStream fs = new FileStream(directoryPath + @"\" + _fileName, System.IO.FileMode.Open);
                    Byte[] buffer = new Byte[fs.Length];
                    fs.Read(buffer, 0, buffer.Length);
                    fs.Close();

                    MemoryStream ms = new MemoryStream(buffer);
                    ReadTbl(ms);
                    ms.Close();
                }

                /// <summary>
                /// Replaces the whole table: both collections are cleared first, so a failure
                /// partway leaves only the records read so far. Each record is 48 fixed bytes plus
                /// three length-prefixed UTF-8 strings. For example, model, weapon and icon strings
                /// of 3, 0 and 5 ASCII characters add 4, 1 and 6 bytes, giving a 59-byte record.
                /// </summary>
                public static void ReadTbl(System.IO.MemoryStream memoryStream)
                {
                    BinaryReader reader = new BinaryReader(memoryStream);
                    TBL.Table_Summoner.Data._list.Clear();
                    TBL.Table_Summoner.Data._map.Clear();

                    int count = reader.ReadInt32();
                    for (int i = 0; i < count; ++i)
                    {
                        TBL.Table_Summoner.Data.Values val = new TBL.Table_Summoner.Data.Values();
                        val._key		   = reader.ReadInt32();
                        val._card_cash	   = reader.ReadInt32();
                        val._card_gold	   = reader.ReadInt32();
                        val._name          = reader.ReadInt32();
                        val._Desc          = reader.ReadInt32();
                        val._model         = reader.ReadString();
                        val._weapon_default= reader.ReadString();
                        val._icon          = reader.ReadString();
                        val._hp            = reader.ReadInt32();
                        // _att and _def are 16-bit values, matching the short fields. Reading them
                        // as Int32 would shift every field after them.
                        val._att           = reader.ReadInt16();
                        val._def           = reader.ReadInt16();
                        val._igras1        = reader.ReadInt32();
                        val._igras2        = reader.ReadInt32();
                        val._AttValue      = reader.ReadInt32();
                        val._DefValue      = reader.ReadInt32();
                        val._HpValue = reader.ReadInt32();

                        TBL.Table_Summoner.Data._list.Add(val);
                        TBL.Table_Summoner.Data._map.Add(val._key, val);
                    }

                    // Closing the reader also closes the stream that was passed in.
                    reader.Close();
                }

                public static void WriteTbl(string directoryPath)
                {
                    try
                    {
                        MemoryStream ms = new MemoryStream();
                        BinaryWriter writer = new BinaryWriter(ms);

                        // The count prefix tells ReadTbl how many records follow. An empty table
                        // writes only these four bytes.
                        writer.Write(TBL.Table_Summoner.Data._list.Count);

                        foreach (Table_Summoner.Data.Values val in TBL.Table_Summoner.Data._list)
                        {
                            writer.Write(val._key);
                            writer.Write(val._card_cash);
                            writer.Write(val._card_gold);
                            writer.Write(val._name);
                            writer.Write(val._Desc);
                            writer.Write(val._model);
                            writer.Write(val._weapon_default);
                            writer.Write(val._icon);
                            writer.Write(val._hp);
                            writer.Write(val._att);
                            writer.Write(val._def);
                            writer.Write(val._igras1);
                            writer.Write(val._igras2);
                            writer.Write(val._AttValue);
                            writer.Write(val._DefValue);
                            writer.Write(val._HpValue);
                        }

                        // FileMode.Create truncates an existing file, so the previous table is
                        // fully overwritten.
                        FileStream fs = new FileStream(directoryPath + @"\" + _fileName, System.IO.FileMode.Create);
                        // GetBuffer returns the stream's internal array, which can be longer than
                        // the data written, so only ms.Length bytes are copied.
                        byte[] buffer = ms.GetBuffer();
                        fs.Write(buffer, 0, (int)ms.Length);
                        fs.Close();

                        writer.Close();
                        ms.Close();
                    }
                    catch (Exception e)
                    {
                        throw (e);
                    }
                }
            }
        }
    }
}
