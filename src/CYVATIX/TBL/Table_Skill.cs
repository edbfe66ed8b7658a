/*
 * Holds the skill table in static memory and moves it to and from a binary file named
 * Table_Skill.tbl. Loader.ReadTbl(string) reads the whole file into memory, and
 * ReadTbl(MemoryStream) replaces the contents of Data._list and Data._map with the parsed records.
 * WriteTbl serialises Data._list in the same field order and writes the file. Data.GetItem then
 * looks entries up by _key. Reader and writer must keep the exact same field sequence and types,
 * because the file has no field names or version marker.
 */
using System.Collections.Generic;
using System.IO;

namespace CYVATIX.TBL
{
    public class Table_Skill
    {
        /// <summary>
        /// Static storage shared by the whole program, so every load replaces what all callers see.
        /// </summary>
        public class Data
        {
            /// <summary>
            /// Keeps records in file order, and WriteTbl saves them in this order.
            /// </summary>
            public static List<Values> _list = new List<Values>();
            /// <summary>
            /// Holds the same records as _list, indexed by _key, and both collections must be
            /// changed together.
            /// </summary>
            public static Dictionary<int, Values> _map = new Dictionary<int, Values>();

            /// <summary>
            /// Dictionary.Add throws on a duplicate key, and by then the entry has already been
            /// appended to _list.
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
            /// Returns null rather than throwing when the key is absent, so callers must check the
            /// result.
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
            /// One skill row, whose fields are read and written in a fixed order that differs from
            /// their order here.
            /// </summary>
            public class Values
            {
                public int _key;
                public string _icon = string.Empty;
				public string _skillNameIcon = string.Empty;
				public int _card_cash;
                public int _card_gold;
                public int _consume_card_id;
                public int _quantity;
                public int _default_card;
                public Table_Enum.eAttType _attType;
                public short _use;
                public int _grade;
                public int _owner;
                public int _name;
                public int _desc;
                public short _att;
                public float _moveSpeed;
                public float _chargeHitRange;
                public float _skillAttibuteValue;
				public int _projectile;
                public Table_Enum.eIgrasSpecialPositionType _grabPosition;
				/// <summary>
				/// These arrays have the fixed lengths the loader and writer index (2, 5, 5, 5),
				/// and their string elements start as null until loaded or assigned.
				/// </summary>
				public string[] _effects = new string[2];
				public string[] _hitEffects = new string[5];
				public Table_Enum.eIgrasSpecialPositionType[] _hitPosition = new Table_Enum.eIgrasSpecialPositionType[5];
				public string _sound = string.Empty;
				public string[] _hitSound = new string[5];
			}
        }

        public class Loader
        {
            public const string _fileName = "Table_Skill.tbl";

			/// <summary>
			/// Builds the path by joining the folder and file name with a backslash, and throws if
			/// the file does not exist.
			/// </summary>
			public static void ReadTbl(string directoryPath)
            {
                if (File.Exists(directoryPath + @"\" + _fileName) == false)
                {
                    throw new System.Exception("File not found, path : " + directoryPath + @"\" + _fileName);
                }

                // Loads the entire file into a byte array so that parsing runs from memory.
                FileStream fileStream = new FileStream(directoryPath + @"\" + _fileName, FileMode.Open);
                byte[] bytes = new byte[fileStream.Length];
                fileStream.Read(bytes, 0, bytes.Length);
                fileStream.Close();

                MemoryStream memoryStream = new MemoryStream(bytes);
                ReadTbl(memoryStream);
                memoryStream.Close();
            }

            /// <summary>
            /// Parses a count followed by that many records, each read field by field in the same
            /// sequence WriteTbl uses.
            /// </summary>
            public static void ReadTbl(MemoryStream memoryStream)
            {
                BinaryReader binaryReader = new BinaryReader(memoryStream);

                // Both collections are emptied first, so if a read throws partway, the table holds
                // only the records parsed before the failure.
                Data._list.Clear();
                Data._map.Clear();

                // A count of zero or less leaves the table empty, and a count larger than the data
                // causes an end-of-stream exception.
                int count = binaryReader.ReadInt32();
                for (int i = 0; i < count; ++i)
                {
                    Data.Values values = new Data.Values();
                    values._key = binaryReader.ReadInt32();

                    values._card_cash = binaryReader.ReadInt32();

                    values._card_gold = binaryReader.ReadInt32();

                    values._consume_card_id = binaryReader.ReadInt32();

                    values._quantity = binaryReader.ReadInt32();

                    values._default_card = binaryReader.ReadInt32();

                    // Enum fields are stored as 16-bit integers and cast back, so WriteTbl must
                    // cast them to short as well.
                    values._attType = (Table_Enum.eAttType)binaryReader.ReadInt16();

                    values._use = binaryReader.ReadInt16();

                    values._grade = binaryReader.ReadInt32();

                    values._owner = binaryReader.ReadInt32();

                    values._name = binaryReader.ReadInt32();

                    // Strings use BinaryReader's length-prefixed UTF-8 form.
                    values._icon = binaryReader.ReadString();

					values._skillNameIcon = binaryReader.ReadString();

					values._desc = binaryReader.ReadInt32();

                    values._att = binaryReader.ReadInt16();

                    values._moveSpeed = binaryReader.ReadSingle();

                    values._chargeHitRange = binaryReader.ReadSingle();

                    values._skillAttibuteValue = binaryReader.ReadSingle();

                    values._projectile = binaryReader.ReadInt32();

                    values._grabPosition = (Table_Enum.eIgrasSpecialPositionType)binaryReader.ReadInt16();

					values._effects[0] = binaryReader.ReadString();

					values._effects[1] = binaryReader.ReadString();

					values._hitEffects[0] = binaryReader.ReadString();

					values._hitEffects[1] = binaryReader.ReadString();

					values._hitEffects[2] = binaryReader.ReadString();

					values._hitEffects[3] = binaryReader.ReadString();

					values._hitEffects[4] = binaryReader.ReadString();

					values._hitPosition[0] = (Table_Enum.eIgrasSpecialPositionType)binaryReader.ReadInt16();

					values._hitPosition[1] = (Table_Enum.eIgrasSpecialPositionType)binaryReader.ReadInt16();

					values._hitPosition[2] = (Table_Enum.eIgrasSpecialPositionType)binaryReader.ReadInt16();

					values._hitPosition[3] = (Table_Enum.eIgrasSpecialPositionType)binaryReader.ReadInt16();

					values._hitPosition[4] = (Table_Enum.eIgrasSpecialPositionType)binaryReader.ReadInt16();

					values._sound = binaryReader.ReadString();

					values._hitSound[0] = binaryReader.ReadString();

					values._hitSound[1] = binaryReader.ReadString();

					values._hitSound[2] = binaryReader.ReadString();

					values._hitSound[3] = binaryReader.ReadString();

					values._hitSound[4] = binaryReader.ReadString();

					// add
					Data._list.Add(values);
                    // A repeated key in the file makes Dictionary.Add throw and stops the load.
                    Data._map.Add(values._key, values);
                }

                // Closing the reader also closes the stream passed in, so the caller cannot reuse
                // it afterwards.
                binaryReader.Close();
            }

            /// <summary>
            /// Writes a count and then every record in _list order, mirroring ReadTbl exactly.
            /// </summary>
            public static void WriteTbl(string directoryPath)
            {
                try
                {
                    // Everything is serialised into memory first, and the file is opened only
                    // after the loop, so an exception while encoding leaves the existing file
                    // untouched.
                    MemoryStream memoryStream = new MemoryStream();
                    BinaryWriter binaryWriter = new BinaryWriter(memoryStream);

                    // count
                    binaryWriter.Write(Data._list.Count);

                    foreach (Data.Values values in Data._list)
                    {
                        // Each record has 74 bytes of fixed-size numbers plus 15 strings, so a
                        // record whose strings are all empty takes 74 + 15 = 89 bytes, since an
                        // empty string is a single zero length byte.
                        binaryWriter.Write(values._key);

                        binaryWriter.Write(values._card_cash);

                        binaryWriter.Write(values._card_gold);

                        binaryWriter.Write(values._consume_card_id);

                        binaryWriter.Write(values._quantity);

                        binaryWriter.Write(values._default_card);

                        binaryWriter.Write((short)values._attType);

                        binaryWriter.Write(values._use);

                        binaryWriter.Write(values._grade);

                        binaryWriter.Write(values._owner);

                        binaryWriter.Write(values._name);

                        binaryWriter.Write(values._icon);

						binaryWriter.Write(values._skillNameIcon);

						binaryWriter.Write(values._desc);

                        binaryWriter.Write(values._att);

                        binaryWriter.Write(values._moveSpeed);

                        binaryWriter.Write(values._chargeHitRange);

                        binaryWriter.Write(values._skillAttibuteValue);

                        binaryWriter.Write(values._projectile);

                        binaryWriter.Write((short)values._grabPosition);

						// BinaryWriter.Write(string) throws on null, so every array element must
						// be set before saving, including those of records created in code.
						binaryWriter.Write(values._effects[0]);

						binaryWriter.Write(values._effects[1]);

						binaryWriter.Write(values._hitEffects[0]);

						binaryWriter.Write(values._hitEffects[1]);

						binaryWriter.Write(values._hitEffects[2]);

						binaryWriter.Write(values._hitEffects[3]);

						binaryWriter.Write(values._hitEffects[4]);

						binaryWriter.Write((short)values._hitPosition[0]);

						binaryWriter.Write((short)values._hitPosition[1]);

						binaryWriter.Write((short)values._hitPosition[2]);

						binaryWriter.Write((short)values._hitPosition[3]);

						binaryWriter.Write((short)values._hitPosition[4]);

						binaryWriter.Write(values._sound);

						binaryWriter.Write(values._hitSound[0]);

						binaryWriter.Write(values._hitSound[1]);

						binaryWriter.Write(values._hitSound[2]);

						binaryWriter.Write(values._hitSound[3]);

						binaryWriter.Write(values._hitSound[4]);

					}

					// FileMode.Create replaces any existing file of that name.
					FileStream fileStream = new FileStream(directoryPath + @"\" + _fileName, FileMode.Create);
                    byte[] bytes = memoryStream.GetBuffer();
                    // GetBuffer returns the whole internal buffer, which can be larger than the
                    // data, so only memoryStream.Length bytes are written.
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
