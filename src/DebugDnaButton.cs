using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// debug dna button; hidden on start and adds nothing
/// </summary>
public class DebugDnaButton : MonoBehaviour
{
    private void Start()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// click event
    /// </summary>
    public void addDna()
    {
    }
}
