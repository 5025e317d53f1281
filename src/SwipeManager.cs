/*
 * Each Update clears the four flags and records the pointer position on press. On release it sets
 * one flag when the larger axis moved more than 50 pixels. A flag stays true only until the next
 * Update, so readers must check it in the release frame.
 */
using UnityEngine;

public class SwipeManager : MonoBehaviour
{
    const float minDistance = 50;
    static bool left, right, up, down;
    Vector3 start;

    public static bool IsSwipingLeft() { return left; }
    public static bool IsSwipingRight() { return right; }
    public static bool IsSwipingUp() { return up; }
    public static bool IsSwipingDown() { return down; }

    void Update()
    {
        left = right = up = down = false;
        if (Input.GetMouseButtonDown(0))
        {
            start = Input.mousePosition;
        }
        if (Input.GetMouseButtonUp(0))
        {
            Vector3 d = Input.mousePosition - start;
            float ax = Mathf.Abs(d.x), ay = Mathf.Abs(d.y);
            // Equal movement on both axes sets no flag. The host's 300-pixel left drag gives d.x =
            // -300, so left becomes true.
            bool horizontal = ax > ay && ax > minDistance;
            bool vertical = ay > ax && ay > minDistance;
            left = horizontal && d.x < 0;
            right = horizontal && d.x > 0;
            up = vertical && d.y > 0;
            down = vertical && d.y < 0;
        }
    }
}
