/*
 * Sets up a showroom dummy and replaces it with a dead body when it dies. Start puts every
 * scalable child at level 1 and marks every ISetEnemy child as an enemy, including inactive
 * children.
 */
using UnityEngine;


public class TrainingDummyController : MonoBehaviour, Dieable
{
    [SerializeField]
    private GameObject deadBodyPrefab = null;
    public void onDie(bool showAnimation = true)
    {
        gameObject.layer = 24;

        Vector2 force;
        force.y = 0;
        // Pushes the body 3 to 5 units horizontally, away from the showroom unit.
        if (ShowroomController.instance.unit.transform.position.x < transform.position.x)
        {
            force.x = Random.Range(3f, 5f);
        }
        else
        {
            force.x = -Random.Range(3f, 5f);
        }

        // The collider is switched off before the body spawns, and the dummy is then destroyed.
        GetComponent<Collider2D>().enabled = false;
        GameObject deadBody = Instantiate(deadBodyPrefab, transform.position, transform.rotation);
        deadBody.GetComponent<DeadBodyController>().initialise(true,force);
        Destroy(gameObject);
    }

    void Start()
    {
        var scalables = GetComponentsInChildren<IUnitLevelScalable>(true);
        foreach (var scalable in scalables)
        {
            scalable.setLevel(1);
        }
        var enemies = GetComponentsInChildren<ISetEnemy>(true);
        foreach (var enemy in enemies)
        {
            enemy.SetAsEnemy();
        }
    }

    public void onDieFinal()
    {
        Destroy(gameObject);
    }
}
