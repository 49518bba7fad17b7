using UnityEngine;
using System.IO;

/// <summary>
/// Saved values, kept in PlayerPrefs so they last across runs, and the list of save files.
/// </summary>
public static class Memory {

	public static bool HasKey( string key )
	{
		return PlayerPrefs.HasKey( key );
	}

	public static float GetFloat( string key )
	{
		return PlayerPrefs.GetFloat( key );
	}

	public static void SetFloat( string key, float value )
	{
		PlayerPrefs.SetFloat( key, value );
	}

	public static string GetString( string key )
	{
		return PlayerPrefs.GetString( key );
	}

	public static void SetString( string key, string value )
	{
		PlayerPrefs.SetString( key, value );
	}

	// the files of the save folder; none when there is no such folder
	public static string[] SaveFiles()
	{
		string folder = Path.Combine( Application.persistentDataPath, "Saves" );
		if ( !Directory.Exists( folder ) ) {
			return new string[0];
		}
		return Directory.GetFiles( folder );
	}
}
