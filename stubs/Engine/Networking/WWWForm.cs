// Stand-in for Unity's UnityEngine.WWWForm: builds a urlencoded body, or a multipart one once binary data is added.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Fields are kept in four parallel lists, one entry per Add call in call order, and data
    /// rebuilds the body on every read. After one AddBinaryData call, every field, text fields
    /// included, goes into the multipart body. The boundary is fixed when the form is made, so it
    /// matches in both headers and data.
    /// </summary>
    public class WWWForm
    {
        private readonly List<string> names = new List<string>();
        private readonly List<byte[]> values = new List<byte[]>();
        private readonly List<string> fileNames = new List<string>();
        private readonly List<string> mimeTypes = new List<string>();
        private readonly string boundary = Guid.NewGuid().ToString("N");
        private bool hasBinary;

        public void AddField(string fieldName, string value)
        {
            Add(fieldName, Encoding.UTF8.GetBytes(value ?? string.Empty), null, "text/plain; charset=\"utf-8\"");
        }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
        {
            hasBinary = true;
            Add(fieldName, contents, fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream");
        }

        /// <summary>"Content-Type": application/x-www-form-urlencoded without binary data, else multipart/form-data with the boundary.</summary>
        public Dictionary<string, string> headers
        {
            get
            {
                var result = new Dictionary<string, string>();
                result["Content-Type"] = hasBinary
                    ? "multipart/form-data; boundary=\"" + boundary + "\""
                    : "application/x-www-form-urlencoded";
                return result;
            }
        }

        /// <summary>The body: name=value pairs joined by "&amp;" (URL-encoded), or the multipart parts.</summary>
        public byte[] data
        {
            get
            {
                if (!hasBinary)
                {
                    var pairs = new List<string>();
                    for (int i = 0; i < names.Count; i++)
                        pairs.Add(WebUtility.UrlEncode(names[i]) + "=" + WebUtility.UrlEncode(Encoding.UTF8.GetString(values[i])));
                    return Encoding.UTF8.GetBytes(string.Join("&", pairs));
                }
                var body = new MemoryStream();
                for (int i = 0; i < names.Count; i++)
                {
                    string disposition = "form-data; name=\"" + names[i] + "\"";
                    if (fileNames[i] != null)
                        disposition += "; filename=\"" + fileNames[i] + "\"";
                    Write(body, "--" + boundary + "\r\nContent-Type: " + mimeTypes[i] + "\r\nContent-Disposition: " + disposition + "\r\n\r\n");
                    body.Write(values[i], 0, values[i].Length);
                    Write(body, "\r\n");
                }
                Write(body, "--" + boundary + "--\r\n");
                return body.ToArray();
            }
        }

        private void Add(string fieldName, byte[] value, string fileName, string mimeType)
        {
            names.Add(fieldName);
            values.Add(value);
            fileNames.Add(fileName);
            mimeTypes.Add(mimeType);
        }

        private static void Write(MemoryStream stream, string text)
        {
            var bytes = Encoding.UTF8.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }
    }
}
