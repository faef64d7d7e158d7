// A small stand-in replacing the progressions web service: serves and appends rows of a text-file table.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

public static class Program
{
    static string tablePath;

    public static int Main(string[] args)
    {
        if (args.Length != 2 || !int.TryParse(args[1], out int port))
        {
            Console.Error.WriteLine("usage: ProgressionsServer TABLE_FILE PORT");
            return 2;
        }
        tablePath = args[0];

        // Clients send proxy-form requests (Host: progressions.example). The managed HttpListener only
        // matches a specific-host prefix against the Host header, and cannot bind a name that does not
        // resolve, so a wildcard prefix is needed; it binds 0.0.0.0:PORT, and requests that do not come
        // from a loopback address are refused below.
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://*:" + port + "/");
        listener.Start();
        Console.WriteLine("listening on " + port);
        Console.Out.Flush();

        while (true)
        {
            HttpListenerContext context = listener.GetContext();
            try { Handle(context); }
            catch (Exception e) { Console.Error.WriteLine(e); try { Answer(context, 500, "error"); } catch { } }
        }
    }

    static void Handle(HttpListenerContext context)
    {
        HttpListenerRequest request = context.Request;
        IPEndPoint remote = null;
        try { remote = request.RemoteEndPoint; } catch (NullReferenceException) { } // connection already closed (e.g. after a 411)
        if (remote == null) { context.Response.Abort(); return; }
        if (!IPAddress.IsLoopback(remote.Address)) { Answer(context, 403, "forbidden"); return; }

        string path = request.Url.AbsolutePath;
        if (request.HttpMethod == "GET" && (path == "/getallprogressions.php" || path == "/newindex.php"))
        {
            StringBuilder body = new StringBuilder();
            foreach (string row in ReadRows()) body.Append(row).Append(';');
            Answer(context, 200, body.ToString());
        }
        else if (request.HttpMethod == "POST" && path == "/insertchordprogression.php")
        {
            string text;
            using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8)) text = reader.ReadToEnd();
            Dictionary<string, string> form = ParseForm(text);

            List<string> rows = ReadRows();
            int nextID = 1;
            foreach (string row in rows)
            {
                int id;
                if (int.TryParse(Field(row, "progressionID:"), out id) && id >= nextID) nextID = id + 1;
            }
            rows.Add("progressionID:" + nextID
                + "|name:" + Clean(Get(form, "namePost"))
                + "|beatsPerMeasure:" + Clean(Get(form, "bpmPost"))
                + "|serializedProgression:" + Clean(Get(form, "serializedProgressionPost"))
                + "|notes:" + Clean(Get(form, "notesPost"))
                + "|uploadedByID:" + Clean(Get(form, "uploadedByIDPost"))
                + "|uploadDate:" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            File.WriteAllLines(tablePath, rows, new UTF8Encoding(false));
            Answer(context, 200, "ok");
        }
        else
        {
            Answer(context, 404, "not found");
        }
    }

    // The table, re-read on each request; a missing file is an empty table, blank lines are skipped.
    static List<string> ReadRows()
    {
        List<string> rows = new List<string>();
        if (!File.Exists(tablePath)) return rows;
        foreach (string line in File.ReadAllLines(tablePath, Encoding.UTF8))
            if (line.Trim().Length > 0) rows.Add(line);
        return rows;
    }

    static string Field(string row, string key)
    {
        int start = row.IndexOf(key);
        if (start < 0) return "";
        string value = row.Substring(start + key.Length);
        int end = value.IndexOf('|');
        return end < 0 ? value : value.Substring(0, end);
    }

    static Dictionary<string, string> ParseForm(string text)
    {
        Dictionary<string, string> form = new Dictionary<string, string>();
        foreach (string pair in text.Split('&'))
        {
            if (pair.Length == 0) continue;
            int eq = pair.IndexOf('=');
            string key = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
            form[key] = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
        }
        return form;
    }

    static string Get(Dictionary<string, string> form, string key)
    {
        string value;
        return form.TryGetValue(key, out value) ? value : "";
    }

    // The row format cannot hold '|', ';' or line breaks: each becomes a space.
    static string Clean(string value)
    {
        return value.Replace('|', ' ').Replace(';', ' ').Replace('\r', ' ').Replace('\n', ' ');
    }

    static void Answer(HttpListenerContext context, int status, string body)
    {
        byte[] bytes = Encoding.UTF8.GetBytes(body);
        context.Response.StatusCode = status;
        context.Response.ContentType = "text/plain; charset=utf-8";
        context.Response.ContentLength64 = bytes.Length;
        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        context.Response.Close();
    }
}
