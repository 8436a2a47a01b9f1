/*
 * Adds up frame time and loads nextScene once displayDuration seconds have passed; the defaults
 * are game_start and three seconds.
 */
using UnityEngine;

public class Start : MonoBehaviour
{
    [SerializeField]
    string nextScene = "game_start";
    [SerializeField]
    float displayDuration = 3f;

    float passedTime = 0f;

    public void Update()
    {
        passedTime += Time.deltaTime;
        if (passedTime > displayDuration)
        {
            Application.LoadLevel(nextScene);
        }
    }
}
