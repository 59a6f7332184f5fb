/*
 * On Awake, sets world x to a quarter of the main orthographic camera's view width; size 5 at
 * aspect 1.6 gives 4.
 */
using UnityEngine;

public class RepositionScroller : MonoBehaviour
{
    // Use this for initialization
    void Awake()
    {
        float worldScreenHeight = Camera.main.orthographicSize * 2;
        float worldScreenWidth = worldScreenHeight * Camera.main.aspect;

        Vector3 temp = transform.position;

        temp.x = worldScreenWidth / 4;

        transform.position = temp;
    }
}
