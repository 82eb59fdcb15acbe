/*
 * A CloneController subtype adding no members, so it behaves like its base.
 */
using UnityEngine;

public class HeliCloneController : CloneController
{
}
