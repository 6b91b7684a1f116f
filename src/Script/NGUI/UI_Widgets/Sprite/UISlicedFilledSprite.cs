/*
 * Draws a nine-slice sprite that can also be partly filled horizontally or vertically, cropping
 * the border and center slices instead of squeezing them. UpdateUVs caches the sprite's inner and
 * outer rectangles in texture coordinates and flags a rebuild when the transform scale changes.
 * OnFill turns those rectangles into four grid lines per axis, laid out in a unit square running x
 * 0 to 1 and y 0 to -1. It then moves lines to the fill point and emits one quad per visible cell.
 * The border and pivotOffset getters report slice widths in atlas pixels and the offset that fits
 * that unit layout.
 */
using UnityEngine;

/// <summary>
/// Sliced sprite that also supports filling.
/// </summary>

[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/Sprite (SlicedFilled)")]
public class UISlicedFilledSprite : UISprite
{

	/// <summary>
	/// Sprite's dimensions used for drawing. X = left, Y = bottom, Z = right, W = top.
	/// </summary>

	public override Vector4 border
	{
		// Borders are the gaps between the inner and outer rectangles; a TexCoords atlas has both
		// rects converted to pixels first, while without a texture the raw rects are used as they
		// are.
		get
		{
			UIAtlas.Sprite sp = mSprite;
			// With no sprite every border is zero; the Vector2 widens to a Vector4 with zero z and
			// w.
			if (sp == null) return Vector2.zero;

			Rect outer = sp.outer;
			Rect inner = sp.inner;
			Texture tex = mainTexture;

			if (atlas.coordinates == UIAtlas.Coordinates.TexCoords && tex != null)
			{
				outer = NGUIMath.ConvertToPixels(outer, tex.width, tex.height, true);
				inner = NGUIMath.ConvertToPixels(inner, tex.width, tex.height, true);
			}

			// Example: outer 0..64 and inner 16..48 horizontally give left 16 and right 16, each
			// then multiplied by pixelSize.
			return new Vector4(
				inner.xMin - outer.xMin,
				inner.yMin - outer.yMin,
				outer.xMax - inner.xMax,
				outer.yMax - inner.yMax) * atlas.pixelSize;
		}
	}

	/// <summary>
	/// Pivot offset in relation to the sprite's dimensions.
	/// </summary>

	public override Vector2 pivotOffset
	{
		get
		{
			Vector2 offset = Vector2.zero;
			Pivot pv = pivot;

			// Offsets fit OnFill's layout, where the quad runs right from x 0 to 1 and down from y
			// 0 to -1: Left and Top pivots need none, Center gets (-0.5, 0.5), half the width left
			// and half the height up, and BottomRight gets (-1, 1).
			if (pv == Pivot.Top || pv == Pivot.Center || pv == Pivot.Bottom)
			{
				offset.x = -0.5f;
			}
			else if (pv == Pivot.TopRight || pv == Pivot.Right || pv == Pivot.BottomRight)
			{
				offset.x = -1f;
			}

			if (pv == Pivot.Left || pv == Pivot.Center || pv == Pivot.Right)
			{
				offset.y = 0.5f;
			}
			else if (pv == Pivot.BottomLeft || pv == Pivot.Bottom || pv == Pivot.BottomRight)
			{
				offset.y = 1f;
			}
			return offset;
		}
	}

	/// <summary>
	/// Adjust the scale of the widget to make it pixel-perfect.
	/// </summary>

	override public void MakePixelPerfect()
	{
		// Position snaps to whole units on every axis.
		Vector3 pos = cachedTransform.localPosition;
		pos.x = Mathf.RoundToInt(pos.x);
		pos.y = Mathf.RoundToInt(pos.y);
		pos.z = Mathf.RoundToInt(pos.z);
		cachedTransform.localPosition = pos;

		Vector3 scale = cachedTransform.localScale;
		// Scale rounds to the nearest even integer: 63.4 halves to 31.7, rounds to 32 and shifts
		// back to 64; z is forced to 1, and the sprite's own size is not consulted.
		scale.x = Mathf.RoundToInt(scale.x * 0.5f) << 1;
		scale.y = Mathf.RoundToInt(scale.y * 0.5f) << 1;
		scale.z = 1f;
		cachedTransform.localScale = scale;
	}

	/// <summary>
	/// Update the UV coordinates.
	/// </summary>

	override public void UpdateUVs(bool force)
	{
		// OnFill divides the borders by the scale, so any scale change must mark the geometry
		// dirty even when the UVs are unchanged.
		if (cachedTransform.localScale != mScale) { mScale = cachedTransform.localScale; mChanged = true; }

		if (mSprite != null)
		{
			// Rects are re-read only when forced or when the sprite's inner or outer rect differs
			// from the cached copy.
			if (force || (mInner != mSprite.inner || mOuter != mSprite.outer))
			{
				Texture tex = mainTexture;

				// Without a texture the cache is left untouched, so the comparison repeats on
				// later calls.
				if (tex != null)
				{
					mInner = mSprite.inner;
					mOuter = mSprite.outer;

					mInnerUV = mInner;
					mOuterUV = mOuter;

					// Pixel atlases are converted to 0..1 texture coordinates so OnFill can
					// compare and interpolate UVs directly.
					if (atlas.coordinates == UIAtlas.Coordinates.Pixels)
					{
						mOuterUV = NGUIMath.ConvertToTexCoords(mOuterUV, tex.width, tex.height);
						mInnerUV = NGUIMath.ConvertToTexCoords(mInnerUV, tex.width, tex.height);
					}
				}
			}
		}
	}
    public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
    {
        // Equal inner and outer UVs mean there is no border to preserve, so the base sprite fill
        // is used.
        if (mOuterUV == mInnerUV)
        {
            base.OnFill(verts, uvs, cols);
            return;
        }
        // Entry i holds the i-th vertical grid line in x and the i-th horizontal line in y,
        // ordered left to right and top to bottom, with y going negative downward. The defaults
        // give the border columns and rows zero width, so only the center cell has area.
        Vector2[] adjustedX = new Vector2[4];
        Vector2[] uv = new Vector2[4];
        Texture mainTexture = this.mainTexture;
        adjustedX[0] = Vector2.zero;
        adjustedX[1] = Vector2.zero;
        adjustedX[2] = new Vector2(1f, -1f);
        adjustedX[3] = new Vector2(1f, -1f);
        if (mainTexture != null)
        {
            float pixelSize = this.atlas.pixelSize;
            // Borders are in UV units times pixelSize; top and bottom come out zero or negative
            // because y runs downward here.
            float left = (this.mInnerUV.xMin - this.mOuterUV.xMin) * pixelSize;
            float right = (this.mOuterUV.xMax - this.mInnerUV.xMax) * pixelSize;
            float top = (this.mInnerUV.yMax - this.mOuterUV.yMax) * pixelSize;
            float bottom = (this.mOuterUV.yMin - this.mInnerUV.yMin) * pixelSize;
            Vector3 localScale = this.cachedTransform.localScale;
            localScale.x = Mathf.Max(0f, localScale.x);
            localScale.y = Mathf.Max(0f, localScale.y);
            Vector2 scaleRatio = new Vector2(localScale.x / (float)mainTexture.width, localScale.y / (float)mainTexture.height);
            // Dividing by scale per texel turns each border into a fraction of the widget size: a
            // 16-pixel left border on a 256-wide texture is 0.0625 in UV, and at scale x 64 the
            // ratio is 0.25, so minBorder.x is 0.25 of the width.
            Vector2 minBorder = new Vector2(left / scaleRatio.x, top / scaleRatio.y);
            Vector2 maxBorder = new Vector2(right / scaleRatio.x, bottom / scaleRatio.y);
            UIWidget.Pivot pv = this.pivot;
            if (pv == UIWidget.Pivot.Right || pv == UIWidget.Pivot.TopRight || pv == UIWidget.Pivot.BottomRight)
            {
                // Right pivots keep the right edge at 1. When the borders sum past the width, the
                // grid shifts left by the overflow: borders 0.7 and 0.5 give lines -0.2, 0.5, 0.5,
                // 1, so the center column has zero width.
                adjustedX[0].x = Mathf.Min(0f, 1f - (maxBorder.x + minBorder.x));
                adjustedX[1].x = adjustedX[0].x + minBorder.x;
                adjustedX[2].x = adjustedX[0].x + Mathf.Max(minBorder.x, 1f - maxBorder.x);
                adjustedX[3].x = adjustedX[0].x + Mathf.Max(minBorder.x + maxBorder.x, 1f);
            }
            else
            {
                adjustedX[1].x = minBorder.x;
                adjustedX[2].x = Mathf.Max(minBorder.x, 1f - maxBorder.x);
                adjustedX[3].x = Mathf.Max(minBorder.x + maxBorder.x, 1f);
            }
            if (pv == UIWidget.Pivot.Bottom || pv == UIWidget.Pivot.BottomLeft || pv == UIWidget.Pivot.BottomRight)
            {
                // Bottom pivots mirror this in y, holding the bottom edge at -1 by raising the top
                // when the borders overflow; Min takes the place of Max because y is negative.
                adjustedX[0].y = Mathf.Max(0f, -1f - (maxBorder.y + minBorder.y));
                adjustedX[1].y = adjustedX[0].y + minBorder.y;
                adjustedX[2].y = adjustedX[0].y + Mathf.Min(minBorder.y, -1f - maxBorder.y);
                adjustedX[3].y = adjustedX[0].y + Mathf.Min(minBorder.y + maxBorder.y, -1f);
            }
            else
            {
                adjustedX[1].y = minBorder.y;
                adjustedX[2].y = Mathf.Min(minBorder.y, -1f - maxBorder.y);
                adjustedX[3].y = Mathf.Min(minBorder.y + maxBorder.y, -1f);
            }
            // Each uv entry pairs the x of grid column i with the y of grid row i: outer left and
            // top, inner left and top, inner right and bottom, outer right and bottom.
            uv[0] = new Vector2(this.mOuterUV.xMin, this.mOuterUV.yMax);
            uv[1] = new Vector2(this.mInnerUV.xMin, this.mInnerUV.yMax);
            uv[2] = new Vector2(this.mInnerUV.xMax, this.mInnerUV.yMin);
            uv[3] = new Vector2(this.mOuterUV.xMax, this.mOuterUV.yMin);
        }
        else
        {
            // Without a texture every UV is zero and the geometry keeps its defaults.
            for (int i = 0; i < 4; i++)
            {
                uv[i] = Vector2.zero;
            }
        }
        // One tint is applied to every vertex of the sprite.
        Color32 c = this.color;
        // hidden[column, row] marks cells lying wholly beyond the fill point; they are skipped
        // when quads are emitted.
        bool[,] hidden = new bool[3, 3];
        // Only Horizontal and Vertical are cropped here; any other fillDirection draws the full
        // nine-slice grid.
        if (this.fillDirection == UISprite.FillDirection.Horizontal)
        {
            if (this.invert)
            {
                // Inverted horizontal fill keeps the part from fill to the right edge. The fill
                // point sits 1 - fillAmount of the way across, the slice it lands in is cropped
                // from the left, and every column to its left is hidden.
                float fill = Mathf.Lerp(adjustedX[0].x, adjustedX[3].x, 1f - this.fillAmount);
                if (fill < adjustedX[1].x)
                {
                    // t is how far fill lies into the slice, and the UV edge moves by the same
                    // fraction, so the texture is cropped rather than squeezed.
                    float t = (fill - adjustedX[0].x) / (adjustedX[1].x - adjustedX[0].x);
                    adjustedX[0].x = fill;
                    uv[0].x = Mathf.Lerp(uv[0].x, uv[1].x, t);
                }
                else if (fill < adjustedX[2].x)
                {
                    float t = (fill - adjustedX[1].x) / (adjustedX[2].x - adjustedX[1].x);
                    adjustedX[1].x = fill;
                    uv[1].x = Mathf.Lerp(uv[1].x, uv[2].x, t);
                    hidden[0, 0] = hidden[0, 1] = hidden[0, 2] = true;
                }
                else
                {
                    float t = (fill - adjustedX[2].x) / (adjustedX[3].x - adjustedX[2].x);
                    adjustedX[2].x = fill;
                    uv[2].x = Mathf.Lerp(uv[2].x, uv[3].x, t);
                    hidden[0, 0] = hidden[0, 1] = hidden[0, 2] = true;
                    hidden[1, 0] = hidden[1, 1] = hidden[1, 2] = true;
                }
            }
            else
            {
                float fill = Mathf.Lerp(adjustedX[0].x, adjustedX[3].x, this.fillAmount);
                if (fill > adjustedX[2].x)
                {
                    float t = (fill - adjustedX[2].x) / (adjustedX[3].x - adjustedX[2].x);
                    adjustedX[3].x = fill;
                    uv[3].x = Mathf.Lerp(uv[2].x, uv[3].x, t);
                }
                else if (fill > adjustedX[1].x)
                {
                    float t = (fill - adjustedX[1].x) / (adjustedX[2].x - adjustedX[1].x);
                    adjustedX[2].x = fill;
                    uv[2].x = Mathf.Lerp(uv[1].x, uv[2].x, t);
                    hidden[2, 0] = hidden[2, 1] = hidden[2, 2] = true;
                }
                else
                {
                    float t = (fill - adjustedX[0].x) / (adjustedX[1].x - adjustedX[0].x);
                    adjustedX[1].x = fill;
                    uv[1].x = Mathf.Lerp(uv[0].x, uv[1].x, t);
                    hidden[1, 0] = hidden[1, 1] = hidden[1, 2] = true;
                    hidden[2, 0] = hidden[2, 1] = hidden[2, 2] = true;
                }
            }
        }
        else if (this.fillDirection == UISprite.FillDirection.Vertical)
        {
            if (this.invert)
            {
                // Vertical fill is measured from the bottom line upward; when inverted, the
                // visible part runs from the top edge down to fill, so bottom rows are cropped or
                // hidden.
                float fill = Mathf.Lerp(adjustedX[3].y, adjustedX[0].y, 1f - this.fillAmount);
                if (fill < adjustedX[2].y)
                {
                    float t = (fill - adjustedX[3].y) / (adjustedX[2].y - adjustedX[3].y);
                    adjustedX[3].y = fill;
                    uv[3].y = Mathf.Lerp(uv[3].y, uv[2].y, t);
                }
                else if (fill < adjustedX[1].y)
                {
                    float t = (fill - adjustedX[2].y) / (adjustedX[1].y - adjustedX[2].y);
                    adjustedX[2].y = fill;
                    uv[2].y = Mathf.Lerp(uv[2].y, uv[1].y, t);
                    hidden[0, 2] = hidden[1, 2] = hidden[2, 2] = true;
                }
                else
                {
                    float t = (fill - adjustedX[1].y) / (adjustedX[0].y - adjustedX[1].y);
                    adjustedX[1].y = fill;
                    uv[1].y = Mathf.Lerp(uv[1].y, uv[0].y, t);
                    hidden[0, 2] = hidden[1, 2] = hidden[2, 2] = true;
                    hidden[0, 1] = hidden[1, 1] = hidden[2, 1] = true;
                }
            }
            else
            {
                // Normal vertical fill grows from the bottom: the row holding fill is cropped at
                // its top, and the rows above it are hidden.
                float fill = Mathf.Lerp(adjustedX[3].y, adjustedX[0].y, this.fillAmount);
                if (fill > adjustedX[1].y)
                {
                    float t = (fill - adjustedX[1].y) / (adjustedX[0].y - adjustedX[1].y);
                    adjustedX[0].y = fill;
                    uv[0].y = Mathf.Lerp(uv[1].y, uv[0].y, t);
                }
                else if (fill > adjustedX[2].y)
                {
                    float t = (fill - adjustedX[2].y) / (adjustedX[1].y - adjustedX[2].y);
                    adjustedX[1].y = fill;
                    uv[1].y = Mathf.Lerp(uv[2].y, uv[1].y, t);
                    hidden[0, 0] = hidden[1, 0] = hidden[2, 0] = true;
                }
                else
                {
                    float t = (fill - adjustedX[3].y) / (adjustedX[2].y - adjustedX[3].y);
                    adjustedX[2].y = fill;
                    uv[2].y = Mathf.Lerp(uv[3].y, uv[2].y, t);
                    hidden[0, 0] = hidden[1, 0] = hidden[2, 0] = true;
                    hidden[0, 1] = hidden[1, 1] = hidden[2, 1] = true;
                }
            }
        }
        // Each visible cell adds four vertices, UVs and colors in the same order, top-right,
        // bottom-right, bottom-left, top-left, keeping the three lists in step; cells of zero
        // width still emit a quad.
        for (int j = 0; j < 3; j++)
        {
            int nextX = j + 1;
            for (int k = 0; k < 3; k++)
            {
                int nextY = k + 1;
                if (!hidden[j, k])
                {
                    verts.Add(new Vector3(adjustedX[nextX].x, adjustedX[k].y, 0f));
                    verts.Add(new Vector3(adjustedX[nextX].x, adjustedX[nextY].y, 0f));
                    verts.Add(new Vector3(adjustedX[j].x, adjustedX[nextY].y, 0f));
                    verts.Add(new Vector3(adjustedX[j].x, adjustedX[k].y, 0f));
                    uvs.Add(new Vector2(uv[nextX].x, uv[k].y));
                    uvs.Add(new Vector2(uv[nextX].x, uv[nextY].y));
                    uvs.Add(new Vector2(uv[j].x, uv[nextY].y));
                    uvs.Add(new Vector2(uv[j].x, uv[k].y));
                    cols.Add(c);
                    cols.Add(c);
                    cols.Add(c);
                    cols.Add(c);
                }
            }
        }
    }
}
