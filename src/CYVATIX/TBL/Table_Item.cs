/*
 * Keeps item rows in the static Data._list and Data._map. Loader.ReadTbl fills them from a binary
 * .tbl file or a MemoryStream, and WriteTbl saves them back. The path-based ReadTbl buffers the
 * whole file and delegates to the stream overload. That overload clears Data, then reads a leading
 * row count and that many rows. Reads and writes must list the fields in the same order, which
 * differs from their declaration order.
 */
#pragma warning disable 0219
using System;
using System.Collections.Generic;
using System.IO;
using CYVATIX.TBL;

namespace CYVATIX.TBL
{
	public class Table_Item
	{
		public class Data
		{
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
				public Table_Enum.eItemEffectType _itemEffectType;
				public Table_Enum.eTargetType _target;
				public int _durationTurn;
				public int _value;
				public string _effect = string.Empty;
				public string _sound = string.Empty;
				public int _cardPrint_value;
			}

			public static List<Values> _list = new List<Values>();
			/// <summary>
			/// Keyed by _key. Add throws on a duplicate key after the row has already been appended
			/// to _list.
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
			/// Returns null for an unknown key instead of throwing.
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
			public const string _fileName = "Table_Item.tbl";

			public static void ReadTbl(string directoryPath)
			{
				// Joined with a backslash, so "C:\Data" gives "C:\Data\Table_Item.tbl". A missing
				// file throws before Data is touched.
				string tableFileName = directoryPath + @"\Table_Item.tbl";

				if (File.Exists(tableFileName) == false)
				{
					throw new Exception("File not found, path : " + tableFileName);
				}

				System.IO.FileStream tblFile = new FileStream(tableFileName, FileMode.Open);

				byte[] buffer = new byte[tblFile.Length];
				tblFile.Read(buffer, 0, buffer.Length);
				tblFile.Close();

				MemoryStream memoryStream = new MemoryStream(buffer);
				ReadTbl(memoryStream);
				memoryStream.Close();
			}

			public static void ReadTbl(MemoryStream memoryStream)
			{
				BinaryReader reader = new BinaryReader(memoryStream);
				// Each load replaces the table. A truncated stream throws EndOfStreamException and
				// leaves only the rows read before it.
				Data._list.Clear();
				Data._map.Clear();

				int count = reader.ReadInt32();

				for (int i = 0; i < count; ++i)
				{
					Data.Values values = new Data.Values();

					values._key = reader.ReadInt32();
					values._card_cash = reader.ReadInt32();
					values._card_gold = reader.ReadInt32();
					values._quantity = reader.ReadInt32();
					// Here _grade is read after _quantity and before _default_card, an order the
					// writer repeats. Moving one side without the other shifts every later field.
					values._grade = reader.ReadInt32();
					values._default_card = reader.ReadInt32();
					values._name = reader.ReadInt32();
					values._Desc = reader.ReadInt32();
					values._icon = reader.ReadString();
					// Cast from Int16 without checking that the enum has that member.
					values._itemEffectType = (Table_Enum.eItemEffectType)reader.ReadInt16();
					values._target = (Table_Enum.eTargetType)reader.ReadInt16();
					values._durationTurn = reader.ReadInt32();
					values._value = reader.ReadInt32();
					values._effect = reader.ReadString();
					values._sound = reader.ReadString();
					values._cardPrint_value = reader.ReadInt32();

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
					// The Int32 row count that the reader's first ReadInt32 expects.
					writer.Write(Data._list.Count);

					foreach (Table_Item.Data.Values values in Data._list)
					{
						{
							writer.Write(values._key);
							writer.Write(values._card_cash);
							writer.Write(values._card_gold);
							writer.Write(values._quantity);
							writer.Write(values._grade);
							writer.Write(values._default_card);
							writer.Write(values._name);
							writer.Write(values._Desc);
							writer.Write(values._icon);
							writer.Write((System.Int16)values._itemEffectType);
							writer.Write((System.Int16)values._target);
							writer.Write(values._durationTurn);
							writer.Write(values._value);
							writer.Write(values._effect);
							writer.Write(values._sound);
							writer.Write(values._cardPrint_value);
						}
					}

					FileStream fs = new FileStream(directoryPath + @"\Table_Item.tbl", FileMode.Create);
					// Only the first Length bytes of the internal buffer are real data, so the
					// copy stops there. FileMode.Create replaces any existing file.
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
