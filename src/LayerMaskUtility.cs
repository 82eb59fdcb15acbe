/*
 * Tests one layer's bit in a mask; for example, layer 3 checks the bit value 8.
 */
using UnityEngine;

public static class LayerMaskUtility
{
    public static bool ContainsLayer(LayerMask mask, int layer)
    {
        return (mask.value & (1 << layer)) != 0;
    }
}
