/*
 * Scales immediate-mode GUI from a reference resolution to the screen with one uniform factor.
 * BeginGUI saves GUI.matrix and multiplies in the scale, and EndGUI puts the saved matrix back, so
 * the two calls must pair. The scale follows width when the screen is narrower than the reference
 * aspect and height otherwise. For example, 1280x720 gives 0.9375. pivot rescales rects for
 * anchoring against the fixed 1024x768 reference.
 */
using UnityEngine;

public class GUISizer
{
	/// <summary>
	/// w and h remember the last screen size so the matrix is rebuilt only on resize. A different
	/// width or height argument at the same screen size reuses the old matrix.
	/// </summary>
	private static float
		WIDTH=1024,
		HEIGHT=768,
		w, h, aspect, scale;
	
	private static Matrix4x4
		curMat,
		m = new Matrix4x4();
	
	/// <summary>
	/// The offset is zero, so the matrix only scales and never translates.
	/// </summary>
	private static Vector3 offset = Vector2.zero;

	public enum Pivot {
		TOP_LEFT,
		TOP_CENTER,
		TOP_RIGHT,
		MIDDLE_LEFT,
		MIDDLE_CENTER,
		MIDDLE_RIGHT,
		BOTTOM_LEFT,
		BOTTOM_CENTER,
		BOTTOM_RIGHT
	}
	
	public static void BeginGUI(float width = 1024, float height = 768)
	{
		// curMat is a single slot, so nested BeginGUI calls overwrite it and EndGUI restores only
		// the innermost saved matrix.
		curMat = GUI.matrix;

		if (w != Screen.width || h != Screen.height)
		{
			m = new Matrix4x4();
			
			w = Screen.width;
			h = Screen.height;
			
			aspect = w / h;
			scale = 1;

			if(aspect < width/height)
			{
				scale = Screen.width / width;
			}
			else
			{
				scale = Screen.height / height;
			}

			m.SetTRS(offset, Quaternion.identity, Vector3.one * scale);
		}
		// The scale is multiplied onto any matrix already in place, so an existing scale compounds
		// with it.
		GUI.matrix *= m;
	}

	/// <summary>
	/// Always uses 1024x768, whatever was passed to BeginGUI. For TOP_RIGHT at scale 0.9375, x=1280
	/// and width=200 give (1280-187.5)/0.9375 ≈ 1165.3, whose right edge lands on the 1280-pixel
	/// screen edge after scaling.
	/// </summary>
	public static Rect pivot(Pivot pivot, Rect rect)
	{
		float w = Screen.width;
		float h = Screen.height;
		float aspect = w / h;
		float scale = 1;
		
		if(aspect < WIDTH/HEIGHT)
		{
			scale = Screen.width / WIDTH;
		}
		else
		{
			scale = Screen.height / HEIGHT;
		}


		if (pivot == Pivot.TOP_LEFT)
		{
			rect = new Rect(rect.x, rect.y, rect.width, rect.height / scale);
		}
		if (pivot == Pivot.TOP_CENTER)
		{
			rect = new Rect((rect.x - rect.width * scale/2) / scale, rect.y, rect.width, rect.height);
		}
		if (pivot == Pivot.TOP_RIGHT)
		{
			rect = new Rect((rect.x - rect.width * scale) / scale, rect.y, rect.width, rect.height / scale);
		}

		if (pivot == Pivot.MIDDLE_LEFT)
		{
			rect = new Rect(rect.x / scale, (rect.y - rect.height * scale/2) / scale, rect.width, rect.height);
		}
		if (pivot == Pivot.MIDDLE_CENTER)
		{
			rect = new Rect((rect.x - rect.width * scale/2) / scale, (rect.y - rect.height * scale/2) / scale, rect.width, rect.height);
		}
		if (pivot == Pivot.MIDDLE_RIGHT)
		{
			rect = new Rect((rect.x - rect.width * scale) / scale, (rect.y - rect.height * scale/2) / scale, rect.width, rect.height);
		}

		if (pivot == Pivot.BOTTOM_LEFT)
		{
			rect = new Rect(rect.x, (rect.y - rect.height * scale) / scale, rect.width, rect.height);
		}
		if (pivot == Pivot.BOTTOM_CENTER)
		{
			rect = new Rect((rect.x - rect.width * scale/2) / scale, (rect.y - rect.height * scale) / scale, rect.width, rect.height);
		}
		if (pivot == Pivot.BOTTOM_RIGHT)
		{
			rect = new Rect((rect.x - rect.width * scale) / scale, (rect.y - rect.height * scale) / scale, rect.width, rect.height);
		}

		return rect;
	}
	
	public static void EndGUI()
	{
		GUI.matrix = curMat;
	}
}
