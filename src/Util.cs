/*
 * Static helpers for a Unity game: zip archives, NGUI label clamping, camera viewport clipping,
 * mock server responses, Base64 and key XOR round trips, array helpers, random numbers, vector
 * angles, collider setup, MD5 hex digests, query-string parsing and texture loading. Most methods
 * are independent and keep no state. The query-string trio shares one static dictionary: ParseData
 * fills it, GetParseData reads it and ResetParseData clears it. CreateEntities calls itself to
 * nest mock records, and the random helpers all draw from Well512 through Rand.
 */
using UnityEngine;
using System.Text.RegularExpressions;
using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;
using System.Collections.Generic;
using System.Reflection;


public class Util
{
    /// <summary>
    /// XOR key shared by GetPlainToEnc64 and GetEnc64ToPlain; both must use the same key for a
    /// value to round-trip.
    /// </summary>
    public static readonly string userNameKey = "YOUR_USERNAME_KEY";
    static System.Random m_rand;
    /// <summary>
    /// Holds the key/value pairs from the last ParseData call until the next ParseData or
    /// ResetParseData clears them.
    /// </summary>
    static Dictionary<string, string> m_response_data = new Dictionary<string, string>();

    /// <summary>
    /// Each entry is named by the last path segment only, so two source files with the same name in
    /// different folders give two entries with the same name in the archive.
    /// </summary>
    public static void Zip(string[] filenames, string target)
    {
        ICSharpCode.SharpZipLib.Checksum.Crc32 crc = new ICSharpCode.SharpZipLib.Checksum.Crc32();
        ICSharpCode.SharpZipLib.Zip.ZipOutputStream OutStream = new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(File.Create(target));
        // SharpZipLib levels run from 0 (store) to 9 (smallest); 6 is a middle setting.
        OutStream.SetLevel(6);
        foreach (string filename in filenames)
        {
            string[] filenamParse = filename.Split(new char[] { '\\', '/' });
            string entryName = filenamParse[filenamParse.Length - 1];
            // The whole file is read into memory so its size and CRC can be set on the entry
            // before any bytes are written.
            byte[] bytes = File.ReadAllBytes(filename);
            ICSharpCode.SharpZipLib.Zip.ZipEntry entry = new ICSharpCode.SharpZipLib.Zip.ZipEntry(entryName);
            Debug.Log("fileName : " + entryName);
            entry.DateTime = DateTime.Now;
            entry.Size = bytes.Length;
            // The one Crc32 instance is reused for every file, so it must be reset before each
            // file's bytes are added.
            crc.Reset();
            crc.Update(bytes);
            entry.Crc = crc.Value;

            OutStream.PutNextEntry(entry);
            OutStream.Write(bytes, 0, bytes.Length);
        }
        // Finish writes the archive's central directory; Close then releases the file created for
        // target.
        OutStream.Finish();
        OutStream.Close();
    }
    public static void Unzip(string target, string unzipPath)
    {
        ICSharpCode.SharpZipLib.Zip.ZipInputStream InStream = new ICSharpCode.SharpZipLib.Zip.ZipInputStream(File.OpenRead(target));

        // The target folder is made first so GetFullPath and the per-entry directory creation
        // below start from an existing base.
        CreateDirectory(unzipPath);
        string basePath = Path.GetFullPath(string.IsNullOrEmpty(unzipPath) ? "." : unzipPath);
        // The trailing separator keeps the prefix test exact: with base "out/" an entry resolving
        // to "out2/x" does not pass, while without it "out" would be a prefix of "out2".
        if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
        {
            basePath += Path.DirectorySeparatorChar;
        }
        ICSharpCode.SharpZipLib.Zip.ZipEntry entry;
        while ((entry = InStream.GetNextEntry()) != null)
        {
            string destPath = Path.GetFullPath(Path.Combine(basePath, entry.Name));
            // Entry names containing ".." or rooted paths can resolve outside basePath; such
            // entries are skipped and nothing is written for them.
            if (!destPath.StartsWith(basePath, StringComparison.Ordinal))
            {
                continue;
            }
            string name = Path.GetFileName(destPath);
            // Directory entries end in a separator, so their file name is empty and they are
            // skipped; their folders are created on demand when a file inside them arrives.
            if (name != string.Empty)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(destPath));
                FileStream fs = File.Create(destPath);
                int byteConut = 2048;
                byte[] bytes = new byte[2048];
                while (true)
                {
                    // Read returns 0 at the end of the current entry, which ends the copy loop;
                    // each file is copied in 2048-byte chunks.
                    byteConut = InStream.Read(bytes, 0, bytes.Length);
                    if (byteConut > 0)
                    {
                        fs.Write(bytes, 0, byteConut);
                    }
                    else
                    {
                        break;
                    }
                }
                fs.Close();
            }
        }
        InStream.Close();
    }

    /// <summary>
    /// Sets label.text to the full text if it fits the label's width and height; otherwise wraps
    /// into a narrower box and appends clampText to the visible part.
    /// </summary>
    public static void ClampContentForNGUILabel(UILabel label, string text, string clampText = "...")
    {
        Vector2 printedClampSize = Vector2.zero;
        string finalText = string.Empty;
        
        if (clampText != string.Empty)
        {
            // The suffix width is measured first so it can be reserved from the label width when
            // the text does not fit.
            printedClampSize = NGUIText.CalculatePrintedSize(clampText);
        }
        NGUIText.rectWidth = label.width;
        NGUIText.rectHeight = label.height;
        // WrapText returns false when the text overflows the rectangle; finalText then holds only
        // the part that fits.
        if (NGUIText.WrapText(text, out finalText, true) == false)
        {
            // Reserving the suffix width before re-wrapping lets "..." sit on the last line
            // without overflowing; e.g. a 200-wide label and a 20-wide suffix wrap into 180.
            NGUIText.rectWidth = label.width - (int)printedClampSize.x;
            NGUIText.WrapText(text, out finalText, true);
            label.text = finalText + clampText;
        }
        else
        {
            label.text = text;
        }
    }

    /// <summary>
    /// Restricts the camera to the viewport rectangle r (0 to 1 units) while keeping the
    /// full-screen projection, so the camera shows only that slice of its normal view instead of a
    /// squeezed whole view.
    /// </summary>
    public static void SetScissorRect(Camera cam, Rect r)
    {
        // A rectangle starting left of the screen is cut at 0: x = -0.2, width = 0.5 becomes x =
        // 0, width = 0.3.
        if (r.x < 0)
        {
            r.width += r.x;
            r.x = 0;
        }
        if (r.y < 0)
        {
            r.height += r.y;
            r.y = 0;
        }
        // Width and height are clamped so the rectangle ends at or before the screen edge (x +
        // width <= 1).
        r.width = Mathf.Min(1 - r.x, r.width);
        r.height = Mathf.Min(1 - r.y, r.height);

        //save the full screen aspect
        cam.rect = new Rect(0, 0, 1, 1);
        cam.ResetProjectionMatrix();
        Matrix4x4 fullScreenProjection = cam.projectionMatrix;

        // The viewport must be set after capturing the full-screen projection, since changing
        // cam.rect changes the aspect used by ResetProjectionMatrix.
        cam.rect = r;

        //move to [-1,1] range. so scale x2
        //transform by negative amounts
        Matrix4x4 scaleMat = Matrix4x4.TRS(new Vector3(1 / r.width - 1, 1 / r.height - 1, 0), Quaternion.identity, new Vector3(1 / r.width, 1 / r.height, 1));
        // Scale is applied first, then translation; for r = (0.5, 0, 0.5, 1) a full-screen NDC x
        // maps to 2x + 1 - 2 = 2x - 1, so the right half [0, 1] fills the viewport's [-1, 1].
        Matrix4x4 translateMat = Matrix4x4.TRS(new Vector3(-r.x * 2 / r.width, -r.y * 2 / r.height, 0), Quaternion.identity, Vector3.one);
        cam.projectionMatrix = translateMat * scaleMat * fullScreenProjection;
    }

    /// <summary>
    /// Builds a request dictionary with "name" always present; id is added only when not -1, and
    /// query and fields only when non-null.
    /// </summary>
    public static Dictionary<string, object> CreateEntityReq(string name, int id = -1, object[] fieldNames = null, Dictionary<string, object> query = null)
    {
        Dictionary<string, object> entity = new Dictionary<string, object>();
        entity.Add("name", name);
        if (id != -1)
        {
            entity.Add("id", id);
        }
        if (query != null)
        {
            entity.Add("query", query);
        }
        if (fieldNames != null)
        {
            entity.Add("fields", fieldNames);
        }
        return entity;
    }
    /// <summary>
    /// Builds a mock response for an entity request shaped like CreateEntityReq's output: {"name":
    /// X, "fields": [...]}. Single-record names give {X: dictionary}; list names give {X: list of
    /// dictionaries}. Each entry of "fields" is built recursively and its result key is merged into
    /// the record (or into every row), so "user" with fields ["wealth"] yields {"user": {id,
    /// username, ..., "wealth": {star, gold, ...}}}. Names with no case return an empty dictionary
    /// and their nested fields are ignored.
    /// </summary>
    public static Dictionary<string, object> CreateEntities(JSONObject data)
    {
        List<string> fieldNames = null;
        List<JSONObject> fieldMultiNames = null;

        Dictionary<string, object> returnData = new Dictionary<string, object>();
        Dictionary<string, object> fieldCollect = new Dictionary<string, object>();
        List<Dictionary<string, object>> fieldMultiCollect = new List<Dictionary<string, object>>();
        
        string name = data.GetString("name");
        // Both lists come from the same "fields" entry, one read as strings and one as JSON
        // objects; if the two readings produce the same nested name, the second Add below throws
        // ArgumentException for the duplicate key.
        if (data.Get("fields") != null)
        {
            fieldNames = data.GetStringList("fields");
        }
        if (data.Get("fields") != null)
        {
            fieldMultiNames = data.GetJSONList("fields");
        }
        switch (name)
        {
            case "user":
                fieldCollect.Add("id", 0);
                fieldCollect.Add("username", "temp");
                fieldCollect.Add("fullName", "temp");
                fieldCollect.Add("level", 2);
                fieldCollect.Add("exp", 100);
                fieldCollect.Add("deviceId", PlayerPrefsManager.GetUniqueID());
                // Timestamps are formatted as a 14-digit year-to-second string from Timef.time.
                fieldCollect.Add("lastUpdated", Timef.time.ToString("yyyyMMddHHmmss"));
                break;
            case "friend":
                fieldCollect.Add("id", 1);
                fieldCollect.Add("username", "temp");
                fieldCollect.Add("fullName", "temp_friend");
                fieldCollect.Add("level", 2);
                fieldCollect.Add("exp", 100);
                fieldCollect.Add("deviceId", PlayerPrefsManager.GetUniqueID());
                fieldCollect.Add("lastUpdated", Timef.time.ToString("yyyyMMddHHmmss"));
                break;
            case "userAchievement":
                fieldCollect.Add("id", 2);
                fieldCollect.Add("grade", 0);
                fieldCollect.Add("currentValue", 0);
                fieldCollect.Add("acceptReward", false);
                break;
            case "userAchievements":
                for (int i = 0; i < 10; i++)
                {
                    Dictionary<string, object> field = new Dictionary<string, object>();
                    field.Add("id", i);
                    field.Add("grade", i%5);
                    field.Add("currentValue", i%2);
                    field.Add("acceptReward", (i%2==0)?false:true);

                    fieldMultiCollect.Add(field);
                }
                break;
            case "userCollects":
                // Produces 18 ids: 1 to 9 followed by 1001 to 1009.
                List<int> collects = new List<int>();
                for(int c=1;c<10;c++)
                {
                    collects.Add(c);
                }
                for (int c = 1001; c < 1010; c++)
                {
                    collects.Add(c);
                }
                fieldCollect.Add("collectUnits", collects);
                break;
            case "unitSlot":
                fieldCollect.Add("slotNumber", 5);
                List<Dictionary<string, object>> slots = new List<Dictionary<string, object>>();
                // Five slots whose unit ids are s*10+1, giving 1, 11, 21, 31, 41, with level 0 to
                // 4.
                for (int s = 0; s < 5; s++)
                {
                    Dictionary<string, object> slot = new Dictionary<string, object>();
                    Dictionary<string, object> hasUnit = new Dictionary<string, object>();
                    hasUnit.Add("id", s*10+1);
                    hasUnit.Add("unitId", s * 10 + 1);
                    hasUnit.Add("level", s);
                    hasUnit.Add("reinforcement", s%5);
                    hasUnit.Add("exp", s * 100);
                    slot.Add("hasUnit", hasUnit);
                    slots.Add(slot);
                }
                fieldCollect.Add("slots", slots);
                break;
            case "score":
                fieldCollect.Add("score", 0);
                fieldCollect.Add("round", 1);
                fieldCollect.Add("toDayResetCnt", 0);
                break;
            case "userStage":
                fieldCollect.Add("clearStageId", 10);
                // Records stages 0, 3 and 6 as the gmSuccessStageIds.
                List<int> gm = new List<int>();
                for (int c = 0; c < 3; c++)
                {
                    gm.Add(c * 3);
                }
                fieldCollect.Add("gmSuccessStageIds", gm);
                break;
            case "userTactic":
                List<int> userTactic = new List<int>();
                // One level per tactic type below OutOfIndex, set to the type's index + 1.
                for(int ut=0;ut<(int)TacticsObjectData.TacticsType.OutOfIndex;ut++)
                {
                    userTactic.Add(ut+1);
                }
                fieldCollect.Add("tacticLevels", userTactic);
                break;
            case "wealth":
                fieldCollect.Add("star", 2);
                fieldCollect.Add("gold", 10000);
                fieldCollect.Add("stone", 200);
                fieldCollect.Add("friendPoint", 1000);
                fieldCollect.Add("chargeTime", 1);
                fieldCollect.Add("lastUpdated", Timef.time.ToString("yyyyMMddHHmmss"));
                break;
            case "message":
                fieldCollect.Add("id", 0);
                fieldCollect.Add("message", "message");
                fieldCollect.Add("read", false);
                fieldCollect.Add("accept", false);
                break;
            case "hasUnit":
                fieldCollect.Add("id", 11);
                fieldCollect.Add("unitId", 11);
                fieldCollect.Add("level", 1);
                fieldCollect.Add("reinforcement", 1);
                fieldCollect.Add("exp", 100);
                break;
            case "hasItem":
                fieldCollect.Add("id", 2001);
                fieldCollect.Add("itemId", 2001);
                fieldCollect.Add("hasCount", 0);
                break;
            case "hasItems":
                // One row per item in ItemTable, each with a random hasCount from Rand(0, 5); an
                // empty table leaves this name with no data.
                foreach (ItemData item in ItemTable.itemDataList.Values)
                {
                    Dictionary<string, object> field = new Dictionary<string, object>();
                    field.Add("id", item.itemID);
                    field.Add("itemId", item.itemID);
                    field.Add("hasCount", Rand(0,5));

                    fieldMultiCollect.Add(field);
                }
                break;
            case "friends":
                for (int i = 0; i < 5; i++)
                {
                    Dictionary<string, object> field = new Dictionary<string, object>();
                    string facebookID = string.Empty;
                    switch (i % 3)
                    {
                        case 0:
                            facebookID = "000000000000001";
                            break;
                        case 1:
                            facebookID = "000000000000001";
                            break;
                        case 2:
                            facebookID = "000000000000001";
                            break;
                    }
                    field.Add("id", i + 1);
                    field.Add("username", facebookID);
                    field.Add("fullName", "temp_friend");
                    field.Add("level", i + 1);
                    field.Add("exp", i * 100);
                    field.Add("deviceId", PlayerPrefsManager.GetUniqueID());
                    field.Add("lastUpdated", Timef.time.ToString("yyyyMMddHHmmss"));
                    // availableTime is now plus i % 3 hours, so the five friends get offsets 0, 1,
                    // 2, 0, 1.
                    field.Add("availableTime", Timef.time.AddHours(i%3).ToString("yyyyMMddHHmmss"));
                    fieldMultiCollect.Add(field);
                }
                break;
            case "messages":
                for(int i=0;i<5;i++)
                {
                    Dictionary<string, object> field = new Dictionary<string, object>();
                    field.Add("id", i);
                    field.Add("message", "message");
                    field.Add("read", false);
                    field.Add("accept", false);
                    fieldMultiCollect.Add(field);
                }
                break;
            case "hasUnits":
                int cnt = 1;
                // Rows are numbered from 1 in the dictionary's enumeration order; level equals
                // that number and reinforcement cycles through cnt % 5.
                foreach (UnitData unit in UnitTable.playerUnitDataList.Values)
                {
                    Dictionary<string, object> field = new Dictionary<string, object>();
                    field.Add("id", cnt);
                    field.Add("unitId", unit.unitID);
                    field.Add("level", cnt);
                    field.Add("reinforcement", cnt % 5);
                    field.Add("exp", cnt*10);

                    fieldMultiCollect.Add(field);
                    cnt++;
                }
                break;
            case "hasSummons":
                int index = 1;
                int dateOffset = 1;
                foreach (UnitData unit in UnitTable.summonUnitDataList.Values)
                {
                    // Only every third summon unit (index 1, 4, 7, ...) gets a row, and each row's
                    // availableTime is one hour later than the previous row's.
                    if (index % 3 == 1)
                    {
                        Dictionary<string, object> field = new Dictionary<string, object>();
                        field.Add("id", index);
                        field.Add("unitId", unit.unitID);
                        field.Add("level", index);
                        field.Add("reinforcement", index % 5);
                        field.Add("exp", index * 10);
                        field.Add("availableTime", Timef.time.AddHours(dateOffset).ToString("yyyyMMddHHmmss"));
                        fieldMultiCollect.Add(field);
                        dateOffset++;
                    }
                    index++;
                }
                break;
            case "hasMissions":
                for (int i = 0; i < 5; i++)
                {
                    Dictionary<string, object> field = new Dictionary<string, object>();
                    field.Add("id", i);
                    fieldMultiCollect.Add(field);
                }
                break;

        }
        // A single-record name takes priority; the list branch runs only when no single-record
        // fields were filled.
        if (fieldCollect.Count > 0)
        {
            if (fieldNames != null)
            {
                for (int i = 0; i < fieldNames.Count; i++)
                {
                    Dictionary<string, object> name_dic = new Dictionary<string, object>();
                    name_dic.Add("name", fieldNames[i]);
                    // A string field name is wrapped as {"name": n} so the recursive call builds
                    // it with no nested fields of its own.
                    Dictionary<string, object> temp = CreateEntities(new JSONObject(name_dic));
                    foreach (KeyValuePair<string, object> pair in temp)
                    {
                        // The recursive result has one key (the nested name) when it produced data
                        // and none otherwise, so only that key is merged here.
                        fieldCollect.Add(pair.Key, pair.Value);
                    }
                }
            }
            if (fieldMultiNames != null)
            {
                for (int i = 0; i < fieldMultiNames.Count; i++)
                {
                    Dictionary<string, object> temp = CreateEntities(fieldMultiNames[i]);
                    foreach (KeyValuePair<string, object> pair in temp)
                    {
                        fieldCollect.Add(pair.Key, pair.Value);
                    }
                }
            }
            returnData.Add(name, fieldCollect);
        }
        else if (fieldMultiCollect.Count > 0)
        {
            // Nested fields are rebuilt for each row inside this loop, so random values like
            // hasCount differ from row to row.
            for (int i = 0; i < fieldMultiCollect.Count; i++)
            {
                if (fieldNames != null)
                {
                    for (int j = 0; j < fieldNames.Count; j++)
                    {
                        Dictionary<string, object> name_dic = new Dictionary<string, object>();
                        name_dic.Add("name", fieldNames[j]);
                        Dictionary<string, object> temp = CreateEntities(new JSONObject(name_dic));
                        foreach (KeyValuePair<string, object> pair in temp)
                        {
                            fieldMultiCollect[i].Add(pair.Key, pair.Value);
                        }
                    }
                }
                if (fieldMultiNames != null)
                {
                    for (int j = 0; j < fieldMultiNames.Count; j++)
                    {
                        Dictionary<string, object> temp = CreateEntities(fieldMultiNames[j]);
                        foreach (KeyValuePair<string, object> pair in temp)
                        {
                            fieldMultiCollect[i].Add(pair.Key, pair.Value);
                        }
                    }
                }
            }
            returnData.Add(name, fieldMultiCollect);
        }
        return returnData;
    }

    public static string Base64Encode(string src, System.Text.Encoding enc)
    {
        byte[] buf = enc.GetBytes(src);
        return Convert.ToBase64String(buf);
    }

    /// <summary>
    /// Throws a plain Exception before decoding when IsValidBase64String rejects the input, so
    /// callers must catch it rather than FormatException alone.
    /// </summary>
    public static string Base64Decode(string src, System.Text.Encoding enc)
    {
        byte[] buf = null;
        if (IsValidBase64String(src))
        {
            buf = Convert.FromBase64String(src);    
        }
        else
        {
            throw new Exception("Not valid base64 string");
        }
        return enc.GetString(buf);
    }

    /// <summary>
    /// Note the argument order: length comes before start. Array.Copy throws ArgumentException when
    /// start + length runs past the end of source.
    /// </summary>
    public static byte[] ArraySlice(byte[] source, int length, int start = 0)
    {
        byte[] slice = new byte[length];
        Array.Copy(source, start, slice, 0, length);
        return slice;
    }
    public static int[] ArraySlice(int[] source, int length, int start = 0)
    {
        int[] slice = new int[length];
        Array.Copy(source, start, slice, 0, length);
        return slice;
    }
    public static int[] ArrayConcat(int[] source1, int[] source2)
    {
        int[] concated = new int[source1.Length + source2.Length];
        source1.CopyTo(concated, 0);
        source2.CopyTo(concated, source1.Length);
        return concated;
    }
    /// <summary>
    /// Generic form of the int overload above; the result holds source1's elements followed by
    /// source2's, both copied in order.
    /// </summary>
    public static T[] ArrayConcat<T>(T[] source1, T[] source2)
    {
        T[] concated = new T[source1.Length + source2.Length];
        source1.CopyTo(concated, 0);
        source2.CopyTo(concated, source1.Length);
        return concated;
    }

    /// <summary>
    /// A count of 0 gives an empty array; a negative count makes the array allocation throw
    /// OverflowException.
    /// </summary>
    public static int[] ArrayCreate(int count, int fill=0)
    {
        int[] array = new int[count];
        for(int i=0;i<array.Length;i++)
        {
            array[i] = fill;
        }
        return array;
    }

    /// <summary>
    /// Looks only at direct children and returns the first whose name matches exactly, or null if
    /// none does.
    /// </summary>
    public static Transform FindChild(Transform parentTransform, string childName)
    {
        Transform childTransform = null;
        foreach(Transform child in parentTransform)
        {
            if(child.name == childName)
            {
                childTransform = child;
                break;
            }
        }
        return childTransform;
    }
    
    public static string getRandString(int min, int max = -1)
    {
        // Scales Rand()'s fraction by 99999 and truncates, giving a decimal string of at most five
        // digits.
        return string.Format("{0}", (int)(Rand() * 99999));
    }
    public static string getRandString(string[] source, int min, int max = -1)
    {
        if (source == null)
            source = new string[] { "a", "b", "c", "d", "e", "f", "g", "h", "i", "j", "k", "l", "m", "n", "o", "p", "q", "r", "s", "t", "u", "v", "w", "x", "y", "z" };
        string returnValue = string.Empty;

        // A missing max or one below min collapses to min, so the loop below runs zero times and
        // an empty string is returned.
        max = (max == -1 || min > max) ? min : max;
        System.Random random = new System.Random();
        for (int i = min; i < max; i++)
        {
            // Each output letter is picked at position (i + r) mod the alphabet size, with r drawn
            // from [0, max - min); e.g. min 0, max 3 gives three letters.
            int rValue = random.Next(0, max - min);
            returnValue += source[(i + rValue) % source.Length];
        }

        return returnValue;
    }

    /// <summary>
    /// Returns Unity's unsigned angle in degrees, 0 to 180; no axis is zeroed here.
    /// </summary>
    public static float CalcYZAngle(Vector3 vec1, Vector3 vec2)
    {
        return Vector3.Angle(vec1, vec2);
    }
    /// <summary>
    /// 두 벡터사이의 각을 구한다. (nCalType 1이면 XZ 2이면 YZ 3이면 XY)
    /// </summary>
    /// <returns>클수록 반시계방향 0~360</returns>
    public static float CalcAngle(Vector3 vec1, Vector3 vec2, int nCalType)
    {
        // Any nCalType other than 1, 2 or 3 leaves both vectors unchanged and measures the full 3D
        // angle.
        switch (nCalType)
        {
            case 1:
                vec1.y = 0;
                vec2.y = 0;
                break;
            case 2:
                vec1.x = 0;
                vec2.x = 0;
                break;
            case 3:
                vec1.z = 0;
                vec2.z = 0;
                break;
        }

        // ContAngle tests the side against Vector3.up, so only the XZ case can return values above
        // 180; in the YZ and XY cases the cross product is perpendicular to up, AngleDir returns 0
        // and the result stays within 0 to 180.
        return ContAngle(vec1, vec2);
    }
    /// <summary>
    /// 두 벡터 사이의 각도는 크기가 같아도 <br/>
    /// 시계방향과 반시계방향으로 계산되는 값이 다르다.<br/>
    /// 그래서 targetDir이 향하는 방향에 따라 90~180, 270~360으로 임시 설정한다.
    /// </summary>
    public static float ContAngle(Vector3 fwd, Vector3 targetDir)
    {
        // Vector3.Angle is unsigned (0 to 180), so the side test below decides whether to mirror
        // it into 180 to 360.
        float angle = Vector3.Angle(fwd, targetDir);

        // -1 이면 좌
        if (AngleDir(fwd, targetDir, Vector3.up) == -1)
        {
            // Example: fwd (0,0,1), target (-1,0,0) gives a cross of (0,-1,0), AngleDir -1, and
            // 360 - 90 = 270; target (1,0,0) gives (0,1,0) and stays at 90.
            angle = 360 - angle;

            if (angle >= 360)
            {
                angle = 0;
            }
            return angle;
        }
        else
        {
            return angle;
        }
    }
    /// <summary>
    /// dir이 up 축에 기준으로 어느쪽에 있는지 판별
    /// </summary>
    public static int AngleDir(Vector3 fwd, Vector3 targetDir, Vector3 up)
    {
        // The sign of (fwd × targetDir) · up says which side of fwd the target lies on around up;
        // it is 0 when the vectors are parallel or their cross is perpendicular to up.
        Vector3 perp = Vector3.Cross(fwd, targetDir);
        float dir = Vector3.Dot(perp, up);

        if (dir > 0.0)
        {
            return 1;
        }
        else if (dir < 0.0)
        {
            return -1;
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// z를 포함한 vec3의 z축을 정리한다.
    /// </summary>
    public static Vector3 GetVector3xy(Vector3 vec, float z = 0)
    {
        // Vector3 is a struct, so only the local copy changes; the caller's vector keeps its z.
        vec.z = z;
        return vec;
    }

    public static float Rand()
    {
        // Maps Well512's integer draw in [1, 10000000] (upper bound as handled by Well512) to a
        // fraction, so the result is never 0.
        return (float)(Well512.Next(1, 10000000)) / 10000000;
    }
    public static int Rand(int a, int b)
    {
        // b + 1 is passed as the upper bound, which makes b reachable if Well512.Next excludes its
        // upper limit.
        return (int)(Well512.Next(a, b + 1));
    }
    public static float RandFloat(float a, float b)
    {
        // Linear interpolation from a toward b using Rand()'s fraction.
        return a + (b - a) * Rand();
    }

    /// <summary>
    /// parent에 prefab 생성
    /// </summary>
    public static Transform InstantiateInParent(Transform parent, GameObject prefab)
    {
        // Spawned at the parent's world pose; setting transform.parent keeps that world pose, so
        // the new object sits at the parent's origin with zero local offset.
        GameObject obj = UnityEngine.Object.Instantiate(prefab, parent.position, parent.rotation) as GameObject;
        obj.transform.parent = parent;
        return obj.transform;
    }
    /// <param name="tag">null이면 아무런 변화가 없음</param>
    public static Transform InstantiateWithMeshCollider(Transform parent, GameObject prefab, bool isTrigger, int layer, string tag = null)
    {
        // The collider variants spawn under parent, then set layer, optional tag and trigger flag
        // on the new root object only, not on its children.
        return SetMeshCollider(InstantiateInParent(parent, prefab), isTrigger, layer, tag);
    }
    public static Transform InstantiateWithBoxCollider(Transform parent, GameObject prefab, bool isTrigger, int layer, string tag = null)
    {
        return SetBoxCollider(InstantiateInParent(parent, prefab), isTrigger, layer, tag);
    }
    public static Transform InstantiateWithSphereCollider(Transform parent, GameObject prefab, bool isTrigger, int layer, string tag = null)
    {
        return SetSphereCollider(InstantiateInParent(parent, prefab), isTrigger, layer, tag);
    }


    public static Transform RemoveMesh(Transform transform)
    {
        return RemoveMesh(transform.gameObject).transform;
    }
    public static GameObject RemoveMesh(GameObject gameObject)
    {
        MeshRenderer meshRenderer = gameObject.GetComponent<MeshRenderer>();
        if (meshRenderer != null)
        {
            // Destroy is deferred to the end of the frame, so the renderer still exists for the
            // rest of the current update.
            UnityEngine.Object.Destroy(meshRenderer);
        }
        return gameObject;
    }

    public static Transform SetMeshCollider(Transform transform, bool isTrigger, int layer, string tag = null)
    {
        return SetMeshCollider(transform.gameObject, isTrigger, layer, tag).transform;
    }
    public static GameObject SetMeshCollider(GameObject gameObject, bool isTrigger, int layer, string tag = null)
    {
        gameObject.layer = layer;
        if (tag != null)
        {
            gameObject.tag = tag;
        }
        // An existing collider of this type is reused and only its isTrigger changes; otherwise
        // one is added, sized from the mesh by Unity.
        MeshCollider meshCollider = gameObject.GetComponent<MeshCollider>();
        if (meshCollider == null)
        {
            meshCollider = gameObject.AddComponent<MeshCollider>();
        }
        meshCollider.isTrigger = isTrigger;
        return gameObject;
    }
    public static Transform SetBoxCollider(Transform transform, bool isTrigger, int layer, string tag = null)
    {
        return SetBoxCollider(transform.gameObject, isTrigger, layer, tag).transform;
    }
    public static GameObject SetBoxCollider(GameObject gameObject, bool isTrigger, int layer, string tag = null)
    {
        gameObject.layer = layer;
        if (tag != null)
        {
            gameObject.tag = tag;
        }
        BoxCollider boxCollider = gameObject.GetComponent<BoxCollider>();
        if (boxCollider == null)
        {
            boxCollider = gameObject.AddComponent<BoxCollider>();
        }
        boxCollider.isTrigger = isTrigger;
        return gameObject;
    }
    public static Transform SetSphereCollider(Transform transform, bool isTrigger, int layer, string tag = null)
    {
        return SetSphereCollider(transform.gameObject, isTrigger, layer, tag).transform;
    }
    public static GameObject SetSphereCollider(GameObject gameObject, bool isTrigger, int layer, string tag = null)
    {
        gameObject.layer = layer;
        if (tag != null)
        {
            gameObject.tag = tag;
        }
        SphereCollider sphereCollider = gameObject.GetComponent<SphereCollider>();
        if (sphereCollider == null)
        {
            sphereCollider = gameObject.AddComponent<SphereCollider>();
        }
        sphereCollider.isTrigger = isTrigger;
        return gameObject;
    }

    public static void DestroyAllChilds(GameObject gameObject)
    {
        DestroyAllChilds(gameObject.transform);
    }
    public static void DestroyAllChilds(Transform transform)
    {
        // Destroy is deferred, so the children stay in the hierarchy while the loop enumerates
        // them and childCount is unchanged until the frame ends.
        foreach (Transform t in transform)
        {
            UnityEngine.Object.Destroy(t.gameObject);
        }
    }

    public static string GetDeviceKey()
    {
        // Returns the current local time in ticks, so each call gives a different value; nothing
        // is stored.
        return System.DateTime.Now.Ticks.ToString();
    }

    public static void Show(Transform t, bool isChilds=false)
    {
        // With isChilds true, each direct child is reset but t itself is not; the recursive call
        // passes false, so grandchildren are untouched.
        if (isChilds)
        {
            foreach (Transform child in t)
            {
                Show(child);
            }
        }
        else
        {
            t.localPosition = Vector3.zero;
            t.localScale = Vector3.one;
        }
    }

    public static string PolyCounter(GameObject obj)
    {
        int tris = 0;
        int verts = 0;

        MeshFilter meshfilter;
        // The type-based GetComponentsInChildren skips inactive objects, so disabled children are
        // not counted.
        Component[] meshfilters = obj.GetComponentsInChildren(typeof(MeshFilter));
        for (int i = 0; i < meshfilters.Length; i++)
        {
            meshfilter = (MeshFilter)meshfilters[i];
            // The triangles array holds three indices per triangle, so its length divided by 3 is
            // the triangle count.
            tris += meshfilter.sharedMesh.triangles.Length / 3;
            verts += meshfilter.sharedMesh.vertexCount;
        }

        Component[] skinnedmeshfilters = obj.GetComponentsInChildren(typeof(SkinnedMeshRenderer));

        if (skinnedmeshfilters != null)
        {
            SkinnedMeshRenderer skinnedmesh;

            for (int j = 0; j < skinnedmeshfilters.Length; j++)
            {
                skinnedmesh = (SkinnedMeshRenderer)skinnedmeshfilters[j];
                tris += skinnedmesh.sharedMesh.triangles.Length / 3;
                verts += skinnedmesh.sharedMesh.vertexCount;
            }
        }
        return obj.name.ToString() + " triangles = " + tris + ", vertices = " + verts;
    }

    public static void Active(GameObject obj)
    {
        obj.SetActive(true);
    }

    public static void Deactive(GameObject obj)
    {
        obj.SetActive(false);
    }

    /// <summary>
    /// A Fisher–Yates pass followed by Length*3 extra random swaps, all in place; the same array is
    /// returned. For length 4 the first pass swaps slot 3 with a random slot 0–3, then slot 2 with
    /// 0–2, then slot 1 with 0–1.
    /// </summary>
    public static T[] Shuffle<T>(T[] array)
    {
        for (int i = array.Length; i > 1; i--)
        {
            int index = Rand(0, i-1);
            T tempObj = array[index];
            array[index] = array[i-1];
            array[i-1] = tempObj;
        }

        for (int i = 0; i < array.Length*3; i++)
        {
            int n1 = Rand(0, array.Length-1);
            int n2 = Rand(0, array.Length-1);

            T obj = array[n1];
            array[n1] = array[n2];
            array[n2] = obj;
        }
        return array;
    }

    public static void RefreshShader(GameObject go)
    {
        // Passing true includes inactive renderers, so hidden parts are refreshed too.
        Renderer[] renderers = go.GetComponentsInChildren<Renderer>(true);
        foreach (Renderer ren in renderers)
        {
            // sharedMaterials are the asset-level materials, so the new shader applies to every
            // object using them, not just this one.
            foreach (Material mat in ren.sharedMaterials)
            {
                if (mat != null)
                {
                    if (mat.shader != null)
                    {
                        string shaderName = mat.shader.name;
                        // The shader is looked up again by its own name and reassigned; when Find
                        // returns null the old shader is kept and the name is logged.
                        Shader newShader = Shader.Find(shaderName);
                        if (newShader != null)
                        {
                            mat.shader = newShader;
                        }
                        else
                        {
                            Debug.Log("shader not found!!! - " + shaderName);
                        }
                    }
                }
            }
        }
    }

    public static void SendMail(string address, string subject, string body)
    {
        // Subject and body are percent-escaped and null becomes empty; the address is inserted as
        // given.
        Application.OpenURL("mailto:" + address +
                    "?subject=" + Uri.EscapeDataString(subject ?? string.Empty) +
                    "&body=" + Uri.EscapeDataString(body ?? string.Empty));
    }

    /// <summary>
    /// Counts each character as its UTF-8 size capped at 2, so ASCII counts 1 and Korean text
    /// counts 2. With byteLength 10, "abcdefghijkl" passes 10 characters; the 11th pushes the count
    /// to 11, so "abcdefghij..." is returned. Text within the limit comes back unchanged without
    /// "...".
    /// </summary>
    public static string CutLongText(string longText, int byteLength = 10)
    {
        string tempBackup = string.Empty;
        string resultStr = string.Empty;
        int bytes = 0;
        for (int i = 0; i < longText.Length; i++)
        {
            string tempChar = longText.Substring(i, 1);
            tempBackup += tempChar;

            bytes += Mathf.Min(System.Text.Encoding.UTF8.GetByteCount(tempChar), 2);

            if (bytes > byteLength)
            {
                // The character that crossed the limit is dropped before "..." is appended.
                resultStr = tempBackup.Substring(0, tempBackup.Length - 1);
                resultStr = string.Format("{0}{1}", resultStr, "...");
                break;
            }
            else
            {
                resultStr = tempBackup;
            }
        }
        return resultStr;
    }

    public static int TextByteLength(string text)
    {
        // The true UTF-8 byte count, unlike CutLongText's per-character cap of 2; e.g. a Korean
        // syllable counts 3 here.
        return System.Text.Encoding.UTF8.GetByteCount(text);
    }

    /// <summary>
    /// Inverse of GetPlainToEnc64: Base64-decode to a UTF-8 string, then XOR each character with
    /// the key repeated cyclically; XOR with the same key undoes itself.
    /// </summary>
    public static string GetEnc64ToPlain(string a)
    {

        string key = Util.userNameKey;

        a = Base64Decode(a, System.Text.Encoding.UTF8);

        char[] plainChar = a.ToCharArray();
        char[] keyChar = key.ToCharArray();

        int plainLength = plainChar.Length;
        int keyLength = keyChar.Length;

        char[] encChar = new char[plainLength];

        // Key characters repeat with i % keyLength, so position 0 and position keyLength use the
        // same key character.
        for (int i = 0; i < plainLength; i++)
        {
            encChar[i] = (char)(plainChar[i] ^ keyChar[i % keyLength]);
        }

        return new string(encChar);
    }

    /// <summary>
    /// Null input returns an empty string; otherwise each character is XORed with the cycling key
    /// and the resulting string is Base64-encoded through UTF-8 for GetEnc64ToPlain to reverse.
    /// </summary>
    public static string GetPlainToEnc64(string a)
    {
        if (a == null)
        {
            return string.Empty;
        }
        string key = Util.userNameKey;
        char[] PlainChar = a.ToCharArray();
        char[] KeyChar = key.ToCharArray();

        int PlainLength = PlainChar.Length;
        int KeyLength = KeyChar.Length;

        char[] EncChar = new char[PlainLength];

        for (int i = 0; i < PlainLength; i++)
        {
            EncChar[i] = (char)(PlainChar[i] ^ KeyChar[i % KeyLength]);
        }

        string str = new string(EncChar);

        return Base64Encode(str, System.Text.Encoding.UTF8);
    }

    /// <summary>
    /// Cuts nLen bytes starting at byte nStart in the system default encoding, treating any byte of
    /// 128 or more as the first of a two-byte character so no character is split. Null or empty
    /// input, a cut of zero bytes, or any exception all yield an empty string.
    /// </summary>
    public static string SubStringB(string str, int nStart, int nLen)
    {
        try
        {
            if (str != null && str != string.Empty)
            {
                System.Text.Encoding encoding = System.Text.Encoding.Default;
                byte[] btSource = encoding.GetBytes(str);
                Int32 nLengthSource = btSource.Length;

                #region 입력된 인자 검사

                // Start and length are clamped into the byte array, e.g. start 10 on an 8-byte
                // string becomes 8 and the function returns empty.
                if (nStart < 0)
                    nStart = 0;
                else if (nStart > nLengthSource)
                    nStart = nLengthSource;

                if (nLen < 0)
                    nLen = 0;
                else if (nLen > (nLengthSource - nStart))
                    nLen = nLengthSource - nStart;

                #endregion

                if (nStart < nLengthSource)
                {
                    int nStartPos = 0;
                    int nEndPos = 0;


                    if (nStart >= 1)
                    {
                        // Steps from byte 0 one character at a time; if the step lands past
                        // nStart, nStart was in the middle of a two-byte character, so the start
                        // moves after it and nLen shrinks by one.
                        while (true)
                        {
                            if (btSource[nStartPos] >= 128)
                            {
                                nStartPos += 2;
                            }
                            else
                            {
                                nStartPos++;
                            }

                            if (nStartPos >= nStart)
                            {
                                if (nStartPos > nStart)
                                {
                                    nLen--;
                                }
                                break;
                            }
                        }
                    }


                    int i = 0;
                    for (; i < nLen; i++)
                    {
                        // The loop skips the second byte of each two-byte character; a final
                        // character that would cross nLen leaves i at nLen + 1.
                        if (btSource[nStartPos + i] >= 128)
                        {
                            i++;
                        }
                    }

                    // Example with four bytes forming two two-byte characters and nLen 3: i goes 0
                    // → 2 → 4, 4 exceeds 3, so nEndPos is 2 and only the first character is kept.
                    nEndPos = (i <= nLen) ? i : (i - 2);

                    if (nEndPos >= 1)
                        return encoding.GetString(btSource, nStartPos, nEndPos);
                }
            }
        }
        catch (Exception ex)
        {
            ex.ToString();
        }

        return string.Empty;
    }

    /// <summary>
    /// Returns the digest as 32 uppercase hex characters, two per byte.
    /// </summary>
    public static string MD5(byte[] bytes)
    {
        StringBuilder sb = new StringBuilder();
        byte[] hash = new MD5CryptoServiceProvider().ComputeHash(bytes);
        for (int i = 0; i < hash.Length; i++)
        {
            sb.Append(hash[i].ToString("X2"));
        }
        return sb.ToString();
    }

    public static string MD5(string str)
    {
        // ASCII encoding turns every non-ASCII character into '?', so different non-ASCII strings
        // of the same length can hash alike; the encoding overload below avoids that.
        byte[] bytes = System.Text.Encoding.ASCII.GetBytes(str);

        return MD5(bytes);
    }

    public static string MD5(string str, System.Text.Encoding encoding)
    {
        byte[] bytes = encoding.GetBytes(str);

        return MD5(bytes);
    }

    public static string MD5File(string path)
    {
        string hash = null;

        using (var md5 = System.Security.Cryptography.MD5.Create())
        using (var stream = new BufferedStream(File.OpenRead(path), 1200000))
        {
            // BitConverter gives "AB-CD-..." text; removing the dashes and lowering the case
            // yields 32 lowercase hex characters, unlike MD5File2's uppercase, so compare results
            // case-insensitively across the two.
            hash = (BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", String.Empty).ToLower());
        }
        return hash;
    }

    /// <summary>
    /// Hashes the file stream directly and returns 32 uppercase hex characters, matching the
    /// MD5(byte[]) format.
    /// </summary>
    public static string MD5File2(string path)
    {
        StringBuilder sb = new StringBuilder();
        byte[] hash;

        using (FileStream fs = File.OpenRead(path))
        {
            hash = new MD5CryptoServiceProvider().ComputeHash(fs);
        }

        for (int i = 0; i < hash.Length; i++)
        {
            sb.Append(hash[i].ToString("X2"));
        }
        return sb.ToString();
    }

    public static T Parse<T>(string input) where T : struct
    {
        if (!typeof(T).IsEnum)
        {
            throw new ArgumentException("Generic Type 'T' must be an Enum");
        }
        if (string.IsNullOrEmpty(input))
        {
            throw new ArgumentException("Input is undefined");
        }

        // Matching ignores case; an unknown name makes Enum.Parse throw ArgumentException, and
        // numeric strings are also accepted by Enum.Parse.
        return (T)Enum.Parse(typeof(T), input, true);

    }

    public static string GetUTF8Encoding(string _param)
    {
        if (_param == null)
            return null;

        System.Text.Encoding encoder = System.Text.Encoding.GetEncoding("utf-8");
        // A round trip through UTF-8 returns an equal string, except that unpaired surrogate
        // characters are replaced by the encoder.
        byte[] strBytes = encoder.GetBytes(_param);

        return encoder.GetString(strBytes);
    }


    public static string GetUTF16Encoding(string _param)
    {
        if (_param == null)
            return null;

        System.Text.Encoding encoder = System.Text.Encoding.GetEncoding("utf-16");
        byte[] strBytes = encoder.GetBytes(_param);

        return encoder.GetString(strBytes);
    }

    public static void ParseData(string param)
    {
        // Earlier data is cleared first, so after a call the store holds only this string's pairs,
        // or the pairs parsed before an exception stopped it.
        m_response_data.Clear();
        string[] data = param.Split('&');

        for (int i = 0; i < data.Length; i++)
        {
            // A piece without '=' makes pair[1] throw IndexOutOfRangeException, and a value
            // containing '=' keeps only the text before its own '='.
            string[] pair = data[i].Split('=');

            // Dictionary.Add throws ArgumentException when the same key appears twice, e.g.
            // "a=1&a=2".
            m_response_data.Add(pair[0], pair[1]);
        }
    }

    public static string GetParseData(string key)
    {
        // Returns null for keys absent from the last ParseData call, so callers can tell missing
        // from empty values.
        if (!m_response_data.ContainsKey(key))
        {
            return null;
        }

        return m_response_data[key];
    }

    public static void ResetParseData()
    {
        m_response_data.Clear();
    }

    public static byte[] MakeDummy(int size)
    {
        byte[] buffer = new byte[size];
        for (int i = 0; i < size; i++)
        {
            // Each byte is drawn through Rand(0, 255).
            buffer[i] = (byte)Rand(0, 255);
        }

        return buffer;
    }

    public static void CreateDirectory(string path)
    {
        if (!Directory.Exists(path))
        {
            // Creates each prefix in turn; "a/b/c" tries "a", "a/b", "a/b/c". An absolute path
            // such as "/a/b" starts with an empty segment, which is skipped, then continues with
            // "/a".
            string[] paths = path.Split('/', '\\');
            string makedPath = string.Empty;

            for (int i = 0; i < paths.Length; i++)
            {
                makedPath += paths[i];
                if (makedPath != string.Empty && !Directory.Exists(makedPath))
                {
                    Directory.CreateDirectory(makedPath);
                }
                makedPath += "/";
            }
        }
    }

    public static bool IsValidBase64String(string text)
    {
        if (string.IsNullOrEmpty(text))
            return false;
        // A leading '{' marks JSON text, which is rejected before the pattern runs.
        if (text[0] == '{')
            return false;
        // The pattern is anchored only with $, so any trimmed text whose last characters form a
        // Base64 group of four, with optional = padding, yields a match.
        MatchCollection cols = Regex.Matches(text.Trim(), @"(?:[A-Za-z0-9+/]{4})*(?:[A-Za-z0-9+/]{2}==|[A-Za-z0-9+/]{3}=|[A-Za-z0-9+/]{4})$");
        return (cols.Count > 0);
    }

    /// <summary>
    /// material과 texture를 로드하여 mainTexture에 적용. 로딩 체크를 하지 않기 때문에 오브젝트 풀링 방식으로만 사용해야 함.
    /// </summary>
    public static void LoadTexture(string matPath, string texPath)
    {
        // Both assets come through Resources.Load; a null texture is still assigned, clearing
        // mainTexture.
        Material mat = Resources.Load<Material>(matPath);
        Texture2D tex = Resources.Load<Texture2D>(texPath);
        LoadTexture(mat, tex);
    }

    public static void LoadTexture(Material mat, Texture2D tex)
    {
        if (mat)
        {
            mat.mainTexture = tex;
        }
        else
        {
            Debug.LogError("Material Not Found");
        }
    }

    /// <summary>
    /// UnloadTexture(Material, Texture)를 호출함.
    /// </summary>
    public static void UnloadTexture(string matPath, string texPath)
    {
        Material mat = Resources.Load<Material>(matPath);
        Texture2D tex = Resources.Load<Texture2D>(texPath);
        UnloadTexture(mat, tex);
    }

    /// <summary>
    /// mat2의 메인 텍스쳐를 기본 Texture2D로 변환하고 mat2와 tex2를 언로드 함.
    /// </summary>
    public static void UnloadTexture(Material mat2, Texture tex2)
    {
        if (mat2 != null)
        {
            // mainTexture is pointed at a new 1x1 texture before unloading so the material no
            // longer references tex2.
            mat2.mainTexture = new Texture2D(1, 1);
            Resources.UnloadAsset(tex2);
            // Both assets are unloaded only when a material was found; with a null material
            // nothing is unloaded, not even the texture.
            Resources.UnloadAsset(mat2);
        }
    }

    public static void LoadAnimationClip(Animation targetAnimation)
    {
        AnimationClip selectedClip;

        foreach (AnimationState anim in targetAnimation)
        {
            selectedClip = targetAnimation.GetClip(anim.name);
        }
    }

    /// <summary>
    /// Adds a component of original's runtime type to destination and copies every public field
    /// value by reflection; properties and non-public fields are not copied.
    /// </summary>
    T CopyComponent<T>(T original, GameObject destination) where T : Component
    {
        Type type = original.GetType();
        Component copy = destination.AddComponent(type);
        // Copied fields can be restricted with BindingFlags
        FieldInfo[] fields = type.GetFields();
        foreach (FieldInfo field in fields)
        {
            field.SetValue(copy, field.GetValue(original));
        }
        return copy as T;
    }

}
