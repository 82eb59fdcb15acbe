/*
 * Stacks units' sprites in draw order. A static counter shared by all instances offsets every
 * child renderer's sortingOrder, then advances by the number of renderers, so each unit started
 * later draws above earlier ones.
 */
using UnityEngine;


//Manager for Units sprites layer order (manages layer order for all child objects)
[DisallowMultipleComponent]
public class UnitSpritesLayerController : MonoBehaviour {
	
	static int index = short.MinValue;

    [SerializeField]
    private bool playerUnit;
    [SerializeField]
    private bool playerClone;

    int localIndex;
	
	void Start () {
        setChildrenIndexes(transform);
        index += localIndex;
    }
	
	void setChildrenIndexes(Transform parent)
    {
        // Walks children depth-first; a renderer on the root object itself is not changed.
        foreach(Transform child in parent)
        {
            setChildrenIndexes(child);
            Renderer rnd = child.gameObject.GetComponent<Renderer>();

            if (rnd != null)
            {
                setOrder(rnd);
            }
        }
    }

    void setOrder(Renderer rnd)
    {
        if (playerUnit)
        {
            rnd.sortingLayerName = "PlayerEnemy1";
            // Player units also get an extra 8192 on their own layer. For example, the first unit
            // with 3 renderers uses the initial index and moves it up by 3.
            rnd.sortingOrder += index + 8192;
        }
        else if (playerClone)
        {
            rnd.sortingLayerName = "Player1";
            rnd.sortingOrder += index;
        }
        else
        {
		
            rnd.sortingOrder += index;
        }

        localIndex++;
    }
}
