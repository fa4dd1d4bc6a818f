/*
 * Enumerates notification layouts, plain or with an icon, and six screen anchor positions.
 */
using UnityEngine;

public enum GJHNotificationType {
	Simple,
	WithIcon
}

public enum GJHNotificationAnchor {
	TopLeft,
	TopCenter,
	TopRight,
	BottomLeft,
	BottomCenter,
	BottomRight
}
