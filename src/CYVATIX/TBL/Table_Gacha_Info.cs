/*
 * Holds the random card draw offers in a static list and an id-keyed dictionary, and moves them to
 * and from a binary file. ReadTbl reads the whole file into memory, clears both collections, then
 * rebuilds them entry by entry. WriteTbl serialises the list in the same field order. Because Data
 * is static, every caller shares one table, and a reload replaces it.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace CYVATIX.TBL {
    public class Table_Gacha_Info {
        public class Data {
            public static List<Values> _list = new List<Values>();
            // Map
            public static Dictionary<int, Values> _map = new Dictionary<int, Values>();

            /// <summary>
            /// Add Item
            /// </summary>
            /// <param name="values">values</param>
            public static void Add(Values values) {
                _list.Add(values);
                // A duplicate _key makes Dictionary.Add throw ArgumentException after the entry is
                // already in _list, so the list then holds one entry more than the map.
                _map.Add(values._key, values);
            }

            /// <summary>
            /// List, Map 모두 Clear
            /// </summary>
            public static void Clear() {
                _list.Clear();
                _map.Clear();
            }

            /// <summary>
            /// Key 값으로 Item 구하는 함수
            /// </summary>
            public static Values GetItem(int key) {
                // An unknown key gives null rather than an exception, so callers must check the
                // result.
                if (!_map.ContainsKey(key)) {
                    return null;
                }

                return _map[key];
            }

            public class Values {
                public Int32 _key = 0;
                public String _card_type = String.Empty;
                public Int32 _card_cash = 0;
                public Int32 _card_gold = 0;
            }
        }

        /// <summary>
        /// Load & Write Table
        /// </summary>
        public class Loader {
            public const string _fileName = "Table_Gacha_Info.tbl";

            /// <summary>
            /// Read
            /// </summary>
            /// <param name="directoryPath">Directory Path</param>
            public static void ReadTbl(String directoryPath) {
                // File Not Found Exception 처리
                if (!System.IO.File.Exists(directoryPath + "\\" + Loader._fileName)) {
                    // The path is built with a backslash separator, so directoryPath should not
                    // end with one.
                    throw new Exception("File not found, path : " + directoryPath + "\\" + Loader._fileName);
                }

                // Read File
                FileStream fileStream = new FileStream(directoryPath + "\\" + Loader._fileName, FileMode.Open);
                byte[] buffer = new byte[fileStream.Length];
                // The whole file is pulled into one buffer so that parsing can run on a
                // MemoryStream without further disk access.
                fileStream.Read(buffer, 0, buffer.Length);
                fileStream.Close();

                MemoryStream memoryStream = new MemoryStream(buffer);
                Loader.ReadTbl(memoryStream);
                memoryStream.Close();
            }

            /// <summary>
            /// MemoryStream 에서 리딩
            /// </summary>
            /// <param name="memoryStream">FileStream Data</param>
            public static void ReadTbl(MemoryStream memoryStream) {
                BinaryReader br = new BinaryReader(memoryStream);

                // Clear Before Add
                Data._list.Clear();
                Data._map.Clear();

                // The layout is an Int32 count, then per entry an Int32 key, a length-prefixed
                // string and two Int32 prices. For one entry with key 7 and type "A", that is 4 +
                // 4 + 1 + 1 + 4 + 4 = 18 bytes.
                int count = br.ReadInt32();
                for (int i = 0; i < count; i++) {
                    Data.Values values = new Data.Values();
                    values._key = br.ReadInt32();
                    values._card_type = br.ReadString();
                    values._card_cash = br.ReadInt32();
                    values._card_gold = br.ReadInt32();

                    Data._list.Add(values);
                    // A repeated key throws here mid-loop, leaving the table partly filled with
                    // the entries read so far.
                    Data._map.Add(values._key, values);
                }

                br.Close();
            }

            /// <summary>
            /// Write Table
            /// </summary>
            /// <param name="directoryPath">Directory Path</param>
            public static void WriteTbl(String directoryPath) {
                try {
                    MemoryStream memoryStream = new MemoryStream();
                    BinaryWriter bw = new BinaryWriter(memoryStream);

                    // The order here must match the reads in ReadTbl field for field, or the file
                    // cannot be loaded back.
                    bw.Write(Data._list.Count);
                    foreach (Data.Values values in Data._list) {
                        bw.Write(values._key);
                        bw.Write(values._card_type);
                        bw.Write(values._card_cash);
                        bw.Write(values._card_gold);
                    }

                    // Write File
                    FileStream fileStream = new FileStream(directoryPath + "\\" + Loader._fileName, FileMode.Create);
                    // GetBuffer returns the stream's whole internal array, which can be longer
                    // than the data, so only memoryStream.Length bytes are written.
                    byte[] data = memoryStream.GetBuffer();
                    fileStream.Write(data, 0, (Int32)memoryStream.Length);
                    fileStream.Close();

                    bw.Close();
                    memoryStream.Close();
                }
                catch (Exception ex) {
                    throw ex;
                }
            }
        }
    }
}
