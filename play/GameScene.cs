using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The Unity host's part: builds, in code, the scene that the Unity editor would hold for a song,
/// hands the player's touches to the tiles and tells what the screen shows. The tests use it too.
/// </summary>
public class GameScene {

	public GridManagerScript grid;

	public PreGamePlay preGamePlay;

	public SongResult result;

	public SpriteRenderer background;

	public GameObject unlockedMessage;

	/// <summary>
	/// Opens songNo as the song menu would; null when the song is not unlocked or not in the list.
	/// </summary>
	public static GameScene Build(int songNo){
		Engine.Reset();
		var scene = new GameScene();
		Make("DataManager").AddComponent<DataManager>();
		Engine.Wake();
		if(songNo < 1 || songNo > DataManager.GetUnlockedSongs() || songNo > DataManager.mySongs.Count){
			return null;
		}
		DataManager.SetCurrentSongTo(songNo);
		GameObject canvas = Make("Canvas"), prefabs = Make("Prefabs");
		prefabs.SetActive(false);

		GameObject bg = Make("Background");
		scene.background = bg.AddComponent<SpriteRenderer>();
		var bgHandler = bg.AddComponent<BackgroundHandler>();
		bgHandler.bgSprite = scene.background;
		bgHandler.colours = new List<Color> { new Color(0.9f, 0.4f, 0.4f), new Color(0.4f, 0.8f, 0.5f), new Color(0.4f, 0.5f, 0.9f), new Color(0.9f, 0.8f, 0.3f) };

		var grid = scene.grid = Make("Grid", canvas.transform).AddComponent<GridManagerScript>();
		grid.whiteTilePrefeb = Tile(prefabs, "WhiteTile", 1);
		grid.blackTilePrefeb = Tile(prefabs, "BlackTile", 1);
		grid.whiteTileMediumPrefab = Tile(prefabs, "WhiteTile", 2);
		grid.blackTileMediumPrefab = Tile(prefabs, "BlackTile", 2);
		grid.whiteTileLongPrefab = Tile(prefabs, "WhiteTile", 3);
		grid.blackTileLongPrefab = Tile(prefabs, "BlackTile", 3);
		grid.StartSpriteRef = new Sprite { name = "Start" };
		grid.startSpriteColor = new Color(0.3f, 0.6f, 1f);
		grid.linesParentRef = Make("Lines", canvas.transform);
		// A child of the grid, so that it scrolls with the rows; its tag keeps RearrangeTiles off it.
		GameObject endMessage = Make("EndMessage", grid.transform);
		endMessage.tag = "EndMessage";
		grid.EndMessageRectRef = (RectTransform)endMessage.transform;
		scene.unlockedMessage = Make("UnlockedMessage", canvas.transform);
		scene.unlockedMessage.SetActive(false);
		grid.unlockedAnimatorRef = scene.unlockedMessage.AddComponent<Animator>();
		grid.ErrorSoundRef = Make("ErrorSound", canvas.transform).AddComponent<AudioSource>();
		grid.ErrorSoundRef.clip = Resources.Load<AudioClip>("Sound/error");

		var pre = scene.preGamePlay = grid.preGamePlayRef = Make("PreGamePlay", canvas.transform).AddComponent<PreGamePlay>();
		pre.musicTextRef = Make("Music", pre.transform).AddComponent<Text>();
		pre.bestScoreTextRef = Make("BestScore", pre.transform).AddComponent<Text>();
		var score = Make("Score", canvas.transform).AddComponent<TextHandler>();
		score.scoreTextRef = Make("ScoreText", score.transform).AddComponent<Text>();
		score.starRefs = new GameObject[3];
		for(int i = 0; i < 3; i++){
			score.starRefs[i] = Make("Star" + (i + 1), score.transform);
			score.starRefs[i].SetActive(false);
		}
		grid.songCompletePopup = Make("SongResult", canvas.transform);
		grid.songCompletePopup.SetActive(false);
		var result = scene.result = grid.songCompletePopup.AddComponent<SongResult>();
		result.resultTextRef = Make("Result", result.transform).AddComponent<Text>();
		result.scoreTextRef = Make("Score", result.transform).AddComponent<Text>();
		result.bestScoreTextRef = Make("Best", result.transform).AddComponent<Text>();
		// World y 0 is the bottom of the screen; a tile half below it meets the detector.
		GameObject detector = Make("LevelFailDetector", canvas.transform, 0, -300, 400, 200);
		detector.AddComponent<Collider2D>();
		detector.AddComponent<LevelFailDetector>();

		var manager = Make("GameManager", canvas.transform).AddComponent<GameManagerScript>();
		GameObject classicMode = Make("ClassicMode", prefabs.transform);
		classicMode.AddComponent<ClassicModeScripts>();
		manager.levelRefs = new[] { classicMode };
		manager.parentObjectRef = canvas.transform;
		manager.BgObjects = new[] { new Sprite { name = "Bg" } };
		return scene;
	}

	static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, float width = 0, float height = 0){
		var made = new GameObject(name);
		var rect = (RectTransform)made.transform;
		rect.SetParent(parent);
		rect.anchoredPosition = new Vector2(x, y);
		rect.sizeDelta = new Vector2(width, height);
		return made;
	}

	/// <summary>
	/// A tile prefab 100 wide and 200, 400 or 600 tall, whose first row stands at y 0.
	/// </summary>
	static GameObject Tile(GameObject prefabs, string tag, int rowHeights){
		GameObject tile = Make(tag, prefabs.transform, 0, -200, 100, 200 * rowHeights);
		tile.tag = tag;
		tile.AddComponent<Image>().color = tag == "BlackTile" ? Color.black : Color.white;
		tile.AddComponent<AudioSource>();
		tile.AddComponent<Animator>();
		tile.AddComponent<Collider2D>();
		var rectangle = tile.AddComponent<RectangleScript>();
		if(tag == "BlackTile" && rowHeights > 1){
			rectangle.innerTileRef = Make("InnerTile", tile.transform, 10, 10, 80, 200 * rowHeights - 20).AddComponent<InnerTileScript>();
			rectangle.innerTileRef.imgRef = rectangle.innerTileRef.gameObject.AddComponent<Image>();
			rectangle.innerTileRef.imgRef.color = new Color(0.3f, 0.3f, 0.3f);
		}
		return tile;
	}

	/// <summary>
	/// The tiles of the row to be played next, or null when the grid is hidden or no row is left.
	/// </summary>
	public GameObject[] NextRow(){
		return grid.gameObject.activeInHierarchy && grid.nextTouchRowId < grid.gridList.Count ? grid.gridList[grid.nextTouchRowId] : null;
	}

	/// <summary>
	/// Hands a touch to the tile under the finger, as the event system would, then a frame passes.
	/// </summary>
	public void Touch(GameObject tile){
		tile.GetComponent<IPointerDownHandler>().OnPointerDown(new PointerEventData());
		Engine.Frame();
	}

	public string Screen(){
		var score = TextHandler.instance;
		var lines = new List<string> { "score " + (score.gameObject.activeInHierarchy ? score.scoreTextRef.text : "hidden")
			+ ", stars " + score.starRefs.Count(star => star.activeSelf) + ", background " + background.color };
		GameObject[] row = NextRow();
		if(row != null){
			lines.Add("next row " + string.Concat(row.Select(tile => tile.GetComponent<RectangleScript>().isWhiteTile ? '.' : '#')));
		}
		if(preGamePlay.gameObject.activeInHierarchy){
			lines.Add("pre-game: " + preGamePlay.musicTextRef.text + ", best " + preGamePlay.bestScoreTextRef.text);
		}
		if(unlockedMessage.activeInHierarchy){
			lines.Add("a new song is unlocked");
		}
		if(result.gameObject.activeInHierarchy){
			lines.Add(result.resultTextRef.text + ": score " + result.scoreTextRef.text + ", best " + result.bestScoreTextRef.text);
		}
		return string.Join("\n", lines);
	}
}
