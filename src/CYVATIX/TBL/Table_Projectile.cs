/*
 * Loads projectile rows from a binary .tbl file, or from an in-memory stream, into the static
 * Data._list and Data._map, and writes _list back out. Each row holds a key, an effect name,
 * speed, attack range, a fire position and two hit names. They are read and written in that exact
 * order after a leading Int32 row count.
 */
#pragma warning disable 0219
using System;
using System.Collections.Generic;
using System.IO;
using CYVATIX.TBL;

namespace CYVATIX.TBL
{
	public class Table_Projectile
	{
		public class Data
		{
			public class Values
			{
				public int _key;
				public string _effect = string.Empty;
				public float _speed;
				public float _attRange;
				public Table_Enum.eIgrasSpecialPositionType _firePosition;
				public string _hitEffect = string.Empty;
				public string _hitSound = string.Empty;
			}

			public static List<Values> _list = new List<Values>();
			/// <summary>
			/// Keyed lookup for GetItem, which returns null for unknown keys. Add throws on a
			/// repeated key.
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

			public static Values GetItem(int key)
			{
				if (_map.ContainsKey(key) == false)
					return null;

				return _map[key];
			}
		}




		public class Loader
		{
			public const string _fileName = "Table_Projectile.tbl";

			public static void ReadTbl(string directoryPath)
			{
				// "C:\Data" gives "C:\Data\Table_Projectile.tbl". A missing file throws with that
				// path and leaves the loaded rows untouched.
				string tableFileName = directoryPath + @"\Table_Projectile.tbl";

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
				// Old rows are dropped first. A short stream throws EndOfStreamException partway,
				// keeping only the rows already read.
				Data._list.Clear();
				Data._map.Clear();

				int count = reader.ReadInt32();

				for (int i = 0; i < count; ++i)
				{
					Data.Values values = new Data.Values();

					values._key = reader.ReadInt32();
					// Strings carry a length prefix, so "fx" is stored as the byte 2 followed by
					// two bytes.
					values._effect = reader.ReadString();
					values._speed = reader.ReadSingle();
					values._attRange = reader.ReadSingle();
					// Any Int16 is accepted as an enum value, defined or not.
					values._firePosition = (Table_Enum.eIgrasSpecialPositionType)reader.ReadInt16();
					values._hitEffect = reader.ReadString();
					values._hitSound = reader.ReadString();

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
					writer.Write(Data._list.Count);

					foreach (Table_Projectile.Data.Values values in Data._list)
					{
						{
							writer.Write(values._key);
							writer.Write(values._effect);
							writer.Write(values._speed);
							writer.Write(values._attRange);
							writer.Write((System.Int16)values._firePosition);
							writer.Write(values._hitEffect);
							writer.Write(values._hitSound);
						}
					}

					FileStream fs = new FileStream(directoryPath + @"\Table_Projectile.tbl", FileMode.Create);
					// Only memoryStream.Length bytes are written, since the internal buffer may be
					// larger. FileMode.Create replaces an existing file.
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
