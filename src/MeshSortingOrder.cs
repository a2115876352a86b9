/*
 * Keeps the MeshRenderer on this GameObject on the inspector's sorting layer and order: applied in
 * Awake and OnValidate, and reapplied in Update whenever the renderer's values differ.
 */
using UnityEngine;

public class MeshSortingOrder : MonoBehaviour {
    public string layerName;
    public int order;


    private MeshRenderer rend;

    private void Awake()
    {
        rend = GetComponent<MeshRenderer>();

        rend.sortingLayerName = layerName;
        rend.sortingOrder = order;
    }

    public void Update()
    {
        if (rend.sortingLayerName != layerName)
        {
            rend.sortingLayerName = layerName;
        }
        if (rend.sortingOrder != order)
        {
            rend.sortingOrder = order;
        }
    }

    public void OnValidate()
    {
        rend = GetComponent<MeshRenderer>();

        rend.sortingLayerName = layerName;
        rend.sortingOrder = order;
    }
}
