/*
 * MonoBehaviour that checks the right-arrow key every frame but does nothing with it.
 */
using UnityEngine;

public class GameTesting : MonoBehaviour
{
    public GameTesting()
    {

    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.RightArrow))
        {
        }
    }
}
