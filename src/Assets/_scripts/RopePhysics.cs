/*
 * Simulates a rope hung between two child transforms using Verlet integration. It draws the rope
 * with a LineRenderer and copies it into an EdgeCollider2D. Start sizes and places the points,
 * then parents the rope to the collider found under one end. Update draws the points. Once drawn,
 * FixedUpdate steps the points, runs 50 constraint passes and updates the collider. A Ball
 * entering the trigger pushes the nearest point.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(LineRenderer))]
[RequireComponent(typeof(EdgeCollider2D))]
public class Rope : MonoBehaviour
{
    /// <summary>
    /// One rope point. The gap between posNow and posOld is its velocity, and equal values mean it
    /// is at rest.
    /// </summary>
    public struct RopeSegment
	{
		public Vector2 posNow;
		public Vector2 posOld;

		public RopeSegment(Vector2 pos)
		{
			posNow = pos;
			posOld = pos;
		}
	}

    private readonly List<RopeSegment> ropeSegments = new List<RopeSegment>();

	/// <summary>
	/// The target spacing between points. Start recomputes it, and segmentLength, which is the
	/// point count, from the distance between the two ends.
	/// </summary>
	[SerializeField]
	private float ropeSegLen = 0.001f;

	[SerializeField]
	public int segmentLength = 1;

	[SerializeField]
	private float lineWidth = 0.1f;
    
    [SerializeField]
    public Transform startPoint;
    [SerializeField]
    public Transform endPoint;

    [SerializeField]
    private LineRenderer lineRenderer;

    [SerializeField]
    private Material lineRendererMaterial;
    
    [SerializeField]
    private EdgeCollider2D edgeCollider;

    private List<Vector2> edgeSegments = new List<Vector2>();


	private void Start()
    {
        startPoint = null;
        endPoint = null;
        // Child 0 is the start anchor and child 1 is the end anchor.
        if (transform.childCount > 1)
        {
            startPoint = gameObject.transform.GetChild(0);
            endPoint = gameObject.transform.GetChild(1);
        }
        else if (transform.childCount > 0)
        {
            startPoint = gameObject.transform.GetChild(0);
        }

        float ropeLength = Vector2.Distance(startPoint.position, endPoint.position);
        // There are about ten points per world unit. A length of 2.35 gives ceil(23.5) = 24
        // points, spaced 2.35 / 24 ≈ 0.098 apart.
        segmentLength = Mathf.CeilToInt(ropeLength * 10);
        ropeSegLen = ropeLength / segmentLength;

        lineRenderer = GetComponent<LineRenderer>();
        lineRenderer.material = lineRendererMaterial;

		Vector3 ropeStartPoint = startPoint.position;

		// Points start stacked straight down from the start anchor. The constraints pull them
		// toward the end anchor over the first steps.
		for (int i = 0; i < segmentLength; i++) 
		{
			ropeSegments.Add(new RopeSegment(ropeStartPoint));
			ropeStartPoint.y -= ropeSegLen;
		}

        edgeCollider = GetComponent<EdgeCollider2D>();
        edgeCollider.edgeRadius = 0.05f;
        
        for (int i = 0; i < segmentLength; i++) 
		{
			edgeSegments.Add(Vector2.zero);
		}

        // A ray cast with zero direction returns the colliders overlapping the point. The rope is
        // parented to a non-Rope object at its start, or at its end if nothing is at the start.
        // When there are several such objects, the last one wins.
        RaycastHit2D[] hits = Physics2D.RaycastAll(startPoint.position, Vector2.zero);
        if (hits.Length == 0) {
            hits = Physics2D.RaycastAll(endPoint.position, Vector2.zero);
        }
        foreach (RaycastHit2D hit in hits) {
            if (hit.collider != null && !hit.collider.gameObject.TryGetComponent(out Rope rope)) {
                this.transform.parent = hit.collider.transform;
            }
        }
	}

    private void Update() 
    {
        DrawRope();
    }

    private void FixedUpdate()
    {
		// positionCount equals segmentLength only after DrawRope has run, so the collider copy
		// never reads points that have not been drawn yet.
		if (lineRenderer.positionCount == segmentLength) 
		{
			Simulate();
		}
    }

    private void Simulate()
    {
	    // SIMULATION
		Vector2 forceGravity = new Vector2(0f, -1f);

		// Point 0 is skipped because ApplyConstraint pins it. Each other point keeps its last
		// displacement and moves down a fixed step, for example 0.02 when fixedDeltaTime is 0.02.
		for (int i = 1; i < segmentLength; i++)
		{
			RopeSegment segment = ropeSegments[i];
			Vector2 velocity = segment.posNow - segment.posOld;
			segment.posOld = segment.posNow;
			segment.posNow += velocity;
			segment.posNow += forceGravity * Time.fixedDeltaTime;
			ropeSegments[i] = segment;
		}

		//CONSTRAINTS
		for (int i = 0; i < 50; i++)
		{
			// Repeated passes bring each neighbour distance close to ropeSegLen. With fewer passes
			// the rope stretches more.
			ApplyConstraint();
		}

		//EDGE COLLIDER
		edgeCollider = GetComponent<EdgeCollider2D>();
	
        for (int i = 0; i < segmentLength; i++) 
		{
			// Collider points are the drawn positions shifted by the object's position.
			edgeSegments[i] = new Vector2(lineRenderer.GetPosition(i).x - lineRenderer.transform.position.x, lineRenderer.GetPosition(i).y - lineRenderer.transform.position.y);
		}
		edgeCollider.SetPoints(edgeSegments);
    }

    void OnTriggerEnter2D(Collider2D collider) {
        Ball ball;
        // Reacts only to an object named "Ball" that also has a Ball component.
        if (collider.gameObject.TryGetComponent(out ball) && collider.gameObject.name == "Ball") {
            float minDist = 0;
            int index = 0;

            // Finds the drawn point nearest to the ball's point closest to the rope origin. The
            // index stays 0 when point 0 is nearest.
            Vector2 closestPoint = collider.ClosestPoint(transform.position);
            for (int i = 0; i < lineRenderer.positionCount; i++) {
                if (i == 0) {
                    minDist = Vector2.Distance(closestPoint, new Vector2(lineRenderer.GetPosition(i).x, lineRenderer.GetPosition(i).y));
                }
                else if (Vector2.Distance(closestPoint, new Vector2(lineRenderer.GetPosition(i).x, lineRenderer.GetPosition(i).y)) < minDist) {
                    index = i;
                    minDist = Vector2.Distance(closestPoint, new Vector2(lineRenderer.GetPosition(i).x, lineRenderer.GetPosition(i).y));
                }
            }
            // Passes the ball's velocity as the push to Collision on this same object.
            lineRenderer.GetComponent<Rope>().Collision(index, collider.gameObject.GetComponent<Rigidbody2D>().velocity);
        }
    }

    private void ApplyConstraint()
	{
		// Both ends are pinned again before every pass, so after all passes they sit exactly on
		// their anchors.
		RopeSegment firstSegment = ropeSegments[0];
		firstSegment.posNow = startPoint.position;
		ropeSegments[0] = firstSegment;

		RopeSegment endSegment = ropeSegments[ropeSegments.Count - 1];
		endSegment.posNow = endPoint.position;
		ropeSegments[ropeSegments.Count - 1] = endSegment;

		for (int i = 0; i < segmentLength - 1; i++)
		{
			RopeSegment firstSeg = ropeSegments[i];
			RopeSegment secondSeg = ropeSegments[i + 1];

			float dist = (firstSeg.posNow - secondSeg.posNow).magnitude;
			float error = Mathf.Abs(dist - ropeSegLen);
			Vector2 changeDir = Vector2.zero;

			// When points are too far apart, changeDir points from the second point to the first;
			// when too close, it points the other way. Adding it to the second point always moves
			// the spacing toward ropeSegLen, and an exact spacing gives no change.
			if (dist > ropeSegLen)
			{
				changeDir = (firstSeg.posNow - secondSeg.posNow).normalized;
			}
			else if (dist < ropeSegLen)
			{
				changeDir = (secondSeg.posNow - firstSeg.posNow).normalized;
			}

			Vector2 changeAmount = changeDir * error;
			// In the first pair only the second point moves, by the full error, because point 0 is
			// pinned. In the other pairs each point moves by half the error.
			if (i != 0)
			{
				firstSeg.posNow -= changeAmount * 0.5f;
				ropeSegments[i] = firstSeg;
				secondSeg.posNow += changeAmount * 0.5f;
				ropeSegments[i + 1] = secondSeg;
			}
			else
			{
				secondSeg.posNow += changeAmount;
				ropeSegments[i + 1] = secondSeg;
			}
		}
	}

	/// <summary>
	/// Moves one point by its own velocity plus the push times deltaTime times 10, then reruns the
	/// constraints so its neighbours follow.
	/// </summary>
	public void Collision(int index, Vector2 force) {
		RopeSegment segment = ropeSegments[index];
		Vector2 velocity = segment.posNow - segment.posOld;
		segment.posOld = segment.posNow;
		segment.posNow += velocity;
		segment.posNow += force * Time.deltaTime * 10;
		ropeSegments[index] = segment;

		for (int i = 0; i < 50; i++)
		{
			ApplyConstraint();
		}
	}

	private void DrawRope()
	{
		lineRenderer.startWidth = lineWidth;
		lineRenderer.endWidth = lineWidth;

		// Copies each point into the LineRenderer. Setting positionCount here is what lets
		// FixedUpdate start simulating.
		Vector3[] ropePositions = new Vector3[segmentLength];
		for (int i = 0; i < segmentLength; i++) 
		{
			ropePositions[i] = ropeSegments[i].posNow;
		}
		lineRenderer.positionCount = ropePositions.Length;
		lineRenderer.SetPositions(ropePositions);
	}
}
