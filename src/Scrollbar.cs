/*
 * Lets the player drag a row of child objects sideways by touch, then eases the selected child
 * onto this object's position. TouchControl moves all children with the finger once the drag is
 * past the dead zone and, on release, has GetSelected pick currentIndex; Update then slides the
 * whole row until that child reaches the parent. Only the current child's colliders stay enabled
 * while the row is at rest.
 */
using UnityEngine;


[RequireComponent(typeof(Collider2D))]
public class Scrollbar : MonoBehaviour {
	
	public new Camera camera;
	public float threshold = .25f;
	public float deadzone = 1f;
	public float clampTime = 1f;
	public float childOffset = 1f;
		
	protected int currentIndex;
	protected float progressTime;

	private Vector2 startPoint;
	private Vector3 startPosition;
	private bool reachedDeadzone;



	protected virtual void Start () {
		
		foreach(Collider c in transform.GetComponentsInChildren<Collider>())
		{
			c.enabled = false;
		}
		
		EnableChildCollider(true);
	}

	protected virtual void Update () {
		
		if(transform.childCount == 0)
			return;
		
		bool hasTouch = TouchControl();
		
		if(!hasTouch)
		{
			if(progressTime == 0f) return;			
			EnableChildCollider(true);
			
			progressTime -= Time.deltaTime;
			if(progressTime < 0f) progressTime = 0f;
			
			// Moves the row by the fraction 1 - progressTime/clampTime of the gap between the
			// current child and the parent. With clampTime 1 and progressTime 0.25, a 2-unit gap
			// shrinks by 1.5, and at zero it closes fully.
			Vector3 diff = transform.position - Vector3.Lerp(transform.GetChild(currentIndex).position, transform.position, progressTime / clampTime);
			for(int i = 0; i < transform.childCount; i++)
			{
				transform.GetChild(i).position += diff;
			}

		}
		else
		{
			progressTime = clampTime;
		}
	}

	private bool TouchControl()
	{
		RaycastHit2D[] hitResult = new RaycastHit2D[1];
		for(int i = 0; i < Input.touchCount; i++)
		{			
			Touch touch = Input.GetTouch(i);
			Ray ray = camera.ScreenPointToRay(touch.position);
			int hitCount = Physics2D.GetRayIntersectionNonAlloc(ray, hitResult, 10f);
			RaycastHit2D hit =  hitResult[0];
			
			if(hitCount > 0 && hit.collider == collider2D)
			{
				switch(touch.phase)
				{
				case TouchPhase.Began:	
					startPoint = hit.point;
					reachedDeadzone = false;
					startPosition = transform.GetChild(0).position;
					break;
					
					
				case TouchPhase.Stationary:
					break;
					
				case TouchPhase.Moved:	
					if(reachedDeadzone || (hit.point - startPoint).sqrMagnitude > deadzone * deadzone)
					{
						reachedDeadzone = true;
						for(int j = 0; j < transform.childCount; j++)
						{
							Transform c = transform.GetChild(j);
							EnableChildCollider(false);
							// Child j sits childOffset*j to the right of child 0's start position,
							// and all children are shifted by the finger's horizontal travel.
							c.position = startPosition + Vector3.left * (startPoint.x - hit.point.x) - Vector3.left * childOffset * j;
						}
					}
					break;
					
				case TouchPhase.Canceled:					
				case TouchPhase.Ended:
					
					currentIndex = GetSelected();
					break;

				}
				
				return true;
			}
		}
		
		
		return false;
	}
	
	protected int GetSelected()
	{
		int index = currentIndex;
		
		Vector3 diff1 = transform.GetChild(currentIndex).position - transform.position;
		
		float minDist1 = diff1.magnitude * (1f - threshold);
		float minDist2 = float.MaxValue;
		
		for(int i = 0; i < transform.childCount; i++)
		{
			if(i == currentIndex) continue;
			
			Transform c = transform.GetChild(i);
			Vector3 diff2 = c.position - transform.position;
			
			float dist = diff2.magnitude * threshold;
			
			// A neighbour wins only if it points opposite the current child as seen from the
			// parent (within Unity's vector equality tolerance) and its scaled distance beats the
			// current child's. For example, with threshold 0.25 and the current child 2 units
			// right, the limit is 1.5, so a child 4 units left (1.0) is chosen.
			if(dist < minDist1 && dist < minDist2 && (diff1.normalized + diff2.normalized == Vector3.zero))
			{
				index = i;
				minDist2 = dist;
			}	
		}
		
		return index;
	}
	
	protected void EnableChildCollider(bool enable)
	{
		if(transform.childCount == 0) return;
		foreach(Collider c in transform.GetChild(currentIndex).GetComponentsInChildren<Collider>())
		{
			c.enabled = enable;
		}
	}
	

}
