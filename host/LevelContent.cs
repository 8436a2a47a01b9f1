using UnityEngine;

// The levels' other parts (jobs 16-20, 23, 24); H-content fills these.
public static class LevelContent
{
	public static void Ward(GameObject level)
	{
	}

	public static void Yard(GameObject level)
	{
	}
}
