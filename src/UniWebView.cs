/*
 * Two enums: webview orientation, Portrait 0 or LandScape 1, and transition edge.
 */
using UnityEngine;

public enum UniWebViewOrientation{
	Portrait = 0,
	LandScape = 1
}

public enum UniWebViewTransitionEdge{
	None,
	Top,
	Left,
	Bottom,
	Right
}
