using UnityEngine;

public static class Constants {
	/// <summary>
	/// World units per tile; segment widths and edge markers are multiples of it.
	/// </summary>
	public const float TILE_SIZE = 0.64f;
	public const string WORLD_TAG = "World";
	/// <summary>
	/// Forward slashes work as path separators everywhere; it is read at runtime by Directory.GetFiles.
	/// </summary>
	public const string SCENE_BASE_PATH = "Assets/Scenes/Levels";
	public const string RESOURCES_LEVELS_PATH = "Levels";
}
