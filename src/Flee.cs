/*
 * When RunAway is called, a coroutine moves the unit along x to targetXPosition at fleeSpeed units
 * per second, advancing once per frame. The unit faces its direction of travel and keeps the
 * running animation on during the run. The y and z taken at the start are kept throughout.
 */
using System.Collections;
using UnityEngine;

public class Flee : MonoBehaviour
{
    [SerializeField] float fleeSpeed = 8f;
    [SerializeField] float targetXPosition = default;

    private Animator animator;
    private Vector3 currentPos;



    void Awake()
    {
        animator = GetComponent<Animator>();
    }

    public void RunAway()
    {
        StartCoroutine(Run());
    }

    IEnumerator Run()
    {
        currentPos = transform.position;
        animator.SetBool("running", true);

        // Equal x takes the left branch, whose loop exits at once.
        if (targetXPosition > currentPos.x)
        {
            GetComponent<UnitRotator>().setFacingRight(true, 1);
            yield return RunRight();
        }
        else
        {
            GetComponent<UnitRotator>().setFacingRight(false, 1);
            yield return RunLeft();
        }

        animator.SetBool("running", false);
    }

    IEnumerator RunLeft()
    {
        while(currentPos.x > targetXPosition)
        {
            // The last frame can pass the target by up to one frame of movement. At speed 8 and 60
            // fps that is about 0.13 units.
            currentPos.x -= Time.deltaTime * fleeSpeed;
            transform.position = currentPos;
            yield return null;
        }
    }

    IEnumerator RunRight()
    {
        while (currentPos.x < targetXPosition)
        {
            currentPos.x += Time.deltaTime * fleeSpeed;
            transform.position = currentPos;
            yield return null;
        }
    }
}
