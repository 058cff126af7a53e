using System;
using System.Collections.Generic;

/// <summary>
/// One song of the list: its name, one note a row ("clip", "clip,m" for a medium row, "clip,l" for
/// a long row), the starting scroll step and what each star adds to it.
/// </summary>
[Serializable]
public class MyClass {

	public string name;

	public string[] sound;

	public int speed;

	public int increment;
}

/// <summary>
/// The song list as it is kept in Resources, since JsonUtility reads no bare array.
/// </summary>
[Serializable]
public class SongList {

	public List<MyClass> songs;
}
