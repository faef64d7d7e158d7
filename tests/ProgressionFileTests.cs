/*
 * Saves a chord progression under a typed name, then restarts the studio on the same PlayerPrefs
 * file and expects that sixteen-chord progression in the loaded list.
 */
using System.Linq;
using Xunit;

public class ProgressionFileTests : StudioTest {

	[Fact]
	public void SavedProgressionIsLoadedBackByTheNextRun() {
		Do("ChordController.DisplayChordProgressionEditor true");
		Do("ChordController.SaveProgressionAs");
		Do("type My Song");
		Assert.Equal("My Song", Get<ChordController>().loadedText);

		Open();
		ChordController chords = Get<ChordController>();
		Assert.Contains(chords.chordFileList, file => file.name == "My Song" && file.chords.Length == 16);
	}
}
