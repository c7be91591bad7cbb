/*
 * Swaps this object's material for a transparent one while any of its sample points falls inside a
 * screen box in front of Lemmy. The original material comes back after 0.4 seconds with no such
 * point. OnSectionReset rebuilds the sample points from useTransforms, or else from the renderer's
 * eight bounds corners plus its center. The screen box is static and shared: Update clears its
 * flag each frame, and the first LateUpdate recomputes it. While the object is hidden, its
 * collider is on LemmyTouchInput's ignore list.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class HideObscuringGeometry : MonoBehaviour
{
    public Camera cam;
    public Material transparentMaterial;
    private Material originalMaterial;
    /// <summary>
    /// Empty until OnSectionReset runs, so the object is never hidden before then.
    /// </summary>
    public List<Vector3> positions = new List<Vector3>();
    private bool isHidden;
    public Transform[] useTransforms;

    void OnSectionReset()
    {
        positions.Clear();
        if (useTransforms.Length > 0)
        {
            for (int i = 0; i < useTransforms.Length; i++)
            {
                positions.Add(useTransforms[i].position);
            }
        }
        else
        {
            // World-space bounds are taken at reset time and do not follow later movement.
            positions.AddRange(GetComponent<Renderer>().bounds.GetCorners());
            positions.Add(GetComponent<Renderer>().bounds.center);    
        }
    }

    /// <summary>
    /// Shared by every instance, so Lemmy's screen position is computed once per frame.
    /// </summary>
    static Vector3 lemmyScreenPos;
    static bool lemmyScreenPosUpdated = false;
    static Bounds cameraObscuringBounds;
   
    void Update()
    {
        // All Update calls run before any LateUpdate, so the first LateUpdate of each frame
        // recomputes the box.
        lemmyScreenPosUpdated = false;
    }
    
    void LateUpdate()
   {
        if (MainCamera.Instance == null || !MainCamera.Instance.DoHideObscuring)
            return;
            
        if (!cam)
        {
            // Falls back to the main camera's input camera.
            this.cam = MainCamera.Instance.InputCam;
        }
        
        if (this.cam == null)
            return;
            
        if (originalMaterial == null)
        {
            // Stored once, before any swap, so that it can be restored.
            originalMaterial = GetComponent<Renderer>().sharedMaterial;
        }
        
        if (!lemmyScreenPosUpdated)
        {
            lemmyScreenPos = cam.WorldToScreenPoint(Lemmy.Instance.transform.position);
            // The center comes from lemmyScreenPos.MultiplyZAxis(0). The half-sizes are 47.5% of
            // the screen width and height and 42.5% of Lemmy's depth; on a 1000×800 screen, a
            // point within 475 px horizontally and 380 px vertically of Lemmy passes those two
            // tests.
            cameraObscuringBounds = new Bounds(lemmyScreenPos.MultiplyZAxis(0), new Vector3(Screen.width * 0.95f, Screen.height * 0.95f, lemmyScreenPos.z * 0.85f) );
            lemmyScreenPosUpdated = true;
        }
        
        bool lemmyObscured = false;
        for (int i = 0; i < positions.Count; i++)
        {
            // WorldToScreenPoint gives pixel x and y and, as z, the distance in world units from
            // the camera, so the depth test uses the same units as Lemmy's depth.
            if(cameraObscuringBounds.Contains(cam.WorldToScreenPoint(positions[i])))
            {
                lemmyObscured = true;
                break;
            }
        }
        
        if(lemmyObscured)
        {
            // Any frame that obscures Lemmy restarts the clear timer, so the restore needs 0.4
            // seconds in a row without obscuring.
            unObscureTime = 0;
            if (!isHidden)
            {
                isHidden = true;
                GetComponent<Renderer>().sharedMaterial = this.transparentMaterial;
                // Also disable colliders affecting the line for input collider corrections
                if (this.GetComponent<Collider>())
                {
                    // The isHidden guard means the collider is added once per hide and removed on
                    // restore.
                    LemmyTouchInput.ignoreTheseColliders.Add(this.GetComponent<Collider>());
                }
            }
        }
        else
        {
            unObscureTime += Time.deltaTime;
            if (isHidden && unObscureTime > 0.4f)
            {
                isHidden = false;
                GetComponent<Renderer>().sharedMaterial = this.originalMaterial;
                // Remove colliders from ignore list
                if (this.GetComponent<Collider>())
                {
                    LemmyTouchInput.ignoreTheseColliders.Remove(this.GetComponent<Collider>());
                }
            }
        }
    }
    
    /// <summary>
    /// Seconds since this instance last obscured Lemmy.
    /// </summary>
    private float unObscureTime = 0;
}

public static class BoundsExtensions
{
    /// <summary>
    /// Indices 0–3 lie on the -x side and 4–7 on the +x side; each group goes +y+z, -y+z, -y-z,
    /// +y-z.
    /// </summary>
    public static Vector3[] GetCorners(this Bounds bounds)
    {
        Vector3[] corners = new Vector3[8];
        corners[0] = bounds.center + new Vector3(-bounds.extents.x, +bounds.extents.y, +bounds.extents.z);
        corners[1] = bounds.center + new Vector3(-bounds.extents.x, -bounds.extents.y, +bounds.extents.z);
        corners[2] = bounds.center + new Vector3(-bounds.extents.x, -bounds.extents.y, -bounds.extents.z);
        corners[3] = bounds.center + new Vector3(-bounds.extents.x, +bounds.extents.y, -bounds.extents.z);
        corners[4] = bounds.center + new Vector3(+bounds.extents.x, +bounds.extents.y, +bounds.extents.z);
        corners[5] = bounds.center + new Vector3(+bounds.extents.x, -bounds.extents.y, +bounds.extents.z);
        corners[6] = bounds.center + new Vector3(+bounds.extents.x, -bounds.extents.y, -bounds.extents.z);
        corners[7] = bounds.center + new Vector3(+bounds.extents.x, +bounds.extents.y, -bounds.extents.z);
        return corners;
    }
}
