// Stand-in (replacement) of the app's update server, written from UpdateController's and ApkController's calls:
// POST .../index.php/AppUpdate/checkupdate/ with form fields type, version, device_id, channel answers one line of JSON
// { need_update "1"/"0", up_type "0" forced / "1" optional, up_title, up_content, url }; GET /download/<name> serves the file.
// The app reaches "update.example" through http_proxy = http://127.0.0.1:<port>, so proxy-style requests
// (absolute URI in the request line) are accepted for any host and matched on the path only.
// Usage: dotnet run --project stubs/UpdateServer -- [--port 8765] [--latest 2.0] [--type 0|1] [--title T] [--content C] [--file PATH] [--rate KB/s]
// (the file is sent at --rate KB a second, default 1024, so that the download shows its progress; 0 = at once)
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Text.Unicode;
using System.Threading;
using System.Threading.Tasks;

public static class Program {
	static int port = 8765;
	static string latest = "2.0", upType = "0", title, content, fileName = "update.apk";
	static byte[] fileBytes;
	static int rate = 1024;

	static int Main(string[] args) {
		try { Start(args); }
		catch (ArgumentException e) { Console.Error.WriteLine(e.Message); return 2; }
		Thread.Sleep(Timeout.Infinite);
		return 0;
	}

	// Starts serving in the background (tests run it in-process; "--port 0" takes a free port, see
	// LocalEndpoint); Stop() on the returned listener ends it.
	public static TcpListener Start(params string[] args) {
		port = 8765; latest = "2.0"; upType = "0"; title = content = null; fileName = "update.apk"; rate = 1024;
		string file = null;
		if (args.Length % 2 != 0) throw new ArgumentException("option without value: " + args[^1]);
		for (int i = 0; i + 1 < args.Length; i += 2) {
			string v = args[i + 1];
			switch (args[i]) {
				case "--port": port = int.Parse(v); break;
				case "--latest": latest = v; break;
				case "--type": upType = v; break;
				case "--title": title = v; break;
				case "--content": content = v; break;
				case "--file": file = v; break;
				case "--rate": rate = int.Parse(v); break;
				default: throw new ArgumentException("unknown option " + args[i]);
			}
		}
		title ??= "发现新版本 " + latest;
		content ??= "新版本 " + latest + " 已发布，请更新。";
		if (file != null) {
			fileBytes = File.ReadAllBytes(file);
			fileName = Path.GetFileName(file);
		} else {
			// no --file: a small generated file (200 KB, so that the download shows some progress)
			fileBytes = new byte[200 * 1024];
			for (int i = 0; i < fileBytes.Length; i++) fileBytes[i] = (byte)(i * 31 + 7);
		}
		var listener = new TcpListener(IPAddress.Loopback, port);
		listener.Start();
		port = ((IPEndPoint)listener.LocalEndpoint).Port;
		Console.WriteLine($"update server on http://127.0.0.1:{port}/ latest={latest} type={upType} file={fileName} ({fileBytes.Length} bytes)");
		new Thread(() => {
			while (true) {
				TcpClient client;
				try { client = listener.AcceptTcpClient(); }
				catch (Exception) { return; } // stopped
				Task.Run(() => {
					try { using (client) Handle(client.GetStream()); }
					catch (Exception e) { Console.WriteLine("error: " + e.Message); }
				});
			}
		}) { IsBackground = true }.Start();
		return listener;
	}

	// One request per connection (answers carry "Connection: close").
	static void Handle(NetworkStream s) {
		var ms = new MemoryStream();
		var buf = new byte[8192];
		int end;
		while ((end = ms.ToArray().AsSpan().IndexOf("\r\n\r\n"u8)) < 0) {
			int n = s.Read(buf, 0, buf.Length);
			if (n == 0 || ms.Length > 65536) return;
			ms.Write(buf, 0, n);
		}
		byte[] all = ms.ToArray();
		string[] lines = Encoding.UTF8.GetString(all, 0, end).Split("\r\n");
		string[] req = lines[0].Split(' ');
		if (req.Length < 3) { Send(s, 400, "text/plain", "bad request line\n"); return; }
		var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		foreach (string h in lines[1..]) {
			int c = h.IndexOf(':');
			if (c > 0) headers[h[..c].Trim()] = h[(c + 1)..].Trim();
		}
		// body: Content-Length bytes (what is past the headers has been read already)
		int length = headers.TryGetValue("Content-Length", out var cl) ? int.Parse(cl) : 0;
		if (length > 0 && headers.TryGetValue("Expect", out var ex) && ex.Equals("100-continue", StringComparison.OrdinalIgnoreCase))
			s.Write("HTTP/1.1 100 Continue\r\n\r\n"u8);
		var body = new MemoryStream();
		body.Write(all, end + 4, all.Length - end - 4);
		while (body.Length < length) {
			int n = s.Read(buf, 0, buf.Length);
			if (n == 0) break;
			body.Write(buf, 0, n);
		}
		string method = req[0], target = req[1];
		// proxy-style absolute URI or plain origin form: keep the path only, any host
		string path = target.StartsWith("http://") || target.StartsWith("https://") ? new Uri(target).AbsolutePath : target.Split('?')[0];
		string host = headers.TryGetValue("Host", out var ho) && ho != "" ? ho : "127.0.0.1:" + port;
		string log = $"{DateTime.Now:HH:mm:ss} {method} {target} host={host}";

		if (method == "POST" && path.TrimEnd('/').EndsWith("AppUpdate/checkupdate")) {
			headers.TryGetValue("Content-Type", out var ctype);
			var form = ParseForm(ctype ?? "", body.ToArray());
			form.TryGetValue("version", out var version);
			var answer = new Dictionary<string, string>();
			bool older = Compare(version ?? "", latest) < 0;
			answer["need_update"] = older ? "1" : "0";
			if (older) {
				answer["up_type"] = upType;
				answer["up_title"] = title;
				answer["up_content"] = content;
				answer["url"] = $"http://{host}/download/{Uri.EscapeDataString(fileName)}";
			}
			// one line: UpdateController reads only the first line of the answer
			string json = JsonSerializer.Serialize(answer, new JsonSerializerOptions { Encoder = JavaScriptEncoder.Create(UnicodeRanges.All) });
			Console.WriteLine($"{log} form[{string.Join(", ", form)}] -> 200 {json}");
			Send(s, 200, "application/json; charset=utf-8", json);
		} else if (method == "GET" && path.StartsWith("/download/") && Uri.UnescapeDataString(path["/download/".Length..]) == fileName) {
			Console.WriteLine($"{log} -> 200 {fileName} ({fileBytes.Length} bytes)");
			Send(s, 200, "application/octet-stream", fileBytes, rate);
		} else {
			Console.WriteLine($"{log} -> 404");
			Send(s, 404, "text/plain", "not found\n");
		}
	}

	// application/x-www-form-urlencoded (what WWWForm.AddField alone sends) or multipart/form-data
	static Dictionary<string, string> ParseForm(string ctype, byte[] body) {
		var form = new Dictionary<string, string>();
		string text = Encoding.UTF8.GetString(body);
		var boundary = Regex.Match(ctype, "boundary=\"?([^\";]+)");
		if (ctype.StartsWith("multipart/form-data") && boundary.Success) {
			foreach (string part in text.Split("--" + boundary.Groups[1].Value)) {
				int i = part.IndexOf("\r\n\r\n");
				var name = Regex.Match(part, "name=\"([^\"]*)\"");
				if (i < 0 || !name.Success || name.Index > i) continue;
				string v = part[(i + 4)..];
				form[name.Groups[1].Value] = v.EndsWith("\r\n") ? v[..^2] : v;
			}
		} else {
			foreach (string pair in text.Split('&', StringSplitOptions.RemoveEmptyEntries)) {
				int i = pair.IndexOf('=');
				string k = i < 0 ? pair : pair[..i], v = i < 0 ? "" : pair[(i + 1)..];
				form[WebUtility.UrlDecode(k)] = WebUtility.UrlDecode(v);
			}
		}
		return form;
	}

	// numeric dotted comparison: "1.10" > "1.9", "2" == "2.0"; non-digits end a part ("1.2b" = 1.2)
	static int Compare(string a, string b) {
		string[] x = a.Split('.'), y = b.Split('.');
		for (int i = 0; i < Math.Max(x.Length, y.Length); i++) {
			long p = i < x.Length ? Number(x[i]) : 0, q = i < y.Length ? Number(y[i]) : 0;
			if (p != q) return p.CompareTo(q);
		}
		return 0;
	}

	static long Number(string part) {
		var m = Regex.Match(part.Trim(), "^[0-9]+");
		return m.Success ? long.Parse(m.Value) : 0;
	}

	static void Send(Stream s, int code, string type, string body) => Send(s, code, type, Encoding.UTF8.GetBytes(body));

	static void Send(Stream s, int code, string type, byte[] body, int kbPerSecond = 0) {
		string reason = code == 200 ? "OK" : code == 404 ? "Not Found" : "Bad Request";
		s.Write(Encoding.ASCII.GetBytes($"HTTP/1.1 {code} {reason}\r\nContent-Type: {type}\r\nContent-Length: {body.Length}\r\nConnection: close\r\n\r\n"));
		for (int i = 0; i < body.Length; i += 16384) {
			s.Write(body, i, Math.Min(16384, body.Length - i));
			s.Flush();
			if (kbPerSecond > 0) Thread.Sleep(16 * 1000 / kbPerSecond);
		}
		s.Flush();
	}
}
