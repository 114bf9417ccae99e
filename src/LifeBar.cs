/*
 * Draws a health bar above a creep as two quad meshes placed in the UI camera's space. Init takes
 * the creep collider's horizontal footprint, looks up the base bar size for it in a static table,
 * measures and caches the size on a miss, and builds both meshes. UpdateFromCreep projects a point
 * above the collider to the screen. It scales the bar by depth and centres it there, and rewrites
 * the vertices only when the scale or the health has changed. OnDestroy releases the meshes, and
 * the pixel scale is computed once and shared by every bar.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class BarSizeInfo
{
    /// <summary>
    /// Base bar width and height measured at depth s_zForBarSize, both divided by the UI pixel
    /// scale. UpdateFromCreep multiplies them by the depth scale.
    /// </summary>
    public Vector2 m_size;
}

[Serializable]
public class LifeBar : MonoBehaviour
{
    public MeshFilter m_damage;
    public MeshFilter m_health;
    public Camera m_uiCamera;

    [NonSerialized]
    private static float s_baseZOffset = 600; // when at the camera z, the health bar shows up over the top of this object
    /// <summary>
    /// Used as the numerator of the depth scale. A creep at screen depth 40 gets 20 / 40 = 0.5 of
    /// the base size.
    /// </summary>
    [NonSerialized]
    private static float s_zForBarSize = 20; // this is the z offset used to calculate size of health bar
    /// <summary>
    /// Screen pixels per UI-camera world unit. For example, a 640-pixel-high screen with
    /// orthographic size 5 gives 64.
    /// </summary>
    [NonSerialized]
    private static float s_uiWorldToPixelScale = 1f;
    /// <summary>
    /// Maps a footprint key string to a BarSizeInfo. Creeps with the same key share one instance.
    /// </summary>
    [NonSerialized]
    private static Hashtable s_barSizeTable = new Hashtable();

    private Transform m_thisTransform;
    private BoxCollider m_creepCollider;
    private Transform m_creepTransform;
    private Vector3 m_colliderOffset;
    private BarSizeInfo m_barInfo = null;
    /// <summary>
    /// The infinite last scale makes the first UpdateFromCreep always count as a scale change, so
    /// both meshes are sized on that first call.
    /// </summary>
    private float m_lastHealth = -1;
    private float m_lastScale = float.PositiveInfinity;
    private float m_lastHalfWidth;
    private Vector2 m_lastSize;

    [NonSerialized]
    private static bool s_uiWorldToPixelScaleSet = false;

    public virtual void Awake()
    {
        m_thisTransform = transform;
    }

    /// <summary>
    /// Projects only the four corners at worldMin.y. This is enough because callers pass flattened
    /// bounds and read only the screen x extent.
    /// </summary>
    private Bounds ScreenSpaceBoundingBox(Vector3 worldMin, Vector3 worldMax, Camera camera)
    {
        Bounds screenBounds = new Bounds();

        Vector3 v3 = camera.WorldToScreenPoint(new Vector3(worldMin.x, worldMin.y, worldMin.z));
        screenBounds.SetMinMax(v3, v3);
        screenBounds.Encapsulate(camera.WorldToScreenPoint(new Vector3(worldMin.x, worldMin.y, worldMax.z)));
        screenBounds.Encapsulate(camera.WorldToScreenPoint(new Vector3(worldMax.x, worldMin.y, worldMin.z)));
        screenBounds.Encapsulate(camera.WorldToScreenPoint(new Vector3(worldMax.x, worldMin.y, worldMax.z)));

        return screenBounds;
    }

    public virtual void Init(BoxCollider creepCollider, Transform creepTransform)
    {
        // A bar initialized again first releases the meshes of its last Init.
        OnDestroy();

        if (!s_uiWorldToPixelScaleSet)
        {
            // Set from the UI camera of whichever bar calls Init first, then reused by all later
            // bars.
            s_uiWorldToPixelScale = Screen.height / (2 * m_uiCamera.orthographicSize);
            s_uiWorldToPixelScaleSet = true;
        }

        m_creepCollider = creepCollider;
        m_creepTransform = creepTransform;
        m_colliderOffset = m_creepCollider.center;
        // Places the anchor one unit above the top of the collider. The offset is added to the
        // creep's world position without rotation or scale.
        m_colliderOffset.y += m_creepCollider.size.y * 0.5f + 1;

        Bounds creepBounds = m_creepCollider.bounds;
        creepBounds.extents = new Vector3(creepBounds.extents.x, 0, creepBounds.extents.z);
        // Squares the footprint on its larger horizontal extent. For example, extents (1.5, y,
        // 2.5) become (2.5, 0, 2.5).
        if (creepBounds.extents.z > creepBounds.extents.x)
            creepBounds.extents = new Vector3(creepBounds.extents.z, 0, creepBounds.extents.z);
        else
            creepBounds.extents = new Vector3(creepBounds.extents.x, 0, creepBounds.extents.x);
        // With extent 2.5, the squared magnitude is 12.5, times 10 is 125, so the key is "125".
        // Footprints whose squared magnitudes fall in the same 0.1 band share one cached size.
        string key = Mathf.Floor(new Vector2(creepBounds.extents.x, creepBounds.extents.z).sqrMagnitude * 10).ToString();
        m_barInfo = (BarSizeInfo)s_barSizeTable[key];
        if (null == m_barInfo)
        {
            m_barInfo = new BarSizeInfo();
            // Measures the footprint as if it sat at the centre of the main camera's view at depth
            // s_zForBarSize, so the cached size does not depend on where the creep is.
            creepBounds.center = Camera.main.ViewportToWorldPoint(new Vector3(.5f, .5f, s_zForBarSize));
            Bounds screenBounds = ScreenSpaceBoundingBox(creepBounds.min, creepBounds.max, Camera.main);
            // Converts the projected screen width into UI-camera world units.
            m_barInfo.m_size.x = m_uiCamera.ScreenToWorldPoint(new Vector3(screenBounds.max.x, 0, 0)).x -
                                    m_uiCamera.ScreenToWorldPoint(new Vector3(screenBounds.min.x, 0, 0)).x;
            // Height starts at a fixed 2 before it is divided by the pixel scale like the width.
            m_barInfo.m_size.y = 2;
            m_barInfo.m_size.x = m_barInfo.m_size.x / s_uiWorldToPixelScale;
            m_barInfo.m_size.y = m_barInfo.m_size.y / s_uiWorldToPixelScale;
            s_barSizeTable[key] = m_barInfo;
        }

        // Each bar gets its own meshes because UpdateFromCreep edits their vertices for that bar
        // alone.
        m_health.mesh = CreateBaseMesh();
        m_health.mesh.RecalculateBounds();
        m_damage.mesh = CreateBaseMesh();
        m_damage.mesh.RecalculateBounds();
    }

    /// <summary>
    /// Meshes made in Init aren't freed with the bar, so it destroys them itself.
    /// </summary>
    public virtual void OnDestroy()
    {
        // If m_barInfo is null, Init never ran, so there are no meshes to free.
        if (null == m_barInfo) return;
        Destroy(m_health.mesh);
        Destroy(m_damage.mesh);
    }

    public virtual Mesh CreateBaseMesh()
    {
        Mesh mesh = new Mesh();
        mesh.Clear();
        // Vertices 0 to 3 are bottom-left, bottom-right, top-left and top-right, with the origin
        // at the left edge. The updates below edit vertices 1, 2 and 3 by these positions.
        mesh.vertices = new Vector3[] {new Vector3(0, 0, 0), new Vector3(m_barInfo.m_size.x, 0, 0),
                                        new Vector3(0, m_barInfo.m_size.y, 0), new Vector3(m_barInfo.m_size.x, m_barInfo.m_size.y, 0)};
        mesh.uv = new Vector2[] {new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(1, 1)};
        mesh.normals = new Vector3[] {Vector3.forward, Vector3.forward, Vector3.forward, Vector3.forward};
        mesh.triangles = new int[] {0, 1, 2, 1, 3, 2};

        return mesh;
    }

    public virtual void UpdateFromCreep(float health)
    {
        // get the position on screen
        Vector3 pos = m_creepTransform.position + m_colliderOffset;
        pos = Camera.main.WorldToScreenPoint(pos);
        float scale = s_zForBarSize / pos.z;
        // Changes in scale of 0.05 or less keep the last size and skip the vertex rewrite.
        bool scaleChanged = (Mathf.Abs(m_lastScale - scale) > 0.05f);

        if (scaleChanged)
        {
            m_lastSize = new Vector2(m_barInfo.m_size.x * scale, m_barInfo.m_size.y * scale);
            m_lastHalfWidth = m_lastSize.x / 2;
            m_lastScale = scale;
        }

        // Takes the screen point back into UI-camera space. Deeper creeps get a larger z there.
        pos = m_uiCamera.ScreenToWorldPoint(new Vector3(pos.x, pos.y, s_baseZOffset + pos.z));
        // Subtracts half the width because the mesh origin is its left edge, which centres the bar
        // on the creep.
        m_thisTransform.position = new Vector3(pos.x - m_lastHalfWidth, pos.y, pos.z);

        if (scaleChanged || !GameControl.FloatsEqual(health, m_lastHealth))
        {
            Vector3[] vertices = m_health.mesh.vertices;
            // Health multiplies the full width. For example, 0.25 on a width of 40 puts the right
            // edge at 10.
            vertices[1].x = m_lastSize.x * health;
            vertices[2].y = m_lastSize.y;
            vertices[3] = new Vector3(m_lastSize.x * health, m_lastSize.y, 0);
            m_health.mesh.vertices = vertices;
            m_health.mesh.RecalculateBounds();

            m_lastHealth = health;
        }
        if (scaleChanged)
        {
            // The damage quad always spans the full width, so it changes only when the scale
            // changes.
            Vector3[] vertices = m_damage.mesh.vertices;
            vertices[1].x = m_lastSize.x;
            vertices[2].y = m_lastSize.y;
            vertices[3] = new Vector3(m_lastSize.x, m_lastSize.y, 0);
            m_damage.mesh.vertices = vertices;
            m_damage.mesh.RecalculateBounds();
        }
    }
}
