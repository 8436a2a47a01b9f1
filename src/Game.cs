/*
 * Holds static settings that other scripts read. Awake picks key strings from VERSION and
 * classifies the device, and Start opens a tracking session.
 */
using System;
using UnityEngine;

public class Game : MonoBehaviour
{
	public enum DeviceType { Phone, Tablet, PC };
	public enum VersionType {Android, iPad, iPhone, PC};
	public const float TABLET_THRESHOLD = 3.0f;

	public static VersionType VERSION = VersionType.Android;	
	
	public static string FLURRY_KEY { get; private set; }
	public static string STORE_KEY { get; private set; }
	public static DeviceType DEVICE { get; private set; }
	public static float origheight;
	public static float origdpi = 0;

	void Awake() {
		switch(VERSION) {
		case VersionType.Android:
			FLURRY_KEY = "YOUR_FLURRY_ANDROID_API_KEY";
			STORE_KEY = "YOUR_STORE_PUBLIC_KEY";
			break;
			
		case VersionType.iPad:
			FLURRY_KEY = "YOUR_FLURRY_IPAD_API_KEY";
			break;
		
		default:
			FLURRY_KEY = String.Empty;
			break;
		}
		
		// The editor, or a screen reporting 0 dpi, counts as PC. Otherwise height over dpi is the
		// screen height in inches: 2048 / 264 ≈ 7.8 > 3 gives Tablet, while 800 / 320 = 2.5 keeps
		// the default, Phone.
		if (Application.isEditor) {
			DEVICE = DeviceType.PC;
		} else if (Screen.dpi == 0) {
			DEVICE = DeviceType.PC;
		} else {
			origheight = Screen.height;
			origdpi = Screen.dpi;
			if (Screen.height/Screen.dpi > TABLET_THRESHOLD) {
				DEVICE = DeviceType.Tablet;
			}
		}
	}
	
	public void Start() {
		Tracker.StartSession();
	}
}
