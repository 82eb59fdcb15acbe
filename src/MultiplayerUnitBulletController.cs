/*
 * Behaves exactly like the aimed bullet and adds no members of its own.
 */
using UnityEngine;

public class MultiplayerUnitBulletController : AimedUnitBulletController
{
}
