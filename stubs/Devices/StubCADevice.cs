// Plain stand-in for a vendor's CA signing device (a DLL loaded by config): a software RSA key signs, time-stamps and verifies.
using CNISClient.CA.CAInterface.Device;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace CNISClient.StubDevices
{
    /// <summary>
    /// CA device backed by a software RSA key (2048 bits, SHA-256, PKCS#1) that lives as long as the device.
    /// CADevice.initParam names the logged-in user:
    /// {"userId":"u01","empName":"Li Lei","empIdNo":"110101199001011234"}.
    /// </summary>
    public class StubCADevice : CADevice
    {
        private const string TimeFormat = "yyyy-MM-dd HH:mm:ss";

        /// <summary>
        /// The logged-in user; null when initParam names nobody
        /// </summary>
        private UserInfo user;

        /// <summary>
        /// The device's key; null once closed
        /// </summary>
        private RSACryptoServiceProvider rsa;

        /// <summary>
        /// Reads the logged-in user from initParam (empty: nobody) and makes the key
        /// </summary>
        public void Init(string initParam)
        {
            JObject param = string.IsNullOrWhiteSpace(initParam) ? new JObject() : JObject.Parse(initParam);
            if (param["userId"] != null || param["empName"] != null)
            {
                user = new UserInfo { userId = (string)param["userId"], empName = (string)param["empName"], empIdNo = (string)param["empIdNo"] };
            }
            rsa = new RSACryptoServiceProvider(2048);
        }

        /// <summary>
        /// The user named by initParam, or null when nobody is logged in
        /// </summary>
        public UserInfo StartLogin()
        {
            return user;
        }

        /// <summary>
        /// A PNG seal, a red circle with the name (empName, else the logged-in user's), as a data URL
        /// </summary>
        public string GetUserPic(string empName, string empIdNo, string userId)
        {
            string name = Or(empName, user?.empName);
            if (string.IsNullOrEmpty(name))
            {
                throw new InvalidOperationException("No name for the seal: pass empName or name the user in CADevice.initParam");
            }
            using (var bmp = new Bitmap(200, 200, PixelFormat.Format32bppArgb))
            using (var g = Graphics.FromImage(bmp))
            using (var pen = new Pen(Color.Red, 8))
            using (var font = new Font(FontFamily.GenericSansSerif, 36, FontStyle.Bold, GraphicsUnit.Pixel))
            using (var format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
            using (var stream = new MemoryStream())
            {
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.Clear(Color.Transparent);
                g.DrawEllipse(pen, 6, 6, 188, 188);
                g.FillPolygon(Brushes.Red, Star(100, 58, 22));
                // The name is shrunk to fit the circle's inner width.
                SizeF size = g.MeasureString(name, font);
                float scale = Math.Min(1f, 140f / Math.Max(1f, size.Width));
                using (var fitted = new Font(font.FontFamily, 36 * scale, FontStyle.Bold, GraphicsUnit.Pixel))
                {
                    g.DrawString(name, fitted, Brushes.Red, new RectangleF(20, 85, 160, 60), format);
                }
                bmp.Save(stream, ImageFormat.Png);
                return "data:image/png;base64," + Convert.ToBase64String(stream.ToArray());
            }
        }

        /// <summary>
        /// Signs the UTF-8 data; signData is the base64 signature
        /// </summary>
        public SignResult Signature(string data, string dataPk, string dataOwner, string dataDesc, string empName, string empIdNo, string userId)
        {
            return new SignResult { signData = Sign(data) };
        }

        /// <summary>
        /// One result per data item; dataPk, dataOwner and dataDesc are not needed and may be shorter
        /// </summary>
        public SignResult[] Signature(string[] data, string[] dataPk, string[] dataOwner, string[] dataDesc, string empName, string empIdNo, string userId)
        {
            return Array.ConvertAll(Required(data), d => Signature(d, null, null, null, empName, empIdNo, userId));
        }

        /// <summary>
        /// A token binding the data's hash, the time and the signer, signed with the key
        /// </summary>
        public SignResult Timestamp(string data, string empName, string empIdNo, string userId)
        {
            return new SignResult { timestamp = MakeTimestamp(data, empName, empIdNo, userId) };
        }

        /// <summary>
        /// One token per data item
        /// </summary>
        public SignResult[] Timestamp(string[] data, string empName, string empIdNo, string userId)
        {
            return Array.ConvertAll(Required(data), d => Timestamp(d, empName, empIdNo, userId));
        }

        /// <summary>
        /// Signature and token of the same data
        /// </summary>
        public SignResult SignatureAndTimestamp(string data, string dataPk, string dataOwner, string dataDesc, string empName, string empIdNo, string userId)
        {
            return new SignResult { signData = Sign(data), timestamp = MakeTimestamp(data, empName, empIdNo, userId) };
        }

        /// <summary>
        /// One result per data item, each with signature and token
        /// </summary>
        public SignResult[] SignatureAndTimestamp(string[] data, string[] dataPk, string[] dataOwner, string[] dataDesc, string empName, string empIdNo, string userId)
        {
            return Array.ConvertAll(Required(data), d => SignatureAndTimestamp(d, null, null, null, empName, empIdNo, userId));
        }

        /// <summary>
        /// True only when signData is this key's signature of orginData; false for anything else, malformed input included
        /// </summary>
        public bool VerifySignature(string orginData, string signData, string empName, string empIdNo, string userId)
        {
            try
            {
                return Verify(Encoding.UTF8.GetBytes(Required(orginData)), Convert.FromBase64String(Required(signData)));
            }
            catch (Exception ex) when (ex is FormatException || ex is ArgumentException || ex is CryptographicException)
            {
                return false;
            }
        }

        /// <summary>
        /// The signer and time ("Li Lei 2026-12-14 10:00:00") when the token is this key's and binds orginData, else null
        /// </summary>
        public string VerifyTimestamp(string orginData, string timestamp, string empName, string empIdNo, string userId)
        {
            try
            {
                JObject token = JObject.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(Required(timestamp))));
                string hash = (string)token["hash"], time = (string)token["time"], signer = (string)token["signer"];
                string content = TimestampContent(hash, time, signer, (string)token["signerIdNo"], (string)token["userId"]);
                if (hash != Hash(Required(orginData)) || !Verify(Encoding.UTF8.GetBytes(content), Convert.FromBase64String((string)token["sig"])))
                {
                    return null;
                }
                return signer + " " + time;
            }
            catch (Exception ex) when (ex is FormatException || ex is ArgumentException || ex is JsonException || ex is InvalidCastException || ex is CryptographicException)
            {
                return null;
            }
        }

        /// <summary>
        /// Frees the key
        /// </summary>
        public void Close()
        {
            if (rsa != null)
            {
                rsa.Dispose();
                rsa = null;
            }
        }

        private RSACryptoServiceProvider Key
        {
            get
            {
                if (rsa == null)
                {
                    throw new InvalidOperationException("The CA device is closed");
                }
                return rsa;
            }
        }

        private string Sign(string data)
        {
            return Convert.ToBase64String(Key.SignData(Encoding.UTF8.GetBytes(Required(data)), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1));
        }

        private bool Verify(byte[] data, byte[] signature)
        {
            return Key.VerifyData(data, signature, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        }

        /// <summary>
        /// base64 of the JSON token {hash, time, signer, signerIdNo, userId, sig}; the signer is the
        /// arguments' person, else the logged-in user
        /// </summary>
        private string MakeTimestamp(string data, string empName, string empIdNo, string userId)
        {
            string signer = Or(empName, user?.empName);
            if (string.IsNullOrEmpty(signer))
            {
                throw new InvalidOperationException("No signer: pass empName or name the user in CADevice.initParam");
            }
            bool other = !string.IsNullOrEmpty(empName);
            string idNo = other ? empIdNo : user.empIdNo;
            string id = other ? userId : user.userId;
            string hash = Hash(Required(data));
            string time = DateTime.Now.ToString(TimeFormat);
            string content = TimestampContent(hash, time, signer, idNo, id);
            var token = new JObject
            {
                ["hash"] = hash,
                ["time"] = time,
                ["signer"] = signer,
                ["signerIdNo"] = idNo,
                ["userId"] = id,
                ["sig"] = Convert.ToBase64String(Key.SignData(Encoding.UTF8.GetBytes(content), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1))
            };
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(token.ToString(Formatting.None)));
        }

        /// <summary>
        /// What the token's signature covers: its fields as a JSON array, so no separator can be forged
        /// </summary>
        private static string TimestampContent(string hash, string time, string signer, string idNo, string userId)
        {
            return JsonConvert.SerializeObject(new[] { hash, time, signer, idNo, userId });
        }

        private static string Hash(string data)
        {
            using (var sha = SHA256.Create())
            {
                return Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(data)));
            }
        }

        /// <summary>
        /// The points of a five-pointed star centred on (cx, cy)
        /// </summary>
        private static PointF[] Star(float cx, float cy, float r)
        {
            var points = new PointF[10];
            for (int i = 0; i < 10; i++)
            {
                double angle = -Math.PI / 2 + i * Math.PI / 5;
                float radius = i % 2 == 0 ? r : r * 0.4f;
                points[i] = new PointF(cx + radius * (float)Math.Cos(angle), cy + radius * (float)Math.Sin(angle));
            }
            return points;
        }

        private static string Or(string value, string fallback)
        {
            return string.IsNullOrEmpty(value) ? fallback : value;
        }

        private static T Required<T>(T value) where T : class
        {
            if (value == null)
            {
                throw new ArgumentNullException("data", "No data given");
            }
            return value;
        }
    }
}
