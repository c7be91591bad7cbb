/*
 * Each frame pushes the target Rigidbody directly away from its nearest point on the main camera
 * path, with strength set by power and frame time.
 */
using UnityEngine;

public class ForceOrthogonalToPath : MonoBehaviour
{
    
    CurveNodePathTraverser pathTraverserTarget;

    public Rigidbody target;
    public float power = 1;
    // Use this for initialization
    void Start()
    {
        pathTraverserTarget = new CurveNodePathTraverser(CameraPathHandler.Instance.MainPath);
    }

    // Update is called once per frame
    void Update()
    {
        pathTraverserTarget.FindClosestFromWorldPosition(target.transform.position);

        // Normalized, so push strength ignores distance from the path.
        Vector3 vec = (target.transform.position - pathTraverserTarget.CurrentWorldPosition()).normalized;
    

        target.AddForce(vec * power * Time.deltaTime);

    }
}
