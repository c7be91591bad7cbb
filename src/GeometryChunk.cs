using UnityEngine;

public class GeometryChunk : MonoBehaviour
{
    // Changed this to serialized, since when you elvaren to test, you loose the references to these meshFilters and they need to be redone
    [SerializeField] private MeshFilter _meshFilter;
    [System.NonSerialized]
    public float pathPosition = float.NaN;

    public MeshFilter MeshFilter
    {
        get
        {
            // Looks the filter up on each access if none is cached, and does not store the result.
            if (_meshFilter == null)
            {
                return GetComponentInChildren<MeshFilter>();
            }
            return _meshFilter;
        }
    }

    private void Awake()
    {
        if (_meshFilter == null)
        {
            _meshFilter = GetComponentInChildren<MeshFilter>();
        }
    }
}
