/*
 * At start, resizes this RectTransform so that one side equals the same side of baseElement and
 * the other side is scaled by the same factor, which keeps the aspect ratio. Only the Square
 * resizer type does anything.
 */
namespace GameUI
{
    using UnityEngine;
    using UnityEngine.UI;
    
    public class ResizerWidget : MonoBehaviour
    {
        #region Inspector

        [SerializeField] private RectTransform baseElement;
        [SerializeField] private RectTransform.Axis axis;
        [SerializeField] private ResizerType resizerType;

        #endregion Inspector
        
        void Start()
        {
            RectTransform rectTransform = transform as RectTransform;

            float heightCurrentRectTransform = rectTransform.rect.height;
            float widthCurrentRectTransform = rectTransform.rect.width;

            switch(resizerType)
            {
                case ResizerType.Square:

                    float scale;

                    if(axis == RectTransform.Axis.Horizontal)
                    {
                        // Example: with this rect at 200 by 100 and a base width of 400 on the
                        // horizontal axis, scale is 2 and the new size is 400 by 200.
                        scale = baseElement.rect.width / widthCurrentRectTransform;

                        // Writing sizeDelta sets the size directly only when the anchors meet at
                        // one point. With stretched anchors it is an offset from the anchor area
                        // instead.
                        rectTransform.sizeDelta = new Vector2(baseElement.rect.width, heightCurrentRectTransform * scale);
                    }
                    else
                    {
                        scale = baseElement.rect.height / heightCurrentRectTransform;
                        rectTransform.sizeDelta = new Vector2(widthCurrentRectTransform * scale, baseElement.rect.height);
                    }

                    break; 
            }
        }
    }
}
