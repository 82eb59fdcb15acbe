/*
 * Pushes the configured level to every IUnitLevelScalable on this object and its children,
 * inactive ones included, in both Awake and Start.
 */
using UnityEngine;

public class LevelSetter : MonoBehaviour {
    [SerializeField] private int level = 1;

    private void Awake() {
        var settales = GetComponentsInChildren<IUnitLevelScalable>(true);
        foreach(var see in settales) {
            see.setLevel(level);
        }
    }

    void Start() {
        var settales = GetComponentsInChildren<IUnitLevelScalable>(true);
        foreach (var see in settales) {
            see.setLevel(level);
        }
    }
}
