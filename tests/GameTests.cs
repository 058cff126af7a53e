/*
 * Drives the game through GameScene the way a player would. Each test builds a song's scene with
 * Open, steps the simulated clock with Engine.Frame or Engine.Run, and touches tiles. It then
 * checks the score text, tile tags, image alphas, positions and the result popup. The constructor
 * gives each test an empty progress store and captures Console output, where the AudioSource stub
 * prints a line for every clip played. Play is the shared driver and relies on the grid moving
 * nextTouchRowId on after each right touch.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// One test a job, run through the scene that play/ builds, on an empty progress store.
/// </summary>
public class GameTests {

	/// <summary>
	/// Gathers every Console line of the test, including one "plays &lt;clip&gt;" line for each
	/// sound, so tests can check which note or the error sound played.
	/// </summary>
	readonly StringWriter output = new StringWriter();

	public GameTests(){
		// Path.GetTempFileName leaves an empty file, which the PlayerPrefs stub reads as no
		// entries, so each test starts from the stored defaults.
		PlayerPrefs.path = Path.GetTempFileName();
		Console.SetOut(output);
	}

	/// <summary>
	/// The frame after Build lets Start run on every behaviour; the tests expect the round's rows
	/// to be laid out once Open returns.
	/// </summary>
	static GameScene Open(int songNo = 1){
		GameScene scene = GameScene.Build(songNo);
		Engine.Frame();
		return scene;
	}

	/// <summary>
	/// Single throws unless the row holds exactly one dark tile, so each lookup also checks that
	/// every row has one note.
	/// </summary>
	static GameObject Dark(GameScene scene, int row) => scene.grid.gridList[row].Single(tile => !tile.GetComponent<RectangleScript>().isWhiteTile);

	static GameObject Light(GameScene scene, int row) => scene.grid.gridList[row].First(tile => tile.GetComponent<RectangleScript>().isWhiteTile);

	/// <summary>Plays the next rows as a player would: each dark tile once it is the bottom row.</summary>
	static void Play(GameScene scene, int rows){
		for(int i = 0; i < rows; i++){
			GameObject tile = Dark(scene, scene.grid.nextTouchRowId);
			// 200 is one row height, so a tile is touched only once it has scrolled down into the
			// bottom row.
			while(tile.transform.position.y >= 200){
				Engine.Frame();
			}
			scene.Touch(tile);
		}
	}

	static string Score => TextHandler.instance.scoreTextRef.text;

	/// <summary>
	/// Reads activeSelf, so "none" means the popup itself is hidden.
	/// </summary>
	static string Result(GameScene scene) => scene.result.gameObject.activeSelf
		? scene.result.resultTextRef.text + " " + scene.result.scoreTextRef.text + " " + scene.result.bestScoreTextRef.text : "none";

	[Fact]
	public void RoundStartLaysOneRowANote(){
		DataManager.SetHighScoreForSongNo(1, 7);
		GameScene scene = Open();
		MyClass song = DataManager.mySongs[0];
		List<GameObject[]> rows = scene.grid.gridList;
		Assert.Equal(song.sound.Length, rows.Count);
		for(int i = 1; i < rows.Count; i++){
			// Example: if note 0 ends in ",m", row 1 must stand 400 above row 0, the height of the
			// two-row medium prefab; neighbouring dark tiles must also sit in different columns.
			Assert.NotEqual(Array.IndexOf(rows[i - 1], Dark(scene, i - 1)), Array.IndexOf(rows[i], Dark(scene, i)));
			float raise = song.sound[i - 1].EndsWith(",l") ? 600 : song.sound[i - 1].EndsWith(",m") ? 400 : 200;
			Assert.Equal(raise, rows[i][0].transform.position.y - rows[i - 1][0].transform.position.y);
		}
		Assert.Same(scene.grid.StartSpriteRef, Dark(scene, 0).GetComponent<Image>().sprite);
		Assert.Equal("0", Score);
		Assert.Equal(song.name + " 7", scene.preGamePlay.musicTextRef.text + " " + scene.preGamePlay.bestScoreTextRef.text);
	}

	[Fact]
	public void ARightTouchPlaysTheNoteAndScrolls(){
		GameScene scene = Open();
		string[] notes = DataManager.mySongs[0].sound;
		GameObject later = Dark(scene, 5);
		// A dark tile that is not in the next row must be ignored: no score, its tag kept and no
		// clip played.
		scene.Touch(later);
		Assert.Equal("0", Score);
		Assert.Equal("BlackTile", later.tag);
		Assert.Equal("", output.ToString());

		GameObject first = Dark(scene, 0);
		float gridY = scene.grid.transform.position.y;
		scene.Touch(first);
		Assert.Equal("plays " + notes[0].Split(',')[0], output.ToString().Trim());
		Assert.Equal("1", Score);
		Assert.False(scene.preGamePlay.gameObject.activeSelf);
		Assert.Equal(0.5f, first.GetComponent<Image>().color.a);
		Assert.Equal("Untagged", first.tag);
		Engine.Run(0.1f);
		Assert.True(scene.grid.transform.position.y < gridY);

		// The first touch left nextTouchRowId at 1, so medium - 1 rows bring it to the medium row;
		// its inner tile must dim only when that row itself is played.
		int medium = Array.FindIndex(notes, note => note.EndsWith(",m"));
		Play(scene, medium - 1);
		Image inner = Dark(scene, medium).GetComponent<RectangleScript>().innerTileRef.imgRef;
		Assert.Equal(1f, inner.color.a);
		Play(scene, 1);
		Assert.Equal(0.5f, inner.color.a);
	}

	[Fact]
	public void StarsRaiseTheSpeedAndUnlockTheNextSong(){
		GameScene scene = Open();
		MyClass song = DataManager.mySongs[0];
		GameObject[] stars = TextHandler.instance.starRefs;
		// Worked numbers: 9 rows give score 9 and the same speed, the 10th lights star 1 and adds
		// one increment, and the 20th lights star 2, adds another and unlocks song 2.
		Play(scene, 9);
		Assert.Equal(song.speed, scene.grid.GetSpeed());
		Play(scene, 1);
		Assert.Equal(new[] { true, false, false }, stars.Select(star => star.activeSelf));
		Assert.Equal(song.speed + song.increment, scene.grid.GetSpeed());
		Play(scene, 9);
		Assert.False(scene.unlockedMessage.activeSelf);
		Play(scene, 1);
		Assert.Equal(new[] { true, true, false }, stars.Select(star => star.activeSelf));
		Assert.Equal(song.speed + 2 * song.increment, scene.grid.GetSpeed());
		Assert.Equal(2, DataManager.GetUnlockedSongs());
		Assert.True(scene.unlockedMessage.activeSelf);

		// A second round of the same song must not show the unlocked message again, since song 2
		// is already unlocked.
		scene = Open();
		Play(scene, 20);
		Assert.False(scene.unlockedMessage.activeSelf);
	}

	[Fact]
	public void TheLastNoteEndsTheSongAndKeepsTheBest(){
		GameScene scene = Open();
		Play(scene, 30);
		// The result is expected between 3.9 and 4.1 seconds after the last touch, with the grid
		// already still from 3 seconds on.
		Engine.Run(3f);
		float gridY = scene.grid.transform.position.y;
		Engine.Run(0.9f);
		Assert.Equal(gridY, scene.grid.transform.position.y);
		Assert.Equal("none", Result(scene));
		Engine.Run(0.2f);
		Assert.Equal("Song Completed 30 30", Result(scene));
		Assert.Equal(3, DataManager.GetStarsForSongNo(1));

		// A worse later round must keep the best score of 30 and the 3 stars.
		scene = Open();
		Play(scene, 2);
		scene.Touch(Light(scene, 2));
		Engine.Run(2.1f);
		Assert.Equal("Song Failed 2 30", Result(scene));
		Assert.Equal(3, DataManager.GetStarsForSongNo(1));
	}

	[Fact]
	public void AWrongTouchFailsTheSong(){
		GameScene scene = Open();
		Play(scene, 3);
		// A light tile outside the next row is ignored: no error sound, and the score stays shown.
		scene.Touch(Light(scene, 5));
		Assert.DoesNotContain("error", output.ToString());
		Assert.True(TextHandler.instance.gameObject.activeSelf);

		GameObject wrong = Light(scene, 3);
		scene.Touch(wrong);
		Assert.EndsWith("plays error", output.ToString().Trim());
		Assert.True(wrong.GetComponent<Animator>().GetBool("PlayBlinkTransition"));
		Assert.False(TextHandler.instance.gameObject.activeSelf);
		// Once the round has failed, touches are ignored, so nextTouchRowId stays at 3.
		scene.Touch(Dark(scene, 3));
		Assert.Equal(3, scene.grid.nextTouchRowId);
		Engine.Run(1.9f);
		Assert.Equal("none", Result(scene));
		Engine.Run(0.2f);
		Assert.Equal("Song Failed 3 3", Result(scene));
	}

	[Fact]
	public void AMissedDarkTileFailsTheSong(){
		GameScene scene = Open();
		Play(scene, 1);
		GameObject played = Dark(scene, 0), missed = Dark(scene, 1);
		// The played tile meets LevelFailDetector a row before the missed one.
		while(missed.transform.position.y > -90){
			Assert.True(GameManagerScript.instance.touchAllowed);
			Engine.Frame();
		}
		// The played tile must already lie below -100 without failing the round; the missed one
		// must fail it on the next frame.
		Assert.True(played.transform.position.y < -100);
		Engine.Frame();
		Assert.False(GameManagerScript.instance.touchAllowed);
		Assert.True(missed.GetComponent<Animator>().GetBool("PlayBlinkTransition"));
		Engine.Run(2.1f);
		Assert.Equal("Song Failed 1 1", Result(scene));
	}

	[Fact]
	public void ContinueGoesBackTenRows(){
		GameScene scene = Open();
		Play(scene, 13);
		scene.Touch(Light(scene, 13));
		Engine.Run(2.1f);
		// Failing at row 13 with score 13 and continuing must go back ten rows to row 3 with score
		// 3, rows 3 to 13 dark and untouched again, and row 3 at y 0.
		scene.grid.ContinueGame();
		Engine.Run(1f);
		Assert.Equal("none", Result(scene));
		Assert.Equal(3, scene.grid.nextTouchRowId);
		Assert.Equal("3", Score);
		Assert.Equal("Untagged", Dark(scene, 2).tag);
		for(int row = 3; row <= 13; row++){
			Assert.Equal("BlackTile", Dark(scene, row).tag);
			Assert.Equal(1f, Dark(scene, row).GetComponent<Image>().color.a);
		}
		Assert.Equal(0f, Dark(scene, 3).transform.position.y);
		Assert.True(GameManagerScript.instance.touchAllowed);
		Play(scene, 1);
		Engine.Run(0.1f);
		Assert.True(Dark(scene, 3).transform.position.y < 0);
		Assert.Equal("4", Score);

		// Failing at row 4 must go back only to row 0 with score 0.
		scene = Open();
		Play(scene, 4);
		scene.Touch(Light(scene, 4));
		Engine.Run(2.1f);
		scene.grid.ContinueGame();
		Engine.Run(1f);
		Assert.Equal(0, scene.grid.nextTouchRowId);
		Assert.Equal("0", Score);
	}

	[Fact]
	public void TheProgressStoreOnlyGoesForward(){
		Assert.Equal(1, DataManager.GetCurrentSong());
		Assert.Equal(1, DataManager.GetUnlockedSongs());
		// Stars and best score only rise, and SetUnlockedSongsTo accepts 31 but refuses 32 and any
		// count below the stored one.
		DataManager.SetStarsForSongNo(4, 2);
		DataManager.SetStarsForSongNo(4, 1);
		DataManager.SetHighScoreForSongNo(4, 20);
		DataManager.SetHighScoreForSongNo(4, 12);
		Assert.Equal((2, 20), (DataManager.GetStarsForSongNo(4), DataManager.GetHighScoreForSongNo(4)));
		Assert.False(DataManager.SetUnlockedSongsTo(32));
		Assert.True(DataManager.SetUnlockedSongsTo(31));
		Assert.False(DataManager.SetUnlockedSongsTo(30));
		Assert.Equal(31, DataManager.GetUnlockedSongs());
		DataManager.SetCurrentSongTo(3);
		Assert.Equal(18, DataManager.GetInitialSpeedForCurrentLevel());
		DataManager.SetCurrentSongTo(25);
		Assert.Equal(68, DataManager.GetInitialSpeedForCurrentLevel());
	}

	[Fact]
	public void TheBackgroundMovesFromColourToColour(){
		GameScene scene = Open();
		List<Color> colours = scene.background.GetComponent<BackgroundHandler>().colours;
		var reached = new HashSet<int>();
		// Samples the colour once per simulated second for 300 seconds; FindIndex gives -1 for a
		// colour between stops, which is dropped before counting.
		for(int second = 0; second < 300; second++){
			Engine.Run(1f);
			reached.Add(colours.FindIndex(colour => colour == scene.background.color));
		}
		reached.Remove(-1);
		Assert.True(reached.Count >= 2, "colours reached: " + reached.Count);
	}
}
