/*
 * Starts a stub progressions server as a child dotnet process over a temporary table file and a
 * free loopback port, and checks that its first output line begins with "listening". Shared builds
 * one instance from the seed table on first use and disposes it at process exit. Tests point the
 * app at a server through Proxy, and read the table file back through Rows.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;

// The progressions server replacement, started on a free loopback port with a temporary table.
public sealed class ServerProcess : IDisposable {

	static ServerProcess shared;
	readonly Process process;
	public readonly string TablePath = Path.Combine(Path.GetTempPath(), "cps-table-" + Guid.NewGuid().ToString("N") + ".txt");
	public readonly int Port;

	// one server with the seed table for the tests that only read
	public static ServerProcess Shared {
		get {
			if (shared == null) {
				shared = new ServerProcess(File.ReadAllText(Path.Combine(Root, "stubs", "ProgressionsServer", "seed.txt")));
				AppDomain.CurrentDomain.ProcessExit += (sender, e) => shared.Dispose();
			}
			return shared;
		}
	}

	public static string Root {
		get {
			// Walks up from the test binaries' folder until it reaches the one holding
			// ChordProgressionStudio.slnx; the server's seed and build output are found under it.
			string folder = AppContext.BaseDirectory;
			while (!File.Exists(Path.Combine(folder, "ChordProgressionStudio.slnx"))) folder = Path.GetDirectoryName(folder);
			return folder;
		}
	}

	public ServerProcess(string table) {
		File.WriteAllText(TablePath, table);
		// Binding to port 0 lets the OS choose a free port, which is read back and released so the
		// server can bind it.
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		Port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		string server = Path.Combine(Root, "stubs", "ProgressionsServer", "bin", "Debug", "net10.0", "ProgressionsServer.dll");
		ProcessStartInfo start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, UseShellExecute = false };
		start.ArgumentList.Add(server);
		start.ArgumentList.Add(TablePath);
		start.ArgumentList.Add("" + Port);
		process = Process.Start(start);
		// Blocks until the server writes its first line; null means its output closed before
		// anything was written.
		string line = process.StandardOutput.ReadLine();
		if (line == null || !line.StartsWith("listening")) throw new InvalidOperationException("the progressions server did not start");
	}

	public string Proxy { get { return "http://127.0.0.1:" + Port; } }

	public string[] Rows { get { return File.ReadAllLines(TablePath); } }

	public void Dispose() {
		if (!process.HasExited) { process.Kill(); process.WaitForExit(); }
		File.Delete(TablePath);
	}
}
