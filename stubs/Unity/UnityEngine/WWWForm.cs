// Stand-in for UnityEngine.WWWForm (Unity engine): form fields for a POST by WWW; url-encoded,
// or multipart/form-data once binary data is added.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public sealed class WWWForm
	{
		readonly List<string> names = new List<string>();
		readonly List<byte[]> contents = new List<byte[]>();
		readonly List<string> fileNames = new List<string>();
		readonly List<string> types = new List<string>();
		readonly string boundary = "----UnityFormBoundary" + Guid.NewGuid().ToString("N");
		bool multipart;

		public void AddField(string fieldName, string value)
		{
			AddField(fieldName, value, Encoding.UTF8);
		}

		public void AddField(string fieldName, string value, Encoding e)
		{
			names.Add(fieldName);
			contents.Add(e.GetBytes(value == null ? "" : value));
			fileNames.Add(null);
			types.Add("text/plain; charset=\"" + e.WebName + "\"");
		}

		public void AddField(string fieldName, int i)
		{
			AddField(fieldName, i.ToString());
		}

		public void AddBinaryData(string fieldName, byte[] contents)
		{
			// Both shorter overloads always send application/octet-stream, whereas Unity's
			// AddBinaryData, given no type, picks image/png for data that starts with the PNG
			// signature.
			AddBinaryData(fieldName, contents, "file.dat", "application/octet-stream");
		}

		public void AddBinaryData(string fieldName, byte[] contents, string fileName)
		{
			AddBinaryData(fieldName, contents, fileName, "application/octet-stream");
		}

		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
		{
			multipart = true;
			names.Add(fieldName);
			this.contents.Add(contents);
			fileNames.Add(fileName);
			types.Add(mimeType);
		}

		public Dictionary<string, string> headers
		{
			get
			{
				Dictionary<string, string> h = new Dictionary<string, string>();
				if (multipart)
					h["Content-Type"] = "multipart/form-data; boundary=\"" + boundary + "\"";
				else
					h["Content-Type"] = "application/x-www-form-urlencoded";
				return h;
			}
		}

		public byte[] data
		{
			get
			{
				if (!multipart)
				{
					StringBuilder sb = new StringBuilder();
					for (int i = 0; i < names.Count; i++)
					{
						if (i > 0)
							sb.Append('&');
						sb.Append(WWW.EscapeURL(names[i])).Append('=').Append(WWW.EscapeURL(Encoding.UTF8.GetString(contents[i])));
					}
					return Encoding.ASCII.GetBytes(sb.ToString());
				}
				MemoryStream ms = new MemoryStream();
				for (int i = 0; i < names.Count; i++)
				{
					StringBuilder part = new StringBuilder();
					part.Append("--").Append(boundary).Append("\r\n");
					part.Append("Content-Disposition: form-data; name=\"").Append(names[i]).Append('"');
					if (fileNames[i] != null)
						part.Append("; filename=\"").Append(fileNames[i]).Append('"');
					part.Append("\r\nContent-Type: ").Append(types[i]).Append("\r\n\r\n");
					byte[] head = Encoding.UTF8.GetBytes(part.ToString());
					ms.Write(head, 0, head.Length);
					ms.Write(contents[i], 0, contents[i].Length);
					ms.Write(Encoding.ASCII.GetBytes("\r\n"), 0, 2);
				}
				byte[] tail = Encoding.ASCII.GetBytes("--" + boundary + "--\r\n");
				ms.Write(tail, 0, tail.Length);
				return ms.ToArray();
			}
		}
	}
}
