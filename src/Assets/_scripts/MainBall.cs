/*
 * Lets the player fling this ball by pressing on it and dragging. FixedUpdate caps its speed.
 * Unlike Ball, it counts no attempts and has no lock, and it uses Camera.main.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class MainBall : MonoBehaviour {

    [SerializeField]
    private Rigidbody2D rigidbody2d;

    Vector3 MousePositionStart;
    Vector3 MousePositionEnd;

    [SerializeField]
    private float speedLimit = 100f;

    private void Start() {
        rigidbody2d = GetComponent<Rigidbody2D>();
    }

    void Update() {
        if (Input.GetMouseButtonDown(0)) {
            MousePositionStart = Camera.main.ScreenToWorldPoint(Input.mousePosition);

            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction);
            if (hit.collider != null) {
                if (hit.collider.gameObject.TryGetComponent(out MainBall ball) || hit.collider.GetComponentInParent<MainBall>() != null) {
                    StartCoroutine("GetLastMousePosition");
                }
            }
        }
    }

    private void FixedUpdate() {
        if (rigidbody2d.velocity.magnitude > speedLimit) {
            rigidbody2d.velocity = Vector2.ClampMagnitude(rigidbody2d.velocity, speedLimit);
        }
    }

    IEnumerator GetLastMousePosition()
    {   
        // The 0.08 s wait lets the pointer move, so the drag vector is what the pointer covered in
        // that time.
        yield return new WaitForSeconds(0.08f);

        MousePositionEnd = Camera.main.ScreenToWorldPoint(Input.mousePosition);

        rigidbody2d.velocity = Vector2.zero;
        rigidbody2d.angularVelocity = 0;
        // The impulse is the drag vector scaled by its length. For example, (0, 2) gives (0, 4).
        // The z part is dropped when the vector is passed to AddForce.
        rigidbody2d.AddForce((MousePositionEnd - MousePositionStart) * Vector3.Distance(MousePositionEnd, MousePositionStart), ForceMode2D.Impulse);
    }
}
