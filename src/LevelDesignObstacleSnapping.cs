/*
 * Holds inspector settings (snap toggles, a 0–1 snap value, bounds) and cached transform state,
 * running in edit mode too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class LevelDesignObstacleSnapping : MonoBehaviour {
    public bool snap = false;
    public bool limitScale = false;
    public bool limitBounds = false;

    [Range(0,1)]
	public float snapValue = 0.4f;
    public Rect bounds;
    
    Transform activeTransform;
    Vector3 prevPosition;
    Vector3 prevScale;
}
