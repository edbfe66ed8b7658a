/*
 * Stores the translated text table (Korean, English, Japanese, Chinese) in static memory and moves
 * it to and from Table_String.tbl. It uses the same pattern as the skill table: ReadTbl replaces
 * Data._list and Data._map from a count-prefixed binary record list, WriteTbl saves _list in that
 * same layout, and GetItem looks texts up by numeric key.
 */
using System.Collections.Generic;
using System.IO;

namespace CYVATIX.TBL
{
    public class Table_String
    {
        public class Data
        {
            /// <summary>
            /// Holds records in file order and is the source WriteTbl saves from.
            /// </summary>
            public static List<Values> _list = new List<Values>();
            /// <summary>
            /// Indexes the same records by _key, and a duplicate key makes Add throw after the list
            /// has already grown.
            /// </summary>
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
            /// Returns null for a missing key instead of throwing.
            /// </summary>
            public static Values GetItem(int key)
            {
                if (_map.ContainsKey(key) == false)
                {
                    return null;
                }
                return _map[key];
            }

            /// <summary>
            /// The four text fields default to empty strings, so a new record can be saved without
            /// setting all languages.
            /// </summary>
            public class Values
            {
                public int _key;
                public string _ko_KR = string.Empty;
                public string _en_US = string.Empty;
                public string _ja_JP = string.Empty;
                public string _zh_CN = string.Empty;
            }
        }

        public class Loader
        {
            public const string _fileName = "Table_String.tbl";

			/// <summary>
			/// Throws if the file is missing, then loads it fully into memory before parsing.
			/// </summary>
			public static void ReadTbl(string directoryPath)
            {
                if (File.Exists(directoryPath + @"\" + _fileName) == false)
                {
                    throw new System.Exception("File not found, path : " + directoryPath + @"\" + _fileName);
                }

                FileStream fileStream = new FileStream(directoryPath + @"\" + _fileName, FileMode.Open);
                byte[] bytes = new byte[fileStream.Length];
                fileStream.Read(bytes, 0, bytes.Length);
                fileStream.Close();

                MemoryStream memoryStream = new MemoryStream(bytes);
                ReadTbl(memoryStream);
                memoryStream.Close();
            }

            /// <summary>
            /// Clears both collections and then reads count records, so a failure midway leaves a
            /// partial table, and closing the reader closes the given stream.
            /// </summary>
            public static void ReadTbl(MemoryStream memoryStream)
            {
                BinaryReader binaryReader = new BinaryReader(memoryStream);

                Data._list.Clear();
                Data._map.Clear();

                int count = binaryReader.ReadInt32();
                for (int i = 0; i < count; ++i)
                {
                    Data.Values values = new Data.Values();
                    // Each record is a 4-byte key followed by four length-prefixed UTF-8 strings;
                    // for example, a two-character Korean text takes 6 bytes plus 1 length byte.
                    values._key = binaryReader.ReadInt32();

                    values._ko_KR = binaryReader.ReadString();

                    values._en_US = binaryReader.ReadString();

                    values._ja_JP = binaryReader.ReadString();

                    values._zh_CN = binaryReader.ReadString();

					// add
					Data._list.Add(values);
                    // A repeated key in the file makes Dictionary.Add throw and ends the load.
                    Data._map.Add(values._key, values);
                }

                binaryReader.Close();
            }

            /// <summary>
            /// Serialises into memory first and creates the file only after every record is
            /// encoded, replacing any existing file.
            /// </summary>
            public static void WriteTbl(string directoryPath)
            {
                try
                {
                    MemoryStream memoryStream = new MemoryStream();
                    BinaryWriter binaryWriter = new BinaryWriter(memoryStream);

                    // count
                    binaryWriter.Write(Data._list.Count);

                    foreach (Data.Values values in Data._list)
                    {
                        binaryWriter.Write(values._key);

                        // Writing a null text throws, so fields set to null in code must be filled
                        // before saving.
                        binaryWriter.Write(values._ko_KR);

                        binaryWriter.Write(values._en_US);

                        binaryWriter.Write(values._ja_JP);

                        binaryWriter.Write(values._zh_CN);

                    }

					FileStream fileStream = new FileStream(directoryPath + @"\" + _fileName, FileMode.Create);
                    byte[] bytes = memoryStream.GetBuffer();
                    // Only memoryStream.Length bytes are written, because GetBuffer can return
                    // unused capacity past the end of the data.
                    fileStream.Write(bytes, 0, (int)memoryStream.Length);
                    fileStream.Close();
                    binaryWriter.Close();
                    memoryStream.Close();
                }
                catch (System.Exception e)
                {
                    throw e;
                }
            }
        }
    }
}
