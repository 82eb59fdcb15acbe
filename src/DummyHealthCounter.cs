/*
 * Concrete HealthCounter that adds nothing to the base class.
 */
using UnityEngine;

public class DummyHealthCounter : HealthCounter
{
}
