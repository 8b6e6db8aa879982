// Stand-in for the redeem-code server (a game's server, not rebuilt). It listens on 127.0.0.1 at the
// port given on its command line, reads the form fields pt and param that HttpScript posts, and looks
// the code up in codes.txt beside it (code,p1,n1,p2,n2 a line). A code pays once per run.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

public static class ActServer
{
	public static HttpListener Start(int port, string codesPath)
	{
		Dictionary<string, string[]> codes = new Dictionary<string, string[]>();
		foreach (string line in File.ReadAllLines(codesPath))
		{
			string[] cols = line.Split(',');
			if (cols.Length == 5)
				codes[cols[0]] = cols;
		}
		HttpListener listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		new Thread(() =>
		{
			try
			{
				while (listener.IsListening)
					Answer(listener.GetContext(), codes);
			}
			catch (Exception) { }
		}) { IsBackground = true }.Start();
		return listener;
	}

	static void Answer(HttpListenerContext context, Dictionary<string, string[]> codes)
	{
		Dictionary<string, string> form = new Dictionary<string, string>();
		foreach (string pair in new StreamReader(context.Request.InputStream).ReadToEnd().Split('&'))
		{
			string[] kv = pair.Split('=', 2);
			if (kv.Length == 2)
				form[WebUtility.UrlDecode(kv[0])] = WebUtility.UrlDecode(kv[1]);
		}
		string answer = "{\"code\":1}";
		string[] c;
		if (form.ContainsKey("pt") && form.ContainsKey("param") && codes.Remove(form["param"], out c))
			answer = "{\"code\":0,\"p1\":" + c[1] + ",\"n1\":" + c[2] + ",\"p2\":" + c[3] + ",\"n2\":" + c[4] + "}";
		Console.WriteLine("pt=" + (form.ContainsKey("pt") ? form["pt"] : "") + " param=" + (form.ContainsKey("param") ? form["param"] : "") + " -> " + answer);
		byte[] bytes = Encoding.UTF8.GetBytes(answer);
		context.Response.ContentType = "application/json";
		context.Response.OutputStream.Write(bytes, 0, bytes.Length);
		context.Response.Close();
	}

	static void Main(string[] args)
	{
		int port = int.Parse(args[0]);
		Start(port, Path.Combine(AppContext.BaseDirectory, "codes.txt"));
		Console.WriteLine("ActServer listening on http://127.0.0.1:" + port + "/");
		Thread.Sleep(Timeout.Infinite);
	}
}
