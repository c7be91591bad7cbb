/*
 * Keeps inactive originals of this object's children and rebuilds live copies from them on
 * request. The first Recreate runs Initialize, which moves every child under a new disabled
 * +OriginalChildren holder and puts a clone in its place. Each later Recreate destroys the clones
 * and instantiates new ones from the originals. The serialized fields keep this state, and the
 * component removes itself as a pre-build step.
 */
using Assets.Code.Tentacles2Touch.Core;
using UnityEngine;

public class CopyAndRecreateChildren : MonoBehaviour, IPreBuildOptimizable
{

    [SerializeField] private bool isInitialized = false;
    [SerializeField] private Transform[] childrenOriginals;
    [SerializeField] private Transform[] childrenCopies;

    [SerializeField]
    private Transform originalsHolder;


    public void OnPreBuildOptimize()
    {
        DestroyImmediate(this);
    }

    private void Initialize()
    {
        // isInitialized is serialized, so an object whose holder was already set up is not split a
        // second time.
        if (isInitialized) return;
        isInitialized = true;

        childrenOriginals = new Transform[transform.childCount];
        childrenCopies = new Transform[transform.childCount];

        for (int i = 0; i < childrenOriginals.Length; i++)
        {
            childrenOriginals[i] = transform.GetChild(i);
        }

        originalsHolder = new GameObject().transform;
        originalsHolder.name = "+OriginalChildren";
        originalsHolder.parent = transform;

        for (int i = 0; i < childrenOriginals.Length; i++)
        {
            childrenCopies[i] = (Transform)Instantiate(childrenOriginals[i], childrenOriginals[i].position, childrenOriginals[i].rotation);
            childrenOriginals[i].transform.parent = originalsHolder;
            childrenCopies[i].parent = transform;
        }

        originalsHolder.gameObject.SetActive(false);
    }



	public void Recreate () {

        Initialize();

        for (int i = 0; i < childrenCopies.Length; i++)
        {
            if (childrenCopies[i])
            {
                Destroy(childrenCopies[i].gameObject);
            }
        }

        for (int i = 0; i < childrenOriginals.Length; i++)
	    {
            // A destroyed original ends the loop, so no slot after it gets a new copy.
            if (!childrenOriginals[i])
            {
                return;
            }
            childrenCopies[i] = (Transform)Instantiate(childrenOriginals[i], childrenOriginals[i].position, childrenOriginals[i].rotation);
            childrenCopies[i].parent = transform;

            bool copyIsActive = childrenCopies[i].gameObject.activeSelf;
            childrenCopies[i].gameObject.SetActive(true);
            childrenCopies[i].gameObject.SetActive(copyIsActive);
	    }

	}
}
