/*
 * A Text shadow that draws nine faint offset copies of the glyphs to fake a blur. It can limit
 * shadows to the last visible-character quads, and changing either property marks the mesh dirty
 * for a rebuild.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent (typeof(Text))]
[AddComponentMenu("UI/ToJ Effects/Soft Shadow", 3)]
public class SoftShadow : Shadow {

	[SerializeField]
	private float m_BlurSpread = 1;

	[SerializeField]
	private bool m_OnlyInitialCharactersDropShadow = true;

	protected SoftShadow()
	{
	}

	public float blurSpread
	{
		get { return m_BlurSpread; }
		set
		{
			m_BlurSpread = value;
			if (graphic != null)
				graphic.SetVerticesDirty();
		}
	}

	public bool onlyInitialCharactersDropShadow
	{
		get { return m_OnlyInitialCharactersDropShadow; }
		set
		{
			m_OnlyInitialCharactersDropShadow = value;
			if (graphic != null)
				graphic.SetVerticesDirty();
		}
	}

	public override void ModifyMesh(VertexHelper vh)
	{
		if (!IsActive())
			return;

		List<UIVertex> verts = new List<UIVertex>();		
		vh.GetUIVertexStream(verts);

		int start = 0;
		int end = verts.Count;
		Text t = GetComponent<Text>();

		List<UIVertex> copyVerts = new List<UIVertex>();

		if (onlyInitialCharactersDropShadow)
		{
			try
			{
				// Each visible character is one quad of six vertices at the end of the stream. If
				// the count does not fit, copyVerts stays empty and nothing is shadowed.
				copyVerts = verts.GetRange(end - t.cachedTextGenerator.characterCountVisible * 6, t.cachedTextGenerator.characterCountVisible * 6);
			}
			catch (ArgumentOutOfRangeException)
			{
			}
		}
		else
		{			
			copyVerts = verts;
		}

		
		var halfTransparentColor = effectColor;
		// Each layer gets a quarter of the effect alpha, so 0.8 becomes 0.2.
		halfTransparentColor.a = (halfTransparentColor.a / 4);
		
		end = copyVerts.Count;
		ApplyShadowZeroAlloc(copyVerts, halfTransparentColor, start, copyVerts.Count, effectDistance.x, effectDistance.y);

		// ApplyShadowZeroAlloc turns the given block into an offset shadow and appends an
		// untouched copy, so each pass shadows the previous copy. The eight passes offset
		// effectDistance by -1, 0 or 1 times blurSpread on each axis.
		for (int i = -1; i <= 1; i++)
		{
			for (int j = -1; j <= 1; j++)
			{
				if (i != 0 || j != 0)
				{
					start = end;
					end = copyVerts.Count;
					ApplyShadowZeroAlloc(copyVerts, halfTransparentColor, start, copyVerts.Count, effectDistance.x + (i * blurSpread), effectDistance.y + (j * blurSpread));
				}
			}
		}

		if (onlyInitialCharactersDropShadow)
		{
			try
			{
				// Drops the unshadowed copy left by the last pass and appends the full original
				// stream, so the shadows draw before the text.
				copyVerts.RemoveRange(copyVerts.Count - t.cachedTextGenerator.characterCountVisible * 6, t.cachedTextGenerator.characterCountVisible * 6);
			}
			catch (ArgumentOutOfRangeException)
			{
			}
			copyVerts.AddRange(verts);
		}

		// Set UV.x to 0 to apply simple shadows
		if (t.material.shader == Shader.Find("Text Effects/Fancy Text"))
		{
			for (int i = 0; i < copyVerts.Count - verts.Count; i++)
			{
				var vertex = copyVerts[i];
				vertex.uv1 = new Vector2(0, 0);
				copyVerts[i] = vertex;
			}
		}		
	

		vh.Clear();
		vh.AddUIVertexTriangleStream(copyVerts);

	}
}
