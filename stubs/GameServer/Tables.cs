// Stands in for the game's server: its data tables, read from data/*.csv (one file a table, the header
// holding the JSON keys that each table's InitTable reads) and served as the one table asset that
// AssetManager downloads: {"items":[...],"units":[...],...} encrypted with the game's Aes (Simple), as base64 text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public class Tables
    {
        /// <summary>The asset's keys, as AssetManager reads them; data/NAME.csv holds each.</summary>
        public static readonly string[] Names = { "items", "units", "stages", "achievements", "tactics", "unitGrowths", "collects", "products", "slotMachine" };

        static readonly Regex IntText = new Regex(@"^-?\d+$");
        static readonly Regex FloatText = new Regex(@"^-?\d+\.\d+$");

        readonly Dictionary<string, List<JObject>> rows = new Dictionary<string, List<JObject>>();

        /// <summary>The asset's plain JSON text.</summary>
        public string Json { get; private set; }
        /// <summary>The asset as served: the base64 text of the encrypted JSON, as bytes.</summary>
        public byte[] Asset { get; private set; }
        /// <summary>MD5 of Asset, lower-case hex, as Util.MD5File computes it over the cached download.</summary>
        public string Md5 { get; private set; }

        public Tables(string dataDir)
        {
            JObject asset = new JObject();
            foreach (string name in Names)
            {
                List<JObject> list = ReadCsv(Path.Combine(dataDir, name + ".csv"));
                rows[name] = list;
                asset[name] = new JArray(list.ToArray());
            }
            Json = asset.ToString(Formatting.None);

            byte[] encrypted;
            if (!global::Aes.Encrypt(Encoding.UTF8.GetBytes(Json), global::Aes.Type.Simple, out encrypted)) throw new InvalidOperationException("table asset: encryption failed");
            Asset = Encoding.ASCII.GetBytes(Convert.ToBase64String(encrypted));
            using (System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create())
            {
                Md5 = BitConverter.ToString(md5.ComputeHash(Asset)).Replace("-", string.Empty).ToLowerInvariant();
            }
        }

        /// <summary>The rows of a table (one of Names), each a JSON object of its non-empty cells.</summary>
        public List<JObject> Rows(string table)
        {
            return rows[table];
        }

        /// <summary>The row of a table whose "id" is id, or null.</summary>
        public JObject Row(string table, int id)
        {
            foreach (JObject row in rows[table])
            {
                if (row["id"] != null && (int)row["id"] == id) return row;
            }
            return null;
        }

        // The game's own CSV reading (CSVParser): the header row, then one row a line.
        class CsvRows : CSVParser
        {
            public readonly List<string[]> Data = new List<string[]>();
            public string[] Header { get { return _Header; } }
            public override void Parse(string[] inputData) { Data.Add(inputData); }
            public override bool VarifyKey(string keyValue) { return !string.IsNullOrEmpty(keyValue); }
        }

        // Each cell becomes a JSON number, boolean or text; empty cells are left out, so the client keeps its default.
        static List<JObject> ReadCsv(string path)
        {
            CsvRows csv = new CsvRows();
            csv.LoadText(File.ReadAllText(path, Encoding.UTF8));
            List<JObject> list = new List<JObject>();
            foreach (string[] data in csv.Data)
            {
                JObject row = new JObject();
                for (int i = 0; i < csv.Header.Length && i < data.Length; i++)
                {
                    string cell = data[i].Trim();
                    if (cell.Length == 0) continue;
                    row[csv.Header[i].Trim()] = Value(cell);
                }
                list.Add(row);
            }
            return list;
        }

        static JToken Value(string cell)
        {
            if (IntText.IsMatch(cell)) return new JValue(long.Parse(cell, CultureInfo.InvariantCulture));
            if (FloatText.IsMatch(cell)) return new JValue(double.Parse(cell, CultureInfo.InvariantCulture));
            if (cell == "true" || cell == "false") return new JValue(cell == "true");
            return new JValue(cell);
        }
    }
}
