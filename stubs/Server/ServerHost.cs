// Server stand-in: the HTTP listener on 127.0.0.1, the request's fields (query, url-encoded or multipart form) and the in-process entry.
using System.Net;
using System.Text;
using System.Text.Json;

/// <summary>Starts and stops the stand-in in-process (tests, host) and reads what it stored.</summary>
public static class ServerStandIn
{
	static ServerHost current;

	/// <summary>Starts on 127.0.0.1:port with the state seeded from seed.json (beside the program).</summary>
	public static ServerHost Start(int port)
	{
		Stop();
		State state = State.Load(Path.Combine(AppContext.BaseDirectory, "seed.json"));
		current = new ServerHost(port, state);
		return current;
	}

	public static void Stop()
	{
		if (current != null)
			current.Dispose();
		current = null;
	}

	/// <summary>What the server holds for a user, as JSON: account, profile, messages to and from it, scores, commitment, results.</summary>
	public static string Dump(string username)
	{
		lock (current.State)
			return current.State.Dump(username);
	}

	/// <summary>A user's stored member profile fields, or null for an unknown user.</summary>
	public static IReadOnlyDictionary<string, string> Profile(string username)
	{
		lock (current.State)
		{
			User user = current.State.FindUser(username);
			return user == null ? null : new Dictionary<string, string>(user.memberProfile);
		}
	}
}

/// <summary>One running listener.</summary>
public sealed class ServerHost : IDisposable
{
	readonly HttpListener listener = new HttpListener();
	internal readonly State State;
	public string Url { get; }

	internal ServerHost(int port, State state)
	{
		State = state;
		Url = "http://127.0.0.1:" + port + "/";
		listener.Prefixes.Add(Url);
		listener.Start();
		Task.Run(Loop);
	}

	async Task Loop()
	{
		while (listener.IsListening)
		{
			HttpListenerContext context;
			try { context = await listener.GetContextAsync(); }
			catch (Exception) { return; }
			_ = Task.Run(() => Answer(context));
		}
	}

	void Answer(HttpListenerContext context)
	{
		int status = 200;
		string body;
		try
		{
			Request request = Request.Read(context.Request);
			lock (State)
				body = Endpoints.Answer(State, request);
			if (body == null)
			{
				status = 404;
				body = "no such path: " + request.Path;
			}
		}
		catch (Refused e)
		{
			status = 403;
			body = e.Message;
		}
		catch (Exception e)
		{
			status = 500;
			body = e.Message;
		}
		byte[] bytes = Encoding.UTF8.GetBytes(body);
		context.Response.StatusCode = status;
		context.Response.ContentType = body.StartsWith("{") || body.StartsWith("[") ? "application/json" : "text/plain";
		context.Response.ContentLength64 = bytes.Length;
		context.Response.OutputStream.Write(bytes, 0, bytes.Length);
		context.Response.Close();
	}

	public void Dispose()
	{
		try { listener.Stop(); listener.Close(); } catch (ObjectDisposedException) { }
	}
}

/// <summary>A request refused for a wrong hash or an unknown user: answered 403.</summary>
class Refused : Exception
{
	public Refused(string message) : base(message) { }
}

/// <summary>The path (without the leading "/") and every field of the query and the form.</summary>
class Request
{
	public string Path;
	public Dictionary<string, string> Fields = new Dictionary<string, string>();
	public Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();

	public string this[string name] { get { string value; return Fields.TryGetValue(name, out value) ? value : null; } }

	public static Request Read(HttpListenerRequest http)
	{
		Request request = new Request();
		request.Path = Uri.UnescapeDataString(http.Url.AbsolutePath.TrimStart('/'));
		AddEncoded(request, http.Url.Query.TrimStart('?'));
		if (!http.HasEntityBody)
			return request;
		byte[] body;
		using (MemoryStream copy = new MemoryStream())
		{
			http.InputStream.CopyTo(copy);
			body = copy.ToArray();
		}
		string type = http.ContentType ?? string.Empty;
		int b = type.IndexOf("boundary=", StringComparison.OrdinalIgnoreCase);
		if (b >= 0)
			AddMultipart(request, body, "--" + type.Substring(b + 9).Trim('"'));
		else
			AddEncoded(request, Encoding.UTF8.GetString(body));
		return request;
	}

	static void AddEncoded(Request request, string text)
	{
		foreach (string pair in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
		{
			int eq = pair.IndexOf('=');
			string name = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
			request.Fields[name] = eq < 0 ? string.Empty : WebUtility.UrlDecode(pair.Substring(eq + 1));
		}
	}

	static void AddMultipart(Request request, byte[] body, string boundary)
	{
		byte[] mark = Encoding.ASCII.GetBytes(boundary);
		int start = IndexOf(body, mark, 0);
		while (start >= 0)
		{
			int headerStart = start + mark.Length + 2;
			int next = IndexOf(body, mark, headerStart);
			if (next < 0 || headerStart >= body.Length)
				break;
			int headerEnd = IndexOf(body, Encoding.ASCII.GetBytes("\r\n\r\n"), headerStart);
			string headers = Encoding.UTF8.GetString(body, headerStart, headerEnd - headerStart);
			int dataStart = headerEnd + 4;
			byte[] data = body.AsSpan(dataStart, Math.Max(0, next - 2 - dataStart)).ToArray();
			string name = HeaderValue(headers, "name");
			if (name != null)
			{
				if (HeaderValue(headers, "filename") != null || headers.Contains("application/octet-stream"))
					request.Files[name] = data;
				else
					request.Fields[name] = Encoding.UTF8.GetString(data);
			}
			start = next;
		}
	}

	/// <summary>A Content-Disposition parameter, quoted or not.</summary>
	static string HeaderValue(string headers, string key)
	{
		foreach (string part in headers.Split(new[] { ';', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
		{
			string p = part.Trim();
			if (p.StartsWith(key + "=", StringComparison.OrdinalIgnoreCase))
				return p.Substring(key.Length + 1).Trim('"');
		}
		return null;
	}

	static int IndexOf(byte[] data, byte[] part, int from)
	{
		for (int i = from; i <= data.Length - part.Length; i++)
		{
			int j = 0;
			while (j < part.Length && data[i + j] == part[j]) j++;
			if (j == part.Length)
				return i;
		}
		return -1;
	}
}

static class Json
{
	public static readonly JsonSerializerOptions Options = new JsonSerializerOptions { IncludeFields = true };
	public static string Write(object value) { return JsonSerializer.Serialize(value, Options); }
	public static T Read<T>(string text) { return JsonSerializer.Deserialize<T>(text, Options); }
}
