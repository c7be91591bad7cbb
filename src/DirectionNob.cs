/*
 * Shows a point and a direction as a sphere with a thin cube bar stretched out of it. Create
 * builds the hierarchy and its materials. Point or PointInDirection then sets where it sits, where
 * it faces and how long the bar is, and SetEnabled shows or hides it all.
 */
using UnityEngine;

public class DirectionNob : MonoBehaviour {
    public Renderer positionRenderer;
    public Renderer directionRenderer;
    public float nobRadius;
    public float directionRadius;

    Material mNob;
    Material mDir;
    /// <summary>
    /// Both colour setters write to materials made in Create, so they work only on an instance
    /// built by Create.
    /// </summary>
    public Color nobColor { set { mNob.color = value; } }
    public Color directionColor { set { mDir.color = value; } }

    public static DirectionNob Create(int layer, Color nobColor, Color directionColor, float nobRadius, float directionRadius) {
        GameObject go = new GameObject();
        DirectionNob directionNob = go.AddComponent<DirectionNob>();
        directionNob.nobRadius = nobRadius;
        directionNob.directionRadius = directionRadius;
        directionNob.positionRenderer = GameObject.CreatePrimitive(PrimitiveType.Sphere).GetComponent<Renderer>();
        directionNob.directionRenderer = GameObject.CreatePrimitive(PrimitiveType.Cube).GetComponent<Renderer>();

        // Colliders are removed so the markers take no part in physics or raycasts; Destroy takes
        // effect at the end of the frame.
        Destroy(directionNob.positionRenderer.GetComponent<Collider>());
        Destroy(directionNob.directionRenderer.GetComponent<Collider>());

        directionNob.positionRenderer.transform.parent = go.transform;
        directionNob.directionRenderer.transform.parent = go.transform;
        // The first Point call replaces these scales with nobRadius and directionRadius.
        directionNob.positionRenderer.transform.localScale = new Vector3(0.05f, 0.05f, 0.05f);
        directionNob.directionRenderer.transform.localScale = new Vector3(0.01f, 0.01f, 1);

        directionNob.mNob = new Material(Shader.Find("Transparent/Diffuse"));
        directionNob.mNob.SetColor("_Color", nobColor);
        directionNob.positionRenderer.material = directionNob.mNob;

        directionNob.mDir = new Material(Shader.Find("Transparent/Diffuse"));
        directionNob.mDir.SetColor("_Color", directionColor);
        directionNob.directionRenderer.material = directionNob.mDir;

        go.layer = layer;
        directionNob.positionRenderer.gameObject.layer = layer;
        directionNob.directionRenderer.gameObject.layer = layer;
        DontDestroyOnLoad(directionNob.gameObject);
        return directionNob;
    }


    public void PointInDirection(Vector3 fromPos, Vector3 direction) {
        Point(fromPos, fromPos + direction);
    }

    public void Point(Vector3 fromPos, Vector3 toPos) {
        transform.position = fromPos;

        Vector3 direction = toPos - fromPos;
        // A zero direction has no look rotation, so the previous rotation is kept and the bar
        // shrinks to zero length.
        if (direction != Vector3.zero) {
            gameObject.transform.rotation = Quaternion.LookRotation(direction);
        }

        float mag = direction.magnitude;
        // The unit cube is stretched to the distance along local z and moved forward by half of
        // it, so it spans from the nob to toPos. From (0,0,0) to (0,0,4), it gets z scale 4 at
        // local z 2 and covers 0 to 4.
        directionRenderer.transform.localScale = new Vector3(directionRadius, directionRadius, mag);
        directionRenderer.transform.localPosition = new Vector3(0, 0, mag * 0.5f);
        positionRenderer.transform.localScale = Vector3.one * nobRadius;
    }

    public void SetEnabled(bool status) {
        gameObject.SetActive(status);
    }
}
