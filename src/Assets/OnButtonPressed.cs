/*
 * Links a direction knob inside a circular pad of radius r to the model's rotation, in both
 * directions. OnModleDrug moves the knob by the model's rotation angles, wrapping it across the
 * pad and clamping it to the circle. OnDrag does the reverse: it puts the knob under the finger
 * and turns the knob's offset into Euler angles for the model. Both read r and the buttons from
 * DirectionPanelController.Instance.
 */
using UnityEngine;

public class OnButtonPressed : MonoBehaviour
{
    private float preXAngle = 400;
    private float preYAngle = 400;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    private Vector2 drugMove;
    bool isright, isleft, isup, isdown;
    /// <summary>
    /// A rotation of 180 degrees maps to a knob shift of r. For example, with r=100 a y-rotation of
    /// -90 moves the knob x by +50.
    /// </summary>
    public void OnModleDrug(Vector2 move, Vector2 modelRotateAngle)
    {
        this.drugMove = move;
        var dirButtonRt = GetComponent<RectTransform>();

        var r = DirectionPanelController.Instance.r;

        var y = -modelRotateAngle.y;
        var x = modelRotateAngle.x;

        float newx = dirButtonRt.anchoredPosition3D.x;
        float newy = dirButtonRt.anchoredPosition3D.y;
        newx += y / 180.0f * r;
        newy += x / 180.0f * r;

        // When the knob passes an edge it wraps to the opposite side by 2r, and only the edge in
        // the direction of move is checked. With r=100, newx=130 while moving right becomes -70.
        if (move.x > 0)
        {
            if (newx > r) newx = -2 * r + newx;
        }
        else if (move.x < 0)
        {
            if (newx < -r) newx = 2 * r + newx;
        }

        if (move.y > 0)
        {
            if (newy > r) newy = -2 * r + newy;
        }
        else if (move.y < 0)
        {
            if (newy < -r) newy = 2 * r + newy;
        }

        var newxy = new Vector2(newx, newy);
        // A point still outside the circle is projected onto it: take its angle from the
        // horizontal axis, then multiply cos and sin by r and restore the signs. For example,
        // (80,80) with r=100 has angle 45° and becomes about (70.7,70.7).
        if (Vector2.Distance(newxy, Vector2.zero) > r)
        {
            float angle = 0;
            if (newx > 0)
            {
                angle = Vector2.Angle(newxy, Vector2.right);
            }
            else if (newx < 0)
            {
                angle = Vector2.Angle(newxy, Vector2.left);
            }
            newx = (newx < 0 ? -1 : 1) * Mathf.Cos(angle * Mathf.Deg2Rad) * r;
            newy = (newy < 0 ? -1 : 1) * Mathf.Sin(angle * Mathf.Deg2Rad) * r;
        }

        dirButtonRt.anchoredPosition3D = new Vector3(newx, newy);

    }

    void OnDrag(DragGesture gesture)
    {
        // Acts only in the Updated phase, while canDurg is false and EnableTap is true. Touches
        // farther than r from LookAtButton are ignored.
        if (gesture.Phase == ContinuousGesturePhase.Updated && !MeridianController.Instance.canDurg && MeridianController.Instance.EnableTap)
        {
            if (DirectionPanelController.Instance)
            {
                if (Vector3.Distance(new Vector3(gesture.Position.x, gesture.Position.y, 0), DirectionPanelController.Instance.LookAtButton.transform.position) <= DirectionPanelController.Instance.r)
                {
                    DirectionPanelController.Instance.DirButton.transform.position = gesture.Position;

                    var dirButtonRt = DirectionPanelController.Instance.DirButton.GetComponent<RectTransform>();
                    var model = MeridianController.Instance.modelObject;
                    var r = DirectionPanelController.Instance.r;
                    // Inverse of OnModleDrug's mapping: a knob offset of r gives 180 degrees. The
                    // Euler call adds fixed offsets of 90 to x and 180 to z.
                    var y = dirButtonRt.anchoredPosition3D.x / r * 180;
                    var x = dirButtonRt.anchoredPosition.y / r * 180;
                    model.transform.rotation = Quaternion.Euler(90 + x, -y, 180);
                }
            }
        }
    }
}
