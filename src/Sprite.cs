/*
 * Keeps one quad of a SpriteManager's shared mesh. The sprite writes its four corner positions
 * into the manager's vertices, and its UVs into the manager's UVs, at slots mv1..mv4, then sets
 * the manager's flags so that LateUpdate uploads them. The sprite's index fixes those slots, so
 * SetIndex must follow the sprite's position in the manager's order. Animations are picked by name
 * from the list given to AddAnimations; PlayAnim shows the first frame, and StepAnim, fed elapsed
 * time by the manager, moves lowerLeftUV through the frames and calls SetUVs.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// One quad of a SpriteManager's mesh: corner offsets around its client transform, UVs and the
/// UV animation it plays.
/// </summary>
public class Sprite
{
	public delegate void AnimCompleteDelegate();

	public Transform clientTransform;
	// Corners: top-left, bottom-left, bottom-right, top-right.
	public Vector3 v1, v2, v3, v4;
	/// <summary>
	/// Array slots of the four corners, index*4 to index*4+3; index 2 uses slots 8 to 11.
	/// </summary>
	public int mv1, mv2, mv3, mv4;
	public int drawLayer;
	public bool billboarded;
	public Vector2 lowerLeftUV;
	/// <summary>
	/// With lowerLeftUV at zero, this default covers the whole texture.
	/// </summary>
	public Vector2 uvDimensions = Vector2.one;

	SpriteManager manager;
	ArrayList animations = new ArrayList();
	UVAnimation curAnim;
	int curFrame;
	int cyclesDone;
	float timeSinceFrame;
	AnimCompleteDelegate animCompleteDelegate;

	public Sprite(SpriteManager m, GameObject client, int index, float width, float height, bool billboard)
	{
		manager = m;
		clientTransform = client.transform;
		billboarded = billboard;
		SetIndex(index);
		SetSize(width, height);
	}

	public void SetIndex(int index)
	{
		mv1 = index * 4;
		mv2 = mv1 + 1;
		mv3 = mv1 + 2;
		mv4 = mv1 + 3;
	}

	public void SetSize(float width, float height)
	{
		// The quad is centred on the client's origin: width 4 and height 2 give corners at ±2, ±1.
		v1 = new Vector3(-width / 2, height / 2, 0);
		v2 = new Vector3(-width / 2, -height / 2, 0);
		v3 = new Vector3(width / 2, -height / 2, 0);
		v4 = new Vector3(width / 2, height / 2, 0);
	}

	/// <summary>
	/// Places the corners from the client transform now; billboards keep facing the camera.
	/// </summary>
	public void Transform()
	{
		// Writes world positions. A billboard ignores the client's rotation and scale and rotates
		// its offsets by the main camera so that it faces the camera; with no main camera, the
		// offsets are used unrotated.
		Vector3[] verts = manager.vertices;
		if (billboarded)
		{
			Vector3 pos = clientTransform.position;
			Transform cam = Camera.main != null ? Camera.main.transform : null;
			verts[mv1] = pos + (cam != null ? cam.TransformDirection(v1) : v1);
			verts[mv2] = pos + (cam != null ? cam.TransformDirection(v2) : v2);
			verts[mv3] = pos + (cam != null ? cam.TransformDirection(v3) : v3);
			verts[mv4] = pos + (cam != null ? cam.TransformDirection(v4) : v4);
		}
		else
		{
			verts[mv1] = clientTransform.TransformPoint(v1);
			verts[mv2] = clientTransform.TransformPoint(v2);
			verts[mv3] = clientTransform.TransformPoint(v3);
			verts[mv4] = clientTransform.TransformPoint(v4);
		}
		// Tells the manager's LateUpdate to re-send the vertices and recompute the bounds.
		manager.updateBounds = true;
	}

	public void SetUVs()
	{
		Vector2[] uvs = manager.UVs;
		// UV corners follow the order of v1..v4, so the top-left corner gets lowerLeftUV plus the
		// full height.
		uvs[mv1] = new Vector2(lowerLeftUV.x, lowerLeftUV.y + uvDimensions.y);
		uvs[mv2] = lowerLeftUV;
		uvs[mv3] = new Vector2(lowerLeftUV.x + uvDimensions.x, lowerLeftUV.y);
		uvs[mv4] = lowerLeftUV + uvDimensions;
		manager.uvsChanged = true;
	}

	public void AddAnimations(ArrayList anims)
	{
		animations.AddRange(anims);
	}

	public void SetAnimCompleteDelegate(AnimCompleteDelegate del)
	{
		animCompleteDelegate = del;
	}

	public void PlayAnim(string name)
	{
		// The first animation with a matching name wins. An unknown name leaves the current
		// animation playing.
		foreach (UVAnimation anim in animations)
		{
			if (anim.name == name)
			{
				PlayAnim(anim);
				return;
			}
		}
	}

	public void PlayAnim(UVAnimation anim)
	{
		curAnim = anim;
		cyclesDone = 0;
		ShowFirstFrame();
	}

	public void ShowFirstFrame()
	{
		// An empty animation stays current but shows nothing, and StepAnim skips it as well.
		if (curAnim == null || curAnim.frames.Length == 0)
		{
			return;
		}
		curFrame = 0;
		timeSinceFrame = 0;
		lowerLeftUV = curAnim.frames[0];
		SetUVs();
	}

	/// <summary>
	/// Advances the playing animation by dt; a finished non-looping one stops on its last frame
	/// and calls the complete delegate.
	/// </summary>
	public void StepAnim(float dt)
	{
		if (curAnim == null || curAnim.framerate <= 0 || curAnim.frames.Length == 0)
		{
			return;
		}
		timeSinceFrame += dt;
		float frameTime = 1f / curAnim.framerate;
		// Catches up several frames when dt spans more than one frame time. At framerate 10 and dt
		// 0.25, it steps two frames and keeps 0.05 s for the next call.
		while (timeSinceFrame >= frameTime)
		{
			timeSinceFrame -= frameTime;
			if (++curFrame >= curAnim.frames.Length)
			{
				// loopCycles counts extra plays. With 3 frames and loopCycles 1, frames 0,1,2
				// play, cyclesDone becomes 1, frames 0,1,2 play again, and then the animation
				// stops, still showing frame 2.
				if (curAnim.loopCycles != -1 && cyclesDone >= curAnim.loopCycles)
				{
					curAnim = null;
					if (animCompleteDelegate != null)
					{
						// curAnim is cleared before the delegate runs, so the delegate may start
						// another animation. The return stops the old animation's leftover time
						// from stepping it.
						animCompleteDelegate();
					}
					return;
				}
				++cyclesDone;
				curFrame = 0;
			}
			lowerLeftUV = curAnim.frames[curFrame];
			SetUVs();
		}
	}
}
