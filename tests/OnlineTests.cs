/*
 * Runs the app against ServerProcess stubs to check the shared-progressions list, importing,
 * sharing and the no-connection window. Most tests start their own server seeded from seed.txt and
 * reopen the app with that server's proxy; the index test uses the data fetched at start.
 * Assertions read the text dump from "show", the server's Rows and table file, and fields of
 * ChordController and SQLController.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using Studio;
using UnityEngine;
using Xunit;

public class OnlineTests : StudioTest {

	/// <summary>
	/// Read once when the class loads, then used as the starting table for each seeded server.
	/// </summary>
	static readonly string Seed = File.ReadAllText(Path.Combine(ServerProcess.Root, "stubs", "ProgressionsServer", "seed.txt"));

	void Reopen(string proxy) {
		// The variable is set before Open so that the reopened app's requests go through the given
		// proxy. It stays set for later code in the same process.
		Environment.SetEnvironmentVariable("http_proxy", proxy);
		Open();
	}

	[Fact]
	public void SharedListIsShownAndImportingLoadsTheProgressionOnceAndRefreshListsNewRows() {
		using ServerProcess server = new ServerProcess(Seed);
		Reopen(server.Proxy);
		Do("SQLControllerJava.DisplayDownloadSQLProgressionWindow true");
		string screen = Do("show");
		Assert.Contains("Name/Text: \"Andalusian Cadence\"", screen);
		Assert.Contains("Beats/Text: \"3\"", screen);
		Assert.Contains("Chords: \"Am, Am, Am, Am, G, G, G, G, F, F, F, F, E, E, E, E\"", screen);
		Assert.Contains("Date: \"" + new DateTime(2026, 12, 13).ToShortDateString() + "\"", screen);
		Assert.Contains("Notes: \"Am - G - F - E, the descending flamenco progression.\"", screen);

		// Button 3 is the fourth listed row, Andalusian Cadence. Choosing it appends the
		// progression to the chord file list and loads it.
		Do("SQLProgressionDownloadButton[3].ChooseProgressionFile");
		ChordController chords = Get<ChordController>();
		Assert.Equal("Andalusian Cadence", chords.chordFileList.Last().name);
		Assert.Equal("Andalusian Cadence", chords.loadedText);
		// Each chord in this progression spans four beats, so sampling beats 0, 4, 8 and 12 gives
		// one name per chord.
		Assert.Equal(new[] { "Am", "G", "F", "E" }, chords.measureChords.Where((chord, beat) => beat % 4 == 0).Select(chord => chord.name));
		Assert.DoesNotContain("Download Progressions/Caption", Do("show"));

		Do("SQLControllerJava.DisplayDownloadSQLProgressionWindow true");
		// The free build refuses a second import in the same run: the upgrade window appears and
		// the file list is unchanged.
		Do("SQLProgressionDownloadButton[1].ChooseProgressionFile");
		Assert.Contains("Upgrade To PRO/Caption", Do("show"));
		Assert.Equal("Andalusian Cadence", chords.chordFileList.Last().name);

		// Appends a copy of row 3 with id 5 and changed notes straight to the server's table file.
		// The open list keeps its cached rows until RefreshSQLConnection is called.
		File.AppendAllText(server.TablePath, server.Rows[3].Replace("progressionID:4", "progressionID:5").Replace("flamenco progression", "cadence, added later") + "\n");
		Do("SQLControllerJava.DisplayDownloadSQLProgressionWindow true");
		Assert.DoesNotContain("added later", Do("show"));
		Do("SQLControllerJava.RefreshSQLConnection");
		Assert.Contains("Notes: \"Am - G - F - E, the descending cadence, added later.\"", Do("show"));
	}

	[Theory]
	[InlineData(23, false, false)]
	[InlineData(25, false, true)]
	[InlineData(1, true, true)]
	public void FreeBuildImportsOncePerDownloadInterval(int hoursSinceLastImport, bool pro, bool imported) {
		MemoryStream stream = new MemoryStream();
		// The last import time is stored as a BinaryFormatter-serialized DateTime encoded in
		// Base64, so the test writes one set the given number of hours back before opening.
		new BinaryFormatter().Serialize(stream, DateTime.Now.AddHours(-hoursSinceLastImport));
		PlayerPrefs.SetString("lastDownloadDateTime", Convert.ToBase64String(stream.ToArray()));
		PlayerPrefs.Save();
		Open();
		Get<Player>().isProVersion = pro;

		Do("SQLControllerJava.DisplayDownloadSQLProgressionWindow true");
		Do("SQLProgressionDownloadButton[3].ChooseProgressionFile");
		// The free build imports 25 hours after the last import but not 23 hours after. The pro
		// flag imports even after 1 hour. A refused import shows the upgrade window instead.
		Assert.Equal(imported, Get<ChordController>().loadedText == "Andalusian Cadence");
		Assert.Equal(!imported, Do("show").Contains("Upgrade To PRO/Caption"));
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void WithoutAnAnswerTheNoConnectionWindowShowsUntilReconnectReachesTheServer(bool emptyTable) {
		using ServerProcess server = new ServerProcess("");
		// In the false case the server is stopped before the app opens, so nothing answers. In the
		// true case the server answers with an empty table. Both cases must end in the
		// no-connection window.
		if (!emptyTable) server.Dispose();
		Reopen(server.Proxy);

		Do("SQLControllerJava.DisplayShareProgressionWindow true");
		Do("SQLControllerJava.DisplayDownloadSQLProgressionWindow true");
		string screen = Do("show");
		Assert.Contains("Unable To Connect/Caption", screen);
		Assert.DoesNotContain("Share Progression/Caption", screen);
		Assert.DoesNotContain("Download Progressions/Caption", screen);

		// Reconnecting while the proxy still points at the same server keeps the no-connection
		// window up.
		Do("SQLControllerJava.AttempToReConnectToDB");
		screen = Do("show");
		Assert.Contains("Unable To Connect/Caption", screen);
		Assert.DoesNotContain("Reconnecting", screen);

		// Pointing the proxy at the shared seeded server lets the next reconnect succeed and the
		// download list fill.
		Environment.SetEnvironmentVariable("http_proxy", ServerProcess.Shared.Proxy);
		Do("SQLControllerJava.AttempToReConnectToDB");
		screen = Do("show");
		Assert.Contains("Connection Successful/Caption: \"Connected!\"", screen);
		Assert.DoesNotContain("Unable To Connect", screen);
		Do("SQLControllerJava.DisplayNoConnectionWindow false");
		Do("SQLControllerJava.DisplayDownloadSQLProgressionWindow true");
		Assert.Contains("Name/Text: \"Twelve Bar Blues in A\"", Do("show"));
	}

	[Fact]
	public void SharingUploadsTheCurrentProgressionWithTheTypedNameAndNotes() {
		using ServerProcess server = new ServerProcess(Seed);
		Reopen(server.Proxy);
		Do("SQLControllerJava.DisplayShareProgressionWindow true");
		Do("value SQLControllerJava.shareNameInput My Riff");
		Do("value SQLControllerJava.shareNotesInput Play it slow");
		Do("SQLControllerJava.ShareProgression");
		Assert.Contains("Shared/Caption: \"Your progression was shared!\"", Do("show"));
		// The upload is appended as the fifth row, at index 4.
		Assert.Equal(5, server.Rows.Length);
		Assert.Contains("|name:My Riff|beatsPerMeasure:4|", server.Rows[4]);
		Assert.Contains("|notes:Play it slow|", server.Rows[4]);

		Do("SQLControllerJava.DisplayDownloadSQLProgressionWindow true");
		Do("SQLControllerJava.RefreshSQLConnection");
		string screen = Do("show");
		Assert.Contains("Name/Text: \"My Riff\"", screen);
		Assert.Contains("Notes: \"Play it slow\"", screen);
	}

	[Fact]
	public void SharedRowCarriesTheShownNameBeatsAndNotesWhenLeftUnchanged() {
		using ServerProcess server = new ServerProcess(Seed);
		Reopen(server.Proxy);
		// Beats per measure is changed before the share window opens, so that window's fields show
		// the current name, the new beats value and the existing notes. Sharing them unchanged
		// must store all three.
		Do("value Player.beatsPerMeasureSlider 3");
		Do("SQLControllerJava.DisplayShareProgressionWindow true");
		string screen = Do("show");
		Assert.Contains("Name Input: input \"Pop Anthem in G\"", screen);
		Assert.Contains("Share Input/Beats Per Measure: \"3\"", screen);
		Do("SQLControllerJava.ShareProgression");
		Assert.Contains("|name:Pop Anthem in G|beatsPerMeasure:3|", server.Rows[4]);
		Assert.Contains("|notes:I - V - vi - IV in G, the four chords behind a huge number of hit songs.|", server.Rows[4]);
	}

	[Fact]
	public void ProgressionWithACustomChordCannotBeShared() {
		// Builds a custom chord in the editor and adds it to the library. The next step finds that
		// chord's index in the private menu chord list so it can be placed in the first measure.
		Do("ChordController.ChooseNewChord 0");
		Do("ChordController.ChooseChord 2000");
		Do("ChordController.AddChordToLibrary");
		Do("ChordController.DisplayChordEditor false");
		ChordController chords = Get<ChordController>();
		Do("ChordController.ChooseChord " + Field<System.Collections.Generic.List<Chord>>(chords, "menuChordsList").FindIndex(chord => chord.isCustom));
		Assert.True(chords.measureChords[0].isCustom);

		Do("SQLControllerJava.DisplayShareProgressionWindow true");
		string screen = Do("show");
		// The share window is replaced by the cannot-share caption, and its inputs are absent.
		Assert.Contains("Can't Share/Caption", screen);
		Assert.DoesNotContain("Share Input", screen);
	}

	[Fact]
	public void IndexControllerDownloadsNewIndexAndPopulatesItsList() {
		SQLController index = Get<SQLController>();
		// Checks the index fetched at start, with no per-test server. After populating, the list
		// holds four progressions with ids 1 to 4, their names and their beats per measure.
		Assert.Equal(5, index.tableRows.Length);
		Do("SQLController.PopulateProgressions");
		Assert.Equal(new[] { 1, 2, 3, 4 }, index.sqlProgressionList.Select(row => row.progressionID));
		Assert.Equal(new[] { "Twelve Bar Blues in A", "Country Waltz in G", "Pop Anthem in G", "Andalusian Cadence" }, index.sqlProgressionList.Select(row => row.name));
		Assert.Equal(new[] { 4, 3, 4, 4 }, index.sqlProgressionList.Select(row => row.beatsPerMeasure));
	}
}
