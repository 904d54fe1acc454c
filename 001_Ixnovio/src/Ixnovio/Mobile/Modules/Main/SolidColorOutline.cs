/*
 * Outline effect for UI graphics. It draws the mesh four times in effectColor, offset diagonally
 * by effectDistance, and keeps none of the unshifted vertices.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Ixnovio.Mobile.Modules.Main
{
	public class SolidColorOutline : Shadow
	{
		public override void ModifyMesh(VertexHelper vh)
		{
			if (!IsActive())
			{
				return;
			}

			List<UIVertex> verts = ListPool<UIVertex>.Get();
			vh.GetUIVertexStream(verts);

			// Pre-sizes the pooled list for four offset copies plus one spare copy, so the appends
			// below need not grow it.
			int neededCpacity = verts.Count * 5;
			if (verts.Capacity < neededCpacity)
			{
				verts.Capacity = neededCpacity;
			}

			int originalCount = verts.Count;
			int start = 0;
			int end   = verts.Count;

			// Each pass offsets the block from start to end in place and appends an untouched
			// copy, which the next pass then offsets. With 6 vertices, pass 1 shifts 0 to 5 and
			// appends 6 to 11; after pass 4 the list holds 30, and the last 6 are unshifted.
			ApplyOutline(verts, effectColor, start, verts.Count, effectDistance.x, effectDistance.y);
			start = end;
			end   = verts.Count;
			ApplyOutline(verts, effectColor, start, verts.Count, effectDistance.x, -effectDistance.y);
			start = end;
			end   = verts.Count;
			ApplyOutline(verts, effectColor, start, verts.Count, -effectDistance.x, effectDistance.y);
			start = end;
			end   = verts.Count;
			ApplyOutline(verts, effectColor, start, verts.Count, -effectDistance.x, -effectDistance.y);

			// Removing index 4N, N times, drops that unshifted tail, leaving 24 vertices in the
			// example.
			for (int i = 0; i < originalCount; ++i)
			{
				verts.RemoveAt(originalCount * 4);
			}

			vh.Clear();
			vh.AddUIVertexTriangleStream(verts);
			ListPool<UIVertex>.Release(verts);
		}

		protected void ApplyOutline(List<UIVertex> verts, Color32 color, int start, int end, float x, float y)
		{
			int needCapacity = verts.Count * 2;
			if (verts.Capacity < needCapacity)
			{
				verts.Capacity = needCapacity;
			}

			for (int i = start; i < end; ++i)
			{
				UIVertex vt = verts[i];
				verts.Add(vt);

				Vector3 v = vt.position;
				v.x += x;
				v.y += y;
				vt.position = v;

				var newColor = color;
				if (useGraphicAlpha)
				{
					// Scales the effect alpha by the vertex alpha, e.g. 200 * 128 / 255 = 100.
					newColor.a = (byte)((newColor.a * verts[i].color.a) / 255);
				}

				vt.color = newColor;
				verts[i] = vt;
			}
		}
	}
}
