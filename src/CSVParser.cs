using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// Base of the CSV tables: reads a table's text row by row and hands each data row to Parse.
///
/// Format (UTF-8 text):
/// - The first line holds the column names, comma-separated; the table reads them from _Header.
/// - Every following line is one row, its fields in the header's order, comma-separated.
/// - A field holding a comma, a double quote or a line break is written in double quotes, a double
///   quote inside it doubled: "a, ""b""" reads as  a, "b"
/// - Blank lines are skipped; a row whose first field (the key) VarifyKey refuses is skipped.
/// Like LangPack's table: header first, the key in the first column.
/// </summary>
public abstract class CSVParser
{
	protected string[] _Header = null;

	/// <summary>Reads the TextAsset at path (Resources, e.g. "Table/ItemTable").</summary>
	public void LoadFile(string path)
	{
		TextAsset textAsset = Resources.Load(path, typeof(TextAsset)) as TextAsset;
		if (textAsset == null)
		{
			Debug.LogError("File not found or not readable: " + path);
			return;
		}
		LoadText(textAsset.text);
	}

	/// <summary>Reads the table from its text.</summary>
	public void LoadText(string text)
	{
		_Header = null;
		TextReader reader = new StringReader(text);
		int lineCount = 0;
		string[] row = ReadRow(reader);
		while (row != null)
		{
			if (!(row.Length == 1 && row[0] == string.Empty))
			{
				ParseData(row, lineCount);
				lineCount++;
			}
			row = ReadRow(reader);
		}
		reader.Dispose();
	}

	bool ParseData(string[] inputData, int lineCount)
	{
		if (lineCount == 0) //Header
		{
			_Header = inputData;
			return true;
		}

		if (!VarifyKey(inputData[0]))
		{
			return false;
		}

		Parse(inputData);
		return true;
	}

	// One row's fields; a quoted field may go on over line breaks. Null at the end of the text.
	static string[] ReadRow(TextReader reader)
	{
		string line = reader.ReadLine();
		if (line == null)
		{
			return null;
		}

		List<string> fields = new List<string>();
		StringBuilder field = new StringBuilder();
		bool quoted = false;
		int i = 0;
		while (true)
		{
			if (i >= line.Length)
			{
				if (quoted)
				{
					string next = reader.ReadLine();
					if (next != null)
					{
						field.Append('\n');
						line = next;
						i = 0;
						continue;
					}
				}
				break;
			}

			char c = line[i];
			if (quoted)
			{
				if (c == '"')
				{
					if (i + 1 < line.Length && line[i + 1] == '"')
					{
						field.Append('"');
						i++;
					}
					else
					{
						quoted = false;
					}
				}
				else
				{
					field.Append(c);
				}
			}
			else if (c == '"')
			{
				quoted = true;
			}
			else if (c == ',')
			{
				fields.Add(field.ToString());
				field.Length = 0;
			}
			else
			{
				field.Append(c);
			}
			i++;
		}
		fields.Add(field.ToString());
		return fields.ToArray();
	}

	/// <summary>One data row, its fields in _Header's order.</summary>
	public abstract void Parse(string[] inputData);

	/// <summary>Whether a row with this key (its first field) is read.</summary>
	public abstract bool VarifyKey(string keyValue);
}
