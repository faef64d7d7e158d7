using System;
using System.IO;
using System.Linq;
using Studio;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test runs the Studio's own scene 1 on a fresh PlayerPrefs file, driven by the Studio's commands.
public abstract class StudioTest : IDisposable {

	protected readonly string prefsPath = Path.Combine(Path.GetTempPath(), "cps-test-" + Guid.NewGuid().ToString("N") + ".json");

	// the progressions service this test's app talks to: by default the shared one with the seed table
	protected StudioTest() : this(ServerProcess.Shared.Proxy) {
	}

	protected StudioTest(string proxy) {
		Environment.SetEnvironmentVariable("http_proxy", proxy);
		Open();
	}

	// starts the studio scene on this test's PlayerPrefs file, as a new run of the app does
	protected void Open() {
		Commands.Start(prefsPath, 1);
		Do("wait 0.5");
	}

	// runs one Studio command; a script's exception fails the test
	protected string Do(string command) {
		string output = Commands.Execute(command);
		Assert.DoesNotContain("error:", output);
		return output;
	}

	protected static T Get<T>() where T : Component {
		return Host.SceneObjects.Select(o => o.GetComponent<T>()).First(c => c != null);
	}

	protected static T Field<T>(object owner, string name) {
		return (T)owner.GetType().GetField(name, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(owner);
	}

	public virtual void Dispose() {
		File.Delete(prefsPath);
	}
}
