// Table generator. For each data/<TableClass>.tsv (first line: the Values field names, tab-separated;
// then one row a line; an array as "a|b|c" or as indexed columns "_field[0]"; an enum by member
// name or number; an empty cell keeps the default) it fills that table's Data by reflection, writes
// it with the table's own Loader.WriteTbl into src/Resources/Tables/<TableClass>.tbl, and reads it
// back with Loader.ReadTbl to check the row count. Table_String's empty Japanese and Chinese texts
// take the English text. Usage: dotnet run --project tools/TableMaker
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using CYVATIX.TBL;

static class Program
{
    static int Main()
    {
        string root = Path.GetFullPath(Path.Combine(Here(), "..", ".."));
        string outDir = Path.Combine(root, "src", "Resources", "Tables");
        Directory.CreateDirectory(outDir);

        foreach (string tsv in Directory.GetFiles(Path.Combine(root, "tools", "TableMaker", "data"), "*.tsv").OrderBy(f => f))
        {
            string name = Path.GetFileNameWithoutExtension(tsv);
            Type table = typeof(Table_Enum).Assembly.GetType("CYVATIX.TBL." + name, true);
            Type data = table.GetNestedType("Data"), values = data.GetNestedType("Values"), loader = table.GetNestedType("Loader");

            string[] lines = File.ReadAllLines(tsv).Where(l => l.Trim().Length > 0).ToArray();
            string[] head = lines[0].Split('\t');
            data.GetMethod("Clear").Invoke(null, null);
            for (int i = 1; i < lines.Length; i++)
            {
                object row = Activator.CreateInstance(values);
                string[] cells = lines[i].Split('\t');
                for (int c = 0; c < head.Length && c < cells.Length; c++)
                {
                    if (cells[c].Length > 0)
                        Set(row, head[c].Trim(), cells[c]);
                }
                foreach (FieldInfo f in values.GetFields().Where(f => f.FieldType == typeof(string[])))
                {
                    string[] a = (string[])f.GetValue(row);
                    for (int k = 0; k < a.Length; k++) a[k] ??= string.Empty;
                }
                if (row is Table_String.Data.Values s)
                {
                    if (s._ja_JP.Length == 0) s._ja_JP = s._en_US;
                    if (s._zh_CN.Length == 0) s._zh_CN = s._en_US;
                }
                data.GetMethod("Add").Invoke(null, new[] { row });
            }

            // WriteTbl joins the directory and the file name with a backslash: on Windows that is
            // the file in outDir, elsewhere a file in src/Resources literally named "Tables\<file>".
            loader.GetMethod("WriteTbl").Invoke(null, new object[] { outDir });
            string fileName = (string)loader.GetField("_fileName").GetValue(null);
            string written = outDir + @"\" + fileName, target = Path.Combine(outDir, name + ".tbl");
            if (written != target)
                File.Move(written, target, true);

            loader.GetMethod("ReadTbl", new[] { typeof(MemoryStream) }).Invoke(null, new object[] { new MemoryStream(File.ReadAllBytes(target)) });
            int count = ((IList)data.GetField("_list").GetValue(null)).Count;
            Console.WriteLine($"{name}: {count} rows, {new FileInfo(target).Length} bytes");
            if (count != lines.Length - 1)
            {
                Console.Error.WriteLine($"{name}: wrote {lines.Length - 1} rows but read back {count}");
                return 1;
            }
        }
        return 0;
    }

    // Sets one cell: "_field" (an array takes "a|b|c") or "_field[i]".
    static void Set(object row, string column, string cell)
    {
        int bracket = column.IndexOf('[');
        FieldInfo field = row.GetType().GetField(bracket < 0 ? column : column.Substring(0, bracket))
            ?? throw new Exception($"{row.GetType().DeclaringType.DeclaringType.Name} has no field {column}");
        if (!field.FieldType.IsArray)
        {
            field.SetValue(row, Parse(field.FieldType, cell));
            return;
        }
        Array array = (Array)field.GetValue(row);
        Type element = field.FieldType.GetElementType();
        if (bracket >= 0)
        {
            array.SetValue(Parse(element, cell), int.Parse(column.Substring(bracket + 1).TrimEnd(']')));
            return;
        }
        string[] parts = cell.Split('|');
        for (int i = 0; i < parts.Length; i++)
            array.SetValue(Parse(element, parts[i]), i);
    }

    static object Parse(Type type, string text)
    {
        if (type.IsEnum)
            return Enum.Parse(type, text.Trim());
        if (type == typeof(string))
            return text;
        return Convert.ChangeType(text.Trim(), type, CultureInfo.InvariantCulture);
    }

    static string Here([CallerFilePath] string path = "") => Path.GetDirectoryName(path);
}
