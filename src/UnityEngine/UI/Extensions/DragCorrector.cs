/*
 * Sets the sibling EventSystem's drag threshold in pixels from the screen's dpi at startup.
 */
using UnityEngine;

namespace UnityEngine.UI.Extensions
{
	[RequireComponent(typeof(UnityEngine.EventSystems.EventSystem))]
	[AddComponentMenu("UI/Extensions/DragCorrector")]
	public class DragCorrector : MonoBehaviour
	{
        public int dragTH;
        public int baseTH = 6, basePPI = 210;
		
		// Use this for initialization
		void Start ()
        {
            // Scales the base threshold by screen density with integer math. At 420 dpi, 6 * 420 /
            // 210 gives 12 pixels; at 160 dpi, 960 / 210 gives 4.
            dragTH = (baseTH * (int)Screen.dpi) / basePPI;
            UnityEngine.EventSystems.EventSystem ES = GetComponent<UnityEngine.EventSystems.EventSystem>();
			if (ES)
            {
                ES.pixelDragThreshold = dragTH;
			}
		}
	}
}
