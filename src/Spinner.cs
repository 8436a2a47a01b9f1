/*
 * Rotates the object in discrete steps rather than smoothly, like a loading spinner: each step is
 * 360/steps degrees around its local up axis, after a 90° tilt about x.
 */
using UnityEngine;

public class Spinner : MonoBehaviour
{
	private float passedTime;
	private float stepsInDegrees;

	[SerializeField]
	private int steps = 8;
	[SerializeField]
	private float secondsPerStep = 0.05f;

	public void Start() {
		// With the default of 8 steps, each step is 45°.
		stepsInDegrees = 360.0f / steps;
	}

	public void Update () 
	{
		passedTime += Time.deltaTime;
		int currentStep = (int)(passedTime / secondsPerStep);
		// The step count comes from the total time elapsed, so frame-rate changes do not shift the
		// timing. The x tilt is applied after the spin, which lays the spin flat.
		transform.rotation = Quaternion.AngleAxis(90.0f, Vector3.right) * Quaternion.AngleAxis(currentStep*stepsInDegrees, Vector3.up);
	}
}
