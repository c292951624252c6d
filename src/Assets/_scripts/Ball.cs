/*
 * Lets the player fling the ball by pressing on it and dragging. A press whose camera ray hits a
 * Ball starts a coroutine that reads the pointer 0.08 s later and applies an impulse from the
 * drag. Each fling raises Attempts and updates the counter text.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Rigidbody2D))]
public class Ball : MonoBehaviour {

    [SerializeField]
    private Rigidbody2D RB;

    Vector3 MousePositionStart;
    Vector3 MousePositionEnd;

    [SerializeField]
    private float SpeedLimit = 100f;

    public bool Moveable = true;

    [SerializeField]
    private Camera MainCamera;

    [SerializeField]
    private Text AttemptsCounter;
    public int Attempts = 0;

    private void Start() {
        RB = GetComponent<Rigidbody2D>();
    }

    void Update() {
        // Once Score sets Moveable to false, presses are ignored.
        if (Input.GetMouseButtonDown(0) && Moveable == true) {
            MousePositionStart = MainCamera.ScreenToWorldPoint(Input.mousePosition);

            Ray ray = MainCamera.ScreenPointToRay(Input.mousePosition);
            RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction);
            if (hit.collider != null) {
                if (hit.collider.gameObject.TryGetComponent(out Ball ball) || hit.collider.GetComponentInParent<Ball>() != null) {
                    StartCoroutine("MoveBall");
                }
            }
        }
    }

    private void FixedUpdate() {
        // Only speeds above the limit are clamped, which keeps the direction and cuts the length
        // to SpeedLimit.
        if (RB.velocity.magnitude > SpeedLimit) {
            RB.velocity = Vector2.ClampMagnitude(RB.velocity, SpeedLimit);
        }
    }

    IEnumerator MoveBall() {   
        yield return new WaitForSeconds(0.08f);

        MousePositionEnd = MainCamera.ScreenToWorldPoint(Input.mousePosition);

        // The ball's motion is cleared first, so each fling starts from rest.
        RB.velocity = Vector2.zero;
        RB.angularVelocity = 0;
        // The impulse is the drag times its own length, so strength grows with the square of the
        // drag: a drag of (3, 0) gives (9, 0).
        RB.AddForce((MousePositionEnd - MousePositionStart) * Vector2.Distance(MousePositionEnd, MousePositionStart), ForceMode2D.Impulse);
        Attempts++;
        AttemptsCounter.text = Attempts.ToString();
    }
}
