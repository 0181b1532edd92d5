/*
 * Draws up to anchor.Length line segments. Init places the first and hides the rest, and Add
 * places each further one until the array is full. Update then stretches every placed segment by
 * one shared curve timed from Init.
 */
using UnityEngine;
using UnityEngine.UI;

public class HitLine : MonoBehaviour
{
	public SpriteRenderer[] anchor;
	public AnimationCurve scaleCurve;

	private int renderPoint;

	private float startTime;
	private float[] lineXsize;

	public void Init(Vector3 fromPos, Vector3 toPos, Color color)
	{
		renderPoint = 0;
		// Each segment is scaled on x to the 2D distance and rotated about z. Vector3.Angle gives
		// only 0 to 180 degrees, so the sign comes from whether the line goes up or down. E.g.
		// (0,0) to (3,-4) gives length 5 and about -53 degrees.
		Vector3 cross = (Vector2)toPos-(Vector2)fromPos;
		lineXsize = new float[anchor.Length];
		lineXsize[0] = Vector2.Distance(fromPos,toPos);
		float angle = Vector3.Angle(cross, Vector3.right);

		anchor[0].transform.localEulerAngles = new Vector3(0,0,fromPos.y<toPos.y?angle:-angle);
		anchor[0].transform.localScale = new Vector3(lineXsize[0],1,1);
		anchor[0].color = color;

		startTime = Time.time;

		for(int i=1;i<anchor.Length;i++)
		{
			anchor[i].transform.localScale = Vector3.zero;
		}

		if(renderPoint < anchor.Length)
			renderPoint++;
	}

	public void Add(Vector3 fromPos, Vector3 toPos, Color color)
	{
		// Once every anchor is used, further segments are ignored.
		if(renderPoint >= anchor.Length)
			return;

		Vector3 cross = (Vector2)toPos-(Vector2)fromPos;
		lineXsize[renderPoint] = Vector2.Distance(fromPos,toPos);
		float angle = Vector3.Angle(cross, Vector3.right);

		anchor[renderPoint].transform.localEulerAngles = new Vector3(0,0,fromPos.y<toPos.y?angle:-angle);
		anchor[renderPoint].transform.localScale = new Vector3(lineXsize[renderPoint],1,1);
		anchor[renderPoint].color = color;

		if(renderPoint < anchor.Length)
			renderPoint++;
	}

	void Update()
	{
		// Every shown segment is scaled with its own length, and all lines grow by the same curve
		// from the Init time.
		for(int i=0;i<renderPoint;i++)
			anchor[i].transform.localScale = new Vector3(lineXsize[i] * scaleCurve.Evaluate(Time.time - startTime),1,1);
	}
}
