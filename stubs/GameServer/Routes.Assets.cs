// Stands in for the game's server: the downloaded assets and pictures. The unit asset bundle is one zip
// (as AssetManager unpacks it) holding a blank placeholder "MODEL.unity3d" for each unit model of the
// tables; the picture is a small PNG made at start. Both are made when the server starts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class Server
    {
        /// <summary>The unit asset bundle's name, as the version list gives it to AssetManager.</summary>
        public const string UnitAssetName = "prefab_unit";
        /// <summary>A profile picture: the path of a 32x32 PNG on this server.</summary>
        public const string PicturePath = "/static/picture.png";

        /// <summary>The unit asset bundle as served, and its MD5 (lower-case hex, as Util.MD5File gives it).</summary>
        public byte[] UnitAsset { get; private set; }
        public string UnitAssetMd5 { get; private set; }
        public byte[] Picture { get; private set; }

        partial void AddAssetsRoutes()
        {
            UnitAsset = MakeUnitAsset();
            UnitAssetMd5 = Md5(UnitAsset);
            Picture = MakePicture();
            Route("/static/" + UnitAssetName, UnitAssetFile);
            Route(PicturePath, PictureFile);
        }

        /// <summary>The unit asset bundle (GET): a zip of blank "model.unity3d" files, a unit model each.</summary>
        Reply UnitAssetFile(Request req)
        {
            return new Reply { ContentType = "application/zip", Body = UnitAsset };
        }

        /// <summary>The profile picture (GET).</summary>
        Reply PictureFile(Request req)
        {
            return new Reply { ContentType = "image/png", Body = Picture };
        }

        byte[] MakeUnitAsset()
        {
            MemoryStream zip = new MemoryStream();
            using (ZipOutputStream stream = new ZipOutputStream(zip))
            {
                stream.IsStreamOwner = false;
                foreach (string model in Tables.Rows("units").Select(u => (string)u["model"]).Where(m => !string.IsNullOrEmpty(m)).Distinct())
                {
                    string name = model.ToLowerInvariant() + ".unity3d";
                    byte[] placeholder = Encoding.ASCII.GetBytes("UnityFS placeholder " + name);
                    // A fixed time, so the same tables always give the same zip and MD5.
                    stream.PutNextEntry(new ZipEntry(name) { DateTime = new DateTime(2015, 1, 1), Size = placeholder.Length });
                    stream.Write(placeholder, 0, placeholder.Length);
                }
            }
            return zip.ToArray();
        }

        static byte[] MakePicture()
        {
            UnityEngine.Texture2D picture = new UnityEngine.Texture2D(32, 32);
            for (int y = 0; y < 32; y++)
                for (int x = 0; x < 32; x++)
                    picture.SetPixel(x, y, new UnityEngine.Color(x / 31f, y / 31f, 0.5f, 1f));
            return picture.EncodeToPNG();
        }

        static string Md5(byte[] data)
        {
            using (System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create())
            {
                return BitConverter.ToString(md5.ComputeHash(data)).Replace("-", string.Empty).ToLowerInvariant();
            }
        }
    }
}
