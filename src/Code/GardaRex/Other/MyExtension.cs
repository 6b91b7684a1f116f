/*
 * Extension helpers for Unity transforms and NGUI labels.
 */
using UnityEngine;

namespace Extension
{
    public static class MyExtension
    {
        /// <summary>
        /// Returns only direct children, in child index order; a parent with no children gives an
        /// empty array.
        /// </summary>
        public static GameObject[] GetChilds(this Transform parent)
        {
            int _childCount = parent.childCount;
            GameObject[] childs = new GameObject[_childCount];
            for (int i = 0; i < _childCount; i++)
            {
                childs[i] = parent.GetChild(i).gameObject;
            }
            return childs;
        }

        /// <summary>
        /// Scales the label's printed text size by its x scale only. When relativeSize.y is 1 the
        /// full printed size is used. When it is above 1, text wider than relativeSize.x is capped
        /// at relativeSize. For example, a printed size of (200, 20) with scale 2 and relativeSize
        /// (150, 3) gives (300, 6). When it is below 1 the result is zero.
        /// </summary>
        public static Vector2 ActualSize(this UILabel label)
        {
            if(label == null)
            {
                return Vector2.zero;
            }

            Vector3 vec = Vector2.zero;
            float scale = label.transform.localScale.x;
            Vector2 size = label.font.CalculatePrintedSize(label.text, label.supportEncoding, label.symbolStyle,
                label.spacingX, label.spacingY);

            if (label.relativeSize.y == 1)
            {
                vec = size * scale;
            }
            else if (label.relativeSize.y > 1)
            {
                if (size.x > label.relativeSize.x)
                {
                    vec = label.relativeSize * scale;
                }
                else
                {
                    vec = size * scale;
                }
            }

            return vec;
        }

    }
   
}
