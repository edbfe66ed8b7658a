/*
 * Keeps map rows in the static Data._list and Data._map and moves them to and from a binary .tbl
 * file through Loader. ReadTbl(string) reads the whole file into memory and passes it to
 * ReadTbl(MemoryStream). That overload clears Data, reads a row count and then each row. WriteTbl
 * writes the count and the rows of _list to a buffer and then to the file. The ground attribute is
 * stored right after the key, although it is declared last.
 */
#pragma warning disable 0219
using System;
using System.Collections.Generic;
using System.IO;
using CYVATIX.TBL;

namespace CYVATIX.TBL
{
	public class Table_Map
	{
		public class Data
		{
			public class Values
			{
				public int _key;
				public string _icon = string.Empty;
				public string _amb = string.Empty;
				public string _bgm = string.Empty;
				public string _model1 = string.Empty;
				public string _model2 = string.Empty;
				public float _width;
				public float _height;
				public float _characterGap;
                public Table_Enum.eMapAttributeGroundType _groundAttribute;
			}

			/// <summary>
			/// Rows in the order they were loaded; WriteTbl saves them in this order.
			/// </summary>
			public static List<Values> _list = new List<Values>();
			public static Dictionary<int, Values> _map = new Dictionary<int, Values>();

			public static void Add(Values values)
			{
				_list.Add(values);
				// A duplicate _key throws here, after _list already holds the row.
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
			public const string _fileName = "Table_Map.tbl";

			public static void ReadTbl(string directoryPath)
			{
				// "C:\Data" becomes "C:\Data\Table_Map.tbl". The existence check runs before Data
				// is cleared.
				string tableFileName = directoryPath + @"\Table_Map.tbl";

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
				// Clearing makes the load a full replacement. A stream that ends early throws
				// EndOfStreamException with only part of the rows loaded.
				Data._list.Clear();
				Data._map.Clear();

				int count = reader.ReadInt32();

				for (int i = 0; i < count; ++i)
				{
					Data.Values values = new Data.Values();

					values._key = reader.ReadInt32();
                    // The second field in every row. The enum cast accepts any Int16, whether or
                    // not it names a member.
                    values._groundAttribute = (Table_Enum.eMapAttributeGroundType)reader.ReadInt16();
					values._icon = reader.ReadString();
					values._amb = reader.ReadString();
					values._bgm = reader.ReadString();
					values._model1 = reader.ReadString();
					values._model2 = reader.ReadString();
					// Three 4-byte floats close each row.
					values._width = reader.ReadSingle();
					values._height = reader.ReadSingle();
					values._characterGap = reader.ReadSingle();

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

					foreach (Table_Map.Data.Values values in Data._list)
					{
						{
							writer.Write(values._key);
                            writer.Write((System.Int16)values._groundAttribute);
							writer.Write(values._icon);
							writer.Write(values._amb);
							writer.Write(values._bgm);
							writer.Write(values._model1);
							writer.Write(values._model2);
							writer.Write(values._width);
							writer.Write(values._height);
							writer.Write(values._characterGap);
						}
					}

					FileStream fs = new FileStream(directoryPath + @"\Table_Map.tbl", FileMode.Create);
					// GetBuffer can be longer than the data, so only Length bytes go to the file.
					// FileMode.Create overwrites any existing file.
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
