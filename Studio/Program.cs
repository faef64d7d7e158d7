// The host's part: starts the title scene, then reads one command a line and plays the frames it needs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Studio {

/// <summary>
/// Holds only the entry point; all command handling lives in Commands.
/// </summary>
public static class Program {

	/// <summary>
	/// Plays the startup frames, then reads standard input one line at a time until a quit command
	/// or the end of input. Returns 0 whether or not any command failed.
	/// </summary>
	public static int Main(string[] args) {
		// Both the default for new threads and the current thread's culture are set invariant, so
		// float text such as "0.5" is written and parsed the same way on every machine.
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		// Loads scene 0 with its prefs file in the working directory.
		Commands.Start(Path.Combine(Directory.GetCurrentDirectory(), "PlayerPrefs.json"), 0);
		// Plays up to 600 frames (ten seconds at the 60 frames per second that "wait" also
		// assumes), stopping once scene 1 is current. It then plays 30 more frames so the new
		// scene can start, and prints what both runs recorded.
		Console.Write(Commands.Run(60 * 10, () => Host.CurrentScene == 1) + Commands.Run(30, null));
		Console.WriteLine("Chord Progression Studio is ready. Commands: Type.Method [args], value Type.field V, tap, key NAME, type TEXT, click LABEL, wait SECONDS, show, pause, quit");
		string line;
		// A quit command sets HasQuit and ends the loop even if more input is waiting.
		while (!Host.HasQuit && (line = Console.ReadLine()) != null) {
			if (line.Trim().Length == 0) continue;
			Console.Write(Commands.Execute(line));
		}
		// Input that ends without a quit command still shuts the host down.
		if (!Host.HasQuit) Host.Quit();
		return 0;
	}
}

/// <summary>
/// Turns one text command into host input or a reflected call, plays frames, and reports the
/// sounds, opened links, printed lines and errors that resulted.
/// </summary>
public static class Commands {

	// a fresh engine with its prefs in that file, showing that scene
	public static void Start(string prefsPath, int scene) {
		Host.Reset();
		Host.PrefsPath = prefsPath;
		Host.SceneBuilder = Scenes.Build;
		Host.LoadScene(scene);
	}

	/// <summary>
	/// Splits off the first word as the command. Any exception is reported as an "error:" line
	/// instead of ending the session.
	/// </summary>
	public static string Execute(string line) {
		StringBuilder output = new StringBuilder();
		// Splitting into at most two parts keeps the rest intact, so "type hello world" passes
		// "hello world".
		string[] words = line.Trim().Split(new[] { ' ' }, 2);
		string rest = words.Length > 1 ? words[1].Trim() : "";
		try {
			switch (words[0]) {
				// Plays one frame right after the tap, and its records come before the settling
				// run at the end.
				case "tap": Host.Tap(); output.Append(Run(1, null)); break;
				case "key": Host.KeyDown(rest); break;
				case "type": Host.Type(rest); break;
				case "click": Host.Click(rest); break;
				// Seconds become frames at 60 per second, so "wait 0.5" plays 30 frames. It
				// returns directly, without the settling run at the end.
				case "wait": return Run((int)Math.Round(float.Parse(rest, CultureInfo.InvariantCulture) * 60), null);
				// Show only describes the screen and plays no frames.
				case "show": return Show();
				case "pause": Host.Pause(); break;
				// Returns the last records without playing any more frames.
				case "quit": Host.Quit(); return Records();
				case "value": SetValue(rest); break;
				default: Call(words[0], rest); break;
			}
		} catch (Exception e) {
			// Reflection wraps an exception thrown by the called method, so the inner one is
			// reported with its own type and message.
			if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			output.Append("error: " + e.GetType().Name + ": " + e.Message + "\n");
		}
		// After each other command, plays up to 120 frames until no coroutine is waiting and no
		// scene is starting. An error line therefore comes before whatever those frames recorded.
		return output + Run(120, () => !Host.CoroutinesWaiting && !Host.SceneStarting);
	}

	// plays frames until done says so (at least one frame) or the count runs out, then tells what happened
	public static string Run(int frames, Func<bool> done) {
		for (int i = 0; i < Math.Max(frames, 1) && !Host.HasQuit; i++) {
			Host.Frame();
			if (done != null && done()) break;
		}
		return Records();
	}

	/// <summary>
	/// Drains the four host lists in a fixed order: sounds, opened links, printed lines, errors.
	/// Clearing them means each entry is reported only once. A pitch of 1.05946 prints as "1.059".
	/// </summary>
	static string Records() {
		StringBuilder output = new StringBuilder();
		foreach (PlayRecord sound in Host.Sounds) output.AppendFormat(CultureInfo.InvariantCulture, "sound: {0} plays {1} pitch {2:0.###} volume {3:0.##} at {4:0.###}{5}\n", sound.objectName, sound.clip, sound.pitch, sound.volume, sound.time, sound.scheduled ? " (scheduled)" : "");
		foreach (string url in Host.OpenedUrls) output.Append("open: " + url + "\n");
		foreach (string printed in Host.Printed) output.Append(printed + "\n");
		foreach (string error in Host.Errors) output.Append("error: " + error + "\n");
		Host.Sounds.Clear();
		Host.OpenedUrls.Clear();
		Host.Printed.Clear();
		Host.Errors.Clear();
		if (Host.HasQuit) output.Append("quit\n");
		return output.ToString();
	}

	// "Type.Method arg arg..." or "Type[N].Method arg": what a button's click calls; a method with one
	// parameter gets the whole rest of the line
	static void Call(string target, string argument) {
		int dot = target.LastIndexOf('.');
		if (dot < 0) throw new ArgumentException("unknown command " + target);
		Component component = Find(target.Substring(0, dot));
		string name = target.Substring(dot + 1);
		string[] arguments = argument.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		MethodInfo[] methods = component.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance).Where(m => m.Name == name).ToArray();
		// Prefers an overload whose parameter count equals the word count. Otherwise a
		// one-parameter method takes the whole rest, so "X.Rename my song" reaches Rename(string)
		// with "my song". An empty rest can only match a method with no parameters.
		MethodInfo method = methods.FirstOrDefault(m => m.GetParameters().Length == arguments.Length)
			?? methods.FirstOrDefault(m => m.GetParameters().Length == 1 && argument != "");
		if (method == null) throw new ArgumentException("no public method " + name + " on " + component.GetType().Name);
		// Even when a single word matched, the one parameter gets the untouched rest.
		if (method.GetParameters().Length == 1) arguments = new[] { argument };
		object[] parameters = method.GetParameters().Select((parameter, i) => Parse(arguments[i], parameter.ParameterType)).ToArray();
		object result = method.Invoke(component, parameters);
		// An IEnumerator result is started as a coroutine on the component instead of being thrown
		// away.
		if (result is IEnumerator routine) ((MonoBehaviour)component).StartCoroutine(routine);
	}

	// "value Type.field[N] V": sets the slider, toggle or input field, as dragging or typing does
	static void SetValue(string arguments) {
		string[] words = arguments.Split(new[] { ' ' }, 2);
		string path = words[0], text = words.Length > 1 ? words[1] : "";
		int index = -1;
		if (path.EndsWith("]")) {
			int open = path.LastIndexOf('[');
			// For "Player.sliders[3]" the text between the brackets is "3".
			index = int.Parse(path.Substring(open + 1, path.Length - open - 2));
			path = path.Substring(0, open);
		}
		int dot = path.LastIndexOf('.');
		Component owner = Find(path.Substring(0, dot));
		// Non-public fields are searched too.
		FieldInfo field = owner.GetType().GetField(path.Substring(dot + 1), BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
		if (field == null) throw new ArgumentException("no field " + path);
		object value = field.GetValue(owner);
		if (index >= 0) value = ((IList)value)[index];
		GameObject gameObject = value is Component c ? c.gameObject : (GameObject)value;
		Component ui;
		if (gameObject.GetComponent<Slider>() is Slider slider) { slider.value = float.Parse(text, CultureInfo.InvariantCulture); ui = slider; }
		else if (gameObject.GetComponent<Toggle>() is Toggle toggle) {
			toggle.isOn = bool.Parse(text);
			// Only turning a toggle on clears the rest of its group. Turning one off leaves the
			// others as they are.
			if (toggle.isOn && Scenes.ToggleGroups.TryGetValue(toggle, out Toggle[] group)) foreach (Toggle other in group) if (other != toggle) other.isOn = false;
			ui = toggle;
		}
		else if (gameObject.GetComponent<InputField>() is InputField input) { input.text = text; ui = input; }
		else throw new ArgumentException(path + " is no slider, toggle or input field");
		// The click handler runs after the value is set, and only on this path, which stands for a
		// user's change.
		if (Scenes.ClickHandlers.TryGetValue(ui, out Action handler)) handler();
	}

	/// <summary>
	/// "Type[N]" picks the Nth match (0-based) in SceneObjects order, looked up by component type
	/// name; without brackets it picks the first.
	/// </summary>
	static Component Find(string target) {
		int index = 0;
		if (target.EndsWith("]")) {
			int open = target.LastIndexOf('[');
			index = int.Parse(target.Substring(open + 1, target.Length - open - 2));
			target = target.Substring(0, open);
		}
		List<Component> found = new List<Component>();
		foreach (GameObject gameObject in Host.SceneObjects) {
			Component component = gameObject.GetComponent(target);
			if (component != null) found.Add(component);
		}
		// The message shows the index only when it is above 0.
		if (index >= found.Count) throw new ArgumentException("no " + target + (index > 0 ? "[" + index + "]" : "") + " in the scene");
		return found[index];
	}

	/// <summary>
	/// Any parameter type other than int, float, double or bool receives the raw text.
	/// </summary>
	static object Parse(string text, Type type) {
		if (type == typeof(int)) return int.Parse(text);
		if (type == typeof(float)) return float.Parse(text, CultureInfo.InvariantCulture);
		if (type == typeof(double)) return double.Parse(text, CultureInfo.InvariantCulture);
		if (type == typeof(bool)) return bool.Parse(text);
		return text;
	}

	// the screen: what each active object shows, then the immediate-GUI windows
	public static string Show() {
		StringBuilder output = new StringBuilder();
		foreach (GameObject gameObject in Host.SceneObjects) {
			if (!gameObject.activeInHierarchy) continue;
			List<string> parts = new List<string>();
			if (gameObject.GetComponent<Text>() is Text text && text.text != "") parts.Add("\"" + text.text + "\"");
			if (gameObject.GetComponent<Image>() is Image image && image.sprite != null) parts.Add("[" + image.sprite.name + "]");
			if (gameObject.GetComponent<Toggle>() is Toggle toggle) parts.Add(toggle.isOn ? "(on)" : "(off)");
			if (gameObject.GetComponent<Slider>() is Slider slider) parts.Add("slider " + slider.value.ToString(CultureInfo.InvariantCulture) + " of " + slider.minValue.ToString(CultureInfo.InvariantCulture) + "-" + slider.maxValue.ToString(CultureInfo.InvariantCulture));
			if (gameObject.GetComponent<InputField>() is InputField input) parts.Add("input \"" + input.text + "\"");
			// Only non-interactable buttons are marked; enabled buttons add nothing.
			if (gameObject.GetComponent<Button>() is Button button && !button.interactable) parts.Add("(disabled)");
			if (parts.Count > 0) output.Append(PathOf(gameObject) + ": " + string.Join(" ", parts) + "\n");
		}
		foreach (GuiWindow window in Host.Gui) {
			// Newlines in labels become spaces, so each window stays on one output line.
			output.Append("window \"" + window.title + "\": " + string.Join(" | ", window.labels.Select(l => l.Replace("\n", " "))));
			if (window.buttons.Count > 0) output.Append(" | buttons: " + string.Join(", ", window.buttons.Select(b => "[" + b.Trim() + "]")));
			output.Append("\n");
		}
		return output.ToString();
	}

	/// <summary>
	/// Walks up to the root, so the play button reads "Studio/Desktop/Controls/Play".
	/// </summary>
	static string PathOf(GameObject gameObject) {
		string path = gameObject.name;
		for (Transform parent = gameObject.transform.parent; parent != null; parent = parent.parent) path = parent.gameObject.name + "/" + path;
		return path;
	}
}

}
