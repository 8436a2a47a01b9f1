// Stand-in of the iTween tweening plug-in: only the easing that the scripts call.
using UnityEngine;

public class iTween
{
	// Moves current toward target by speed * deltaTime of the remaining distance.
	public static float FloatUpdate(float current, float target, float speed)
	{
		return current + (target - current) * speed * Time.deltaTime;
	}
}
