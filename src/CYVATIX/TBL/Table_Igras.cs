/*
 * Holds the creature rows as static in-memory tables and moves them to and from a binary .tbl
 * file. Loader.ReadTbl(string) pulls the whole file into a MemoryStream and hands it to
 * ReadTbl(MemoryStream). That overload empties Data and rebuilds Data._list and Data._map row by
 * row. WriteTbl serialises Data._list into a memory buffer and then copies the buffer to the file.
 * Data is shared process-wide state, so every caller sees the most recent load, and each row's
 * fields must be read in exactly the order they were written.
 */
#pragma warning disable 0219
using System;
using System.Collections.Generic;
using System.IO;
using CYVATIX.TBL;

namespace CYVATIX.TBL
{
	public class Table_Igras
	{
		public class Data
		{
			/// <summary>
			/// One row per creature. The order of these declarations is not the file order, which
			/// is fixed by ReadTbl and WriteTbl.
			/// </summary>
			public class Values
			{
				public int _key;
				public int _name;
				public int _grade;
				public int _Desc;
				public string _icon = string.Empty;
				public int _card_cash;
				public int _card_gold;
				public int _quantity;
				public int _default_card;
				public string _model = string.Empty;
				public string _linkedWeapon = string.Empty;
				public int _cardPrint_hp;
				public short _cardPrint_att;
				public short _cardPrint_def;
				public int _hp;
				public short _att;
				public short _def;
				public string _hitEffect = string.Empty;
				public string _hitSound = string.Empty;
				public string _winSound = string.Empty;
				public string _dieSound = string.Empty;
				/// <summary>
				/// Three slots are preallocated and ReadTbl fills each by index. The elements start
				/// as null, and BinaryWriter.Write(string) throws on null, so a row built by hand
				/// must set all three before WriteTbl.
				/// </summary>
				public string[] _screamSound = new string[3];
				public string _fallEffect = string.Empty;
				public string _fallSound = string.Empty;
                public Table_Enum.eAttributeType _attribute;
				public float _doubleGaugeUp;
				public float _doubleGaugeDown;
				public float _IgAttributeValue;
				public float _groundAttributeJungle;
				public float _groundAttributeSwamp;
				public float _groundAttributeFlat;
				public float _groundAttributeCave;
				/// <summary>
				/// Each row holds exactly seven skill ids. The file stores no per-array count, so
				/// changing this length means changing the seven reads and the seven writes as
				/// well.
				/// </summary>
				public int[] _skills = new int[7];
				public float _moveSpeed;
				public float _defRange;
				public float _chargeRange;
				public Table_Enum.eIgrasSpecialPositionType _grabbedPosition;
				/// <summary>
				/// Five entries for each attack. As with the other arrays, the length is implied by
				/// the code and not stored in the file.
				/// </summary>
				public Table_Enum.eIgrasSpecialPositionType[] _att_1_hitPosition = new Table_Enum.eIgrasSpecialPositionType[5];
				public Table_Enum.eIgrasSpecialPositionType[] _att_2_hitPosition = new Table_Enum.eIgrasSpecialPositionType[5];
			}

			/// <summary>
			/// Rows in file order, or in Add order. WriteTbl walks this list, so it decides the
			/// order in which rows are written out.
			/// </summary>
			public static List<Values> _list = new List<Values>();
			/// <summary>
			/// The same rows keyed by _key for GetItem. Add, Clear and ReadTbl keep it in step with
			/// _list.
			/// </summary>
			public static Dictionary<int, Values> _map = new Dictionary<int, Values>();

			/// <summary>
			/// A duplicate _key makes Dictionary.Add throw after the row is already in _list, which
			/// leaves that row in _list but not in _map.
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
					return null;

				return _map[key];
			}
		}




		public class Loader
		{
			public const string _fileName = "Table_Igras.tbl";

			/// <summary>
			/// Joins the directory with a backslash, so "C:\Data" opens "C:\Data\Table_Igras.tbl".
			/// A directoryPath ending in a backslash gives a doubled separator.
			/// </summary>
			public static void ReadTbl(string directoryPath)
			{
				string tableFileName = directoryPath + @"\Table_Igras.tbl";

				// Throws a plain Exception naming the full path. This happens before anything in
				// Data is cleared, so the rows already loaded stay loaded.
				if (File.Exists(tableFileName) == false)
				{
					throw new Exception("File not found, path : " + tableFileName);
				}

				System.IO.FileStream tblFile = new FileStream(tableFileName, FileMode.Open);

				// The whole file is buffered, and parsing works on that copy after the file handle
				// is closed.
				byte[] buffer = new byte[tblFile.Length];
				tblFile.Read(buffer, 0, buffer.Length);
				tblFile.Close();

				MemoryStream memoryStream = new MemoryStream(buffer);
				ReadTbl(memoryStream);
				memoryStream.Close();
			}

			public static void ReadTbl(MemoryStream memoryStream)
			{
				// reader.Close at the end also closes memoryStream, because a BinaryReader closes
				// the stream it wraps.
				BinaryReader reader = new BinaryReader(memoryStream);
				// Clearing first makes each load replace the table. If the stream ends early, a
				// Read call throws EndOfStreamException and Data keeps only the rows read so far.
				Data._list.Clear();
				Data._map.Clear();

				// A leading Int32 row count, which WriteTbl writes first. A count of 0 leaves both
				// collections empty.
				int count = reader.ReadInt32();

				for (int i = 0; i < count; ++i)
				{
					Data.Values values = new Data.Values();

					// The key comes first and _IgAttributeValue second, unlike the field
					// declarations. Every read below must stay in the same sequence as the
					// matching write in WriteTbl.
					values._key = reader.ReadInt32();
					values._IgAttributeValue = reader.ReadSingle();
					values._card_cash = reader.ReadInt32();
					values._card_gold = reader.ReadInt32();
					values._quantity = reader.ReadInt32();
					values._default_card = reader.ReadInt32();
					values._name = reader.ReadInt32();
					values._grade = reader.ReadInt32();
					values._Desc = reader.ReadInt32();
					// Strings are length-prefixed: "abc" is one length byte, 3, followed by three
					// UTF-8 bytes. Strings of 128 bytes or more take a longer prefix.
					values._icon = reader.ReadString();
					values._model = reader.ReadString();
					values._linkedWeapon = reader.ReadString();
					values._cardPrint_hp = reader.ReadInt32();
					values._cardPrint_att = reader.ReadInt16();
					values._cardPrint_def = reader.ReadInt16();
					values._hp = reader.ReadInt32();
					values._att = reader.ReadInt16();
					values._def = reader.ReadInt16();
					values._hitEffect = reader.ReadString();
					values._hitSound = reader.ReadString();
					values._winSound = reader.ReadString();
					values._dieSound = reader.ReadString();
					values._screamSound[0] = reader.ReadString();
					values._screamSound[1] = reader.ReadString();
					values._screamSound[2] = reader.ReadString();
					values._fallEffect = reader.ReadString();
					values._fallSound = reader.ReadString();
					// The Int16 is cast to the enum without a range check, so a number with no
					// named member still loads as that raw value.
					values._attribute = (Table_Enum.eAttributeType)reader.ReadInt16();
					values._doubleGaugeUp = reader.ReadSingle();
					values._doubleGaugeDown = reader.ReadSingle();
					values._groundAttributeJungle = reader.ReadSingle();
					values._groundAttributeSwamp = reader.ReadSingle();
					values._groundAttributeFlat = reader.ReadSingle();
					values._groundAttributeCave = reader.ReadSingle();
					values._skills[0] = reader.ReadInt32();
					values._skills[1] = reader.ReadInt32();
					values._skills[2] = reader.ReadInt32();
					values._skills[3] = reader.ReadInt32();
					values._skills[4] = reader.ReadInt32();
					values._skills[5] = reader.ReadInt32();
					values._skills[6] = reader.ReadInt32();
					values._moveSpeed = reader.ReadSingle();
					values._defRange = reader.ReadSingle();
					values._chargeRange = reader.ReadSingle();
					values._grabbedPosition = (Table_Enum.eIgrasSpecialPositionType)reader.ReadInt16();
					values._att_1_hitPosition[0] = (Table_Enum.eIgrasSpecialPositionType)reader.ReadInt16();
					values._att_1_hitPosition[1] = (Table_Enum.eIgrasSpecialPositionType)reader.ReadInt16();
					values._att_1_hitPosition[2] = (Table_Enum.eIgrasSpecialPositionType)reader.ReadInt16();
					values._att_1_hitPosition[3] = (Table_Enum.eIgrasSpecialPositionType)reader.ReadInt16();
					values._att_1_hitPosition[4] = (Table_Enum.eIgrasSpecialPositionType)reader.ReadInt16();
					values._att_2_hitPosition[0] = (Table_Enum.eIgrasSpecialPositionType)reader.ReadInt16();
					values._att_2_hitPosition[1] = (Table_Enum.eIgrasSpecialPositionType)reader.ReadInt16();
					values._att_2_hitPosition[2] = (Table_Enum.eIgrasSpecialPositionType)reader.ReadInt16();
					values._att_2_hitPosition[3] = (Table_Enum.eIgrasSpecialPositionType)reader.ReadInt16();
					values._att_2_hitPosition[4] = (Table_Enum.eIgrasSpecialPositionType)reader.ReadInt16();

					// Duplicate keys in the file make this throw, with the row already added to
					// _list.
					Data._list.Add(values);
					Data._map.Add(values._key, values);
				}

				reader.Close();
			}

			public static void WriteTbl(string directoryPath)
			{
				// MemoryStream 사용.
				try
				{
					MemoryStream memoryStream = new MemoryStream();
					BinaryWriter writer = new BinaryWriter(memoryStream);
					// Row count header, an Int32 that matches the ReadInt32 at the start of
					// ReadTbl.
					writer.Write(Data._list.Count);

					// Rows are written one after another in _list order with no separators, so the
					// reader relies purely on field order.
					foreach (Table_Igras.Data.Values values in Data._list)
					{
						{
							writer.Write(values._key);
							writer.Write(values._IgAttributeValue);
							writer.Write(values._card_cash);
							writer.Write(values._card_gold);
							writer.Write(values._quantity);
							writer.Write(values._default_card);
							writer.Write(values._name);
							writer.Write(values._grade);
							writer.Write(values._Desc);
							writer.Write(values._icon);
							writer.Write(values._model);
							writer.Write(values._linkedWeapon);
							writer.Write(values._cardPrint_hp);
							writer.Write(values._cardPrint_att);
							writer.Write(values._cardPrint_def);
							writer.Write(values._hp);
							writer.Write(values._att);
							writer.Write(values._def);
							writer.Write(values._hitEffect);
							writer.Write(values._hitSound);
							writer.Write(values._winSound);
							writer.Write(values._dieSound);
							writer.Write(values._screamSound[0]);
							writer.Write(values._screamSound[1]);
							writer.Write(values._screamSound[2]);
							writer.Write(values._fallEffect);
							writer.Write(values._fallSound);
							writer.Write((System.Int16)values._attribute);
							writer.Write(values._doubleGaugeUp);
							writer.Write(values._doubleGaugeDown);
							writer.Write(values._groundAttributeJungle);
							writer.Write(values._groundAttributeSwamp);
							writer.Write(values._groundAttributeFlat);
							writer.Write(values._groundAttributeCave);
							writer.Write(values._skills[0]);
							writer.Write(values._skills[1]);
							writer.Write(values._skills[2]);
							writer.Write(values._skills[3]);
							writer.Write(values._skills[4]);
							writer.Write(values._skills[5]);
							writer.Write(values._skills[6]);
							writer.Write(values._moveSpeed);
							writer.Write(values._defRange);
							writer.Write(values._chargeRange);
							writer.Write((System.Int16)values._grabbedPosition);
							writer.Write((System.Int16)values._att_1_hitPosition[0]);
							writer.Write((System.Int16)values._att_1_hitPosition[1]);
							writer.Write((System.Int16)values._att_1_hitPosition[2]);
							writer.Write((System.Int16)values._att_1_hitPosition[3]);
							writer.Write((System.Int16)values._att_1_hitPosition[4]);
							writer.Write((System.Int16)values._att_2_hitPosition[0]);
							writer.Write((System.Int16)values._att_2_hitPosition[1]);
							writer.Write((System.Int16)values._att_2_hitPosition[2]);
							writer.Write((System.Int16)values._att_2_hitPosition[3]);
							writer.Write((System.Int16)values._att_2_hitPosition[4]);
						}
					}

					// FileMode.Create truncates any existing file, so the old table is replaced
					// whole.
					FileStream fs = new FileStream(directoryPath + @"\Table_Igras.tbl", FileMode.Create);
					// GetBuffer returns the stream's internal array, which is usually longer than
					// the data written, so only memoryStream.Length bytes are copied. For example,
					// 100 written bytes may sit in a 256-byte array.
					byte[] buffer = memoryStream.GetBuffer();
					fs.Write(buffer, 0, (int)memoryStream.Length);
					fs.Close();
					writer.Close();
					memoryStream.Close();

				}
				catch (Exception e)
				{
					throw e;
				}

			}
		}
	}


}
