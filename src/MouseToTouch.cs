using UnityEngine;

public class MouseToTouch
{
    public struct pos
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public MouseToTouch()
    {
    }

    public int touchCount
    {
        get
        {
            // The first pressed button wins; the release frame still counts, so an Ended phase can
            // be reported.
            if (Input.GetMouseButton(0) || Input.GetMouseButtonUp(0)) return 1; // return 1 if left button hold or just released
            if (Input.GetMouseButton(1) || Input.GetMouseButtonUp(1)) return 2; // return 2 if right button hold or just released
            if (Input.GetMouseButton(2) || Input.GetMouseButtonUp(2)) return 3; // return 3 if middle button hold or just released
            return 0;
        }
    }

    public bool IsDoubleTap { get; set; }

    public pos GetTouch(int i)
    {
        pos pos = new pos();
        pos.position = Input.mousePosition;
        // i is a mouse button index. With the button idle, phase keeps its default,
        // TouchPhase.Began.
        if (Input.GetMouseButtonDown(i)) pos.phase = TouchPhase.Began; // button down
        else if (Input.GetMouseButton(i)) pos.phase = TouchPhase.Moved; // button hold
        // Checked last, so Ended wins when press and release share a frame.
        if (Input.GetMouseButtonUp(i)) pos.phase = TouchPhase.Ended; // button up

        return pos;
    }
}
