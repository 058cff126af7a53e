using System;
using System.Globalization;
using UnityEngine;

// The start: plays SONG (default: the stored current song) and reads the player's lines:
// 1..4 touches that column of the next row, "wait S" lets S seconds pass, "continue" is the
// result popup's continue button.
int songNo = args.Length > 0 ? int.Parse(args[0]) : DataManager.GetCurrentSong();
GameScene scene = GameScene.Build(songNo);
if(scene == null){
	Console.WriteLine("Song " + songNo + " is not unlocked or not in the list.");
	return;
}
Engine.Frame();
Console.WriteLine(scene.Screen());
for(string line; (line = Console.ReadLine()) != null;){
	string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
	GameObject[] row = scene.NextRow();
	if(words.Length == 2 && words[0] == "wait"){
		Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
	}
	else if(words.Length == 1 && words[0] == "continue" && scene.result.gameObject.activeInHierarchy){
		scene.grid.ContinueGame();
		Engine.Frame();
	}
	else if(words.Length == 1 && row != null && int.TryParse(words[0], out int column) && column >= 1 && column <= 4){
		scene.Touch(row[column - 1]);
	}
	else{
		Console.WriteLine("lines: 1..4 (a column of the next row), wait S, continue (when the result shows)");
		continue;
	}
	Console.WriteLine(scene.Screen());
}
